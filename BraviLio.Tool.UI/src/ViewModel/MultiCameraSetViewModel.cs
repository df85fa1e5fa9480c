/*
 * Keeps the editable list of cameras for the multi-camera merge and enforces a minimum camera
 * count on deletion. Add and Delete change SetInfoList and report each change through
 * PropertyChageAction under the key "Add" or "Delete". Cameras hands out a copy of the list. A
 * deletion is refused at the minimum and ignored for an out-of-range index, and it asks for
 * confirmation when the entry already has a camera tool.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Tool.UI.Common;

namespace BraviLio.Tool.UI.ViewModel
{
    public class MultiCameraSetViewModel : ObservableObjectAction
    {
        public ObservableCollection<MultiCameraSetItemModel> SetInfoList = new ObservableCollection<MultiCameraSetItemModel>();

        public MultiCameraSetViewModel()
        {
            AddCommand = new RoutedCommand();
            DelCommand = new RoutedCommand();
            MinumCameraNumber = 2; // default
        }

        /// <summary>
        /// ToList builds a new list on every read, so adding to or removing from it leaves
        /// SetInfoList unchanged; the item objects themselves are shared.
        /// </summary>
        public List<MultiCameraSetItemModel> Cameras
        {
            get
            {
                return SetInfoList.ToList();
            }
        }

        public bool Enabled
        {
            get
            {
                return GetProperty<bool>();
            }
            set
            {
                SetProperty(value);
            }
        }

        public void Add()
        {
            Add("none", 0);
            // The payload is a fresh item with the same values, not the instance just placed in
            // SetInfoList.
            PropertyChageAction?.Invoke("Add", new MultiCameraSetItemModel
            {
                CameraSN = "none",
                SelectedChannelIndex = 0
            });
        }

        public void Add(string sn, int channel)
        {
            SetInfoList.Add(new MultiCameraSetItemModel
            {
                CameraSN = sn,
                SelectedChannelIndex = channel
            });
        }

        public void Delete(int index)
        {
            // With the default minimum of 2, a list of two entries shows the alert and keeps both
            // entries, while a list of three can drop to two.
            if (SetInfoList.Count <= MinumCameraNumber)
            {
                System.Windows.MessageBox.Show(string.Format(LanguageManage.GetString("MultiCameraSetControl_Alert2"), MinumCameraNumber));
                return;
            }
            else
            {
                if (index < SetInfoList.Count && index > -1)
                {
                    if (SetInfoList[index].CameraTool != null)
                    {
                        if (System.Windows.MessageBox.Show(LanguageManage.GetString("MultiCameraSetControl_Alert4"), "", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                        {
                            // The action fires before RemoveAt, so its handler still finds the
                            // item at index.
                            PropertyChageAction?.Invoke("Delete", index);
                            SetInfoList.RemoveAt(index);
                        }
                    }
                    else
                    {
                        PropertyChageAction?.Invoke("Delete", index);
                        SetInfoList.RemoveAt(index);
                    }
                }
            }
        }

        public RoutedCommand DelCommand
        {
            get
            {
                return GetProperty<RoutedCommand>();
            }
            set
            {
                SetProperty(value);
            }
        }

        public ushort MinumCameraNumber { get; set; }

        public bool IsFetching
        {
            get
            {
                return GetProperty<bool>();
            }
            set
            {
                SetProperty(value);
            }
        }
    }
}

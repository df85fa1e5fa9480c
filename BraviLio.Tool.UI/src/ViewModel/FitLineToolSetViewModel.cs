/*
 * Keeps an editable list of input points that both the line fit and circle fit view models use.
 * Add and Delete change the list and report each change through PropertyChageAction under the keys
 * "Add" and "Delete". Points turns the rows into Point2d values on demand.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BraviLio.Common.WPF.Core; 
using BraviLio.Core;
using BraviLio.Tool.Common;
using BraviLio.Tool.UI.Common;

namespace BraviLio.Tool.UI.ViewModel
{
    public class FitLineToolSetViewModel : ObservableObjectAction
    { 
        #region 输入点集

        public ObservableCollection<FitLineToolSetInfo> SetInfoList
            = new ObservableCollection<FitLineToolSetInfo>();

        public FitLineToolSetViewModel()
        { 
            AddValueCommand = new System.Windows.Input.RoutedCommand();
            SubValueCommand = new System.Windows.Input.RoutedCommand();

            AddCommand = new System.Windows.Input.RoutedCommand();
            DelCommand = new System.Windows.Input.RoutedCommand();
        }

        public List<Point2d> Points
        {
            get
            {
                // A new list is built on every read, so changes made to it do not reach
                // SetInfoList, and later edits to the rows are not reflected in an earlier result.
                List<Point2d> list = new List<Point2d>();
                foreach (var item in SetInfoList)
                {
                    list.Add(new Point2d(item.X, item.Y));
                }
                return list;
            }
        }

        public void Add()
        {
            Add(5f, 5f);
            // The callback receives a separate object with the same coordinates, not the row just
            // added to SetInfoList.
            PropertyChageAction?.Invoke("Add", new FitLineToolSetInfo() { X = 5, Y = 5 });
        }

        public void Add(float x, float y)
        {
            SetInfoList.Add(new FitLineToolSetInfo()
            {
                X = x,
                Y = y,
            });
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="index"></param>
        public void Delete(int index)
        {
            // Indexes outside 0 to Count-1 are ignored with no callback; for example, with 3 rows,
            // an index of 3 or -1 does nothing.
            if (SetInfoList.Count > index && index > -1)
            {
                // Fired before RemoveAt, so a listener still finds the row at that index.
                PropertyChageAction?.Invoke("Delete", index);
                SetInfoList.RemoveAt(index);
            }
        }

        public System.Windows.Input.RoutedCommand DelCommand
        {
            get { return GetProperty<System.Windows.Input.RoutedCommand>(); }
            set { SetProperty<System.Windows.Input.RoutedCommand>(value); }
        }

        public System.Windows.Input.RoutedCommand AddValueCommand
        {
            get { return GetProperty<System.Windows.Input.RoutedCommand>(); }
            set { SetProperty<System.Windows.Input.RoutedCommand>(value); }
        }

        public System.Windows.Input.RoutedCommand SubValueCommand
        {
            get { return GetProperty<System.Windows.Input.RoutedCommand>(); }
            set { SetProperty<System.Windows.Input.RoutedCommand>(value); }
        }
        #endregion
    }
}

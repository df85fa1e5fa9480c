/*
 * Keeps a list of chosen measurements, each with a default range, and reports each change through
 * PropertyChageAction. Add looks up a measurement by ID and skips IDs that are already in the
 * list. Delete and SetFilter take a position in the list, not an ID. Delete reports the position,
 * and SetFilter passes the whole entry. The constructor creates the commands that the view uses
 * for value and list editing.
 */
using System;
using System.Linq;
using System.Windows.Input;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool;
using BraviLio.Core;
using System.Collections.ObjectModel;
using BraviLio.Tool.UI.Common;

namespace BraviLio.Tool.UI.ViewModel
{
    public class MeasurementsSetViewModel : ObservableObjectAction
    {
        /// <summary>
        /// A public field rather than a property, so the view binds to the collection object itself
        /// and sees changes through the collection's own notifications.
        /// </summary>
        public ObservableCollection<MeasurementSetInfo> SetInfoList = new ObservableCollection<MeasurementSetInfo>();
        
        public MeasurementsSetViewModel()
        {
            AddValueCommand = new RoutedCommand();
            SubValueCommand = new RoutedCommand();
            AddCommand = new RoutedCommand();
            DelCommand = new RoutedCommand();
            AddMeasureCommand = new RoutedCommand();
        }
        public void Add(int i) {
            // Duplicates are matched by ID, so calling Add(3) twice adds only one entry and
            // reports only once.
            if (SetInfoList.Where(t => t.ID == i).FirstOrDefault() != null) return;
            // The name comes from Utility.Measurements at index i, so i must be a valid index
            // there. New entries start with range 10 to 100 and TypeIndex 0.
            SetInfoList.Add(new MeasurementSetInfo()
            {
                Name = Utility.Measurements[i],
                ID = i,
                TypeIndex = 0,
                MinValue = 10,
                MaxValue = 100,
            });
            PropertyChageAction?.Invoke(nameof(Add), i);
        }

        /// <summary>
        /// The index is a list position. Out-of-range values, including negative ones, are ignored
        /// silently.
        /// </summary>
        public void Delete(int index) {
            if (SetInfoList.Count > index && index > -1) {
                // The listener is told before removal, so the entry at that index can still be
                // read during the callback.
                PropertyChageAction?.Invoke(nameof(Delete), index);
                SetInfoList.RemoveAt(index);
            }
        }

        internal void SetFilter(int id)
        {
            if (id < 0 || SetInfoList.Count <= id)
            {
                return;
            }
            // Passes the MeasurementSetInfo at that position, not the number, to the listener.
            PropertyChageAction?.Invoke(nameof(SetFilter), SetInfoList[id]);
        }

        public RoutedCommand DelCommand
        {
            get { return GetProperty<RoutedCommand>(nameof(DelCommand)); }
            set { SetProperty(value, nameof(DelCommand)); }
        }

        public RoutedCommand AddValueCommand
        {
            get { return GetProperty<RoutedCommand>(nameof(AddValueCommand)); }
            set { SetProperty(value, nameof(AddValueCommand)); }
        }

        public RoutedCommand SubValueCommand
        {
            get { return GetProperty<RoutedCommand>(nameof(SubValueCommand)); }
            set { SetProperty(value, nameof(SubValueCommand)); }
        }

        public RoutedCommand AddMeasureCommand
        {
            get { return GetProperty<RoutedCommand>(nameof(AddMeasureCommand)); }
            set { SetProperty(value, nameof(AddMeasureCommand)); }
        }
    }
}

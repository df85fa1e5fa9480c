/*
 * Turns a list of package measurement results into display rows with whole-number sizes, volume,
 * center and rotation, plus a type name. UpdateResult replaces the whole of ResultList on each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class PackageMeasureToolResultInfoViewModel:ObservableObject
    {
        public ObservableCollection<ResultInfo> ResultList = new ObservableCollection<ResultInfo>();
        internal void UpdateResult(List<PackageMeasureSingleResult> vec)
        {
            // Because the list is cleared first, an empty input leaves an empty list.
            ResultList.Clear();
            foreach (var item in vec)
            {
                // Convert.ToInt32 on a floating value rounds to the nearest integer with ties
                // going to the even number, so 12.5 becomes 12 and 13.5 becomes 14. A value
                // outside the int range throws OverflowException.
                var RItem = new ResultInfo()
                {
                    Type = item.Type,
                    X = Convert.ToInt32(item.BoundingSize.X),
                    Y = Convert.ToInt32(item.BoundingSize.Y),
                    Z = Convert.ToInt32(item.BoundingSize.Z),
                    IntegeralVolume = Convert.ToInt32(item.IntegeralVolume),
                    CenterX = Convert.ToInt32(item.RBoundingRect.Center.X),
                    CenterY = Convert.ToInt32(item.RBoundingRect.Center.Y),
                    Rot = Convert.ToInt32(item.RBoundingRect.Angle)
                };
                ResultList.Add(RItem);
            }
        }
    }

    public class ResultInfo
    {
        int type;
        Dictionary<int,string> TypeList= new Dictionary<int,string>();

        public ResultInfo()
        {
            TypeList.Add(0, "None");
            TypeList.Add(1, "BOX");
            TypeList.Add(2, "IRREGULAR");
        }
        /// <summary>
        /// Setting Type also looks up TypeString in TypeList, so only codes 0, 1 and 2 are
        /// accepted; any other code throws KeyNotFoundException.
        /// </summary>
        public int Type { get { return type; } set { type = value;TypeString = TypeList[type]; } }
        public string TypeString { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public int IntegeralVolume { get; set; }
        public int CenterX { get; set; }
        public int CenterY { get; set; }
        public int  Rot { get; set; }
    }
}

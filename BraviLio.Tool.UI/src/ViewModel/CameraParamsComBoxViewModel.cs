/*
 * Turns a camera enum feature into combo-box items and tracks the choice. Assigning FeatureInfo
 * rebuilds ComBoxList from the feature's entries and selects the one whose value equals the
 * feature's current value. Index then keeps RealValue in step.
 */
using System.Collections.ObjectModel;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 枚举相机参数（下拉框）：选项取自 FeatureInfo.Enum_entry，RealValue 为所选项的值
    /// </summary>
    public class CameraParamsComBoxViewModel : FeatureViewModel
    {
        public ObservableCollection<CbxObsData> ComBoxList { get; set; } = new ObservableCollection<CbxObsData>();

        public override FeatureInfo FeatureInfo
        {
            get => base.FeatureInfo;
            set
            {
                base.FeatureInfo = value;
                // Cleared even for a null feature, which then leaves Index and RealValue as they
                // were.
                ComBoxList.Clear();
                if (value == null)
                    return;
                // Stays -1 when no entry matches CurUInt, so nothing is selected and RealValue
                // becomes null.
                int index = -1;
                foreach (var entry in value.Enum_entry)
                {
                    // Checked before the add, so Count is the new item's position. With duplicate
                    // values the last match wins.
                    if (entry.Value == value.CurUInt)
                        index = ComBoxList.Count;
                    ComBoxList.Add(new CbxObsData(entry.Description, entry.Value));
                }
                Index = index;
            }
        }

        /// <summary>
        /// 所选项序号，-1 为未选
        /// </summary>
        public int Index
        {
            get => GetProperty<int>();
            set
            {
                SetProperty(value);
                // Any index outside the list, -1 included, gives null; with three items, Index 2
                // gives the third item's value.
                RealValue = value >= 0 && value < ComBoxList.Count ? ComBoxList[value].RealValue : null;
            }
        }

        public object RealValue
        {
            get => GetProperty<object>();
            set => SetProperty(value);
        }
    }
}

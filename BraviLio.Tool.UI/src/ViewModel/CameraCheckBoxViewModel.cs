/*
 * Maps a camera feature onto a check box: assigning a non-null FeatureInfo sets Checked to whether
 * its current value is nonzero, and assigning null leaves Checked as it was.
 */
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 布尔相机参数（复选框），Checked 取自参数当前值
    /// </summary>
    public class CameraCheckBoxViewModel : FeatureViewModel
    {
        public override FeatureInfo FeatureInfo
        {
            get => base.FeatureInfo;
            set
            {
                base.FeatureInfo = value;
                if (value != null)
                    Checked = value.Curvalue != 0;
            }
        }

        public bool Checked
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }
    }
}

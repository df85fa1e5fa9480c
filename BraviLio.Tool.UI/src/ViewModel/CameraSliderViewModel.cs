/*
 * Bridges a numeric camera feature to a slider. Assigning FeatureInfo copies the feature's range
 * and current value. A change of Value is then reported through two events, one rounded to int and
 * one cast to float, and the host applies it.
 */
using System;
using BraviLio.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 整数/浮点相机参数（滑块）。设置 FeatureInfo 时取其范围与当前值；
    /// Value 被用户改变时触发 IntValueChangedEventHandler 与 FloatValueChangedEventHandler，
    /// 由宿主写入相机；IgnoreValueChanged 为真时下一次改变不触发（用于写入失败后的恢复）。
    /// </summary>
    public class CameraSliderViewModel : FeatureViewModel
    {
        public event EventHandler<int> IntValueChangedEventHandler;

        public event EventHandler<float> FloatValueChangedEventHandler;

        /// <summary>
        /// One-shot flag: the next assignment to Value clears it and skips both events, whatever
        /// value is assigned.
        /// </summary>
        public bool IgnoreValueChanged;

        public override FeatureInfo FeatureInfo
        {
            get => base.FeatureInfo;
            set
            {
                base.FeatureInfo = value;
                if (value != null)
                {
                    MinValue = value.Min;
                    MaxValue = value.Max;
                    // The camera's own value is loaded without being echoed back as a write, so
                    // both events are skipped for this assignment.
                    IgnoreValueChanged = true;
                    Value = value.Curvalue;
                    IgnoreValueChanged = false;
                }
            }
        }

        public double Value
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                // Checked after SetProperty, so the stored value changes even when the events are
                // skipped.
                if (IgnoreValueChanged)
                {
                    IgnoreValueChanged = false;
                    return;
                }
                // Both events fire on every change. For example, 2.5 reaches int handlers as 2,
                // because Math.Round rounds halves to even, and reaches float handlers as 2.5.
                IntValueChangedEventHandler?.Invoke(this, (int)Math.Round(value));
                FloatValueChangedEventHandler?.Invoke(this, (float)value);
            }
        }

        /// <summary>
        /// 编辑框中的值，确认后写入 Value
        /// </summary>
        public double EditValue
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public bool IsEditMode
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

        public double MinValue
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }

        public double MaxValue
        {
            get => GetProperty<double>();
            set => SetProperty(value);
        }
    }
}

/*
 * Display text and underlying value for one combo-box item; both remain settable after
 * construction.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 下拉框的一项：显示文字与实际值
    /// </summary>
    public class CbxObsData
    {
        public CbxObsData(string showValue, object realValue)
        {
            ShowValue = showValue;
            RealValue = realValue;
        }

        public string ShowValue { get; set; }

        public object RealValue { get; set; }
    }
}

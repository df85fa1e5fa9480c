/*
 * Shows the 16 values of an Extrinsic in text boxes named ResultEx_0 to ResultEx_15; the boxes are
 * found by name once in the constructor and filled in index order by SetData.
 */
using System.Windows.Controls;
using BraviLio.Core;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CameraExtrinsicControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CameraExtrinsicControl : UserControl
    {
        TextBox[] ExTxtBoxAry;

        public CameraExtrinsicControl()
        {
            ExTxtBoxAry = new TextBox[16];

            InitializeComponent();

            for (int i = 0; i < 16; ++i)
            {
                string elementName = string.Format($"ResultEx_{i}");

                object txtBox = this.FindName(elementName);

                // A name that is missing or not a TextBox leaves its slot null.
                if (txtBox is TextBox)
                {
                    ExTxtBoxAry[i] = txtBox as TextBox;
                }
            }
        }

        public void SetData(Extrinsic ex)
        {
            // A null argument leaves the boxes unchanged.
            if (ex == null)
                return;

            for (int i = 0; i < 16; ++i)
            {
                ExTxtBoxAry[i].Text = ex.Data[i].ToString();
            }
        }
    }
}

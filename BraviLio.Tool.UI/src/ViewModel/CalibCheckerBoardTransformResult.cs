/*
 * Presents eight transform values as display text, each a change-notifying property stored through
 * the base class's GetProperty/SetProperty. UpdataData copies them from a list of doubles in fixed
 * order: the X row (XX, XY, XC), the Y row (YX, YY, YC), then DX and DY. Clear sets all eight to
 * empty strings.
 */
using System.Collections.Generic;

namespace BraviLio.Tool.UI.ViewModel
{
    using BraviLio.Common.WPF.Core;

    public class CalibCheckerBoardTransformResult : ObservableObject
    {
        public string XX
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        public string XY
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        public string XC
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        public string YX
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        public string YY
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        public string YC
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        public string DX
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        public string DY
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public CalibCheckerBoardTransformResult(List<double> data)
        {
            UpdataData(data);
        }
        public CalibCheckerBoardTransformResult()
        {
        }
        public void UpdataData(List<double> data)
        {
            // Only a list with more than eight entries is copied. For example, a list of exactly
            // eight values changes nothing, and the previous text stays in place.
            if (data.Count > 8)
            {
                // Each value is formatted with double.ToString(), so the text follows the current
                // culture's number format.
                XX = data[0].ToString();
                XY = data[1].ToString();
                XC = data[2].ToString();

                YX = data[3].ToString();
                YY = data[4].ToString();
                YC = data[5].ToString();

                DX = data[6].ToString();
                DY = data[7].ToString();
            }
        }

        public void Clear()
        {
            XX = "";
            XY = "";
            XC = "";

            YX = "";
            YY = "";
            YC = "";

            DX = "";
            DY = "";
        }
    }

}

/*
 * Holds the shared brushes that the WPF drawing code uses for lines, rectangles, ellipses, arcs,
 * cross lines, arrows and start and end points. The fields are public, static and not readonly, so
 * assigning one changes the brush that every later reader gets for the rest of the process.
 */
using System.Windows.Media;

namespace BraviLio.Common.WPF
{
    public struct DefaultColors
    {
        /// <summary>
        /// Brushes taken from System.Windows.Media.Brushes are frozen shared instances, so their
        /// Color cannot be changed in place; replace the field instead.
        /// </summary>
        public static SolidColorBrush DefaultLine = Brushes.Blue;
        public static SolidColorBrush ResultLineMouseEnter = Brushes.Red;
        public static SolidColorBrush ResultLine = Brushes.Fuchsia;

        public static SolidColorBrush MouseEnter = Brushes.Green;

        public static SolidColorBrush CaliperResultLine = Brushes.Red;
        public static SolidColorBrush CaliperResultLineMouseEnter = Brushes.Green;

        public static SolidColorBrush SearchResultLine = Brushes.Yellow;
        public static SolidColorBrush SearchResultLineMouseEnter = Brushes.Green;

        public static SolidColorBrush ResultRectangle = Brushes.Green;
        public static SolidColorBrush ResultRectangleMouseMove = Brushes.Blue;
        public static SolidColorBrush ResultRectangleError = Brushes.Red;

        public static SolidColorBrush EllipseDefault = Brushes.Red;
        public static SolidColorBrush EllipseDefaultFill = Brushes.Red;
        public static SolidColorBrush EllipseEnter = Brushes.Green;
        public static SolidColorBrush EllipseEnterFill = Brushes.Green;

        public static SolidColorBrush CircleArc = Brushes.Red;
        public static SolidColorBrush CircleArcMouseEnter = Brushes.Green;

        public static SolidColorBrush ResultEllipseSuccess = Brushes.Yellow;
        public static SolidColorBrush ResultEllipseFailed = Brushes.Red;

        /// <summary>
        /// A brush built from a hex string is a fresh, unfrozen instance. StartPoint parses the
        /// same string but gets a separate object, so changing one leaves the other alone.
        /// </summary>
        public static SolidColorBrush CrossLine = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff143"));
        public static SolidColorBrush CrossLineSelected = Brushes.YellowGreen;
        public static SolidColorBrush CrossLineError = Brushes.Red;
        public static SolidColorBrush Arrow = Brushes.Yellow;
        public static SolidColorBrush Result = Brushes.Yellow;

        public static SolidColorBrush StartPoint = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff143"));
        public static SolidColorBrush EndPoint = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff3300"));
    }
}

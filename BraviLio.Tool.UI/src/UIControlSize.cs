/*
 * Shared, mutable static sizes for caliper arrows and rotation pivots, both 10.
 */
using System.Windows;

namespace BraviLio.Tool.UI
{
    public static class UIControlSize
    {
        public static int CaliperArrowWidth = 10;
        public static int RotationPivotWidth = 10;
    }
}

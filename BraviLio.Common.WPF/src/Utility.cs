/*
 * Shared constants and helpers of the WPF parts: the studio's folders (licence, temporary tools),
 * the home tab's name, drawing constants for the 2D/3D views, number formatting and angle
 * conversion (also usable as extension methods on double), a folder picker and a visual-tree
 * search.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace BraviLio.Common.WPF
{
    public static partial class Utility
    {
        /// <summary>
        /// The studio's own folder under My Documents; the licence file lives here.
        /// </summary>
        public static string Path { get; } = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\" + Util.ProductName;

        /// <summary>
        /// Folder where the standalone tool windows keep their last tool.
        /// </summary>
        public static string TempToolsPath { get; } = System.IO.Path.Combine(Path, "TempTools");

        public const string TempToolsName_CameraSource = "CameraSourceTool.temp";
        public const string TempToolsName_HandEyeCalib = "HandEyeCalibTool.temp";
        public const string TempToolsName_MultiCamCalib = "MultiCamCalibTool.temp";
        public const string TempToolsName_MultiCamMerge = "MultiCamMergeTool.temp";

        /// <summary>
        /// x:Name of the studio's home TabItem.
        /// </summary>
        public const string HomeTabName = "HomeTab";

        /// <summary>
        /// Half length, in direction-vector steps, of a drawn infinite 3D line.
        /// </summary>
        public const int LineLength = 100;

        /// <summary>
        /// Distance along a 3D line of the drag handle that sets its direction.
        /// </summary>
        public const int LineOffset = 10;

        public const double MinSearchLength = 1;
        public const double MinProjectionLength = 1;

        /// <summary>
        /// Point-cloud colours: PointColor for the input (or only) cloud, PointColor1 for the
        /// output, PointColor2 for a second input.
        /// </summary>
        public static Color PointColor = Colors.Green;
        public static Color PointColor1 = Colors.Red;
        public static Color PointColor2 = Colors.Blue;

        /// <summary>
        /// Cursor shown over rotation handles; the repository ships no cursor file, so a built-in
        /// one is used.
        /// </summary>
        public static Cursor RotatingCursor = Cursors.Hand;

        /// <summary>
        /// Blob measurement names, indexed by measurement id.
        /// </summary>
        public static readonly List<string> Measurements = new List<string>
        {
            "Area", "AreaByCrossProduct", "AreaConvexHull", "Perimeter", "PerimeterConvexHull",
            "RectX", "RectY", "RectTopLeftX", "RectTopLeftY", "RectCenterX", "RectCenterY", "RectWidth", "RectHeight",
            "CentroidX", "CentroidY", "Holes", "CentroidDistanceMax", "CentroidDistanceMin", "CentroidDistanceMean",
            "AreaToPerimeterRatio", "Circularity", "ThinnessRatio", "Convexity",
            "RRectCenterX", "RRectCenterY", "RRectWidth", "RRectHeight", "RRectAngle",
            "CircleCenterX", "CircleCenterY", "CircleRadius", "EqualAreaCircleRadius",
            "EllipseCenterX", "EllipseCenterY", "EllipseMajorAxis", "EllipseMinorAxis", "EllipseAngle",
            "FeretMaxDiameter", "FeretOrthogonalDiameter", "FeretMinDiameter",
        };

        /// <summary>
        /// Formats a number for display, e.g. 1.23456 with "0.####" gives "1.2346".
        /// </summary>
        public static string Format(this double value, string format = "0.####")
        {
            return value.ToString(format);
        }

        public static double ToRad(this double degree)
        {
            return degree * Math.PI / 180.0;
        }

        public static double ToDeg(this double radian)
        {
            return radian * 180.0 / Math.PI;
        }

        /// <summary>
        /// Wraps an angle in degrees into [-180, 180), e.g. 181 gives -179.
        /// </summary>
        public static double AngleFormat(double angle)
        {
            angle %= 360.0;
            if (angle >= 180.0)
                angle -= 360.0;
            else if (angle < -180.0)
                angle += 360.0;
            return angle;
        }

        public static double GetDistance(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        }

        /// <summary>
        /// Centre of the circle through three points; collinear points have none and give NaN.
        /// </summary>
        public static Point GetCenterPoint(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            double d = 2 * (x1 * (y2 - y3) + x2 * (y3 - y1) + x3 * (y1 - y2));
            if (d == 0)
                return new Point(double.NaN, double.NaN);
            double s1 = x1 * x1 + y1 * y1;
            double s2 = x2 * x2 + y2 * y2;
            double s3 = x3 * x3 + y3 * y3;
            double x = (s1 * (y2 - y3) + s2 * (y3 - y1) + s3 * (y1 - y2)) / d;
            double y = (s1 * (x3 - x2) + s2 * (x1 - x3) + s3 * (x2 - x1)) / d;
            return new Point(x, y);
        }

        /// <summary>
        /// Asks the user for a folder; cancelling gives an empty string.
        /// </summary>
        public static string GetFolderPath()
        {
            var dialog = new Microsoft.Win32.OpenFolderDialog();
            if (dialog.ShowDialog() == true)
                return dialog.FolderName;
            return string.Empty;
        }

        /// <summary>
        /// Depth-first search below obj for the first visual of type T; null when there is none.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj == null)
                return null;
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is T found)
                    return found;
                var descendant = FindVisualChild<T>(child);
                if (descendant != null)
                    return descendant;
            }
            return null;
        }
    }
}

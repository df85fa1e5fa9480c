/*
 * Draws a small square handle centred on a point, for dragging an edge or corner of a shape. The
 * constructor picks a resize cursor from the handle's direction. Draw creates the rectangle and
 * keeps a reference to it. Later calls to Move and Hidden update that rectangle if it exists, and
 * otherwise only change the stored values. Hiding shrinks the rectangle to zero size instead of
 * removing it.
 */
using System;

using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BraviLio.Tool.UI.Components
{
    public class AnchorPoint
    {
        /// <summary>
        /// The rectangle last returned by Draw. It stays null until Draw runs, so Hidden and Move
        /// change only the stored values before then.
        /// </summary>
        private Rectangle rect;

        /// <summary>
        /// The four-argument constructor sets this to a new GUID string, and Draw copies it into
        /// the rectangle's DataContext so a hit rectangle can be matched to its anchor. The
        /// parameterless constructor leaves it null.
        /// </summary>
        public string Key { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public Cursor Cursor { get; set; }
        public AnchorPointType AnchorPointType { get; set; }

        public System.Windows.Point[] RefPoint { get; set; }

        /// <summary>
        /// Sets only the 8 by 8 size; Key, Cursor and RefPoint stay null.
        /// </summary>
        public AnchorPoint()
        {
            Width = 8;
            Height = 8;
        }

        /// <summary>
        /// Chains with an empty reference array, so RefPoint is not null on this path.
        /// </summary>
        public AnchorPoint(double _x, double _y, AnchorPointType anchorPointType)
            : this(_x, _y, anchorPointType, new System.Windows.Point[0])
        {

        }

        public AnchorPoint(double x, double y, AnchorPointType anchorPointType, System.Windows.Point[] refPoints)
        {
            X = x;
            Y = y;
            this.AnchorPointType = anchorPointType;
            Width = 8;
            Height = 8;
            Key = Guid.NewGuid().ToString();
            RefPoint = refPoints;
            // Edge handles get one-axis cursors. Corners get diagonal ones: NE and SW share
            // SizeNESW, NW and SE share SizeNWSE. Any other type leaves Cursor null.
            switch (this.AnchorPointType)
            {
                case AnchorPointType.North:
                case AnchorPointType.South:
                    Cursor = Cursors.SizeNS;
                    break;
                case AnchorPointType.West:
                case AnchorPointType.East:
                    Cursor = Cursors.SizeWE;
                    break;
                case AnchorPointType.NE:
                case AnchorPointType.SW:
                    Cursor = Cursors.SizeNESW;
                    break;
                case AnchorPointType.NW:
                case AnchorPointType.SE:
                    Cursor = Cursors.SizeNWSE;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Draw reads this too, so a handle hidden before drawing is created at zero size.
        /// </summary>
        private bool hidden;
        public bool Hidden
        {
            get => hidden;
            set
            {
                hidden = value;
                if (rect == null) return;

                if (value)
                {
                    rect.Width = 0;
                    rect.Height = 0;
                }
                else
                {
                    rect.Width = Width;
                    rect.Height = Height;
                }
            }
        }


        /// <summary>
        /// Offsets the top-left margin by half the width so the square is centred on (X, Y). For
        /// example, X=100 and Y=50 with width 8 give a margin of (96, 46).
        /// </summary>
        public Rectangle Draw()
        {
            var adj = Width / 2;

            return rect = new Rectangle
            {
                Margin = new System.Windows.Thickness(X - adj, Y - adj, 0, 0),
                Width = hidden ? 0 : Width,
                Height = hidden ? 0 : Height,
                Fill = Brushes.LightGoldenrodYellow,
                Stroke = Brushes.Black,
                StrokeThickness = 1,
                DataContext = Key
            };
        }

        public void Move(double x, double y)
        {
            var adj = Width / 2;
            if (rect != null)
                rect.Margin = new System.Windows.Thickness(x - adj, y - adj, 0, 0);

            X = x;
            Y = y;
        }

        /// <summary>
        /// Reapplies the stored X and Y to the drawn rectangle, for when they were assigned
        /// directly.
        /// </summary>
        public void Move()
        {
            var adj = Width / 2;
            if (rect != null)
                rect.Margin = new System.Windows.Thickness(X - adj, Y - adj, 0, 0);
        }
    }


}

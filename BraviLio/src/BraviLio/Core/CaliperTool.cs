/*
 * Defines the inputs and output of a caliper edge search: a projection region made of a direction
 * and an RRect, an edge pattern of up to two position/polarity pairs with a single-edge switch,
 * and a result for one found edge with position, polarity, contrast, score and width. Region and
 * pattern properties carry PinType.Both, result properties PinType.OutPut.
 */
using System;
using System.Collections.Generic;

namespace BraviLio.Core
{
    [Serializable]
    public class CaliperToolProjectionRegion
    {
        [PinType(BraviLio.Core.PinType.Both)]
        public double Direction { get; set; }
        [PinType(BraviLio.Core.PinType.Both)]
        public RRect Region { get; set; }

        public CaliperToolProjectionRegion()
        {
            Direction = 0;
            Region = new RRect();
        }

        public CaliperToolProjectionRegion(double dir, RRect rect)
        {
            Direction = dir;
            Region = rect;
        }
    }

    [Serializable]
    public class CaliperToolEdgePattern
    {
        [PinType(BraviLio.Core.PinType.Both)]
        public int Position1 { get; set; }
        [PinType(BraviLio.Core.PinType.Both)]
        public int Polarity1 { get; set; }
        [PinType(BraviLio.Core.PinType.Both)]
        public int Position2 { get; set; }
        [PinType(BraviLio.Core.PinType.Both)]
        public int Polarity2 { get; set; }
        /// <summary>
        /// SingleEdge starts true, while both positions and both polarities start at 0.
        /// </summary>
        [PinType(BraviLio.Core.PinType.Both)]
        public bool SingleEdge { get; set; } = true;
    }

    [Serializable]
    public class CaliperToolEdgeResult
    {
        [PinType(BraviLio.Core.PinType.OutPut)]
        public Point2d Position { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public int Polarity { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Contrast { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Score { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double Width { get; set; }
        [PinType(BraviLio.Core.PinType.OutPut)]
        public double ContrastE1 { get; set; }

        /// <summary>
        /// Scores is a public field with no PinType attribute, created empty by the constructor;
        /// paths walked with GetProperty, as in PropertyHolder, cannot reach it.
        /// </summary>
        public Dictionary<string, double> Scores;
        public CaliperToolEdgeResult()
        {
            Position = new Point2d();
            Scores = new Dictionary<string, double>();
        }
    }
}

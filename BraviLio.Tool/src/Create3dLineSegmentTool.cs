/*
 * Pipeline tool that builds a 3D line segment from points Pt1 and Pt2 and publishes it on
 * ResultLineSegment3d. Util.Is3DLineSegment decides whether the points qualify; a rejected pair
 * yields a Warning instead of a new segment.
 */
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class Create3dLineSegmentTool : Tool3D
    {
        public Create3dLineSegmentTool() : base()
        {
            InputPins.Add(new ToolPin(nameof(Pt1), nameof(Pt1)));
            InputPins.Add(new ToolPin(nameof(Pt2), nameof(Pt2)));
            OutputPins.Add(new ToolPin(nameof(ResultLineSegment3d), nameof(ResultLineSegment3d)));
        }

        [PinType(PinType.In)]
        public Point3d Pt1 { get; set; } = new(0, 0, 0);

        /// <summary>
        /// The defaults are two distinct points, so an unlinked tool has a real segment to build.
        /// </summary>
        [PinType(PinType.In)]
        public Point3d Pt2 { get; set; } = new(2, 0, 2);

        [PinType(PinType.Out)]
        public LineSegment3d ResultLineSegment3d { get; set; } = new();


        protected override ToolRunStatus InternalRun()
        {
            // On rejection the output is not cleared, so ResultLineSegment3d keeps its previous
            // value while the status is a Warning.
            if (false == Util.Is3DLineSegment(Pt1, Pt2))
            {
                return new ToolRunStatus()
                {
                    Message = $"Pt1, Pt2不能构成一条线段",
                    Result = RunResult.Warning
                };
            }

            ResultLineSegment3d = new LineSegment3d(Pt1, Pt2);
            return new ToolRunStatus()
            {
                Message = "",
                Result = RunResult.Success
            };
        }
    }
}

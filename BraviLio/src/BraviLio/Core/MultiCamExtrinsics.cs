/*
 * Groups per-camera extrinsics with one ground extrinsic; ToString lists each camera as its ID
 * followed by its extrinsic data.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 多相机外参：各相机外参（带相机 ID）与地平面外参
    /// </summary>
    [Serializable]
    public class MultiCamExtrinsics
    {
        [PinType(PinType.Both)]
        public List<ExtrinsicWithID> CamExtrinsics { set; get; }

        [PinType(PinType.Both)]
        public Extrinsic GroundExtrinsic { set; get; }

        public MultiCamExtrinsics(List<ExtrinsicWithID> camExtrinsics, Extrinsic groundExtrinsic)
        {
            // Keeps the given list and object references as they are, without copying, so later
            // changes made through the caller's references show up in this instance.
            CamExtrinsics = camExtrinsics;
            GroundExtrinsic = groundExtrinsic;
        }

        public MultiCamExtrinsics()
        {
            CamExtrinsics = new List<ExtrinsicWithID>();
            GroundExtrinsic = new Extrinsic();
        }
        public override string ToString()
        {
            // A null CamExtrinsics list prints as empty braces.
            var cams = CamExtrinsics == null ? "" : string.Join("; ", CamExtrinsics.Select(e => $"{e.CameraID}: {e.ExtrinsicData}"));
            return $"CamExtrinsics: {{{cams}}}, GroundExtrinsic: {GroundExtrinsic}";
        }
    }
}

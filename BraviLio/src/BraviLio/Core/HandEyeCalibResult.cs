/*
 * Carries the Extrinsic found by hand-eye calibration as one output pin, starting as a new
 * Extrinsic.
 */
using System;

namespace BraviLio.Core
{
    [Serializable]
    public class HandEyeCalibResult
    {
        [PinType(BraviLio.Core.PinType.OutPut)]
        public Extrinsic Ex { get; set; } = new Extrinsic();
    }
}

namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 卡尺边缘极性，数值与 CaliperToolEdgePattern.Polarity1/Polarity2 相同
    /// </summary>
    public enum EdgePolarityType
    {
        DarkToLight = 0,
        LightToDark = 1,
        Any = 2,
    }
}

/*
 * Caliper edge mode. Each lowercase member is an alias with the same value as its capitalized
 * twin, so either name gives the same value.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    /// <summary>
    /// 卡尺边缘模式：单边或边对
    /// </summary>
    public enum EdgeType
    {
        singleEdge = 0,
        SingleEdge = singleEdge,
        pairEdge = 1,
        PairEdge = pairEdge,
    }
}

/*
 * One result image a tool view offers to the studio's image list: the image, its display name
 * (tool name and pin, e.g. "Camera.Depth"), whether it is a depth image, and a Key that tells
 * the entries apart ("{tool identity}||{display name}").
 */
using BraviLio.Core;

namespace BraviLio.Common.WPF.Core.Base;

public class ResultImage
{
    public VisionImage Image { get; }
    public ResultImageComInfo ComInfo { get; }
    public string Name { get; }
    public bool IsDepth { get; }
    public string Key { get; init; }

    public ResultImage(VisionImage image, ResultImageComInfo comInfo, string name, bool isDepth = false)
    {
        Image = image;
        ComInfo = comInfo;
        Name = name;
        IsDepth = isDepth;
        Key = name;
    }
}

/// <summary>
/// Extra information shown with a result image in the studio's result list.
/// </summary>
public class ResultImageComInfo
{
}

/*
 * One image a tool view offers for display (BaseToolView.GetResultView): the image, its
 * overlay graphics, the name shown for it, whether it is a depth image, and the key
 * "Identity||Name" the studio finds it by.
 */
namespace BraviLio.Common.WPF.Core.Base;

using BraviLio.Core;

public class ResultImage
{
    public ResultImage(VisionImage image, object graphics, string name, bool isDepth = false)
    {
        Image = image;
        Graphics = graphics;
        Name = name;
        IsDepth = isDepth;
    }

    public VisionImage Image { get; }

    public object Graphics { get; }

    public string Name { get; }

    public bool IsDepth { get; }

    public string Key { get; init; }
}

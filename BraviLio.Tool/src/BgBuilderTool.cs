/*
 * Wraps a BgBuilder that builds a background (depth image, color image and plane) from incoming
 * depth and color frames. The panel settings live in serializable fields that mirror each
 * BgBuilder parameter, while the builder itself is not serialized. PassParameterToNative copies
 * those fields into the builder before every compute. It does so again after deserialization, when
 * OnDeserialization recreates the builder. Once the builder reports a valid background, both run
 * methods return the stored result without touching the inputs, and ResetBg is how to start over.
 */
using System.Runtime.Serialization;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool;

[Serializable]
public class BgBuilderTool : ToolBase, IDeserializationCallback
{
    public BgBuilderTool(string name = null) : base(name)
    {
        InputPins.Add(new ToolPin("InputColorImage", nameof(InputColorImage)));
        InputPins.Add(new ToolPin("InputDepthImage", nameof(InputDepthImage)));
        OutputPins.Add(new ToolPin("BgResult", nameof(BgResult)));

        // The defaults for every mode are read from a fresh builder. The builder is switched to
        // AutoExtract and then FixedZ before reading those groups, mirroring how
        // PassParameterToNative writes them, and is set back to AverageImage at the end.
        _builder = new BgBuilder(BgBuilder.ComputeMode.AverageImage);
        _bgComputeMode = _builder.BgComputeMode;
        _dir = _builder.Dir;
        _nameSuffix = _builder.NameSuffix;

        _enableDepth = _builder.EnableDepth;
        _enableColor = _builder.EnableColor;
        _saveRenderedDepth = _builder.SaveRenderedDepth;
        _averageImage_BgCount = _builder.AverageImage_BgCount;
        _averageImage_DepthRoi = _builder.AverageImage_DepthRoi;
        // Replaces the builder's default ROI with this fixed rectangle; it only reaches the
        // builder when RoiEnable is true.
        _averageImage_DepthRoi = new Rect2i(68, 20, 324, 399);

        _builder.BgComputeMode = BgBuilder.ComputeMode.AutoExtract;
        _autoExtract_BgCount = _builder.AutoExtract_BgCount;
        _autoExtract_Anchor = _builder.AutoExtract_Anchor;
        _autoExtract_DistDiff = _builder.AutoExtract_DistDiff;
        _autoExtract_MseDiff = _builder.AutoExtract_MseDiff;
        _autoExtract_ValidAreaRatio = _builder.AutoExtract_ValidAreaRatio;

        _builder.BgComputeMode = BgBuilder.ComputeMode.FixedZ;
        _fixedZ_Z = _builder.FixedZ_Z;

        _builder.BgComputeMode = BgBuilder.ComputeMode.AverageImage;
        // Seeds the IsBgResult output from the new builder's state; it is refreshed after
        // deserialization and after each successful compute.
        IsBgResult = _builder.IsValidBg();
    }

    [PinType(PinType.Output)]
    [field: NonSerialized]
    public bool IsBgResult { get; set; }

    [PinType(PinType.Output)]
    [field: NonSerialized]
    public EvrinexBgResult BgResult { get; set; }

    [PinType(PinType.Input)]
    [field: NonSerialized]
    public VisionImage InputDepthImage { get; set; }

    [PinType(PinType.Input)]
    [field: NonSerialized]
    public VisionImage InputColorImage { get; set; }

    [PinType(PinType.Output)]
    [field: NonSerialized]
    public VisionImage BgDepth { get; private set; }

    [PinType(PinType.Output)]
    [field: NonSerialized]
    public VisionImage BgColor { get; private set; }

    [PinType(PinType.Output)]
    [field: NonSerialized]
    public Plane3d BgPlane { get; private set; }

    /// <summary>
    /// The three file-name outputs are read live from the builder, so they reflect its state rather
    /// than anything stored in this tool.
    /// </summary>
    [PinType(PinType.Output)]
    public string BgPlaneFileName => _builder.BgPlaneFileName;

    [PinType(PinType.Output)]
    public string BgDepthFileName => _builder.BgDepthFileName;

    [PinType(PinType.Output)]
    public string BgColorFileName => _builder.BgColorFileName;

    #region property

    [PinType(PinType.Config)]
    public BgBuilder.ComputeMode BgComputeMode
    {
        get => _bgComputeMode;
        set => _bgComputeMode = value;
    }

    [PinType(PinType.Config)]
    public string Dir
    {
        get => _dir;
        set => _dir = value;
    }

    [PinType(PinType.Config)]
    public string NameSuffix
    {
        get => _nameSuffix;
        set => _nameSuffix = value;
    }

    [PinType(PinType.Config)]
    public bool EnableDepth
    {
        get => _enableDepth;
        set => _enableDepth = value;
    }

    [PinType(PinType.Config)]
    public bool EnableColor
    {
        get => _enableColor;
        set => _enableColor = value;
    }

    [PinType(PinType.Config)]
    public bool SaveRenderedDepth
    {
        get => _saveRenderedDepth;
        set => _saveRenderedDepth = value;
    }

    [PinType(PinType.Config)]
    public int AverageImage_BgCount
    {
        get => _averageImage_BgCount;
        set => _averageImage_BgCount = value;
    }

    [PinType(PinType.Config)]
    public Rect2i AverageImage_DepthRoi
    {
        get => _averageImage_DepthRoi;
        set => _averageImage_DepthRoi = value;
    }

    /// <summary>
    ///     ROI选择使能
    /// </summary>
    public bool RoiEnable { get; set; }

    [PinType(PinType.Config)]
    public int AutoExtract_BgCount
    {
        get => _autoExtract_BgCount;
        set => _autoExtract_BgCount = value;
    }

    [PinType(PinType.Config)]
    public Point2i AutoExtract_Anchor
    {
        get => _autoExtract_Anchor;
        set => _autoExtract_Anchor = value;
    }

    [PinType(PinType.Config)]
    public float AutoExtract_DistDiff
    {
        get => _autoExtract_DistDiff;
        set => _autoExtract_DistDiff = value;
    }

    [PinType(PinType.Config)]
    public float AutoExtract_MseDiff
    {
        get => _autoExtract_MseDiff;
        set => _autoExtract_MseDiff = value;
    }

    [PinType(PinType.Config)]
    public float AutoExtract_ValidAreaRatio
    {
        get => _autoExtract_ValidAreaRatio;
        set => _autoExtract_ValidAreaRatio = value;
    }

    [PinType(PinType.Config)]
    public float FixedZ_Z
    {
        get => _fixedZ_Z;
        set => _fixedZ_Z = value;
    }

    #endregion

    #region field

    /// <summary>
    /// The builder is not serialized; OnDeserialization rebuilds it from the persisted settings
    /// below.
    /// </summary>
    [NonSerialized] private BgBuilder _builder;
    private BgBuilder.ComputeMode _bgComputeMode;
    private string _dir;
    private string _nameSuffix;
    private bool _enableDepth;
    private bool _enableColor;
    private bool _saveRenderedDepth;
    private int _averageImage_BgCount;
    private Rect2i _averageImage_DepthRoi;
    private int _autoExtract_BgCount;
    private Point2i _autoExtract_Anchor;
    private float _autoExtract_DistDiff;
    private float _autoExtract_MseDiff;
    private float _autoExtract_ValidAreaRatio;
    private float _fixedZ_Z;
    /// <summary>
    /// Guards Dispose so the builder is released at most once.
    /// </summary>
    private bool disposed;

    #endregion

    #region protected method

    protected override ToolRunStatus InternalRun()
    {
        var result = new ToolRunStatus();

        // When the builder already holds a valid background, that result is returned as is, with
        // no input images required and no parameters re-sent.
        if (_builder.IsValidBg())
        {
            BgResult = _builder.GetBgResult();
            BgDepth = BgResult?.BgDepth;
            BgColor = BgResult?.BgColor;
            BgPlane = BgResult?.BgPlane;
            result.Message = "";
            result.Result = RunResult.Success;
            return result;
        }

        if (InputDepthImage == null || InputColorImage == null)
        {
            result.Message = "No Depth image and Color image inputs";
            BgResult = null;
            BgDepth = null;
            BgColor = null;
            BgPlane = null;
            result.Result = RunResult.Failed;
            return result;
        }

        // The frame count must be at least 1; for example, 0 or -1 fails here before the builder
        // is touched.
        if (_averageImage_BgCount <= 0)
        {
            result.Message = "BgCount must be greater than 0";
            BgResult = null;
            BgDepth = null;
            BgColor = null;
            BgPlane = null;
            result.Result = RunResult.Failed;
            return result;
        }

        try
        {
            // Settings changed in the panel since the last run only take effect through this copy
            // into the builder.
            PassParameterToNative();
            // Compute returns false when it has no result yet, which the message reports as
            // needing more compute. That case is a Warning, not a failure, and the outputs are
            // cleared.
            if (_builder.Compute(InputDepthImage, InputColorImage, out var bgResult) == false)
            {
                BgResult = null;
                BgDepth = null;
                BgColor = null;
                BgPlane = null;
                result.Message = "No result, need more compute";
                result.Result = RunResult.Warning;
                return result;
            }

            // BgResult comes from the builder, while the three image and plane outputs come from
            // the out value of Compute.
            BgResult = _builder.GetBgResult();
            BgDepth = bgResult?.BgDepth;
            BgColor = bgResult?.BgColor;
            BgPlane = bgResult?.BgPlane;
            result.Message = "";
            result.Result = RunResult.Success;
            // IsBgResult is refreshed from the builder here; once the builder holds a valid
            // background, the next run takes the early return above.
            IsBgResult = _builder.IsValidBg();
            return result;
        }
        catch (VisionException e)
        {
            // Builder errors surface as VisionException; on this path the outputs keep their
            // previous values.
            result.Message = $"{e.Msg} code: {e.Status}";
            result.Result = RunResult.Failed;
            return result;
        }
    }

    /// <summary>
    /// 异步工具步骤
    /// </summary>
    /// <param name="cancellationToken">
    /// 取消令牌
    /// </param>
    /// <returns>
    /// 工具运行结果
    /// </returns>
    protected override async Task<ToolRunStatus> InternalRunAsync(CancellationToken cancellationToken = default)
    {
        // Follows the same flow as InternalRun, except that Compute runs on the thread pool.
        var result = new ToolRunStatus();

        if (_builder.IsValidBg())
        {
            BgResult = _builder.GetBgResult();
            BgDepth = BgResult?.BgDepth;
            BgColor = BgResult?.BgColor;
            BgPlane = BgResult?.BgPlane;
            result.Message = "";
            result.Result = RunResult.Success;
            return result;
        }

        if (InputDepthImage == null || InputColorImage == null)
        {
            result.Message = "No Depth image and Color image inputs";
            BgResult = null;
            BgDepth = null;
            BgColor = null;
            BgPlane = null;
            result.Result = RunResult.Failed;
            return result;
        }

        if (_averageImage_BgCount <= 0)
        {
            result.Message = "BgCount must be greater than 0";
            BgResult = null;
            BgDepth = null;
            BgColor = null;
            BgPlane = null;
            result.Result = RunResult.Failed;
            return result;
        }

        try
        {
            PassParameterToNative();
            // An out value cannot be handed back out of the lambda directly, so Compute's flag and
            // result are returned as a tuple instead.
            var (flag, bgResult) = await Task.Run(() =>
            {
                var f = _builder.Compute(InputDepthImage, InputColorImage, out var bgResult);
                return (f, bgResult);
            });
            if (flag == false)
            {
                BgResult = null;
                BgDepth = null;
                BgColor = null;
                BgPlane = null;
                result.Message = "No result, need more compute";
                result.Result = RunResult.Warning;
                return result;
            }

            BgResult = _builder.GetBgResult();
            BgDepth = bgResult?.BgDepth;
            BgColor = bgResult?.BgColor;
            BgPlane = bgResult?.BgPlane;
            result.Message = "";
            result.Result = RunResult.Success;
            IsBgResult = _builder.IsValidBg();
            return result;
        }
        catch (VisionException e)
        {
            result.Message = $"{e.Msg} code: {e.Status}";
            result.Result = RunResult.Failed;
            return result;
        }
    }

    #endregion

    /// <summary>
    /// Passes the reset to the builder; the IsBgResult output is refreshed on the next successful
    /// compute or after deserialization.
    /// </summary>
    public void ResetBg()
    {
        _builder.ResetBg();
    }

    #region public method

    /// <summary>
    /// 面板参数传递给内核
    /// </summary>
    private void PassParameterToNative()
    {
        // Writes every mode's parameter group whichever mode is selected. It switches the builder
        // into AverageImage, AutoExtract and FixedZ in turn so that each group is set in its own
        // mode.
        _builder.Dir = _dir;
        _builder.NameSuffix = _nameSuffix;

        _builder.EnableDepth = _enableDepth;
        _builder.EnableColor = _enableColor;
        _builder.SaveRenderedDepth = _saveRenderedDepth;
        _builder.BgComputeMode = BgBuilder.ComputeMode.AverageImage;
        _builder.AverageImage_BgCount = _averageImage_BgCount;
        // With RoiEnable off, an empty Rect2i is sent, while the stored ROI is kept for when the
        // option is switched back on.
        if (RoiEnable)
        {
            _builder.AverageImage_DepthRoi = _averageImage_DepthRoi;
        }
        else
        {
            _builder.AverageImage_DepthRoi = new Rect2i();
        }


        _builder.BgComputeMode = BgBuilder.ComputeMode.AutoExtract;
        _builder.AutoExtract_BgCount = _autoExtract_BgCount;
        _builder.AutoExtract_Anchor = _autoExtract_Anchor;
        _builder.AutoExtract_DistDiff = _autoExtract_DistDiff;
        _builder.AutoExtract_MseDiff = _autoExtract_MseDiff;
        _builder.AutoExtract_ValidAreaRatio = _autoExtract_ValidAreaRatio;

        _builder.BgComputeMode = BgBuilder.ComputeMode.FixedZ;
        _builder.FixedZ_Z = _fixedZ_Z;

        // Restoring the chosen mode last is required; without it the builder would be left in
        // FixedZ from the line above.
        _builder.BgComputeMode = _bgComputeMode;
    }

    public void OnDeserialization(object sender)
    {
        // _builder is null after deserialization because it is marked NonSerialized. A new builder
        // is created and loaded with the restored settings before IsBgResult is recomputed.
        _builder = new BgBuilder(BgBuilder.ComputeMode.AverageImage);
        PassParameterToNative();

        IsBgResult = _builder.IsValidBg();
    }

    protected override void Dispose(bool disposing)
    {
        // Check to see if Dispose has already been called.
        if (disposed)
            return;

        // The builder is disposed only on an explicit Dispose call (disposing true); the flag is
        // set and base.Dispose runs in both cases.
        if (disposing)
        {
            // Dispose managed resources
            _builder.Dispose();
        }

        // Note disposing has been done.
        disposed = true;

        // Call base
        base.Dispose(disposing);
    }

    #endregion
}

/*
 * Wraps a PMAlign pattern-matching engine as a flow tool. CreatePattern trains a pattern from an
 * image, and each run matches that pattern in the InputImage pin and writes the matches to
 * Results. Every training and matching parameter is kept twice, once in a serializable private
 * field and once in the engine, because the engine itself is not serialized. Property setters
 * write through to both copies, and after loading OnDeserialization rebuilds the engine from the
 * fields and the saved PatternImage. The search region is not written through; it is handed to the
 * engine at the start of each run.
 */
using BraviLio.App;
using BraviLio.Core;
using System.Runtime.Serialization;

namespace BraviLio.Tool;
[Serializable]
public class PMAlignTool : ToolBase, IDeserializationCallback
{
    #region  Constructor

    public PMAlignTool() : base()
    {
        // The engine must exist before any property below is set, since each setter forwards its
        // value to it; moving this line down would throw a NullReferenceException.
        _pMAlign = new PMAlign();
        InputPins.Add(new ToolPin("InputImage", "InputImage"));
        TrainRegionOriginX = 100;
        TrainRegionOriginY = 100;
        TrainRegionLengthX = 100;
        TrainRegionLengthY = 50;
        TrainRegionRotation = 0;
        TrainOriginX = 10;
        TrainOriginY = 10;
        TrainScaleX = 40;
        TrainAspect = 1;
        TrainRotation = 0;
        // Assigned through the field because SearchRegion is never forwarded to the engine; while
        // IsUseSearchRegion is false this box is ignored at run time.
        searchRegion = new RRect(0, new Point2d(200, 120), new Size2d(200, 200));
        isUseSearchRegion = false;
        // These defaults are read back from the new engine, so the serializable fields start out
        // equal to the engine's own values.
        MinScore = _pMAlign.MinScore;
        MaxNumResult = _pMAlign.MaxNumResult;
        AngleRange = _pMAlign.AngleRange;
        MaxOverlap = _pMAlign.MaxOverlap;
        MinMatchedArea = _pMAlign.MinMatchedArea;
        SubPixelOptimize = _pMAlign.SubPixelOptimize;
        Results = new List<PMAlignResult>();
    }
    #endregion

    #region Field&Properties

    /// <summary>
    /// Not serialized; OnDeserialization creates a fresh engine and replays the backing fields
    /// below into it.
    /// </summary>
    [NonSerialized]
    private PMAlign _pMAlign;
    private double trainRegionOriginX;

    public double TrainRegionOriginX
    {
        get { return trainRegionOriginX; }
        set
        {
            // Each setter below follows this pattern: the field is the copy saved with the tool,
            // and the engine copy is the one the engine works with.
            trainRegionOriginX = value;
            _pMAlign.TrainRegionOriginX = value;
        }
    }
    private double trainRegionOriginY;

    public double TrainRegionOriginY
    {
        get { return trainRegionOriginY; }
        set
        {
            trainRegionOriginY = value;
            _pMAlign.TrainRegionOriginY = value;
        }
    }
    private double trainRegionLengthX;

    public double TrainRegionLengthX
    {
        get { return trainRegionLengthX; }
        set
        {
            trainRegionLengthX = value;
            _pMAlign.TrainRegionLengthX = value;
        }
    }

    private double trainRegionLengthY;

    public double TrainRegionLengthY
    {
        get { return trainRegionLengthY; }
        set
        {
            trainRegionLengthY = value;
            _pMAlign.TrainRegionLengthY = value;
        }
    }

    private double trainRegionRotation;

    public double TrainRegionRotation
    {
        get { return trainRegionRotation; }
        set
        {
            trainRegionRotation = value;
            _pMAlign.TrainRegionRotation = value;
        }
    }

    private double trainOriginX;

    public double TrainOriginX
    {
        get { return trainOriginX; }
        set
        {
            trainOriginX = value;
            _pMAlign.TrainOriginX = value;
        }
    }

    private double trainOriginY;

    public double TrainOriginY
    {
        get { return trainOriginY; }
        set
        {
            trainOriginY = value;
            _pMAlign.TrainOriginY = value;
        }
    }

    private double trainScaleX;

    public double TrainScaleX
    {
        get { return trainScaleX; }
        set
        {
            trainScaleX = value;
            _pMAlign.TrainScaleX = value;
        }
    }

    private double trainAspect;

    public double TrainAspect
    {
        get { return trainAspect; }
        set
        {
            trainAspect = value;
            _pMAlign.TrainAspect = value;
        }
    }

    private double trainRotation;

    public double TrainRotation
    {
        get { return trainRotation; }
        set
        {
            trainRotation = value;
            _pMAlign.TrainRotation = value;
        }
    }

    private double trainSkew;

    public double TrainSkew
    {
        get { return trainSkew; }
        set
        {
            trainSkew = value;
            _pMAlign.TrainSkew = value;
        }
    }

    private RRect searchRegion;

    public RRect SearchRegion
    {
        get { return searchRegion; }
        set
        {
            // Only stored here; InternalRun passes it to the engine when IsUseSearchRegion is
            // true.
            searchRegion = value;
        }
    }

    private double minScore;

    public double MinScore
    {
        get { return minScore; }
        set
        {
            minScore = value;
            _pMAlign.MinScore = value;
        }
    }

    private int maxNumResult;

    public int MaxNumResult
    {
        get { return maxNumResult; }
        set
        {
            maxNumResult = value;
            _pMAlign.MaxNumResult = value;
        }
    }

    private double angleRange;

    public double AngleRange
    {
        get { return angleRange; }
        set
        {
            angleRange = value;
            _pMAlign.AngleRange = value;
        }
    }

    private double maxOverlap;

    public double MaxOverlap
    {
        get { return maxOverlap; }
        set
        {
            maxOverlap = value;
            _pMAlign.MaxOverlap = value;
        }
    }

    private double minMatchedArea;

    public double MinMatchedArea
    {
        get { return minMatchedArea; }
        set
        {
            minMatchedArea = value;
            _pMAlign.MinMatchedArea = value;
        }
    }

    private bool SubPixelOptimizs;

    public bool SubPixelOptimize
    {
        get { return SubPixelOptimizs; }
        set
        {
            SubPixelOptimizs = value;
            _pMAlign.SubPixelOptimize = value;
        }
    }
    /// <summary>
    /// Serialized with the tool, so after loading OnDeserialization can train the pattern again
    /// from this image.
    /// </summary>
    public VisionImage PatternImage;
    /// <summary>
    /// 输入图像
    /// </summary>
    [PinType(PinType.Input)]
    [field: NonSerialized]
    public VisionImage InputImage { get; set; }

    private bool isUseSearchRegion;
    public bool IsUseSearchRegion
    {
        get
        {
            return isUseSearchRegion;
        }
        set
        {
            isUseSearchRegion = value;
        }
    }
    [PinType(PinType.Output)]
    [field: NonSerialized]
    public List<PMAlignResult> Results { get; set; }

    //===================================================================================
    // Is the option to use train on image region or train on image
    // true for use train on image region, false for train on image
    //===================================================================================
    /// <summary>
    ///   Use train on image region or use on train image.
    /// </summary>
    /// <value><c>true</c> if [is use train region]; otherwise, <c>false</c>.</value>
    public bool IsUseTrainRegion { get; set; } = true;
    #endregion
    protected override ToolRunStatus InternalRun()
    {
        ToolRunStatus toolStatus = new ToolRunStatus();

        // A missing or empty image returns InputInvalid before the engine is touched, leaving the
        // previous Results in place.
        if (InputImage == null || InputImage.Empty())
        {
            toolStatus.Message = "输入图像为空";
            toolStatus.Result = RunResult.InputInvalid;
            return toolStatus;
        }

        // The search region is set on every run because neither SearchRegion nor IsUseSearchRegion
        // is forwarded by its setter, so a change to either takes effect on the next run.
        try
        {
            // 如果不使用搜索区域，则搜索区域就会和用户输入的图像一样大
            if (IsUseSearchRegion)
            {
                _pMAlign.SearchRegion = searchRegion;
            }
            else
            {
                _pMAlign.SearchRegion = new RRect(0, new Point2d(-1, -1), new Size2d(-1, -1));
            }

            // Results is replaced only on success; if Compute throws, the list from the last
            // successful run stays.
            Results = _pMAlign.Compute(InputImage);//进行搜索
        }
        catch (VisionException e)
        {
            // Only VisionException becomes an Error status carrying its message and status code;
            // any other exception leaves this method.
            toolStatus.Message = $"{e.Msg} code: {e.Status}";
            toolStatus.Result = RunResult.Error;
            return toolStatus;
        }

        toolStatus.Message = "";
        toolStatus.Result = RunResult.Correct;
        return toolStatus;
    }
    /// <summary>
    /// 创建模板数据
    /// </summary>
    /// <param name="img"></param>
    public bool CreatePattern(VisionImage img)
    {
        bool tag = true;
        try
        {
            // PatternImage is assigned only after the engine accepts the image, so a failed
            // training keeps the previously saved pattern image, which is the one rebuilt after
            // loading.
            _pMAlign.CreatePattern(img);
            PatternImage = img;
        }
        catch (VisionException ex)
        {
            tag = false;
            // Failure is logged as a warning and reported through the false return value instead
            // of being thrown.
            Log.LogShow($"Create Patter Failed,Msg:{ex.Msg} code: {ex.Status}", LogLevel.Warning, true);
        }
        return tag;
    }
    /// <summary>
    /// 加载文件时调用
    /// </summary>
    /// <param name="sender"></param>
    public void OnDeserialization(object? sender)
    {
        // The engine is rebuilt first because it was not serialized and is null at this point;
        // copying the fields directly gives the same engine state as running each setter.
        _pMAlign = new PMAlign();
        _pMAlign.TrainRegionOriginX = trainRegionOriginX;
        _pMAlign.TrainRegionOriginY = trainRegionOriginY;
        _pMAlign.TrainRegionLengthX = trainRegionLengthX;
        _pMAlign.TrainRegionLengthY = trainRegionLengthY;
        _pMAlign.TrainRegionRotation = trainRegionRotation;
        _pMAlign.TrainOriginX = trainOriginX;
        _pMAlign.TrainOriginY = trainOriginY;
        _pMAlign.TrainScaleX = trainScaleX;
        _pMAlign.TrainAspect = trainAspect;
        _pMAlign.TrainRotation = trainRotation;
        _pMAlign.TrainSkew = trainSkew;
        _pMAlign.MinScore = minScore;
        _pMAlign.MaxNumResult = maxNumResult;
        _pMAlign.AngleRange = angleRange;
        _pMAlign.MaxOverlap = maxOverlap;
        _pMAlign.MinMatchedArea = minMatchedArea;
        _pMAlign.SubPixelOptimize = SubPixelOptimizs;

        // Mirrors the choice made in InternalRun, which repeats it on every run anyway.
        if (IsUseSearchRegion)
        {
            _pMAlign.SearchRegion = searchRegion;
        }
        else
        {
            _pMAlign.SearchRegion = new RRect(0, new Point2d(-1, -1), new Size2d(-1, -1));
        }

        if (PatternImage != null)
        {
            try
            {
                // The pattern is trained again from the saved image; if that fails, the warning is
                // logged and loading continues, leaving the engine without a pattern until
                // CreatePattern succeeds.
                _pMAlign.CreatePattern(PatternImage);
            }
            catch (VisionException ex)
            {
                Log.LogShow($"Create Patter Failed,Msg:{ex.Msg} code: {ex.Status}", LogLevel.Warning, true);
            }
        }

        // Results is not serialized, so it is set to an empty list rather than left null after
        // loading.
        Results = new List<PMAlignResult>();
    }
}

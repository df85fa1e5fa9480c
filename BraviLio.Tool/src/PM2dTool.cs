using System.Diagnostics;
using System.Runtime.Serialization;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool;
/// <summary>
///   An executive tool that provides the capability to train a template
///   and locate patterns in well-defined 2d intensity images.
/// </summary>
[Serializable]
public class PM2dTool : ToolBase, IDeserializationCallback
{
    /// <summary>
    ///   The full training image.
    /// </summary>
    /// <value>The full training image.</value>
    public VisionImage FullTrainingImage { get; set; }

    /// <summary>
    ///   The input image.
    /// </summary>
    /// <value>The input image.</value>
    [PinType(PinType.Input)]
    [field: NonSerialized]
    public VisionImage InputImage { get; set; }

    /// <summary>
    ///   The template image.
    /// </summary>
    /// <value>The template image.</value>
    [PinType(PinType.Output)]
    public VisionImage TemplateImage { get; set; }

    /// <summary>
    ///   The train image region.
    /// </summary>
    /// <value>The train image region.</value>
    [PinType(PinType.Input)]
    public Rect2i TrainROI { get; set; } = new(100, 100, 50, 50);

    /// <summary>
    ///   The train image origin.
    /// </summary>
    /// <value>The train image origin.</value>
    [PinType(PinType.Input)]
    public Point2d TrainAnchor { get; set; } = new(125, 125);

    /// <summary>
    ///   The minimum magnitude for the features extracted from the train image.
    ///   Fine tunes the amount of features extracted from the train image
    /// </summary>
    /// <value>The minimum magnitude.</value>
    [PinType(PinType.Input)]
    public double TrainMinMag { get; set; } = 8;

    //===================================================================================
    // Is the option to use train on image region or train on image
    // true for use train on image region, false for train on image
    //===================================================================================
    /// <summary>
    ///   Use train on image region or use on train image.
    /// </summary>
    /// <value><c>true</c> if [is use train region]; otherwise, <c>false</c>.</value>
    public bool IsUseTrainRegion { get; set; } = true;

    /// <summary>
    ///   Use the matching region or search the whole input image.
    /// </summary>
    /// <value><c>true</c> if [is use search region]; otherwise, <c>false</c>.</value>
    public bool IsUseSearchRegion { get; set; }

    /// <summary>
    ///   The matching region.
    /// </summary>
    /// <value>The matching region.</value>
    [PinType(PinType.Input)]
    public Rect2i MatchROI { get; set; } = new(100, 100, 50, 50);

    /// <summary>
    ///   The minimum score that results from a search must have in order to be returned.
    ///   Valid Values:double [0.0 ... 1.0]
    /// </summary>
    /// <value>The minimum score.</value>
    [PinType(PinType.Input)]
    public double MinScore { get; set; } = 0.5;

    /// <summary>
    ///   The amount of features to keep in step 1 of twophase matching.
    ///   Valid Values:int[1 ... 10000]
    ///   Bigger number is time consuming,but more acurate,
    /// </summary>
    /// <value>The amount of approximate.</value>
    [PinType(PinType.Input)]
    public int ApproximateCount { get; set; } = 10;

    /// <summary>
    ///   The angle tolerance for matches.
    /// </summary>
    /// <value>The angle range.</value>
    [PinType(PinType.Input)]
    public Vec2d AngleRange { get; set; } = new(-180, 180);

    //============================================================================
    //The scale tolerance for matches given as the maximum factor by which to deviate from the scale at training time.
    //============================================================================
    /// <summary>
    ///   The scale gain.
    /// </summary>
    /// <value>The scale gain.</value>
    [PinType(PinType.Input)]
    public Vec2d ScaleRange { get; set; } = new(0.6, 1.6);
    /// <summary>
    /// 匹配结果
    /// </summary>
    [PinType(PinType.Output)]
    public List<PM2dResult> Results { get; set; } = new();

    [NonSerialized]
    private PM2d _pm2d = new();
    private byte[] _templateData; // 作为序列化
    public PM2dTool() : base()
    {
        InputPins.Add(new ToolPin("InputImage", "InputImage"));
    }

    /// <summary>
    ///   Train the tool
    /// </summary>
    /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
    public (bool r, string msg, string time) Train()
    {
        bool r = true; string msg = "Train Success"; string time = "0";
        if (FullTrainingImage == null)
            return (false, "TrainImage is null", time);

        PassParameter();
        _pm2d.UpdateParam();
        try
        {
            Stopwatch sw = Stopwatch.StartNew();
            if (IsUseTrainRegion)
            {
                var innerTrainImg = ImageConvertor.CropImage(FullTrainingImage, TrainROI);
                TemplateImage = _pm2d.Train(innerTrainImg);//进行模板训练
            }
            else
            {
                TemplateImage = _pm2d.Train(FullTrainingImage);//进行模板训练
            }
            _templateData = _pm2d.Serialize(); // 序列化
            sw.Stop();
            time = sw.ElapsedMilliseconds.ToString();
        }
        catch (VisionException ex)
        {
            r = false;
            msg = ex.Msg;
        }
        catch
        {
            r = false;
            msg = "Train failed";
        }
        return (r, msg, time);
    }

    protected override ToolRunStatus InternalRun()
    {
        if (_templateData == null || TemplateImage == null)
            return new ToolRunStatus() { Result = RunResult.Error, Message = "未找到训练数据" };

        if (InputImage == null)
            return new ToolRunStatus() { Result = RunResult.Error, Message = "输入图像为空" };

        if (InputImage.ImageFormat() != ImageFormat.Byte)
            return new ToolRunStatus() { Result = RunResult.Error, Message = "输入图像必须为8位灰度图" };

        PassParameter();
        _pm2d.UpdateParam();

        Results = _pm2d.Compute(InputImage);//进行搜索

        return new ToolRunStatus() { Result = RunResult.Correct, Message = "" };
    }

    private void PassParameter()
    {
        Rect2i roi; Point2d anchor;
        if (IsUseTrainRegion || FullTrainingImage == null)
        {
            roi = new Rect2i(0, 0, TrainROI.W, TrainROI.H);
            anchor = new Point2d(TrainAnchor.X - TrainROI.X, TrainAnchor.Y - TrainROI.Y);
        }
        else
        {
            roi = new Rect2i(0, 0, FullTrainingImage.Width, FullTrainingImage.Height);
            anchor = new Point2d(TrainAnchor.X, TrainAnchor.Y);
        }

        _pm2d.TrainROI = roi;
        _pm2d.TrainAnchor = anchor;
        _pm2d.TrainMinMag = TrainMinMag;
        if (InputImage != null)
            _pm2d.MatchROI = IsUseSearchRegion ? MatchROI : new Rect2i(0, 0, InputImage.Width, InputImage.Height);
        _pm2d.MinScore = MinScore;
        _pm2d.ApproximateCount = ApproximateCount;
        _pm2d.AngleRange = AngleRange;
        _pm2d.ScaleRange = ScaleRange;
    }
    public void OnDeserialization(object sender)
    {
        try
        {
            _pm2d = new PM2d();
            if (_templateData != null)
            {
                _pm2d.Deserialize(_templateData);
                PassParameter();
            }
        }
        catch (Exception ex)
        {
            Log.LogShow("OnDeserialization Error::" + ex.Message, LogLevel.Error, false);
            _pm2d = new PM2d();
            _templateData = null;
        }
    }
}

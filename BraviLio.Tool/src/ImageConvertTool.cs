/*
 * Converts an input image to the colour format chosen by ConvertMode, optionally limited to a
 * rectangular region, and then optionally resizes it by a fixed size or by scale factors. The
 * conversion code is looked up in ToolsDefine.ImageConvertDictionary by input format and mode, and
 * missing entries end the run with an error. When ConvertMode is INVALID, the input is copied
 * unchanged before any resize. A run reports SUCCESS only when it ends with a non-empty
 * OutputImage.
 */
using System;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;
namespace BraviLio.Tool
{
    [Serializable]
    public class ImageConvertTool : ToolBase
    {
        #region 成员变量
        private En_ConvertMode converMode;
        #endregion

        #region 公共属性
        public En_ConvertMode ConvertMode
        {
            get => converMode;
            set => converMode = value;
        }
        public En_RegionMode RegionMode { get; set; }
        public En_SpaceNameMode SpaceNameMode { get; set; }
        public En_PivotMode PivotMode { get; set; }

        /// <summary>
        /// Used only when RegionMode is Rectangle. It is bounds-checked against the input image and
        /// passed to the converter as a Rect2f.
        /// </summary>
        [PinType(PinType.None)]
        public Rect2d Region { get; set; }

        [PinType(PinType.Input)][field: NonSerialized]
        public VisionImage InputImage { get; set; }


        [PinType(PinType.Output)][field: NonSerialized]
        public VisionImage OutputImage { get; private set; }
        private En_ImageResizeMode _ImageResizeMode;

        public En_ImageResizeMode ImageResizeMode
        {
            get { return _ImageResizeMode; }
            set { _ImageResizeMode = value; }
        }
        public Size2i ResizeSize { get; set; }
        public double ResizeScaleX { get; set; }
        public double ResizeScaleY { get; set; }
        #endregion

        #region 构造析构
        public ImageConvertTool(string name = null) : base(name)
        {
            InputPins.Add(new ToolPin("InputImage", "InputImage"));

            OutputPins.Add(new ToolPin("OutputImage", "OutputImage"));
            ConvertMode = En_ConvertMode.Grey8;
            // Default settings: Grey8 conversion, a 200x100 region at (100,100), a 200x100 target
            // size and unit scale factors.
            Region = new Rect2d(100, 100, 200, 100);
            ResizeSize = new Size2i(200, 100);
            ResizeScaleX = 1.0;
            ResizeScaleY = 1.0;
        }
        #endregion

        #region 保护方法
        protected override ToolRunStatus InternalRun()
        {
            ToolRunStatus tStatus = new ToolRunStatus();
            if (InputImage == null || InputImage.Empty())
            {
                OutputImage = null;
                tStatus.Message = "输入图像为空";
                tStatus.Result = RunResult.FAIL;
                return tStatus;
            }
            // Example with a 640x480 image: Region (100,100,200,100) passes because 300<=640 and
            // 200<=480. X=500 with W=200 fails because 700>640. A region that ends exactly on the
            // edge is accepted.
            if (RegionMode == En_RegionMode.Rectangle)
            {
                int imageWidth = InputImage.Width;
                int imageHeight = InputImage.Height;
                if (Region.X + Region.W > imageWidth || Region.Y + Region.H > imageHeight
                                                     || Region.X < 0 || Region.Y < 0)
                {
                    OutputImage = null;
                    tStatus.Message = "矩形区域越界";
                    tStatus.Result = RunResult.FAIL;
                    return tStatus;
                }
            }
            En_MatType InputImageFormat = (En_MatType)InputImage.ImageFormat();

            // A format missing from the table yields ERROR rather than FAIL, and no conversion is
            // tried.
            if (!ToolsDefine.ImageConvertDictionary.ContainsKey(InputImageFormat))
            {
                OutputImage = null;
                tStatus.Message = "不支持" + InputImageFormat.ToString() + "图像格式";
                tStatus.Result = RunResult.ERROR;
                return tStatus;
            }


            OutputImage = null;
            //转换图像
            if (converMode != En_ConvertMode.INVALID)
            {
                // Modes map to table slots by subtracting one. For example, a mode with value 3
                // reads slot 2, and a mode beyond the row length is rejected before indexing.
                int itemIndex = (int)converMode - 1;
                if (itemIndex >= ToolsDefine.ImageConvertDictionary[InputImageFormat].Length)
                {
                    OutputImage = null;
                    tStatus.Message = "无法将" + InputImageFormat.ToString() + "格式的图像转换成" + converMode.ToString();
                    tStatus.Result = RunResult.ERROR;
                    return tStatus;
                }
                var convertMatType = ToolsDefine.ImageConvertDictionary[InputImageFormat][itemIndex];
                // A COLOR_COLORCVT_MAX entry marks a slot where the table has no conversion for
                // this input format.
                if (convertMatType == En_ColorConversionCodes.COLOR_COLORCVT_MAX)
                {
                    OutputImage = null;
                    tStatus.Message = "无法将" + InputImageFormat.ToString() + "格式的图像转换成" + converMode.ToString();
                    tStatus.Result = RunResult.ERROR;
                    return tStatus;
                }
                else
                {
                    if (RegionMode == En_RegionMode.Rectangle)
                    {
                        OutputImage = ImageConvertor.ConvertImage(InputImage, (int)convertMatType,
                            new Rect2f((float)Region.X, (float)Region.Y, (float)Region.W, (float)Region.H));
                    }
                    else
                    {
                        // Outside rectangle mode, an all-zero rectangle is passed in place of a
                        // region.
                        OutputImage = ImageConvertor.ConvertImage(InputImage, (int)convertMatType,
                            new Rect2f(0f, 0f, 0f, 0f));
                    }

                }

            }
            else
            {
                // With no conversion selected, the output starts as a new VisionImage built from
                // the input, so any resize below works on that image and not on the input object.
                OutputImage = new VisionImage(InputImage);
            }
            // Resizing runs after conversion. Size mode uses ResizeSize, Coefficient mode uses the
            // two scale factors, and any other mode leaves the image as it is.
            if (_ImageResizeMode != En_ImageResizeMode.None)
            {
                if (OutputImage != null && !OutputImage.Empty())
                {
                    if (En_ImageResizeMode.Size == _ImageResizeMode)
                    {
                        OutputImage = ImageConvertor.ResizeImage(OutputImage, ResizeSize);
                    }
                    else if (En_ImageResizeMode.Coefficient == _ImageResizeMode)
                    {
                        OutputImage = ImageConvertor.ResizeImage(OutputImage, ResizeScaleX, ResizeScaleY);
                    }
                }
                else if (converMode == En_ConvertMode.INVALID)
                {
                    if (En_ImageResizeMode.Size == _ImageResizeMode)
                    {
                        OutputImage = ImageConvertor.ResizeImage(InputImage, ResizeSize);
                    }
                    else if (En_ImageResizeMode.Coefficient == _ImageResizeMode)
                    {
                        OutputImage = ImageConvertor.ResizeImage(InputImage, ResizeScaleX, ResizeScaleY);
                    }
                }
            }
            // Every path that still holds a null or empty image, including a converter that
            // returned nothing, ends here as ERROR.
            if (OutputImage != null && !OutputImage.Empty())
            {
                tStatus.Message = "";
                tStatus.Result = RunResult.SUCCESS;
                return tStatus;
            }
            else
            {
                tStatus.Message = "转换失败";
                tStatus.Result = RunResult.ERROR;
                return tStatus;
            }

        }
        #endregion

    }
}

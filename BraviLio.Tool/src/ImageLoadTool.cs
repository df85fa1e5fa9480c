/*
 * Loads an image from ImageFilePath and outputs it with its file name. A relative path is resolved
 * against the project file's directory. GetResultImage returns the loaded image either as is or
 * passed through Util.ImageRender, according to ColorTypeIndex and the range settings.
 */
using System;
using System.IO;
using BraviLio.App;
using BraviLio.Core;
using BraviLio.Tool.Common;
namespace BraviLio.Tool
{
    [Serializable]
    public class ImageLoadTool : ToolBase
    {
        public int RangeModeIndex { get; set; } = 1;
        public int ColorTypeIndex { get; set; } = 3;
        public int MinDistance { get; set; } = 100;
        public int MaxDistance { get; set; } = 1000;

        [PinType(PinType.Input)]
        public string ImageFilePath { get; set; }

        [PinType(PinType.Output)][field: NonSerialized]
        public VisionImage OutputImage { get; private set; }

        [PinType(PinType.Output)][field: NonSerialized]
        public string FileName { get; private set; }

        public ImageLoadTool() : base()
        {
            OutputPins.Add(new ToolPin("OutputImage", "OutputImage"));
        }
        protected override ToolRunStatus InternalRun()
        {
            if (ImageFilePath == null)
            {
                return new ToolRunStatus() { Message = "Image file path is empty", Result = RunResult.ERROR };
            }

            string path = ImageFilePath;

            // Relative paths are joined to the directory of Project.ProjectFilePath. If that
            // directory is null, GetFullPath resolves the path against the process working
            // directory.
            if (!Path.IsPathRooted(ImageFilePath))
            {
                var projectFileDirectory = Path.GetDirectoryName(Project.ProjectFilePath);

                if (projectFileDirectory != null)
                {
                    path = Path.Combine(projectFileDirectory, ImageFilePath);
                }
            }

            path = Path.GetFullPath(path);

            var fileInfo = new FileInfo(path);
            // FileName is set before the read, so it is updated even when the image itself does
            // not load.
            FileName = fileInfo.Name;

            var image = new VisionImage();
            Pcvl_IO.ReadImage(image, path);

            OutputImage = image;
            return new ToolRunStatus() { Message = "", Result = RunResult.SUCCESS };
        }

        public VisionImage GetResultImage()
        {
            if (OutputImage == null) return null;
            // The default ColorTypeIndex of 3 returns the loaded image unchanged. Other values
            // call ImageRender with RangeModeIndex, MinDistance and MaxDistance.
            if (3 == ColorTypeIndex) return OutputImage;
            return Util.ImageRender(OutputImage, ColorTypeIndex, RangeModeIndex, MinDistance, MaxDistance);
        }
    }


}

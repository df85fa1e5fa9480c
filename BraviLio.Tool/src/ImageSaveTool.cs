/*
 * Saves the image arriving on the InputImage pin to the file named by FilePath, which is also
 * offered as an output pin. The constructor fills in a default file name next to the project file
 * when one is known. InternalRun checks that the image and the path are present, turns a relative
 * path into an absolute one, and writes the image with Pcvl_IO.WriteImage.
 */
using System;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    /// <summary>
    /// 图像保存工具
    /// </summary>
    [Serializable]
    public class ImageSaveTool : ToolBase
    {
        /// <summary>
        /// 输入图像
        /// </summary>
        [field: NonSerialized]
        [PinType(PinType.In)]
        public VisionImage InputImage { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        [PinType(PinType.Val)]
        public string? FilePath { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ImageSaveTool(string? name = null) : base(name)
        {
            InputPins.Add(new ToolPin("InputImage", nameof(InputImage)));

            OutputPins.Add(new ToolPin("FilePath", nameof(FilePath)));

            // The default is only filled in when a project file path exists and has a parent
            // directory; otherwise FilePath stays null, and a run fails until a path is set.
            if (Project.ProjectFilePath == null)
                return;
            var dirPath = System.IO.Path.GetDirectoryName(Project.ProjectFilePath);

            if (dirPath == null)
                return;
            var path = System.IO.Path.Combine(dirPath, "1.png");
            FilePath = path;
        }

        /// <summary>
        /// 执行工具
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            if (InputImage == null || InputImage.Empty()) return new ToolRunStatus { Message = "输入图像为空", Result = RunResult.Failed };
            if (FilePath == null || FilePath.Length == 0) return new ToolRunStatus { Message = "文件名为空", Result = RunResult.Failed };
            var path = FilePath;

            //如果是相对路径，则转换为绝对
            if (!System.IO.Path.IsPathRooted(FilePath))
            {
                //文件名为相对路径
                var dirPath = System.IO.Path.GetDirectoryName(Project.ProjectFilePath);

                if (dirPath != null)  //说明目录信息存在
                    path = System.IO.Path.Combine(dirPath, FilePath);
            }

            // A relative path whose project directory cannot be found is passed here unchanged, so
            // GetFullPath resolves it against the process's current working directory.
            path = System.IO.Path.GetFullPath(path);
            int ret = Pcvl_IO.WriteImage(InputImage, path);

            // Any nonzero return code from the writer fails the run, and the code is shown in the
            // message.
            if (ret != 0)
                return new ToolRunStatus { Message = $"文件保存出错({ret})", Result = RunResult.Failed };

            return new ToolRunStatus { Message = "", Result = RunResult.Success };
        }
    }
}

/*
 * Serves image files from a folder one per run, as a static image source for the tool chain.
 * Setting Folder, deserializing, and each run all rebuild the non-serialized FileList from the
 * folder's visible files. The non-serialized index Current selects the next file. InternalRun
 * reads the selected file into OutputImage and records its name, width and height, then advances
 * Current. The display settings RangeModeIndex, ColorTypeIndex, MinDistance and MaxDistance are
 * used only by GetResultImage, which renders a viewable copy of the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using BraviLio.App;
using BraviLio.Core;

namespace BraviLio.Tool
{
    /// <summary>
    /// 静态图片文件源工具
    /// </summary>
    [Serializable]
    public class ImageSourceTool : ToolBase, IDeserializationCallback
    {
        /// <summary>
        /// 图片文件路径
        /// </summary>
        [PinType(PinType.Val)]
        public string? Folder
        {
            get { return folder; }
            set
            {
                // The file list is rescanned at once, so a new folder takes effect without waiting
                // for a run.
                folder = value;
                GetFileList();
            }
        }
        private string? folder;

        /// <summary>
        /// 是否循环处理所有图片
        /// </summary>
        public bool IsLoop
        {
            get; set;
        }

        /// <summary>
        /// 输出的文件名
        /// </summary>
        [field: NonSerialized]
        [PinType(PinType.Out)]
        public string FileName { get; private set; }

        /// <summary>
        /// 图像的宽度
        /// </summary>
        [field: NonSerialized]
        public float Width { get; private set; }

        /// <summary>
        /// 图像的高度
        /// </summary>
        [field: NonSerialized]
        public float Height { get; private set; }

        #region 以下属性用于图像显示

        /// <summary>
        /// 输出图像
        /// </summary>
        [field: NonSerialized]
        [PinType(PinType.Out)]
        public VisionImage OutputImage { get; private set; }

        /// <summary>
        /// 图像显示范围的模式
        /// 0表示4095（12bit）;1表示1023（10bit）;2表示自动
        /// </summary>
        public int RangeModeIndex { get; set; } = 1;

        /// <summary>
        /// 图像显示类型的模式
        /// 0表示灰度图;1表示点云渲染(棒状);2表示点云渲染(渐变);3表示彩色
        /// </summary>
        public int ColorTypeIndex { get; set; } = 3;

        /// <summary>
        /// 渐变模式下最近平面
        /// </summary>
        public int MinDistance { get; set; } = 100;

        /// <summary>
        /// 渐变模式下最远平面
        /// </summary>
        public int MaxDistance { get; set; } = 1000;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ImageSourceTool(string? name = null) : base(name)
        {
            OutputPins.Add(new ToolPin("OutputImage", nameof(OutputImage)));

            // By default the tool wraps back to the first file after the last. Width and Height
            // start as NaN until an image has been read.
            IsLoop = true;

            Width = float.NaN;
            Height = float.NaN;
        }

        /// <summary>
        /// 得到文件列表
        /// </summary>
        void GetFileList()
        {
            // The list is cleared first, so a missing folder, an unresolvable relative path or a
            // nonexistent directory all leave FileList null, and the next run then fails.
            FileList = null;
            if (Folder == null)
                return;

            string path;
            // A relative folder is resolved against the directory of the project file, which keeps
            // projects portable when they are moved.
            if (!System.IO.Path.IsPathRooted(Folder))
            {
                //文件名为相对路径
                var dirPath = System.IO.Path.GetDirectoryName(Project.ProjectFilePath);

                if (dirPath == null)
                    return;
                path = System.IO.Path.Combine(dirPath, Folder);
                path = System.IO.Path.GetFullPath(path);
            }
            else
                path = System.IO.Path.GetFullPath(Folder);

            if (System.IO.Directory.Exists(path))
            {
                DirectoryInfo di = new DirectoryInfo(path);

                FileList = new List<FileInfo>();
                var files = di.GetFiles();
                foreach (var fileInfo in files)
                {
                    // Hidden files are skipped. Everything else is kept, whatever its extension,
                    // in the order that GetFiles returns it.
                    if ((fileInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                        continue;
                    FileList.Add(fileInfo);
                }
            }
        }

        /// <summary>
        /// 指针越界处理
        /// </summary>
        /// <param name="current">指针</param>
        /// <param name="sum">总数</param>
        /// <returns>越界处理后的结果</returns>
        int GetCurrent(int current, int sum)
        {
            int cur = current;

            // This only handles running past the end. For example, with sum 3 and current 3,
            // looping gives 0 and not looping gives 2. With looping off, the last file is
            // therefore served again on every later run.
            if (current >= sum)
            {
                if (IsLoop)
                    cur = 0;
                else
                    cur = sum - 1;
            }

            return cur;
        }

        /// <summary>
        /// 执行工具
        /// </summary>
        protected override ToolRunStatus InternalRun()
        {
            var result = new ToolRunStatus();
            // Rescanning on every run picks up files that were added to or removed from the folder
            // since the last run.
            GetFileList();
            if (FileList == null || FileList.Count == 0)
            {
                result.Message = "FileList is null";
                result.Result = RunResult.Failed;
                return result;
            }
            // Clamping here also covers a folder that has shrunk since the previous run, because
            // Current may then be past the new end.
            Current = GetCurrent(Current, FileList.Count);
            FileName = FileList[Current].Name;
            string fileNameFinal = FileList[Current].FullName;
            // Current is advanced after use, so it always points at the file for the next run; the
            // wrap is applied at the start of that run.
            Current++;

            // The size is reset to NaN before reading, so it does not report the previous image's
            // size if the read produces nothing.
            Width = Height = float.NaN;
            var image = new VisionImage();
            Pcvl_IO.ReadImage(image, fileNameFinal);
            this.OutputImage = image;

            Width = image.Width;
            Height = image.Height;

            result.Message = "";
            result.Result = RunResult.Success;
            return result;
        }

        /// <summary>
        /// 反序列化回调
        /// </summary>
        /// <param name="sender"></param>
        public void OnDeserialization(object? sender)
        {
            // FileList is not serialized, so it is rebuilt from Folder after loading; Current
            // starts again from 0.
            GetFileList();
        }

        /// <summary>
        /// 获得结果图像
        /// </summary>
        public VisionImage? GetResultImage()
        {
            if (OutputImage == null)
                return null;

            // Color type 3 shows the image as it is; any other type is rendered with the range and
            // distance settings.
            if (3 == ColorTypeIndex)
                return OutputImage;

            return Util.ImageRender(OutputImage, ColorTypeIndex, RangeModeIndex, MinDistance, MaxDistance);
        }
        #region private member
        /// <summary>
        /// 当前工具需要读取的图片的文件列表
        /// </summary>
        [NonSerialized] List<FileInfo>? FileList;

        /// <summary>
        /// 当前工具需要读取的图片的文件列表的索引
        /// </summary>
        [NonSerialized] int Current;
        #endregion
    }
}

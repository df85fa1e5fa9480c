/*
 * Pipeline tool that writes its input point cloud to a file. The constructor registers the point
 * cloud input pin. It sets the default path to 1.xyz beside the project file when a project path
 * exists. InternalRun resolves relative paths against the project folder and writes through
 * App.Pcvl_IO. If writing throws, it deletes any file left at the target path.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using BraviLio.Core;

namespace BraviLio.Tool
{
	/// <summary>
	///
	/// </summary>
	[Serializable]
	public class PointCloudSaveTool : Tool3D
	{
		/// <summary>
		/// save file path
		/// </summary>
		[PinType(PinType.In)]
		public string FilePath { get; set; }

		/// <summary>
		/// 点云输入.
		/// </summary>
		[PinType(PinType.In)]
		[field: NonSerialized]
		public Core.PointCloud InputPointCloud { get; set; }

		/// <summary>
		/// 构造函数.
		/// </summary>
		public PointCloudSaveTool()
			: base()
		{
			// [in] object scope
			InputPins.Add(new ToolPin("InputPointCloud", "InputPointCloud")); // 输入点云2D
			// save file path
			if (Core.Project.ProjectFilePath == null)
				return;
			// If either guard returns early, FilePath stays null, which InternalRun rejects.
			string? ProjectFolder = Path.GetDirectoryName(Core.Project.ProjectFilePath);
			if (ProjectFolder == null)
				return;
			FilePath = Path.Combine(ProjectFolder, @"1.xyz");
		}

		/// <summary>
		/// 重载运行.
		/// </summary>
		/// <returns></returns>
		protected override ToolRunStatus InternalRun()
		{
			// 检查输入
			if (InputPointCloud == null)
				return new ToolRunStatus { Message = $"Input point cloud is null", Result = RunResult.Failed };
			// A null or empty path fails before any file access; a whitespace-only path passes
			// this check.
			if (FilePath == null || FilePath.Length == 0)
				return new ToolRunStatus { Message = $"file path is empty", Result = RunResult.Failed };
			string path = FilePath;
			try
			{
				// Example: FilePath "out\a.xyz" with the project file in "C:\p" becomes
				// "C:\p\out\a.xyz". If the project directory is null, the relative path is kept
				// and GetFullPath resolves it against the working directory.
				if (!Path.IsPathRooted(FilePath))
				{
					// 非绝对路径，将工程文件目录作为根目录
					string? RootPath = Path.GetDirectoryName(Core.Project.ProjectFilePath);
					if (RootPath != null)
						path = Path.Combine(RootPath, FilePath);
				}

				path = Path.GetFullPath(path);
				App.Pcvl_IO.WritePointCloud(InputPointCloud, path);
			}
			catch (Exception e)
			{
				// If the exception came before path was resolved, this checks the unresolved path
				// instead.
				if (File.Exists(path))
					File.Delete(path); //不完整，就删除
				return new ToolRunStatus { Message = e.Message, Result = RunResult.Failed };
			}

			return new ToolRunStatus { Message = "", Result = RunResult.Succeeded };
		}
	}
}

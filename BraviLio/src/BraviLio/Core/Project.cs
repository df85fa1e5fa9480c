/*
 * Keeps one static project file path and saves or loads a ToolBlock there through
 * BasaltSerializer. Each path change from CreateProject or OpenProject also ensures a bin folder
 * exists beside the file and hands it to ScriptContext; CloseProject clears both.
 */
using System.IO;
using BraviLio.Internal.PInvoke;
using BraviLio.Serialization;
using BraviLio.Tool;

namespace BraviLio.Core
{
    /// <summary>
    /// 专用项目编辑检测相关操作
    /// 能编辑保存工具流程
    /// 工具流程运行时调用
    /// </summary>
    public class Project
    {
        static string projectFilePath;
        public static string ProjectFilePath 
        { 
            get 
            { 
                return projectFilePath; 
            } 
            private set
            {
                projectFilePath = value;
                SetAssembiesPath();
            }
        }
        /// <summary>
        /// 专用项目编辑检测相关操作
        /// 能保存工具流程到项目文件
        /// </summary>
        public static void SaveProject(Tool.ToolBlock toolBlock)
        {
            if (projectFilePath == null) return;

            BasaltSerializer.SaveObjectToFile(toolBlock, projectFilePath);
        }
        /// <summary>
        /// 专用项目编辑检测相关操作
        /// 能创建保存工具流程
        /// </summary>
        public static void CreateProject(string path)
        {
            ProjectFilePath = path;
        }
        /// <summary>
        /// 专用项目编辑检测相关操作
        /// 能打开工具流程
        /// 工具流程运行时调用
        /// </summary>
        public static Tool.ToolBlock OpenProject(string path)
        {
            ProjectFilePath = path;
            // Path and bin folder are set before loading, so they remain if loading throws; the as
            // cast gives null for any object that is not a ToolBlock.
            return BasaltSerializer.LoadObjectFromFile(ProjectFilePath) as ToolBlock;
        }
        public static void CloseProject()
        {
            ScriptContext.Clean();
            // Writes the field directly, bypassing the setter, so SetAssembiesPath never runs with
            // a null path.
            projectFilePath= null;
        }
        static void SetAssembiesPath()
        {
            var folder = Path.GetDirectoryName(projectFilePath);
            // GetDirectoryName returns null for a null path or a root path, leaving ScriptContext
            // unchanged.
            if (folder == null) return;
            
            var binPath = Path.Combine(folder, "bin");
            if (!Directory.Exists(binPath))
                Directory.CreateDirectory(binPath);

            ScriptContext.AssembiesPath = binPath;
        }
    }
}

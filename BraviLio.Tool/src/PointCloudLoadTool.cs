/*
 * Reads a point cloud from FilePath on each run and publishes it on the ResultPointCloud output
 * pin; a relative path is resolved against the folder of the current project file.
 */
using BraviLio.Core;
using BraviLio.App;

namespace BraviLio.Tool;


[Serializable]
public class PointCloudLoadTool : Tool3D
{
    [PinType(PinType.Input)]
    public string FilePath { get; set; }

    [PinType(PinType.Output)]
    [field: NonSerialized]
    public PointCloud? ResultPointCloud { get; private set; }
    public PointCloudLoadTool() : base()
    {
        OutputPins.Add(new ToolPin("ResultPointCloud", "ResultPointCloud"));
    }

    protected override ToolRunStatus InternalRun()
    {
        if (FilePath == null || FilePath.Length == 0)
            return new ToolRunStatus() { Message = "file path is empty", Result = RunResult.Error };

        var filePath = FilePath;
        if (!Path.IsPathRooted(FilePath))
        {
            // If the project path yields no directory, the relative path is kept and GetFullPath
            // resolves it against the process's current directory.
            string? projectFolderPath = Path.GetDirectoryName(Project.ProjectFilePath);
            if (projectFolderPath != null)
                filePath = Path.Combine(projectFolderPath, FilePath);
        }
        filePath = Path.GetFullPath(filePath);

        ResultPointCloud = Pcvl_IO.ReadPointCloud(filePath);
        return new ToolRunStatus() { Message = "", Result = RunResult.Correct };
    }
}

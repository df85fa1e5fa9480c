/*
 * Holds the new-project form: the Name, a parent folder Path that starts as My Documents, and a
 * command for the view. Callers check the input with IsPathNull and IsName, where true means the
 * input is invalid, and can call IsHave. AddProject then creates the folder Path\Name\ and an
 * empty Name + Suffix file inside it. It stores that file's path in FullPath, and AddProjectRes
 * reports which step stopped it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Input;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;

namespace BraviLio.Studio.ViewModel;

public enum AddProjectRes
{
    DirectoryExists = -1,
    FileExists = -2,
    NameIsNull = -3,
    Success = 0
}

public class AddProjectViewModel : ObservableObject
{
    public string Name { get => GetProperty<string>(); set => SetProperty(value); }

    public string Path { get => GetProperty<string>(); set => SetProperty(value); }

    public ICommand Command { get => GetProperty<ICommand>(); set => SetProperty(value); }

    public static string Suffix = ".visionproj";

    public string FullPath;

    public AddProjectViewModel()
    {
        Path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        Command = new RoutedCommand();
    }

    /// <summary>
    /// 当前目录是否已经存在项目文件
    /// </summary>
    /// <returns></returns>
    public bool IsHave()
    {
        bool res = false;
        if (Directory.Exists(Path))
        {
            // Looks only at files directly in Path, not in subfolders or in the Name folder that
            // AddProject creates.
            if (new DirectoryInfo(Path).GetFiles().Any(f => f.Name.EndsWith(Suffix)))
            {
                res = true;
            }
        }
        return res;
    }

    /// <summary>
    /// 路径或者名称为 null or WhiteSpace
    /// </summary>
    public bool IsPathNull()
    {
        if (string.IsNullOrWhiteSpace(Path) || string.IsNullOrWhiteSpace(Name))
        {
            Log.Write("AddProject::Path or Name is null", LogLevel.Error);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 添加项目，创建目录以及项目文件
    /// </summary>
    public AddProjectRes AddProject()
    {
        // Joins the parts with backslashes. For example, Path C:\Docs and Name Cam1 give the
        // folder C:\Docs\Cam1\ and the file C:\Docs\Cam1\Cam1.visionproj.
        string dir = Path + @"\" + Name + @"\";
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        else
        {
            // An existing folder is refused before anything is written, and FullPath keeps its
            // earlier value.
            return AddProjectRes.DirectoryExists;
        }

        string fileFullName = dir + Name + Suffix;
        if (File.Exists(fileFullName) == false)
        {
            using FileStream fs = File.Create(fileFullName);
        }
        else
        {
            return AddProjectRes.FileExists;
        }

        // FullPath is set only when both the folder and the file were newly created.
        FullPath = fileFullName;
        return AddProjectRes.Success;
    }

    /// <summary>
    /// 检查项目名称是否为空或包含非法字符
    /// </summary>
    /// <returns></returns>
    internal bool IsName()
    {
        char[] notAllowedSymbol = new char[] { '/', '\\', ':', '*', '?', '\"', '<', '>', '|' };
        // Returns true for a null name or a name that contains any listed character. For example,
        // "a:b" gives true and "cam1" gives false, and an empty name gives false here.
        if (Name == null)
        {
            return true;
        }
        if (Name.IndexOfAny(notAllowedSymbol) == -1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}

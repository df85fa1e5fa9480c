namespace BraviLio.Common.WPF
{
    /// <summary>
    /// Parameter of the studio's project command.
    /// </summary>
    public enum ProjectCommandType
    {
        NewProject,
        LoadProject,
    }
}

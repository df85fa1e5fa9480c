using BraviLio.Tool;

namespace BraviLio.Tool.UI
{
    /// <summary>
    /// Please don't create/delete method of this class
    /// </summary>
    public abstract class ResultControlFactory : IResultControlFactory
    {
        public abstract IResultControl GetResultControl(ITool tool);

    }
}

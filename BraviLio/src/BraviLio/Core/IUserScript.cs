namespace BraviLio.Core
{
    /// <summary>
    /// 用户脚本编译后生成的类 EvrinexUserScript.UserScript 实现此接口
    /// </summary>
    public interface IUserScript
    {
        bool __Execute();

        void Reset();
    }
}

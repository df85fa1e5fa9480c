/*
 * Defines the enumerations for tool results, pin kinds, log levels and script diagnostic
 * severities. Several members are aliases with one shared underlying value, so they compare as
 * equal, and Enum.ToString may print any one of the aliased names for that value.
 */
namespace BraviLio.Core
{
    /// <summary>
    /// 工具运行结果；同一含义的不同写法为别名
    /// </summary>
    public enum RunResult
    {
        Success = 0,
        Successful = Success,
        Succeeded = Success,
        SUCCESS = Success,
        OK = Success,
        Ok = Success,
        Correct = Success,
        kSucceed = Success,
        RTNOERROR = Success,

        Failure = 1,
        Failed = Failure,
        Fail = Failure,
        FAIL = Failure,
        Error = Failure,
        ERROR = Failure,
        RunFailure = Failure,
        Ng = Failure,
        NG = Failure,
        RTERROR = Failure,

        Warning = 2,
        RTSOFTWARNNING = Warning,

        /// <summary>
        /// Codes 3 to 6 each have a single name and are distinct from Success, Failure and Warning,
        /// so a check against Failure alone does not catch them.
        /// </summary>
        kImageFormatError = 3,
        kParamError = 4,
        RunInfoInvalid = 5,
        InputInvalid = 6,
    }

    /// <summary>
    /// 引脚类型
    /// </summary>
    public enum PinType
    {
        None = 0,
        Input = 1,
        In = Input,
        Output = 2,
        OutPut = Output,
        Out = Output,
        Both = 3,
        Config = 4,
        Val = 5,
        Others = 6,
    }

    /// <summary>
    /// 日志级别
    /// </summary>
    public enum LogLevel
    {
        Debug = 0,
        Info = 1,
        INFO = Info,
        Warn = 2,
        WARN = Warn,
        Warning = Warn,
        Error = 3,
        Fault = Error,
        Fatal = 4,
    }

    /// <summary>
    /// 脚本编译诊断级别
    /// </summary>
    public enum ScriptDiagnosticSeverity
    {
        Hidden,
        Info,
        Warning,
        Error,
    }
}

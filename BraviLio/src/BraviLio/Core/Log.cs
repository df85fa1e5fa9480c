/*
 * Routes log messages to an NLog logger and can also push them to a UI callback. The static
 * constructor sets the "cuspath" configuration variable to the user's Documents folder before the
 * first write. ScriptDiagnostic carries one compiler issue in a form other code can print.
 */
using NLog;

namespace BraviLio.Core
{
    public struct ScriptDiagnostic
    {
        public string issueId;
        public string message;
        public string location;
        public ScriptDiagnosticSeverity severity;

        public override string ToString()
        {
            return $"ID: {issueId}, Message: {message}, Location: {location}, Severity: {severity} ";
        }
    }

    #region Log
    public static class Log
    {
        private static NLog.Logger logger;
        /// <summary>
        /// Receives the message, its level and a highlight flag; it stays null until a UI assigns
        /// it.
        /// </summary>
        public static Action<string, LogLevel, bool>? LogUpdateAction { get; set; } = null;

        static Log()
        {
            logger = LogManager.GetCurrentClassLogger();
            LogManager.Configuration.Variables["cuspath"] = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/";

        }

        /// <summary>
        /// Always writes to NLog; the UI callback runs only when IsShowInUi is true.
        /// </summary>
        public static void LogShow(string msg, LogLevel logLevel = LogLevel.Info, bool IsShowInUi = true, bool isHighLight = false)
        {
            Write(msg, logLevel);
            if (IsShowInUi)
            {
                LogUpdateAction?.Invoke(msg, logLevel, isHighLight);
            }
        }
        /// <summary>
        /// The compiler fills methodName with the caller's name. The entry is logged at Debug level
        /// and sent to the UI without highlight.
        /// </summary>
        public static void LogEventEnter(string message = "",
        [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
        {
            Write($"Event|{methodName}|{message}|Enter", LogLevel.Debug);
            LogUpdateAction?.Invoke($"Event|{methodName}|{message}|Enter", LogLevel.Debug, false);
        }

        public static void LogEventLeave(string message = "",
        [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
        {
            Write($"Event|{methodName}|{message}|Leave", LogLevel.Debug);
            LogUpdateAction?.Invoke($"Event|{methodName}|{message}|Leave", LogLevel.Debug, false);
        }

        #region  Log
        public static void Write(string msg, LogLevel logLevel)
        {
            // A level not matched by any case falls to default and is dropped without being
            // logged.
            switch (logLevel)
            {
                case LogLevel.Info:
                    logger.Info(msg);
                    break;
                case LogLevel.Warn:
                    logger.Warn(msg);
                    break;
                case LogLevel.Error:
                    logger.Error(msg);
                    break;
                case LogLevel.Fatal:
                    logger.Fatal(msg);
                    break;
                case LogLevel.Debug:
                    logger.Debug(msg);
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
    #endregion
}

/*
 * Starts the studio. OnStartup shows a splash image that fades out over one second, initialises
 * Global and loads the interface language. It then registers three handlers that write unhandled
 * exceptions from the dispatcher, from unobserved tasks and from other threads to Log.LogShow at
 * Fault level.
 */
using BraviLio.Common.WPF.Core;

using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;

namespace BraviLio.Studio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            SplashScreen splashScreen = new SplashScreen("Resources\\Splash.png");
            // With false the splash does not close by itself; the next call starts a one-second
            // fade-out.
            splashScreen.Show(false);
            splashScreen.Close(new TimeSpan(0, 0, 1));

            // The exception handlers are subscribed only after these two calls, so an exception
            // thrown here does not reach them.
            Global.InitGlobal();
            LanguageManage.LoadLanguage();
            
            //配置全局异常捕捉处理
            base.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            //Task任务线程内未捕获异常处理事件
            TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(TaskScheduler_UnobservedTaskException);
            //非UI线程未捕获异常处理事件(例如自己创建的一个子线程)
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

        }

        void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // Handled is set before logging so the application keeps running even if logging
                // throws; the catch then logs that failure with false instead of true.
                e.Handled = true;
                Log.LogShow("App_DispatcherUnhandledException::Handled::" + e.Exception.Message + " INFO::" + e.Exception.StackTrace, LogLevel.Fault, true);
            }
            catch (Exception ex)
            {
                Log.LogShow("App_DispatcherUnhandledException::" + ex.Message + " INFO::" + ex.StackTrace, LogLevel.Fault, false);
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            StringBuilder error = new StringBuilder();
            // When IsTerminating is true the process still ends; this handler only records the
            // message.
            if (e.IsTerminating)
            {
                error.Append("程序发生致命错误，将终止，请联系运营商！\n");
            }
            error.Append("捕获未处理异常：");
            if (e.ExceptionObject is Exception)
            {
                error.Append(((Exception)e.ExceptionObject).Message);
            }
            else
            {
                error.Append(e.ExceptionObject);
            }
            Log.LogShow($"CurrentDomain_UnhandledException::{error}", LogLevel.Fault);
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Log.LogShow("TaskScheduler_UnobservedTaskException::" + e.Exception.Message + " INFO::" + e.Exception.StackTrace, LogLevel.Fault);
            // Marks the exception as observed so the runtime does not escalate it further.
            e.SetObserved();
        }
    }
}

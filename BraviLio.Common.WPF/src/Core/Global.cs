/*
 * Holds process-wide services in one static GlobalVar and offers helpers that make an element
 * follow the rendered size of another named element. UIInvoker stays null until InitGlobal runs.
 */
using System.Windows;
using System.Windows.Data;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Common.WPF.Core.Handler;

namespace BraviLio.Common.WPF.Core
{
    public class Global
    {
        public static void InitGlobal()
        {
            @var.MessageHandler = new MessageHandlerFactory();
            @var.UIInvoker = new UIInvoker();
        }

        public static GlobalVar @var = new GlobalVar();

        /// <summary>
        /// ElementName is resolved in the target's name scope, so the source must share it; IsAsync
        /// fetches the source value off the UI thread.
        /// </summary>
        public static void BindingHeightPeoperty(FrameworkElement target, string sourceName)
        {
            var heightBinding = new Binding();
            heightBinding.ElementName = sourceName;
            heightBinding.Path = new PropertyPath("ActualHeight");
            heightBinding.IsAsync = true;
            target.SetBinding(FrameworkElement.HeightProperty, heightBinding);
        }

        public static void BindingWidthPeoperty(FrameworkElement target, string sourceName)
        {
            var heightBinding = new Binding();
            heightBinding.ElementName = sourceName;
            heightBinding.Path = new PropertyPath("ActualWidth");
            heightBinding.IsAsync = true;
            target.SetBinding(FrameworkElement.WidthProperty, heightBinding);
        }
        public static void BindingWidthAndHeightPeoperty(FrameworkElement target, string sourceName)
        {
            BindingWidthPeoperty(target, sourceName);
            BindingHeightPeoperty(target, sourceName);
        }

        /// <summary>
        /// Creating an instance replaces the shared MessageHandler with a new factory and leaves
        /// UIInvoker as it was.
        /// </summary>
        public Global()
        {
            @var.MessageHandler = new MessageHandlerFactory();
        }
    }

    public class GlobalVar
    {
        public MessageHandlerFactory MessageHandler { get; set; }

        /// <summary>
        /// Zero until some caller stores a thread id.
        /// </summary>
        private int _mainThreadId = 0;
        public int MainThreadId
        {
            get { return _mainThreadId; }
            set { _mainThreadId = value; }
        }
        public IUIInvoker UIInvoker;
    }
}

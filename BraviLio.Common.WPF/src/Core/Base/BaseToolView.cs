/*
 * Base of a tool's settings view. The view's own content sits between a menu bar (TopContent:
 * run, continuous run, stop and a save button that stays hidden until
 * ShowMenuBarControlSaveButton) and a line that shows the last run message (SetRunMessage).
 * The menu buttons call the view's RunAsync, ContinueRun and Stop; the save button raises
 * ApplicationCommands.Save for the host. GetResultView lists the images the view offers for
 * display.
 */
namespace BraviLio.Common.WPF.Core.Base;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using BraviLio.Core;
using BraviLio.Tool;

public class BaseToolView : UserControl
{
    private readonly Button _saveButton;
    private readonly TextBlock _runMessage;

    public BaseToolView(ITool tool)
    {
        Tool = tool;

        var runButton = new Button { Content = "Run", Margin = new Thickness(2) };
        runButton.Click += (sender, e) => RunAsync();
        var continueRunButton = new Button { Content = "Continue", Margin = new Thickness(2) };
        continueRunButton.Click += (sender, e) => ContinueRun();
        var stopButton = new Button { Content = "Stop", Margin = new Thickness(2) };
        stopButton.Click += (sender, e) => Stop();
        _saveButton = new Button { Content = "Save", Margin = new Thickness(2), Visibility = Visibility.Collapsed, Command = ApplicationCommands.Save };

        var menuBar = new StackPanel { Orientation = Orientation.Horizontal };
        menuBar.Children.Add(runButton);
        menuBar.Children.Add(continueRunButton);
        menuBar.Children.Add(stopButton);
        menuBar.Children.Add(_saveButton);
        TopContent = menuBar;

        _runMessage = new TextBlock { Margin = new Thickness(2) };

        // 菜单栏在上，运行信息在下，视图内容居中
        var root = new FrameworkElementFactory(typeof(DockPanel));
        var top = new FrameworkElementFactory(typeof(ContentControl));
        top.SetValue(DockPanel.DockProperty, Dock.Top);
        top.SetBinding(ContentControl.ContentProperty, new Binding(nameof(TopContent)) { RelativeSource = RelativeSource.TemplatedParent });
        var bottom = new FrameworkElementFactory(typeof(ContentControl));
        bottom.SetValue(DockPanel.DockProperty, Dock.Bottom);
        bottom.SetValue(ContentControl.ContentProperty, _runMessage);
        root.AppendChild(top);
        root.AppendChild(bottom);
        root.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
        Template = new ControlTemplate(typeof(BaseToolView)) { VisualTree = root };
    }

    public ITool Tool { get; }

    /// <summary>
    /// 顶部菜单栏
    /// </summary>
    public FrameworkElement TopContent { get; }

    public virtual void RunAsync()
    {
    }

    public virtual void ContinueRun()
    {
    }

    public virtual void Stop()
    {
    }

    public virtual List<ResultImage> GetResultView()
    {
        return new List<ResultImage>();
    }

    /// <summary>
    /// 显示运行信息，失败时为红色
    /// </summary>
    public void SetRunMessage(string message, RunResult result = RunResult.Success)
    {
        _runMessage.Text = message;
        _runMessage.Foreground = result == RunResult.Success ? Brushes.Green : Brushes.Red;
    }

    public void ShowMenuBarControlSaveButton()
    {
        _saveButton.Visibility = Visibility.Visible;
    }
}

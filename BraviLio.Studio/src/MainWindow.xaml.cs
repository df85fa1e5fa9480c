/*
 * Runs the studio's main window: it creates, opens, saves and closes one project at a time and
 * shows the project's nested tool blocks as tabs. An opened root block flows through
 * CreateRootToolBlockPage into CreateTabPage, which files each tab under its tool block's
 * Identity. Three collections must stay in step: MainGrid.Items, MainWindowViewModel.TabItems and
 * MainWindowViewModel.ToolPageList. Every close path removes entries from all of them.
 * Message-handler callbacks let tool-block controls open, close and rename child tabs. The four
 * layout flags switch the toolbox and the two bottom panels between a docked layout and a floating
 * pop-up layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Common.WPF;
using BraviLio.Common.WPF.Core.Handler;
using Global = BraviLio.Common.WPF.Core.Global;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;
using BraviLio.Studio.View;
using BraviLio.Studio.ViewModel;
using BraviLio.Tool;
using BraviLio.Tool.UI;
using BraviLio.Tool.UI.Common;
using BraviLio.Tool.UI.View;
using BraviLio.Tool.UI.ViewModel;
using BraviLio.Tool.UI.VisualDesigner.UI;
using MessageBox = System.Windows.MessageBox;

namespace BraviLio.Studio
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// When true, the toolbox floats over the tab area in outer grid column 3 and is shown only
        /// on demand. When false, it is docked into column 1. MainWindow_Loaded flips this flag
        /// before first use.
        /// </summary>
        private bool ToolBoxAutoHideFlag = false;
        /// <summary>
        /// Holds the last toolbox width recorded by a close or a splitter drag. Zero means no width
        /// has been recorded yet, so every reader falls back to ToolBoxGrid.ActualWidth.
        /// </summary>
        private double ToolBoxGridWidth = 0d;
        /// <summary>
        /// One flag governs both the Immediate and Output panels. True means they overlay the
        /// bottom of the tab area in row 1 and pop up on demand. False means they are docked into
        /// row 3 below the row splitter.
        /// </summary>
        private bool MainToolBoxAutoHideFlag = true;
        /// <summary>
        /// Holds the caption of the bottom panel opened last. MainGridSplitter_MouseMove compares
        /// it with the localized headers to decide which panel's row to resize.
        /// </summary>
        private string ActiveMainToolBoxName = "";

        /// <summary>
        /// Stays non-null only while the new-project dialog exists. Its Closed handler resets it to
        /// null, so the next request builds a fresh window.
        /// </summary>
        private Window AddProjectWindow;

        /// <summary>
        /// Replaced whenever CreateAddProjectWindow builds a new window. AddProjectWindow_Closed reads
        /// the chosen FullPath and Name from it.
        /// </summary>
        private AddProjectViewModel _AddProjectViewModel;

        /// <summary>
        /// Serves as the window's DataContext. It owns TabItems (tool block Identity to tab),
        /// ToolPageList and the root ToolBlock that the handlers below share.
        /// </summary>
        public MainWindowViewModel MainWindowViewModel = new MainWindowViewModel();

        /// <summary>
        /// Scratch list that GetToolBlockIdentity fills. CloseAllChildrenToolBlock empties it
        /// before and after each use, so it holds nothing between calls.
        /// </summary>
        List<string> ToolBlockIdentityList = new List<string>();

        /// <summary>
        /// Win32 call used by ClearMemory. Passing -1 for both sizes asks the system to remove as
        /// many pages as possible from the process working set.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);

        /// <summary>
        /// A single callback serves both the open/save and the close tab messages. It tells them
        /// apart by the message id it receives.
        /// </summary>
        private IMessageCallback OperateTabPageCallback;

        private IMessageCallback RenameTabPageCallback;

        /// <summary>
        /// Order matters in this constructor: controls must exist before the log callback and list
        /// bindings touch them, and the licence check runs before any project is loaded.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // A refused licence asks the application to shut down; nothing else is set up then.
            if (!CheckLicense())
                return;

            // Installed before the first log line, so "Start" and the command-line arguments
            // already reach the Output list.
            InitCallBack();

            Log.LogShow("Start", LogLevel.INFO);

            // Element 0 is the executable path. A first argument is treated as a project file
            // path, e.g. [exe, C:\p\a.proj] has Length 2 and loads C:\p\a.proj.
            string[] commandStr = Environment.GetCommandLineArgs();
            foreach (var item in commandStr)
            {
                Log.LogShow(item, LogLevel.INFO);
            }

            if (commandStr.Length > 1)
            {
                if (!String.IsNullOrEmpty(commandStr[1]))
                {
                    if (!MainWindowViewModel.OpenProject(out var toolBlock, commandStr[1]))
                    {
                        Log.LogShow($"加载工程：{MainWindowViewModel.ToolBlock?.Name}出错！", LogLevel.INFO);
                        return;
                    }
                    else
                    {
                        // A successful open can still yield no tool block. A root tab is built
                        // only when one came back.
                        if (toolBlock != null)
                        {
                            CreateRootToolBlockPage(toolBlock);
                        }
                    }
                }
            }

            // The lists are bound to the view model's collections, so later additions by the log
            // callback and property refreshes appear without further code.
            Immediate_ListView.ItemsSource = MainWindowViewModel?.PropertyList;
            Output_listView.ItemsSource = MainWindowViewModel?.LogList;
            this.DataContext = MainWindowViewModel;
            if (MainWindowViewModel != null)
            {
                // The toolbox control is built once from ToolList. Language_Click later asks the
                // view model to renew the toolbox content.
                ToolBoxRow.Children.Add(new ToolBoxControl(MainWindowViewModel.ToolList));
            }

            Loaded += MainWindow_Loaded;
            Closed += MainWindow_Closed;
            Closing += MainWindow_Closing;

            // These routed commands come from the view model. The home tab's New and Open buttons
            // raise ProjectCommand with a ProjectCommandType parameter.
            CommandBindings.Add(new CommandBinding(MainWindowViewModel?.TabCloseCommand, TabCloseCommandHandler));
            CommandBindings.Add(new CommandBinding(MainWindowViewModel?.ProjectCommand, ProjectCommandHandler));
            CommandBindings.Add(new CommandBinding(MainWindowViewModel?.MenuItemCommand, MenuItemCommandHandler));
            
            // Tool-block controls raise these messages through the global handler to open or close
            // child tabs and to rename them.
            OperateTabPageCallback = new MessageCallback(OnOperateTabPageCallback);
            RenameTabPageCallback = new MessageCallback(OnRenameTabPage);
            Global.var.MessageHandler?.RegisterMessage(eMessageID.OpenOrSaveAboutToolBlockTabPage, OperateTabPageCallback);
            Global.var.MessageHandler?.RegisterMessage(eMessageID.CloseAboutToolBlockTabPage, OperateTabPageCallback);
            Global.var.MessageHandler?.RegisterMessage(eMessageID.RenameTabPage, RenameTabPageCallback);
        }

        private bool CheckLicense()
        {
            // Item1 is a status code where any non-zero value sends the user to the licence
            // dialog. Item2 is handed to that dialog.
            var isLicenseFlag=LicenseManage.isLicense();
            if (isLicenseFlag.Item1!=0)
            {
                var licenseWindow = new LicenseManageWindow(isLicenseFlag.Item2);
                licenseWindow.ShowDialog();
                // If the dialog is dismissed without a positive result, the application is asked
                // to shut down.
                if (!licenseWindow.Result)
                {
                    Application.Current.Shutdown();
                    return false;
                }
            }
            return true;
        }

        private void MenuItemCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // Parameters of any other type are ignored, unlike in ProjectCommandHandler, which
            // casts directly.
            if (e.Parameter is ProjectCommandType)
            {
                ProjectHandler((ProjectCommandType)e.Parameter);
            }
        }

        /// <summary>
        /// Closing is prompted only when a project tab is present and a project path is set. Cancel
        /// aborts the close. Yes and No both close the project, e.g. one project tab open and No
        /// leads to CloseProject without saving, and the window closes.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (MainGrid.Items.Count == 1)
            {
                TabItem tab = MainGrid.Items[0] as TabItem;
                // Both the localized header and the fixed name must match, so a project tab that
                // merely shares the home page's title is not mistaken for it.
                if (tab!=null&& tab.Header.Equals(LanguageManage.GetString("HomePage_HeaderName"))&&tab.Name.Equals(Utility.HomeTabName))
                {
                    return;
                }
            }
            if (MainGrid.Items.Count >=1&&  Project.ProjectFilePath!=null)
            {
                if (!SaveProject())
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    Project.CloseProject();
                }
            }
        }

        /// <summary>
        /// Returns whether the caller may go on, not whether anything was saved. Yes saves and
        /// returns true, No returns true without saving, and Cancel (or closing the box) returns
        /// false.
        /// </summary>
        private bool SaveProject()
        {
            bool isGoon = true;
            MessageBoxResult messageBoxResult = MessageBox.Show(this, LanguageManage.GetString("Message_Tips_SaveOrNot"), LanguageManage.GetString("Message_Tips"), MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (messageBoxResult.Equals(MessageBoxResult.Yes))
            {
                MainWindowViewModel.SaveProject();
            }
            else if (messageBoxResult.Equals(MessageBoxResult.Cancel))
            {
                isGoon = false;
            }

            return isGoon;
        }

        /// <summary>
        /// Builds one tool-block tab and registers it. A page whose block is already open is left
        /// untouched and is not selected. treeItem becomes the new control's parent tree node.
        /// </summary>
        private void CreateTabPage(ToolPageViewModel page, TreeItem treeItem = null)
        {
            // A page without a tool block falls back to the identity "1". The null check further
            // down stops such a page before anything is registered.
            string indentity = page.ToolBlock?.Identity ?? "1";

            MainWindowViewModel.TabItems.TryGetValue(indentity, out TabItem tabItem);
            if (tabItem != null)
            {
                return;
            }

            string path = page.ToolBlock?.Name ?? "DefaultToolBlock";
            TabItem newTabItem = new TabItem();
            newTabItem.Header = path;
            newTabItem.Style = FindResource("DefaultTabItem") as Style;
            if (page.ToolBlock == null)
            {
                return;
            }

            // Tag keeps the identity so the tab can be matched back to TabItems.
            ToolBlockControl toolBlockControl = new ToolBlockControl(page, page.ToolBlock);
            toolBlockControl.ParentToolBlockItem = treeItem;
            newTabItem.Content = toolBlockControl;
            newTabItem.Tag = indentity;

            // The currently selected tab is the parent page. It must get ChildToolPage before
            // selection moves to the new tab below, or the link would point at the wrong control.
            TabItem SelectedItem = MainGrid.SelectedItem as TabItem;
            if (SelectedItem != null)
            {
                ToolBlockControl control = SelectedItem.Content as ToolBlockControl;
                if (control != null)
                {
                    control.ChildToolPage = page;
                }
            }

            MainGrid.Items.Add(newTabItem);
            MainGrid.SelectedItem = newTabItem;

            // The duplicate check at the top keeps Add from throwing, and ToolPageList receives
            // the matching page, preserving the one-page-per-identity rule that later Single()
            // lookups need.
            MainWindowViewModel.TabItems.Add(indentity, newTabItem);
            MainWindowViewModel.ToolPageList?.Add(page);

        }

        private void ProjectCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter must be a ProjectCommandType, because it is cast without a
            // type check.
            ProjectHandler((ProjectCommandType)e.Parameter);

        }

        private void ProjectHandler(ProjectCommandType param)
        {
            // Only one project may be open at a time. The home tab is never entered in TabItems,
            // so it does not count toward the open tabs.
            if (MainWindowViewModel.TabItems.Count > 0)
            {
                MessageBox.Show(LanguageManage.GetString("Message_Tips_IsOpendProject"));
                return;
            }

            if (param.Equals(ProjectCommandType.NewProject))
            {
                CreateAddProjectWindow();
            }
            else if (param.Equals(ProjectCommandType.LoadProject))
            {
                LoadProject();
            }

        }

        private void LoadProject()
        {
            // Link lines on the current page are cleared before a new project replaces it.
            TabItem SelectedItem = MainGrid.SelectedItem as TabItem;
            if (SelectedItem != null)
            {
                ToolBlockControl control = SelectedItem.Content as ToolBlockControl;
                if (control != null)
                {
                    control.ClearLinkLine();
                }
            }
            
            if (!MainWindowViewModel.OpenProject(out ToolBlock toolBlock))
            {
                Log.LogShow($"加载工程：{MainWindowViewModel.ToolBlock?.Name}出错！", LogLevel.INFO);
                return;
            }
            else
            {
                if (toolBlock != null)
                {
                    CreateRootToolBlockPage(toolBlock);
                }
            }
        }

        private void CreateAddProjectWindow()
        {
            // The view model and the window are built only when no window exists. The window is
            // shown modeless, so the result is handled in its Closed event.
            if (AddProjectWindow == null)
            {
                _AddProjectViewModel = new AddProjectViewModel();
                AddProjectWindow = new Window();
                AddProjectWindow.Width = AddProjectWindowSize.WindowWidth;
                AddProjectWindow.Height = AddProjectWindowSize.WindowHeight;
                AddProjectWindow.Owner = this;
                AddProjectWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                AddProjectWindow.Content = new AddProjectControl(_AddProjectViewModel);
                AddProjectWindow.Title = global::BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("HomePage_Title");
                AddProjectWindow.Closed += AddProjectWindow_Closed;
            }

            AddProjectWindow.Show();
            AddProjectWindow.Activate();
        }

        private void AddProjectWindow_Closed(object sender, EventArgs e)
        {
            // An empty FullPath means the dialog produced no project, and only the window
            // reference is reset.
            if (!string.IsNullOrWhiteSpace(_AddProjectViewModel?.FullPath))
            {
                // The project file is created first, so the SaveProject call further down writes
                // to this new path.
                Project.CreateProject(_AddProjectViewModel.FullPath);

                if (MainWindowViewModel.ToolPageList?.Count > 0)
                {
                    MainWindowViewModel.ToolPageList?.Clear();
                }
                // A new project starts with one empty root block. Its name comes from the dialog,
                // e.g. a null Name gives "DefaultToolBlock", and it is set before CreateTabPage so
                // the tab header shows it.
                ToolBlock toolBlock = new ToolBlock();
                ToolPageViewModel viewModel = new ToolPageViewModel(toolBlock);
                viewModel.LoadToolsTreeViewData();
                MainWindowViewModel.InitCurrentPageViewModel(viewModel);
                toolBlock.Name = _AddProjectViewModel.Name ?? "DefaultToolBlock";
                // The root block is recorded before the tab exists. TabCloseCommandHandler
                // compares against it to tell the root tab from child tabs.
                MainWindowViewModel.ToolBlock = viewModel.ToolBlock;
                CreateTabPage(viewModel);
                // Saving right away means the new project exists on disk before the user edits it.
                MainWindowViewModel.SaveProject(); 
                CloseHomePage();
                MainWindowViewModel.IsDesignerBtnEnable = true;
            }

            AddProjectWindow = null;
        }

        /// <summary>
        /// The home tab is removed from the tab control, not destroyed, so OpenHomePage can re-add
        /// the same instance.
        /// </summary>
        private void CloseHomePage()
        {
            if (MainGrid.Items.Contains(HomeTab))
            {
                MainGrid.Items.Remove(HomeTab);
            }
        }

        private void OpenHomePage()
        {
            if (!MainGrid.Items.Contains(HomeTab))
            {
                MainGrid.Items.Add(HomeTab);
            }

            HomeTab.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shared by startup, Open and the designer reload. It resets the page list, makes the root
        /// page current, creates its tab, records the root block and enables the designer menu.
        /// </summary>
        private void CreateRootToolBlockPage(ToolBlock toolBlock)
        {
            MainWindowViewModel.ToolPageList?.Clear();

            MainWindowViewModel.GetPropertyList();

            ToolPageViewModel viewModel = new ToolPageViewModel(toolBlock);
            viewModel.LoadToolsTreeViewData();
            MainWindowViewModel.InitCurrentPageViewModel(viewModel);
            CreateTabPage(viewModel);

            MainWindowViewModel.ToolBlock = viewModel.ToolBlock;

            Log.LogShow($"已加载工程：{MainWindowViewModel.ToolBlock?.Name}", LogLevel.INFO);

            CloseHomePage();
            MainWindowViewModel.IsDesignerBtnEnable = true;
        }

        /// <summary>
        /// Tears down the whole project view. Every tab in TabItems (root and children) leaves the
        /// tab control, then every page view model is cleared. The root control is notified last,
        /// once its view models are cleared. The home tab is not in TabItems and stays as it is.
        /// </summary>
        private void CloseRootToolBlockPage(ToolBlockControl control)
        {
            foreach (var page in MainWindowViewModel.TabItems)
            {
                MainGrid?.Items.Remove(page.Value);
            }
            MainWindowViewModel.TabItems.Clear();
            MainWindowViewModel.CurrentPageViewModel?.Clear();
            MainWindowViewModel.CurrentPageViewModel = null;
            foreach (var item in MainWindowViewModel.ToolPageList)
            {
                item?.Clear();
            }

            MainWindowViewModel.ToolPageList.Clear();

            MainWindowViewModel.Clear();
            MainWindowViewModel.IsDesignerBtnEnable = false;
            control.OnToolBlockClosed();
        }

        /// <summary>
        /// Handles three cases: the home tab is only removed, the root tab closes the whole
        /// project, and a child tab closes just itself.
        /// </summary>
        private void TabCloseCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            var rec = e.Source as TabItem;
            if (rec != null)
            {
                // The header may be the literal "Home" or the localized title, but the tab's name
                // must also match the home tab name.
                if (object.Equals(rec.Header, "Home") || object.Equals(rec.Header, LanguageManage.GetString("HomePage_HeaderName")))
                {
                    if (object.Equals(rec.Name, Utility.HomeTabName))
                    {
                        CloseHomePage();
                        return;
                    }
                }         
            }

            // The command parameter carries the closing tab's tool block Identity and is used for
            // the child-tab case.
            string indentity = e.Parameter?.ToString() ?? string.Empty;
            var src = e.Source as TabItem;
            if (src != null)
            {
                ToolBlockControl control = src.Content as ToolBlockControl;
                if (control != null)
                {
                    var viewModel = control.DataContext as ToolPageViewModel;
                    // A tab is the root when its block equals the recorded root block. Closing it
                    // goes through the save prompt first, and Cancel leaves everything open.
                    if (viewModel != null && viewModel.ToolBlock != null && viewModel.ToolBlock.Equals(MainWindowViewModel.ToolBlock))
                    {
                        if (!SaveProject())
                        {
                            return;
                        }
                        // Order: the view is torn down, then the project closes, then memory is
                        // reclaimed.
                        CloseRootToolBlockPage(control);
                        Project.CloseProject();
                        ClearMemory();
                        return;
                    }
                    else if (!String.IsNullOrEmpty(indentity) && MainWindowViewModel.TabItems.ContainsKey(indentity))
                    {
                        // Single() requires exactly one page with this identity. CreateTabPage's
                        // duplicate check keeps it so.
                        var vm = MainWindowViewModel.ToolPageList.Where(t => t.ToolBlock != null && t.ToolBlock.Identity.Equals(indentity)).Single();
                        MainGrid?.Items.Remove(MainWindowViewModel.TabItems[indentity]);
                        MainWindowViewModel.TabItems.Remove(indentity);
                        MainWindowViewModel.ToolPageList.Remove(vm);
                        vm?.Clear();
                    }
                    control.OnToolBlockClosed();
                }
            }
        }

        /// <summary>
        /// Runs after a project closes. A full collection plus waiting for finalizers releases what
        /// the closed pages held before the working set is trimmed, and the elapsed milliseconds
        /// are logged.
        /// </summary>
        private void ClearMemory()
        {
            Log.LogShow("ClearMemory Starting...",LogLevel.INFO, false);
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
          
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
            stopwatch.Stop();
            Log.LogShow($"ClearMemory End: {stopwatch.ElapsedMilliseconds}ms.", LogLevel.INFO, false);
        }

        /// <summary>
        /// Closes the open tabs of every tool block nested at any depth under toolBlock, but not
        /// toolBlock's own tab. Tabs whose content is not a ToolBlockControl with a
        /// ToolPageViewModel are skipped.
        /// </summary>
        private void CloseAllChildrenToolBlock(ToolBlock toolBlock)
        {
            if (toolBlock == null)
            {
                return;
            }

            ToolBlockIdentityList.Clear();
            GetToolBlockIdentity(toolBlock.Tools);
            foreach (var item in ToolBlockIdentityList)
            {
                if (MainWindowViewModel.TabItems.ContainsKey(item))
                {
                    ToolBlockControl control = (MainWindowViewModel.TabItems[item].Content as ToolBlockControl);
                    if (control != null)
                    {
                        var itemVM = control.DataContext as ToolPageViewModel;
                        if (itemVM != null)
                        {
                            MainWindowViewModel.ToolPageList.Remove(itemVM);
                            MainGrid?.Items.Remove(MainWindowViewModel.TabItems[item]);
                            MainWindowViewModel.TabItems.Remove(item);
                        }
                    }
                }
            }      
            ToolBlockIdentityList.Clear();
        }

        /// <summary>
        /// Depth-first walk that appends each nested block's Identity once. For example, tools
        /// [A(ToolBlock) holding B(ToolBlock), C] yields [A, B], and a second visit to A adds
        /// nothing.
        /// </summary>
        private void GetToolBlockIdentity(IReadOnlyList<ITool> tools)
        {
            // The filtered snapshot is iterated, and recursion goes as deep as the blocks are
            // nested.
            foreach (ToolBlock toolBlock in tools.Where(t => t is ToolBlock).ToList())
            {
                if (!ToolBlockIdentityList.Contains(toolBlock.Identity))
                {
                    ToolBlockIdentityList.Add(toolBlock.Identity);
                }
                GetToolBlockIdentity(toolBlock.Tools);
            }
        }

        /// <summary>
        /// Shutdown order: the image viewer is told to close, the log callback is detached so later
        /// log calls no longer invoke this window's dispatcher, then after a 200 ms pause the
        /// project is closed and the IO library released before the application ends.
        /// </summary>
        private void MainWindow_Closed(object sender, System.EventArgs e)
        {
            Global.var.MessageHandler?.SendMessage(eMessageID.ImageViewer, "close");
            Log.LogUpdateAction = null;
            System.Threading.Thread.Sleep(200);
            Project.CloseProject();
            BraviLio.App.Pcvl_IO.DeinitLib();
            Application.Current.Shutdown();
        }

        private void MainWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Forcing the flag to true makes the hide handler take its docking branch, so the
            // toolbox starts docked in column 1 with the flag false and the pin angle at 0. The
            // handler ignores its arguments, so passing nulls is fine.
            ToolBoxAutoHideFlag = true;
            ToolBox_Hide_MouseDown(null, null);
        }

        private void InitCallBack()
        {
            // An action already installed is kept. Only a missing one is replaced.
            if (Log.LogUpdateAction == null)
            {
                Log.LogUpdateAction = (string log, LogLevel level, bool flag) =>
                {
                    // Invoke runs synchronously on the UI thread, so the logging thread waits
                    // until the line is added.
                    this.Dispatcher.Invoke(new System.Action(() =>
                    {
                        // Once the list holds more than 200 entries, the next log clears it first,
                        // e.g. at 201 entries the next line leaves 1.
                        if (MainWindowViewModel.LogList.Count > 200)
                        {
                            MainWindowViewModel.LogList.Clear();
                        }

                        MainWindowViewModel.LogList.Add(new LogViewModel() { Info = log, TimeStr = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") });

                        // Failures while scrolling to the newest line are swallowed, so they never
                        // reach the code that logged.
                        try
                        {
                            Output_listView.ScrollIntoView(Output_listView.Items[Output_listView.Items.Count - 1]);
                        }
                        catch { }                 
                    }));
                };
            }
        }

        /// <summary>
        /// A floating toolbox is hidden first. Immediate and Output share one row, so opening one
        /// hides the other.
        /// </summary>
        private void Main_Immediate_Button_Click(object sender, RoutedEventArgs e)
        {
            if (ToolBoxAutoHideFlag)
            {
                ToolBoxGrid.Visibility = Visibility.Hidden;
            }
            // The button caption is the localized header. The fallback applies only when sender is
            // not a Button.
            ActiveMainToolBoxName = (sender as Button)?.Content.ToString() ?? LanguageManage.GetString("Main_Immediate_Head");
            OutputWindow.Visibility = Visibility.Hidden;
            // When docked, the outer row takes the panel's current height and the panel's own
            // splitter row collapses, because the row-3 splitter does the resizing. When floating,
            // the button toggles visibility.
            if (!MainToolBoxAutoHideFlag)
            {
                MainToolBoxRow.Height = new GridLength(ImmediateWindow.ActualHeight);
                ImmediateGridSplitterRow.Height = new GridLength(0);
                ImmediateWindow.Visibility = Visibility.Visible;
                ImmediateWindow.Focus();
            }
            else
            {
                if (ImmediateWindow.Visibility == Visibility.Visible)
                {
                    ImmediateWindow.Visibility = Visibility.Hidden;
                }
                else
                {
                    ImmediateWindow.Visibility = Visibility.Visible;
                    ImmediateGridSplitterRow.Height = new GridLength(3);
                    ImmediateWindow.Focus();
                }
            }
        }

        /// <summary>
        /// Mirrors Main_Immediate_Button_Click for the Output panel.
        /// </summary>
        private void Main_Output_Button_Click(object sender, RoutedEventArgs e)
        {
            if (ToolBoxAutoHideFlag)
            {
                ToolBoxGrid.Visibility = Visibility.Hidden;
            }
            ActiveMainToolBoxName = (sender as Button)?.Content.ToString() ?? LanguageManage.GetString("Main_Output_Head");
            ImmediateWindow.Visibility = Visibility.Hidden;
            if (!MainToolBoxAutoHideFlag)
            {
                MainToolBoxRow.Height = new GridLength(OutputWindow.ActualHeight);
                OutputGridSplitterRow.Height = new GridLength(0);
                OutputWindow.Visibility = Visibility.Visible;
            }
            else
            {
                if (OutputWindow.Visibility == Visibility.Visible)
                {
                    OutputWindow.Visibility = Visibility.Hidden;
                }
                else
                {
                    OutputWindow.Visibility = Visibility.Visible;
                    OutputGridSplitterRow.Height = new GridLength(3);
                }
            }
        }

        /// <summary>
        /// Closing hides the panel and resets the pin arrow to 90. If the panels were docked, both
        /// panels return to the floating layout in row 1 because they share one flag.
        /// </summary>
        private void Output_Close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            OutputWindow.Visibility = Visibility.Hidden;
            MainWindowViewModel.OutPutAutoHideAngle = 90;
            if (!MainToolBoxAutoHideFlag)
            {
                MainToolBoxRow.Height = new GridLength(0);
                MainGridSplitterRow.Height = new GridLength(0);
                OutputGridSplitterRow.Height = new GridLength(3);
                OutputWindow.VerticalAlignment = VerticalAlignment.Bottom;
                ImmediateWindow.VerticalAlignment = VerticalAlignment.Bottom;
                Grid.SetRow(ImmediateWindow, 1);
                Grid.SetRow(OutputWindow, 1);
                MainToolBoxAutoHideFlag = true;
            }
        }
        /// <summary>
        /// The pin toggles docking for both panels. Docking gives row 3 the Output panel's current
        /// height, turns on the 3 px outer splitter, turns off the panel's inner splitter, and
        /// moves both panels there top-aligned.
        /// </summary>
        private void Output_AutoHide_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MainToolBoxAutoHideFlag)
            {
                MainToolBoxRow.Height = new GridLength(OutputWindow.ActualHeight);
                MainGridSplitterRow.Height = new GridLength(3);
                OutputGridSplitterRow.Height = new GridLength(0);
                OutputWindow.VerticalAlignment = VerticalAlignment.Top;
                ImmediateWindow.VerticalAlignment = VerticalAlignment.Top;
                Grid.SetRow(OutputWindow, 3);
                Grid.SetRow(ImmediateWindow, 3);
                MainToolBoxAutoHideFlag = false;
                // The angle drives the pin glyph's RotateTransform: 0 means docked, 90 means
                // floating.
                MainWindowViewModel.OutPutAutoHideAngle = 0;
            }
            else
            {
                // Undocking reverses every step above and hides the Output panel.
                MainToolBoxRow.Height = new GridLength(0);
                MainGridSplitterRow.Height = new GridLength(0);
                OutputGridSplitterRow.Height = new GridLength(3);
                OutputWindow.VerticalAlignment = VerticalAlignment.Bottom;
                ImmediateWindow.VerticalAlignment = VerticalAlignment.Bottom;
                Grid.SetRow(OutputWindow, 1);
                Grid.SetRow(ImmediateWindow, 1);
                MainToolBoxAutoHideFlag = true;
                OutputWindow.Visibility = Visibility.Hidden;
                MainWindowViewModel.OutPutAutoHideAngle = 90;
            }
        }

        /// <summary>
        /// Mirrors Output_Close_MouseDown, hiding the Immediate panel and leaving Output as it was.
        /// </summary>
        private void Immediate_Close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ImmediateWindow.Visibility = Visibility.Hidden;
            MainWindowViewModel.ImmediateAutoHideAngle = 90;
            if (!MainToolBoxAutoHideFlag)
            {
                MainToolBoxRow.Height = new GridLength(0);
                ImmediateGridSplitterRow.Height = new GridLength(3);
                MainGridSplitterRow.Height = new GridLength(0);
                OutputWindow.VerticalAlignment = VerticalAlignment.Bottom;
                ImmediateWindow.VerticalAlignment = VerticalAlignment.Bottom;
                Grid.SetRow(ImmediateWindow, 1);
                Grid.SetRow(OutputWindow, 1);
                MainToolBoxAutoHideFlag = true;
            }
        }

        /// <summary>
        /// Mirrors Output_AutoHide_MouseDown, using the Immediate panel's height. Undocking hides
        /// only the Immediate panel.
        /// </summary>
        private void Immediate_AutoHide_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MainToolBoxAutoHideFlag)
            {
                MainToolBoxRow.Height = new GridLength(ImmediateWindow.ActualHeight);
                OutputWindow.VerticalAlignment = VerticalAlignment.Top;
                ImmediateWindow.VerticalAlignment = VerticalAlignment.Top;
                MainToolBoxAutoHideFlag = false;
                ImmediateGridSplitterRow.Height = new GridLength(0);
                MainGridSplitterRow.Height = new GridLength(3);
                Grid.SetRow(OutputWindow, 3);
                Grid.SetRow(ImmediateWindow, 3);
                MainWindowViewModel.ImmediateAutoHideAngle = 0;
            }
            else
            {
                MainToolBoxRow.Height = new GridLength(0);
                MainToolBoxAutoHideFlag = true;
                ImmediateWindow.Visibility = Visibility.Hidden;
                OutputWindow.VerticalAlignment = VerticalAlignment.Bottom;
                ImmediateWindow.VerticalAlignment = VerticalAlignment.Bottom;
                ImmediateGridSplitterRow.Height = new GridLength(3);
                MainGridSplitterRow.Height = new GridLength(0);
                Grid.SetRow(OutputWindow, 1);
                Grid.SetRow(ImmediateWindow, 1);
                MainWindowViewModel.ImmediateAutoHideAngle = 90;
            }
        }

        private void ToolBox_Button_Click(object sender, RoutedEventArgs e)
        {
            // Floating bottom panels are dismissed so they don't overlap the toolbox.
            if (MainToolBoxAutoHideFlag)
            {
                ImmediateWindow.Visibility = Visibility.Hidden;
                OutputWindow.Visibility = Visibility.Hidden;
            }

            // When docked, the button only shows the toolbox. When floating, it toggles
            // visibility.
            if (!ToolBoxAutoHideFlag)
            {
                ToolBoxGrid.Visibility = Visibility.Visible;
            }
            else
            {
                if (ToolBoxGrid.Visibility == Visibility.Visible)
                {
                    ToolBoxGrid.Visibility = Visibility.Hidden;
                }
                else
                {
                    ToolBoxGrid.Visibility = Visibility.Visible;
                    // The overlay layout is restored: a 3 px inner splitter, and the main column
                    // at the remembered width (or the current width when none is stored), with a
                    // minimum of 20.
                    ToolBoxGridSplitColumn.Width = new GridLength(3);
                    ToolBoxEmptyBlockColumn.Width = new GridLength(1, GridUnitType.Star);
                    ToolBoxMainColumn.Width = new GridLength(ToolBoxGridWidth > 0 ? ToolBoxGridWidth : ToolBoxGrid.ActualWidth);
                    ToolBoxMainColumn.MinWidth = 20;
                    ToolBoxGrid.HorizontalAlignment = HorizontalAlignment.Left;
                }
            }
        }


        /// <summary>
        /// Toggles the toolbox between docked (column 1) and floating (column 3, drawn above the
        /// tabs by its ZIndex). For example, with no stored width and ActualWidth 220, the docked
        /// column becomes 220 wide.
        /// </summary>
        private void ToolBox_Hide_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ToolBoxEmptyBlockColumn.Width = new GridLength(0);
            // Docking lets the inner column fill the outer column and swaps the inner splitter for
            // the outer column-2 splitter.
            if (ToolBoxAutoHideFlag)
            {
                ToolBoxColumn.Width = new GridLength(ToolBoxGridWidth > 0 ? ToolBoxGridWidth : ToolBoxGrid.ActualWidth);
                ToolBoxMainColumn.Width = new GridLength(5, GridUnitType.Star);
                MainColumnGridSplitter.Width = new GridLength(3);
                ToolBoxGridSplitColumn.Width = new GridLength(0);
                ToolBoxGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                Grid.SetColumn(ToolBoxGrid, 1);
                ToolBoxAutoHideFlag = false;
                MainWindowViewModel.ToolBoxAutoHideAngle = 0;
            }
            else
            {
                // Floating collapses column 1, fixes the inner column width, re-enables the inner
                // splitter and hides the toolbox until the button is clicked.
                ToolBoxColumn.Width = new GridLength(0);
                ToolBoxMainColumn.Width = new GridLength(ToolBoxGridWidth > 0 ? ToolBoxGridWidth : ToolBoxGrid.ActualWidth);
                MainColumnGridSplitter.Width = new GridLength(0);
                ToolBoxGridSplitColumn.Width = new GridLength(3);
                ToolBoxGrid.Visibility = Visibility.Hidden;
                ToolBoxGrid.HorizontalAlignment = HorizontalAlignment.Left;
                Grid.SetColumn(ToolBoxGrid, 3);
                ToolBoxAutoHideFlag = true;
                MainWindowViewModel.ToolBoxAutoHideAngle = 90;
            }
        }

        private void ToolBox_Close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindowViewModel.ToolBoxAutoHideAngle = 90;
            ToolBoxGrid.Visibility = Visibility.Hidden;
            // When docked, the width is remembered before collapsing, so reopening restores the
            // same size. After this the toolbox is in the floating layout.
            if (!ToolBoxAutoHideFlag)
            {
                ToolBoxGridWidth = ToolBoxGrid.ActualWidth;
                ToolBoxColumn.Width = new GridLength(0);
                MainColumnGridSplitter.Width = new GridLength(0);
                ToolBoxGridSplitColumn.Width = new GridLength(3);
                ToolBoxEmptyBlockColumn.Width = new GridLength(0);
                Grid.SetColumn(ToolBoxGrid, 3);
                ToolBoxAutoHideFlag = true;
            }
        }

        /// <summary>
        /// Re-adds the home tab if an earlier close removed it, then focuses it.
        /// </summary>
        private void HomeMenu_Button_Click(object sender, RoutedEventArgs e)
        {
            OpenHomePage();
            HomeTab.Focus();
        }

        /// <summary>
        /// A press anywhere in the tab area dismisses whichever panels are floating. Docked panels
        /// stay visible.
        /// </summary>
        private void MainGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ToolBoxAutoHideFlag)
            {
                ToolBoxGrid.Visibility = Visibility.Hidden;
            }
            if (MainToolBoxAutoHideFlag)
            {
                ImmediateWindow.Visibility = Visibility.Hidden;
                OutputWindow.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Saves without the Yes/No/Cancel prompt and confirms only when the save reports success.
        /// </summary>
        private void Save_Button_Click(object sender, RoutedEventArgs e)
        {
            if (MainWindowViewModel.SaveProject())
            {
                MessageBox.Show("已保存");
            }
        }

        /// <summary>
        /// Open and New both go through ProjectHandler, so the one-project rule applies to the
        /// toolbar buttons too.
        /// </summary>
        private void Open_Button_Click(object sender, RoutedEventArgs e)
        {
            ProjectHandler(ProjectCommandType.LoadProject);
        }

        private void SaveLocal_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }


        private void NewMenu_Button_Click(object sender, RoutedEventArgs e)
        {
            ProjectHandler(ProjectCommandType.NewProject);
        }

        private void Language_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                // Tag holds the language name. Choosing the language already active does nothing.
                if (!object.Equals(item.Tag, LanguageManage.Type.ToString()))
                {
                    Global.var.MessageHandler?.SendMessage(eMessageID.SwitchLanguage, item.Header);

                    // The headers are DynamicResource strings, so they are compared with the
                    // localized names of the language still active at this point.
                    if (string.Equals(item.Header.ToString(), LanguageManage.GetString("Chinese")))
                    {
                        LanguageManage.ChangeLanguage(LanguageType.Chinese);
                    }
                    else if (string.Equals(item.Header.ToString(), LanguageManage.GetString("English")))
                    {
                        LanguageManage.ChangeLanguage(LanguageType.English);
                    }
                    // The toolbox is renewed after the switch so its tool names follow the new
                    // language.
                    MainWindowViewModel.ToolBoxReNew();
                }

            }
        }

        /// <summary>
        /// Only while the panels are docked and the left button is dragging does the active panel's
        /// main row take the space below the tab row, e.g. MainColumn 600 minus tab row 380 gives
        /// 220. An empty or unmatched active name resizes nothing.
        /// </summary>
        private void MainGridSplitter_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!MainToolBoxAutoHideFlag)
            {
                if (e.LeftButton == MouseButtonState.Pressed) //drag
                {
                    if (string.Equals(ActiveMainToolBoxName, LanguageManage.GetString("Main_Immediate_Head")))
                    {
                        ImmediateWindowMainRow.Height = new GridLength(MainColumn.ActualHeight - MainTabControlRow.ActualHeight);
                    }
                    else if (string.Equals(ActiveMainToolBoxName, LanguageManage.GetString("Main_Output_Head")))
                    {
                        OutputWindowMainRow.Height = new GridLength(MainColumn.ActualHeight - MainTabControlRow.ActualHeight);
                    }

                }
            }
        }

        /// <summary>
        /// Hooked to both the outer and the inner toolbox splitters. It records the width during a
        /// drag so later show, dock and close steps restore it.
        /// </summary>
        private void ToolBoxGridSplitter_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ToolBoxGridWidth = ToolBoxGrid.ActualWidth;
            }
        }

        /// <summary>
        /// Selecting a tool-block tab makes its page the current one. The home tab has no
        /// ToolBlockControl and changes nothing.
        /// </summary>
        private void MainGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl tabControl = sender as TabControl;
            if (tabControl != null)
            {
                TabItem item = tabControl.SelectedItem as TabItem;
                if (item != null)
                {
                    ToolBlockControl control = item.Content as ToolBlockControl;
                    if (control != null)
                    {
                        ToolPageViewModel vm = control.DataContext as ToolPageViewModel;
                        if (vm != null)
                        {
                            MainWindowViewModel.InitCurrentPageViewModel(vm);
                        }
                    }
                }
            }
        }

        private void OnOperateTabPageCallback(int msg, object what)
        {
            // The open message carries a Tuple of the parent tree item and the block, and both
            // must be non-null. An already open block's tab is selected and made current.
            // Otherwise a new child page is built with that tree item as its parent.
            if (msg == Convert.ToInt32(eMessageID.OpenOrSaveAboutToolBlockTabPage))
            {
                var tuple = what as Tuple<TreeItem, ToolBlock>;
                if (tuple != null)
                {
                    if (tuple.Item1 != null)
                    {
                        if (tuple.Item2 != null)
                        {
                            MainWindowViewModel.TabItems.TryGetValue(tuple.Item2.Identity, out TabItem item);
                            if (item != null)
                            {
                                var control = item.Content as ToolBlockControl;
                                if (control != null)
                                {
                                    var toolPageViewModel=control.DataContext as ToolPageViewModel;
                                    if(toolPageViewModel!=null)
                                    {
                                        MainWindowViewModel.InitCurrentPageViewModel(toolPageViewModel);
                                        MainGrid.SelectedItem = item;
                                    }
                                }
                            }
                            else
                            {
                                // CreateTabPage links the currently selected page as parent before
                                // selecting the new tab, so the page is made current only
                                // afterwards.
                                ToolPageViewModel toolPage = new ToolPageViewModel(tuple.Item2);
                                toolPage.LoadToolsTreeViewData();
                                CreateTabPage(toolPage, tuple.Item1);
                                MainWindowViewModel.InitCurrentPageViewModel(toolPage);
                                
                            }
                        }
                    }


                }
            }
            else if (msg == Convert.ToInt32(eMessageID.CloseAboutToolBlockTabPage))
            {
                // The close message carries a block Identity. Only the tab and the page-list entry
                // are removed, and Single() relies on each identity having exactly one page.
                var indentity=what as string;
                if (indentity != null)
                {
                    if (MainWindowViewModel.TabItems.ContainsKey(indentity) && !String.IsNullOrEmpty(indentity) && MainWindowViewModel.TabItems.ContainsKey(indentity))
                    {
                        var vm = MainWindowViewModel.ToolPageList.Where(t => t.ToolBlock != null && t.ToolBlock.Identity.Equals(indentity)).Single();
                        MainGrid?.Items.Remove(MainWindowViewModel.TabItems[indentity]);
                        MainWindowViewModel.TabItems.Remove(indentity);
                        MainWindowViewModel.ToolPageList.Remove(vm);
                    }
                }
            }
        }
        /// <summary>
        /// Renames the open tab whose key matches the block's Identity. A block without an open tab
        /// is ignored.
        /// </summary>
        private void OnRenameTabPage(int msg,object what)
        {
            if(msg==Convert.ToInt32(eMessageID.RenameTabPage))
            {
                var toolBlock = what as ToolBlock;
                if (toolBlock != null)
                {
                    if (MainWindowViewModel.TabItems.TryGetValue(toolBlock.Identity,out TabItem tabPage))
                    {
                        tabPage.Header = toolBlock.Name;
                    }
                }

            }
        }

        /// <summary>
        /// The version window is modal and owned by the main window.
        /// </summary>
        private void About_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var mWindow = new VersionWindow();
            mWindow.Owner = this;
            mWindow.ShowDialog();
        }

        /// <summary>
        /// Opens the layout designer for the saved project. It needs a project path, and the save
        /// prompt's Cancel aborts.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if(String.IsNullOrEmpty(Project.ProjectFilePath))
            {
                return;
            }
            if(!SaveProject())
            {
                return;
            }
            var designerWindow = new Window();
            DesignerControl designerControl=new DesignerControl(Project.ProjectFilePath);
            designerWindow.Height = 620;
            designerWindow.Width = 1170;
            designerWindow.Content = designerControl;
            designerWindow.Owner = this;
            designerWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Only camera tools directly inside the root block have their cameras closed, and this
            // happens before the designer opens. Nested blocks are not searched.
            var cameraSourceTools=MainWindowViewModel.ToolBlock?.Tools.Where(tool => tool is CameraSourceTool).ToList();

            foreach(var tool in cameraSourceTools)
            {
                var cameraSourceTool = tool as CameraSourceTool;
                if(cameraSourceTool != null)
                {
                    cameraSourceTool.closeCamera();
                }
            }
            // The designer reports through this callback whether the project file changed. A
            // change closes the root view, reloads the project from the same path and rebuilds the
            // tabs.
            designerControl.OnDesignerWindowClosing = (needToUpdateProject) =>
            {
                if (needToUpdateProject)
                {
                    if (MainWindowViewModel == null)
                    {
                        return;
                    }
                    // The first page is the root, because CreateRootToolBlockPage clears the list
                    // before adding it and child pages are appended later.
                    if (MainWindowViewModel.ToolPageList.FirstOrDefault() != null)
                    {
                        var item = MainWindowViewModel.ToolPageList.FirstOrDefault();
                        if (item != null && item.ToolBlock != null)
                        {
                            MainWindowViewModel.TabItems.TryGetValue(item.ToolBlock.Identity, out var tabPage);
                            if (tabPage != null)
                            {
                                var toolBlockControl = tabPage.Content as ToolBlockControl;
                                if (toolBlockControl != null)
                                {
                                    CloseRootToolBlockPage(toolBlockControl);
                                }
                            }
                        }
                    }
                    if (!MainWindowViewModel.OpenProject(out var toolBlock, Project.ProjectFilePath))
                    {
                        Log.LogShow($"加载工程：{MainWindowViewModel.ToolBlock?.Name}出错！", LogLevel.INFO);
                        return;
                    }
                    else
                    {
                        if (toolBlock != null)
                        {
                            CreateRootToolBlockPage(toolBlock);
                        }
                    }
                }
            };


            // ShowDialog blocks until the designer closes, so the callback runs within this call.
            // The callback is then detached so the control keeps no reference to this window.
            designerWindow.ShowDialog();
            designerControl.OnDesignerWindowClosing = null;
        }

        /// <summary>
        /// A missing temp-tools folder is created, and nothing is then offered for restore. If a
        /// saved camera tool exists, the user may reopen it. A file that doesn't load as a
        /// CameraSourceTool leaves window null, so a fresh window is used.
        /// </summary>
        private void CameraMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CameraSourceStandaloneWindow window = null;
            if (!System.IO.Directory.Exists(BraviLio.Common.WPF.Utility.TempToolsPath))
            {
                System.IO.Directory.CreateDirectory(BraviLio.Common.WPF.Utility.TempToolsPath);
            }
            else
            {
                var path = System.IO.Path.Combine(BraviLio.Common.WPF.Utility.TempToolsPath, BraviLio.Common.WPF.Utility.TempToolsName_CameraSource);
                if (System.IO.File.Exists(path))
                {
                    var msgStr = global::BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("CameraSourceControl_Alert7");
                    if (MessageBox.Show(msgStr, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        var tempTool = global::BraviLio.Serialization.BasaltSerializer.LoadObjectFromFile(path) as global::BraviLio.Tool.CameraSourceTool;
                        if (tempTool != null)
                        {
                            window = new CameraSourceStandaloneWindow(tempTool);
                        }
                    }
                }
            }
            if (window == null)
            {
                window = new CameraSourceStandaloneWindow();
            }
            window.Width = ToolWindowSize.WindowWidth;
            window.Height = ToolWindowSize.WindowHeight;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

            window.Owner = this;

            window.ShowDialog();
        }

        /// <summary>
        /// The setup helper always starts fresh, with no temp-file restore.
        /// </summary>
        private void SetupHelper_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetupHelperWindow window = new SetupHelperWindow();
            window.Width = global::BraviLio.Tool.UI.Common.ToolWindowSize.WindowWidth;
            window.Height = global::BraviLio.Tool.UI.Common.ToolWindowSize.WindowHeight;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            window.Title = global::BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("SetupHelperTool_Name");

            window.Owner = this;

            window.ShowDialog();
        }

        /// <summary>
        /// Same restore pattern as the camera window, using the hand-eye calibration temp file and
        /// the common restore prompt.
        /// </summary>
        private void HandEyeCalib_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            HandEyeCalibWindow window = null;
            if (!System.IO.Directory.Exists(BraviLio.Common.WPF.Utility.TempToolsPath))
            {
                System.IO.Directory.CreateDirectory(BraviLio.Common.WPF.Utility.TempToolsPath);
            }
            else
            {
                var path = System.IO.Path.Combine(BraviLio.Common.WPF.Utility.TempToolsPath, BraviLio.Common.WPF.Utility.TempToolsName_HandEyeCalib);
                if (System.IO.File.Exists(path))
                {
                    var msgStr = global::BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("Common_Alert1");
                    if (MessageBox.Show(msgStr, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        var tempTool = global::BraviLio.Serialization.BasaltSerializer.LoadObjectFromFile(path) as global::BraviLio.Tool.HandEyeCalibTool;
                        if (tempTool != null)
                        {
                            window = new HandEyeCalibWindow(tempTool);
                        }
                    }
                }
            }
            if (window == null)
            {
                window = new HandEyeCalibWindow();
            }
            window.Width = ToolWindowSize.WindowWidth;
            window.Height = ToolWindowSize.WindowHeight;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            window.Title = global::BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("HandEyeCalibTool_Name");

            window.Owner = this;

            window.ShowDialog();
        }

        /// <summary>
        /// Same restore pattern, using the multi-camera calibration temp file.
        /// </summary>
        private void MultiCamCalib_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MultiCamCalibWindow window = null;
            if (!System.IO.Directory.Exists(BraviLio.Common.WPF.Utility.TempToolsPath))
            {
                System.IO.Directory.CreateDirectory(BraviLio.Common.WPF.Utility.TempToolsPath);
            }
            else
            {
                var path = System.IO.Path.Combine(BraviLio.Common.WPF.Utility.TempToolsPath, BraviLio.Common.WPF.Utility.TempToolsName_MultiCamCalib);
                if (System.IO.File.Exists(path))
                {
                    var msgStr = global::BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("Common_Alert1");
                    if (MessageBox.Show(msgStr, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        var tempTool = global::BraviLio.Serialization.BasaltSerializer.LoadObjectFromFile(path) as global::BraviLio.Tool.MultiCamCalibTool;
                        if (tempTool != null)
                        {
                            window = new MultiCamCalibWindow(tempTool);
                        }
                    }
                }
            }
            if (window == null)
            {
                window = new MultiCamCalibWindow();
            }
            window.Width = ToolWindowSize.WindowWidth;
            window.Height = ToolWindowSize.WindowHeight;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            window.Title = global::BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("MultiCamCalibTool_Name");

            window.Owner = this;

            window.ShowDialog();
        }

        /// <summary>
        /// Same restore pattern, using the multi-camera merge temp file.
        /// </summary>
        private void MultiCamMerge_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MultiCamMergeWindow window = null;
            if (!System.IO.Directory.Exists(BraviLio.Common.WPF.Utility.TempToolsPath))
            {
                System.IO.Directory.CreateDirectory(BraviLio.Common.WPF.Utility.TempToolsPath);
            }
            else
            {
                var path = System.IO.Path.Combine(BraviLio.Common.WPF.Utility.TempToolsPath, BraviLio.Common.WPF.Utility.TempToolsName_MultiCamMerge);
                if (System.IO.File.Exists(path))
                {
                    var msgStr = global::BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("Common_Alert1");
                    if (MessageBox.Show(msgStr, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        var tempTool = global::BraviLio.Serialization.BasaltSerializer.LoadObjectFromFile(path) as global::BraviLio.Tool.MultiCamMergeTool;
                        if (tempTool != null)
                        {
                            window = new MultiCamMergeWindow(tempTool);
                        }
                    }
                }
            }
            if (window == null)
            {
                window = new MultiCamMergeWindow();
            }
            window.Width = ToolWindowSize.WindowWidth;
            window.Height = ToolWindowSize.WindowHeight;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            window.Title = global::BraviLio.Common.WPF.Core.Theme.LanguageManage.GetString("MultiCamMergeTool_Name");

            window.Owner = this;

            window.ShowDialog();
        }

        private void Help_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string url = "https://support.example/products/000000";

            try
            {
                // Shell execution is needed for a web address to open in the default handler under
                // .NET 6.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                // Only a Win32 error with this specific code falls back to launching explorer with
                // the address. Any other exception is shown in a message box.
                if (noBrowser.ErrorCode == -2147467259)
                    System.Diagnostics.Process.Start("explorer", url);
            }
            catch (Exception other)
            {
                MessageBox.Show(other.Message);
            }
        }
    }
}

/*
 * Backs the new-project dialog: one routed command from the view model carries the parameter "add"
 * or "more", which either creates the project or fills the path with a folder picked by the user.
 * Creation runs a fixed chain of checks and asks for confirmation before the view model does the
 * work; only a successful result closes the host window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Common.WPF;
using BraviLio.Studio.ViewModel;

namespace BraviLio.Studio.View
{
    /// <summary>
    /// AddProjectControl.xaml 的交互逻辑
    /// </summary>
    public partial class AddProjectControl : System.Windows.Controls.UserControl
    {
        private AddProjectViewModel _viewModel;
        public AddProjectControl(AddProjectViewModel viewModel)
        {
            this.InitializeComponent();
            _viewModel = viewModel;
            this.DataContext = _viewModel;
            // The binding is added on this control, so the command is handled only while it is
            // raised from inside this view.
            this.CommandBindings.Add(new CommandBinding(_viewModel.Command,CommandHandler));
            this.Name_TextBox.Focus();
        }

        private void CommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is compared as a string, so "add" and "more" must be spelled exactly;
            // any other value is ignored.
            string param= e.Parameter.ToString() ?? "";
            if (object.Equals(param,"add"))
            {
                this.Add();
            }
            else if (object.Equals(param, "more"))
            {
                this.SelectFolder();
            }
        }

        private void SelectFolder()
        {
            _viewModel.Path = BraviLio.Common.WPF.Utility.GetFolderPath();
        }

        private void Add()
        {
            // Checks run in order and stop at the first failure: the path, then the name, then a
            // Yes/No warning that shows the project suffix, where No cancels.
            if (this._viewModel.IsPathNull())
            {
                MessageBox.Show(LanguageManage.GetString("Message_FileNull"));
                return;
            }
            if (this._viewModel.IsName())
            {
                MessageBox.Show(LanguageManage.GetString("Message_IsName"));
                return;
            }
            if (this._viewModel.IsHave())
            {
                var res= MessageBox.Show(String.Format(LanguageManage.GetString("Message_IsHave"),AddProjectViewModel.Suffix),LanguageManage.GetString("Message_Tips"),MessageBoxButton.YesNo,MessageBoxImage.Warning);
                if (res== MessageBoxResult.No) { return; }
            }

            // A failed result keeps the dialog open with a message, so the user can change the
            // name or path and try again.
            AddProjectRes result=this._viewModel.AddProject();    

            switch (result)
            {
                case AddProjectRes.Success:
                    Window.GetWindow(this).Close();
                    break;
                case AddProjectRes.FileExists:
                    MessageBox.Show(LanguageManage.GetString("Message_ProjectIsHave"));
                    break;
                case AddProjectRes.DirectoryExists:
                    MessageBox.Show(LanguageManage.GetString("Message_ProjectDirIsHave"));
                    break;
                default:
                    break;
            }

        }

    }
}

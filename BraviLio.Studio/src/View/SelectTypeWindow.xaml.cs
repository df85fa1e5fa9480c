/*
 * Lists the public types of the BraviLio.Core namespace as children of one root node, which
 * is named after the loaded assembly's manifest module, and reports the user's pick to the caller.
 * Clicking a node's text stores that node's Type and turns the confirm button on or off. Both
 * buttons go through CloseWindow, so OnWindowClosing runs before the window closes: it gets the
 * chosen type after confirm and null after cancel.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Studio.View
{
    public partial class SelectTypeWindow : Window
    {
        private ObservableCollection<PinsViewModel> _properties;
        private Type _selectedType = null;

        /// <summary>
        /// Only the two buttons invoke this; closing the window any other way skips the callback.
        /// </summary>
        public Action<Type> OnWindowClosing;

        public SelectTypeWindow()
        {
            InitializeComponent();

            Assembly asm = Assembly.Load(@"BraviLio, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
            _properties = new ObservableCollection<PinsViewModel>();
            Tree.ItemsSource = _properties;

            PinsViewModel pmRoot = new PinsViewModel(asm.ManifestModule.Name);
            _properties.Add(pmRoot);

            Type[] ts = asm.GetExportedTypes().Where(t => t.Namespace == "BraviLio.Core").ToArray();
            foreach (Type item in ts)
            {
                // Skips static classes, which are both sealed and abstract and cannot be
                // instantiated.
                if (item.IsSealed == true && item.IsAbstract == true) continue;
                PinsViewModel pmRootItem = new PinsViewModel();
                pmRootItem.TextName = item.Name;
                pmRootItem.Type = item;
                pmRoot.Childern.Add(pmRootItem);
            }
        }

        private void ConfirmBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            _selectedType = null;
            CloseWindow();
        }

        private void CloseWindow()
        {
            OnWindowClosing?.Invoke(_selectedType);
            Close();
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is TextBlock item)
            {
                PinsViewModel dataContext = item.DataContext as PinsViewModel;
                if (dataContext != null)
                {
                    // A node with no text is ignored, so the earlier selection and the button
                    // state stay as they were.
                    if (string.IsNullOrEmpty(dataContext.TextName))
                        return;

                    // A node without a Type turns confirm off, but _selectedType still holds any
                    // earlier pick.
                    if (dataContext.Type == null)
                    {
                        ConfirmBtn.IsEnabled = false;
                        return;
                    }

                    ConfirmBtn.IsEnabled = true;
                    _selectedType = dataContext.Type;
                }
            }
        }
    }
}

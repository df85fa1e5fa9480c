/*
 * Shows the designer's placed visual objects in a list box and tells a listener which one the user
 * clicked. The ItemSource dependency property hands its collection to the inner list box. When the
 * left mouse button is released over an item, that item's VisualObject data context is passed to
 * the SelectionChange callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BraviLio.Tool.UI.VisualDesigner.UI.OutlineGrid
{
    /// <summary>
    /// OutlineView.xaml 的互動邏輯
    /// </summary>
    public partial class OutlineView : UserControl
    {
        public static readonly DependencyProperty ItemSourceProperty =
           DependencyProperty.Register(nameof(ItemSource),
                    typeof(System.Collections.IEnumerable), typeof(OutlineView),
                        new PropertyMetadata(null, OnItemSourcePropertyChanged));
        /// <summary>
        /// WPF calls this whenever ItemSource changes. A null value is ignored, so the list box
        /// keeps showing the previous collection.
        /// </summary>
        private static void OnItemSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var outline = d as OutlineView;
            var itemsource = e.NewValue as System.Collections.IEnumerable;
            if (outline != null && itemsource != null)
            {
                outline.outlineListbox.ItemsSource = itemsource;
            }

        }
        /// <summary>
        /// This is a plain delegate field, so assigning it replaces any earlier handler. Keyboard
        /// selection does not raise it, and clicking an already selected item raises it again.
        /// </summary>
        public System.Action<BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel.VisualObject> SelectionChange;
        public System.Collections.IEnumerable ItemSource
        {
            get
            {
                return (System.Collections.IEnumerable)GetValue(ItemSourceProperty);
            }
            set
            {
                SetValue(ItemSourceProperty, value);
            }
        }
        public OutlineView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The container style wires this to every ListBoxItem. Items whose data context is not a
        /// VisualObject are skipped without a callback.
        /// </summary>
        private void MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListBoxItem;
            if (item != null)
            {
                var data = item.DataContext as BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel.VisualObject;
                if (data != null)
                {
                    SelectionChange?.Invoke(data);
                }
            }

        }
    }
}

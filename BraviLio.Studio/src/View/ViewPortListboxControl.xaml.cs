/*
 * Wraps a ListBox whose items are drawn as buttons. ItemSource is passed on to the inner list, and
 * clicking an item's button flips IsRendering on the HelixBaseViewModel held in that button's data
 * context.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BraviLio.Studio.View {
    /// <summary>
    /// ViewPortlistboxcontrol.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ViewPortListboxControl : UserControl
    {
        #region [ ItemSource Dependency Property ]
        public IEnumerable ItemSource {
            get { return (IEnumerable)GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemSourceProperty =
            DependencyProperty.Register("ItemSource", typeof(IEnumerable), typeof(ViewPortListboxControl), new PropertyMetadata(
                null, new PropertyChangedCallback(OnItemSourcePropertyChanged)));

        private static void OnItemSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewport = (ViewPortListboxControl)d;
            IEnumerable items = (IEnumerable)e.NewValue;
            // A null new value skips the assignment, so the inner list keeps its earlier items
            // instead of clearing.
            if (viewport != null && items != null)
            {
                viewport.listbox.ItemsSource = items;
                return;
            }
        }
        #endregion

        /// <summary>
        /// Exposes the ListBox named in the XAML so callers can reach it directly.
        /// </summary>
        public ListBox ListBox { get => listbox; }
        public ViewPortListboxControl() {
            InitializeComponent();
        }

        private void OnClick_Render(object sender, RoutedEventArgs e) {
            // 버튼 시그널 처리
            var button = sender as Button;
            // Each button's DataContext is the list item it was generated for, and items that are
            // not a HelixBaseViewModel are ignored.
            if(button != null) {
                // 연동된 뷰모델 가져오기
                if ( button.DataContext is BraviLio.Tool.UI.ViewModel.HelixBaseViewModel vm) {
                    vm.IsRendering = !vm.IsRendering;
                }
            }
        }
    }
}

/*
 * Draws a black two-pixel polyline through DataPoints with a small chevron at its last point, and
 * restyles both when IsSelected becomes true. The main line follows DataPoints through a binding
 * made in the constructor. The chevron is rebuilt only by the DataPoints change callback.
 * Selection styling comes only from the IsSelected change callback, which calls
 * SetupSelectedStatus on the instance.
 */
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Controls;

namespace BraviLio.Studio.View {
    /// <summary>
    /// Transort Line으로 사용하기 위한 커스텀 컨드롤
    /// </summary>
    /// <remarks>
    /// https://stackoverflow.com/questions/2363634/how-to-draw-arrows-on-linebegincap-and-lineendcap-in-wpf
    /// </remarks>
    public class LinkLine : UserControl {

        #region DependencyProperty

        /// <summary>
        /// 선의 위치 데이터 의존성 프로퍼티 ( sample )
        /// </summary>
        public static readonly DependencyProperty DataPointsProperty = DependencyProperty.Register(
            "DataPoints",
            typeof(PointCollection),
            typeof(LinkLine),
            new PropertyMetadata( 
                new PointCollection() { 
                    new Point(8,8),
                    new Point(16,16)
                },
                DataPointsChanged) );

        /// <summary>
        /// Assigning this runs DataPointsChanged, but the registered default value does not, so the
        /// chevron has no points until a value is set.
        /// </summary>
        public PointCollection DataPoints {
            get { return (PointCollection)GetValue(DataPointsProperty); }
            set { SetValue( DataPointsProperty, value); }
        }
        
        /// <summary>
        /// Dependency Property Changed Event <see cref="DataPointsProperty"/>
        /// </summary>
        /// <remarks>
        /// LinkLine's DataPoints 에 대한 처리
        /// </remarks>
        private static void DataPointsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e ) {
            LinkLine control = (LinkLine)d;
            
            // Get last element
            var lastPoint = ((PointCollection)e.NewValue).LastOrDefault();

            // The chevron's tip sits on the last point, and its arms run 5 units right and up or
            // down from it; for a last point of (16,16) this gives (21,21), (16,16), (21,11). An
            // empty collection makes LastOrDefault return the default Point, so the tip lands at
            // (0,0).
            control._lineArrow.Points = new PointCollection {
                new Point(lastPoint.X + 5, lastPoint.Y + 5),
                new Point(lastPoint.X    , lastPoint.Y),
                new Point(lastPoint.X + 5, lastPoint.Y - 5)
            };
        }
        
        /// <summary>
        /// 선택 여부 의존성 프로퍼티
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected",  
            typeof(bool),  
            typeof(LinkLine),  
            new PropertyMetadata( false, 
                new PropertyChangedCallback(OnIsSelectedChanged) ) );

        /// <summary>
        ///  DependencyProperty Wrapper
        /// </summary>
        public bool IsSelected {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        /// <summary>
        /// Dependency Property Changed Event <see cref="IsSelectedProperty"/>
        /// </summary>
        /// <remarks>
        /// LinkLine의 IsSelected 값에 따라서 스타일를 변경함
        /// </remarks>
        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { 
            // The pattern checks pass the new bool on to SetupSelectedStatus, and no other path
            // restyles the two polylines.
            if( d is LinkLine obj) {
                if(e.NewValue is bool newChanged) {
                    obj.SetupSelectedStatus( newChanged );
                }
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// _lineArrow gets its points only from DataPointsChanged, while _lineMain gets them from
        /// the binding set in the constructor.
        /// </summary>
        Polyline _lineMain = new Polyline();
        Polyline _lineArrow = new Polyline();
        Grid _grid = new Grid();

        #endregion

        #region Methods
        public LinkLine() {

            _lineMain.StrokeThickness = 2;
            _lineMain.Stroke = Brushes.Black;

            _lineArrow.StrokeThickness = 2;
            _lineArrow.Stroke = Brushes.Black;

            // Binding the main polyline to this control's own DataPoints redraws it whenever the
            // property changes, with no extra code in the callback.
            Binding binding = new Binding() {
                Source = this,
                Path = new PropertyPath(DataPointsProperty),
            };

            BindingOperations.SetBinding(_lineMain, Polyline.PointsProperty, binding);

            Content = _grid;

            // Both polylines share the grid's single cell and origin, and the arrow is added last,
            // so it draws over the main line.
            _grid.Children.Add(_lineMain);
            _grid.Children.Add(_lineArrow);

            // A click on either polyline selects the line.
            MouseLeftButtonDown += LinkLine_MouseLeftButtonDown;
        }

        /// <summary>
        /// 선택 상테에 따른 폴리선 스타일 변경
        /// </summary>
        private void SetupSelectedStatus(bool isSelected) {
            // Line.Selected.BorderBrush must be defined in the application resources, because
            // FindResource throws when the key is not found.
            if( isSelected ) {
                _lineMain.StrokeThickness = 3;
                _lineArrow.StrokeThickness = 3;
                _lineMain.Stroke = (Brush)Application.Current.FindResource("Line.Selected.BorderBrush");
                _lineArrow.Stroke = (Brush)Application.Current.FindResource("Line.Selected.BorderBrush");
            }
            else {
                // 기본 2 두께
                _lineMain.StrokeThickness = 2;
                // These values match the constructor's, so deselecting returns both lines to their
                // first look.
                _lineArrow.StrokeThickness = 2;
                //기본 블랙 브러시
                _lineMain.Stroke = Brushes.Black;
                _lineArrow.Stroke = Brushes.Black;
            }
        }

        /// <summary>
        /// Line 선택 이벤트 시 IsSelected 값을 참조로 스타일 변경
        /// </summary>
        private void LinkLine_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Setting IsSelected to true runs OnIsSelectedChanged, which applies the selected
            // style; this handler never sets it back to false.
            IsSelected = true;
        }
        #endregion
    }
} 

/*
 * Hosts a WPF design surface built from three stacked layers: a DesignerPanel holding the designed
 * elements, a full-size HitTestProxy, and an AdornerLayer on top. Dependency properties feed a
 * DesignerContext that the constructor creates. The factory properties swap the factories it uses,
 * and the component system factory sets up its systems. RootObject links the root to this host,
 * and HoveredObject moves the hover adorner. Hit testing checks the adorner layer first and then
 * the panel, mapping raw visuals to adorner panels or visual objects. Holding LeftAlt lets
 * repeated selection tests step past components already hit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BraviLio.Common.WPF.Editor.VisualDesigner.Adorners;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Common.WPF.Editor.VisualDesigner.Controls;
using BraviLio.Common.WPF.Editor.VisualDesigner.HitTest;
using BraviLio.Common.WPF.Editor.VisualDesigner.HMI;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using FrameworkElementFactory = BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel.FrameworkElementFactory;

namespace BraviLio.Common.WPF.Editor.VisualDesigner {
    public class VisualDesignerControl : Control, IVisualHost {
#region Events
        /// <summary>
        /// Registered with the Bubble strategy, so handlers on ancestor elements receive the event
        /// too.
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(VisualDesignerControl));
        [Category("Behavior")]
        public event SelectionChangedEventHandler SelectionChanged {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }
#endregion

#region Dependency Object - Visual Component
        /// <summary>
        /// Attached property linking a FrameworkElement to its VisualComponent; its change callback
        /// does nothing.
        /// </summary>
        public static readonly DependencyProperty VisualComponentProperty =
            DependencyProperty.RegisterAttached("VisualComponent", typeof(VisualComponent), typeof(VisualDesignerControl),
            new FrameworkPropertyMetadata(
                null,
                OnVisualComponentPropertyChanged
            ));
        static void OnVisualComponentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        }
        /// <summary>
        /// Throws on a null element; returns null for an element that was never linked.
        /// </summary>
        public static VisualComponent GetVisualComponent(FrameworkElement element) {
            if (element == null)
                throw new ArgumentNullException("element");
            return (VisualComponent)element.GetValue(VisualComponentProperty);
        }
        /// <summary>
        /// Both arguments are required, so this setter cannot clear a link by passing null.
        /// </summary>
        public static void SetVisualComponent(FrameworkElement element, VisualComponent component) {
            if (element == null)
                throw new ArgumentNullException("element");
            if (component == null)
                throw new ArgumentNullException("component");
            element.SetValue(VisualComponentProperty, component);
        }
#endregion
#region Dependency Object - Visual Root Object
        /// <summary>
        /// The coerce callback returns the value unchanged, and the change callback moves the host
        /// link between roots.
        /// </summary>
        public static readonly DependencyProperty RootObjectProperty =
            DependencyProperty.Register("RootObject", typeof(VisualObject), typeof(VisualDesignerControl),
            new PropertyMetadata(
                null,
                OnRootObjectPropertyChanged,
                OnCoerceRootObject
        ));
        static object OnCoerceRootObject(DependencyObject d, object value) {
            return value;
        }
        static void OnRootObjectPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((VisualDesignerControl)d).OnRootObjectPropertyChanged((VisualObject)e.OldValue, (VisualObject)e.NewValue);
        }
        /// <summary>
        /// The old root is detached before the new one is attached, so replacing the root moves the
        /// host link from one object to the other; null on either side is skipped.
        /// </summary>
        protected virtual void OnRootObjectPropertyChanged(VisualObject oldVal, VisualObject newVal) {
            if (oldVal != null)
                oldVal.DetachVisualHost();
            if (newVal != null)
                newVal.AttachVisualHost(this);
        }
        /// <summary>
        /// Root element of the visual project.
        /// </summary>
        public VisualObject RootObject {
            get { return (VisualObject)GetValue(RootObjectProperty); }
            set { SetValue(RootObjectProperty, value); }
        }
        /// <summary>
        /// The explicit interface member exposes the same root object as an IVisualObject.
        /// </summary>
        IVisualObject IVisualHost.RootObject {
            get { return RootObject; }
        }
#endregion
#region Dependency Object - Visual Selected Object
        /// <summary>
        /// The coerce callback passes the value through, and the change hook is an empty virtual
        /// for subclasses.
        /// </summary>
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(VisualObject), typeof(VisualDesignerControl),
            new PropertyMetadata(
                null,
                OnSelectedObjectPropertyChanged,
                OnCoerceSelectedObject
        ));
        static object OnCoerceSelectedObject(DependencyObject d, object value) {
            return value;
        }
        static void OnSelectedObjectPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((VisualDesignerControl)d).OnSelectedObjectPropertyChanged((VisualObject)e.OldValue, (VisualObject)e.NewValue);
        }
        protected virtual void OnSelectedObjectPropertyChanged(VisualObject oldVal, VisualObject newVal) {
        }
        /// <summary>
        /// Setting this property does not call Context.SelectionService; SetSelection below uses
        /// the service instead.
        /// </summary>
        public VisualObject SelectedObject {
            get { return (VisualObject)GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }
#endregion
#region Dependency Object - Visual Selected Objects
        public static readonly DependencyProperty SelectedObjectsProperty =
            DependencyProperty.Register("SelectedObjects", typeof(IEnumerable<VisualObject>), typeof(VisualDesignerControl),
                new PropertyMetadata(
                    null,
                    OnSelectedObjectsPropertyChanged
                ));
        static void OnSelectedObjectsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        }
        /// <summary>
        /// The setter is internal, so only code in this assembly can replace the collection.
        /// </summary>
        public IEnumerable<VisualObject> SelectedObjects {
            get { return (IEnumerable<VisualObject>)GetValue(SelectedObjectsProperty); }
            internal set { SetValue(SelectedObjectsProperty, value); }
        }
#endregion
#region Dependency Object - Hovered Object 
        public static readonly DependencyProperty HoveredObjectProperty =
            DependencyProperty.Register("HoveredObject", typeof(VisualObject), typeof(VisualDesignerControl),
            new PropertyMetadata(
                null,
                OnHoveredObjectPropertyChanged,
                OnCoerceHoveredObject
        ));
        static object OnCoerceHoveredObject(DependencyObject d, object value) {
            return value;
        }
        static void OnHoveredObjectPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((VisualDesignerControl)d).OnHoveredObjectPropertyChanged((VisualObject)e.OldValue, (VisualObject)e.NewValue);
        }
        /// <summary>
        /// The hover adorner is taken off the previous object before it is attached to the new one;
        /// setting null only removes it.
        /// </summary>
        protected virtual void OnHoveredObjectPropertyChanged(VisualObject oldVal, VisualObject newVal) {
            if (oldVal != null)
                UnapplyHoveredAdorner(oldVal);
            if (newVal != null)
                ApplyHoveredAdorner(newVal);
        }
        public VisualObject HoveredObject {
            get { return (VisualObject)GetValue(HoveredObjectProperty); }
            set { SetValue(HoveredObjectProperty, value); }
        }
        /// <summary>
        /// Attaches the single hover adorner held by the context to the visual, then asks the
        /// adorner layer to update all adorners.
        /// </summary>
        internal void ApplyHoveredAdorner(VisualObject visual) {

            Context.HorveredAdorner.Attach(visual);
            AdornerLayer.UpdateAllAdorners(true);
        }
        /// <summary>
        /// The visual argument is not used; the context's one hover adorner is detached wherever it
        /// is.
        /// </summary>
        internal void UnapplyHoveredAdorner(VisualObject visual) {

            Context.HorveredAdorner.Deatch();
            AdornerLayer.UpdateAllAdorners(true);


        }


#endregion
#region Dependency Object - FrameworkElement Factory
        /// <summary>
        /// A null value puts the control's default factory back into the context.
        /// </summary>
        public static readonly DependencyProperty FrameworkElementFactoryProperty =
            DependencyProperty.Register("FrameworkElementFactory", typeof(FrameworkElementFactory), typeof(VisualDesignerControl),
                new FrameworkPropertyMetadata(
                    null,
                    OnFrameworkElementFactoryPropertyChanged
                ));
        /// <summary>
        /// For example, clearing this property stores defaultFrameworkElementFactory in the
        /// context, so assigning null here never leaves the context without a factory.
        /// </summary>
        static void OnFrameworkElementFactoryPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (VisualDesignerControl)d;
            control.Context.FrameworkElementFactory =
                e.NewValue == null ? control.defaultFrameworkElementFactory : (FrameworkElementFactory)e.NewValue;
        }
        public FrameworkElementFactory FrameworkElementFactory {
            get { return (FrameworkElementFactory)GetValue(FrameworkElementFactoryProperty); }
            set { SetValue(FrameworkElementFactoryProperty, value); }
        }
#endregion
#region Dependency Object - VisualModel Factory
        public static readonly DependencyProperty VisualModelFactoryProperty =
            DependencyProperty.Register("VisualModelFactory", typeof(VisualModelFactory), typeof(VisualDesignerControl),
                new FrameworkPropertyMetadata(
                    null,
                    OnVisualModelFactoryChanged
                ));
        /// <summary>
        /// Mirrors the FrameworkElementFactory callback: null falls back to
        /// defaultVisualModelFactory.
        /// </summary>
        static void OnVisualModelFactoryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (VisualDesignerControl)d;
            control.Context.VisualModelFactory =
                e.NewValue == null ? control.defaultVisualModelFactory : (VisualModelFactory)e.NewValue;
        }
        public VisualModelFactory VisualModelFactory {
            get { return (VisualModelFactory)GetValue(VisualModelFactoryProperty); }
            set { SetValue(VisualModelFactoryProperty, value); }
        }
#endregion
#region Dependency Property - VisualModelSystemFactory
        public static readonly DependencyProperty ComponentSystemFactoryProperty =
            DependencyProperty.Register("ComponentSystemFactory",
                typeof(IComponentSystemFactory), typeof(VisualDesignerControl),
                new PropertyMetadata(
                    null,
                    OnComponentSystemFactoryPropertyChanged
                ));
        /// <summary>
        /// Teardown runs in reverse order of setup: the old factory unregisters its systems before
        /// uninitializing, and the new one initializes before registering. Both work on the same
        /// context.
        /// </summary>
        static void OnComponentSystemFactoryPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var control = (VisualDesignerControl)d;
            var newFactory = (IComponentSystemFactory)e.NewValue;
            var oldFactory = (IComponentSystemFactory)e.OldValue;
            if (oldFactory != null) {
                oldFactory.UnregisterSystems(control.Context);
                oldFactory.Uninitialize(control.Context);
            }
            if (newFactory != null) {
                newFactory.Initialize(control.Context);
                newFactory.RegisterSystems(control.Context);
            }
        }
        public IComponentSystemFactory ComponentSystemFactory {
            get { return (IComponentSystemFactory)GetValue(ComponentSystemFactoryProperty); }
            set { SetValue(ComponentSystemFactoryProperty, value); }
        }
#endregion
        /// <summary>
        /// Set once in the constructor; it carries the selection service, the hover adorner and the
        /// active factories.
        /// </summary>
        public DesignerContext Context { get; init; }

        /// <summary>
        /// Components recorded during element-selection hit tests since the last reset; used by
        /// LeftAlt cycling.
        /// </summary>
        List<VisualComponent> hitTestElements = new List<VisualComponent>();
        /// <summary>
        /// Recorded components that have not yet been stepped past; the last entry is the next one
        /// skipped on a LeftAlt hit test.
        /// </summary>
        List<VisualComponent> skippedHitTestElements = new List<VisualComponent>();

        /// <summary>
        /// Fallback factories that the context gets whenever the matching dependency property is
        /// null.
        /// </summary>
        DefaultFrameworkElementFactory defaultFrameworkElementFactory = new DefaultFrameworkElementFactory();
        DefaultVisualModelFactory defaultVisualModelFactory = new DefaultVisualModelFactory();
        internal DesignerPanel itemsContainer;
        HitTestProxy hitTestProxy;

        /// <summary>
        /// Without LeftAlt, both lists are reset, so a plain click starts a new cycle. With LeftAlt
        /// held, they are kept, so a repeated test can step past components hit before.
        /// </summary>
        void RunHitTest(System.Windows.Media.Visual reference, Point point, HitTestFilterCallback filterCallback, HitTestResultCallback resultCallback) {
            if (!Keyboard.IsKeyDown(Key.LeftAlt)) {
                hitTestElements.Clear();
                skippedHitTestElements.Clear();
            }
            VisualTreeHelper.HitTest(reference, filterCallback, resultCallback, new PointHitTestParameters(point));
        }
        /// <summary>
        /// Used for one hit test only: HitTest takes it and resets it to null, so it must be set
        /// again before each call that needs it.
        /// </summary>
        public HitTestFilterCallback CustomHitTestFilterBehavior {
            get; set;
        }
        /// <summary>
        /// Skips invisible or non-hit-testable subtrees, and records visited components so LeftAlt
        /// selection can cycle through overlapping ones.
        /// </summary>
        HitTestFilterBehavior FilterHitTestInvisibleElements(DependencyObject potentialHitTestTarget, HitTestType hitTestType) {

            if (potentialHitTestTarget is UIElement uiElement) {

                // exclude invisible elements during hit test
                if (!uiElement.IsHitTestVisible || uiElement.Visibility != System.Windows.Visibility.Visible)
                    return HitTestFilterBehavior.ContinueSkipSelfAndChildren;

                // get visual element
                var visualElement = VisualObjectHelper.GetVisualComponent(uiElement);
                // Trace with components A then B recorded by a plain click: lists are [A,B] and
                // [A,B]. An Alt test skips B, which is the last entry, leaving skipped [A], so the
                // hit falls through to A. The next Alt test skips A.
                if (hitTestType == HitTestType.ElementSelection) {
                    if (Keyboard.IsKeyDown(Key.LeftAlt)
                        && visualElement is not null
                        && (skippedHitTestElements.LastOrDefault() == visualElement || (hitTestElements.Contains(visualElement) && !skippedHitTestElements.Contains(visualElement)))) {
                        // Removing the entry lets an earlier component become the last one for the
                        // next Alt test.
                        skippedHitTestElements.Remove(visualElement);
                        return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
                    }
                } else {
                    // Any other hit test type discards the cycling state, so hover tests do not
                    // disturb selection cycling.
                    hitTestElements.Clear();
                    skippedHitTestElements.Clear();
                }

                // Each component is recorded once per cycle, in the order the hit test visits it.
                if (visualElement is not null && !hitTestElements.Contains(visualElement)) {
                    hitTestElements.Add(visualElement);
                    skippedHitTestElements.Add(visualElement);
                }
            }
            return HitTestFilterBehavior.Continue;
        }
        /// <summary>
        /// The callback keeps the result and returns false, which stops at the first hit. The
        /// result is therefore the topmost adorner hit, else the topmost surface hit, else NoHit.
        /// </summary>
        public ViewHitTestResult HitTest(Point mousePosition, bool testAdorners, bool testDesignSurface, HitTestType hitTestType) {
            var mouseHover = ViewHitTestResult.NoHit;
            HitTest(mousePosition, testAdorners, testDesignSurface, r => { mouseHover = r; return false; }, hitTestType);
            return mouseHover;
        }
        /// <summary>
        /// The callback receives each hit in turn and returns false to stop; adorners are tested
        /// before the design surface.
        /// </summary>
        public void HitTest(Point mousePosition, bool testAdorners, bool testDesignSurface, Predicate<ViewHitTestResult> callback, HitTestType hitTestType) {
            // Points outside the rendered area return without calling the callback. For example,
            // with a RenderSize of 800x600, the point (801,10) produces nothing.
            if (mousePosition.X < 0 || mousePosition.Y < 0 || mousePosition.X > RenderSize.Width || mousePosition.Y > RenderSize.Height) {
                return;
            }

            var continueHitTest = true;
            // A custom filter replaces the default invisible-element filter entirely, including
            // the LeftAlt cycling.
            var filterCallback = CustomHitTestFilterBehavior ?? (x => FilterHitTestInvisibleElements(x, hitTestType));
            CustomHitTestFilterBehavior = null;

            if (testAdorners) {
                RunHitTest(this.AdornerLayer, mousePosition, filterCallback, (result) => {
                    if (result != null && result.VisualHit != null && result.VisualHit is Visual visualHit) {

                        var vhitResult = new ViewHitTestResult(visualHit);

                        var o = result.VisualHit;
                        // Walks up to the adorner layer. Each AdornerPanel found overwrites the
                        // previous one, so the outermost panel on the path is the one reported.
                        while (o != null && o != AdornerLayer) {
                            if (o is AdornerPanel adornerPanel) {
                                vhitResult.AdornerHit = adornerPanel;
                            }
                            o = VisualTreeHelper.GetParent(o);
                        }
                        continueHitTest = callback(vhitResult);
                        if (!continueHitTest) {
                            return HitTestResultBehavior.Stop;
                        } else {
                            return HitTestResultBehavior.Continue;
                        }
                    } else return HitTestResultBehavior.Continue;
                });
            }
            // The design surface is skipped when the callback already asked to stop during the
            // adorner pass.
            if (continueHitTest && testDesignSurface) {
                RunHitTest(itemsContainer, mousePosition, filterCallback, (result) => {
                    if (result != null && result.VisualHit != null && result.VisualHit is Visual visualHit) {

                        var vhitResult = new ViewHitTestResult(visualHit);

                        var o = result.VisualHit;
                        // Walks up from the raw visual to the nearest ancestor that maps to a
                        // VisualObject. If none is found, VisualObjectHit stays null.
                        while (o != null) {
                            if ((vhitResult.VisualObjectHit = VisualObjectHelper.GetVisualObject(o)) != null) {
                                break;
                            }
                            o = VisualTreeHelper.GetParent(o);
                        }
                        continueHitTest = callback(vhitResult);
                        if (!continueHitTest) {
                            return HitTestResultBehavior.Stop;
                        } else {
                            return HitTestResultBehavior.Continue;
                        }
                    } else return HitTestResultBehavior.Continue;
                });
            }
        }
#region Adorners

        /// <summary>
        /// Exposes the adorner layer's own collection, not a copy.
        /// </summary>
        public ICollection<AdornerPanel> Adorners {
            get {
                return this.AdornerLayer.Adorners;
            }
        }
#endregion

        public AdornerLayer AdornerLayer {
            get; init;
        }

        /// <summary>
        /// Visual children are added bottom to top, and GetVisualChild returns them in the same
        /// order. Focusable together with the MouseDown focus call lets the control receive the
        /// Delete key.
        /// </summary>
        public VisualDesignerControl() {
            Focusable = true;
            MouseDown += VisualDesignerControl_MouseDown;
            KeyDown += OnKeyDown;

            itemsContainer = new DesignerPanel() {
                AllowDrop = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Background = Brushes.Gray
            };


            // The proxy sits above the designed elements and reports a hit everywhere. WPF mouse
            // input over the surface therefore lands on it rather than on the elements below,
            // while HitTest here tests the panel directly.
            hitTestProxy = new HitTestProxy() { Focusable = true, AllowDrop = true };

            AdornerLayer = new AdornerLayer(this);

            // The context receives this control and the default factories; it is initialized
            // before the layers are added as visual children.
            Context = new DesignerContext(this, defaultFrameworkElementFactory, defaultVisualModelFactory);
            Context.Initialize();

            this.AddVisualChild(itemsContainer);
            this.AddVisualChild(hitTestProxy);
            this.AddVisualChild(AdornerLayer);
        }
        /// <summary>
        /// Delete destroys the selected objects one at a time, re-reading the selection on each
        /// pass. The loop ends only when Destroy removes each object from the selection.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            if (Keyboard.IsKeyDown(Key.Delete)) {
                while (Context.SelectionService.SelectedObjects.Count > 0) {
                    VisualObject.Destroy(Context.SelectionService.SelectedObjects.FirstOrDefault());
                }
            }
        }
        void VisualDesignerControl_MouseDown(object sender, MouseButtonEventArgs e) {
            Focus();
        }
        /// <summary>
        /// Select the object in the view.
        /// </summary>
        /// <param name="obj"></param>
        public void SetSelection(VisualObject obj, SelectionTypes mode = SelectionTypes.Auto) {
            if (obj == null)
                throw new ArgumentNullException();

            SetSelection(new[] { obj }, mode);
        }
        /// <summary>
        /// Forwards to the context's selection service; the mode defaults to Auto.
        /// </summary>
        public void SetSelection(ICollection<VisualObject> objs, SelectionTypes mode = SelectionTypes.Auto) {
            if (objs == null)
                throw new ArgumentNullException();

            Context.SelectionService.SetSelectedObjects(objs, mode);
        }
        /// <summary>
        /// Shorthand overloads: no parent means the object goes under the root, and
        /// SelectionTypes.None leaves the selection unchanged.
        /// </summary>
        public void AddVisualObject(VisualObject obj) {
            AddVisualObject(obj, (VisualObject)null, SelectionTypes.None);
        }
        public void AddVisualObject(VisualObject obj, VisualObject parent) {
            AddVisualObject(obj, parent, SelectionTypes.None);
        }
        public void AddVisualObject(VisualObject obj, SelectionTypes mode) {
            AddVisualObject(obj, (VisualObject)null, mode);
        }
        /// <summary>
        /// The object must not belong to any host yet, and a given parent must belong to this
        /// control. Without a parent, the object is added under RootObject. If there is no root
        /// yet, it becomes the root and gets attached through the RootObject change callback.
        /// </summary>
        public void AddVisualObject(VisualObject obj, VisualObject parent, SelectionTypes mode) {
            if (obj == null)
                throw new ArgumentNullException();

            if (obj.VisualHost != null)
                throw new Exception("Object already in control!");

            if (parent != null && parent.VisualHost != this)
                throw new Exception("Parent not in this control!");

            parent = parent == null ? RootObject : parent;
            if (parent == null) {
                RootObject = obj;
            } else {
                parent.AddChild(obj);
            }
            // The selection is changed only after the object is in the tree.
            if (mode != SelectionTypes.None) {
                SetSelection(obj, mode);
            }
        }

        /// <summary>
        /// Remove object from the view.
        /// </summary>
        /// <param name="obj"></param>
        public void RemoveVisualObject(VisualObject obj) {
            if (obj == null)
                throw new ArgumentNullException();

            if (obj.VisualHost != this)
                throw new Exception("Object not exist in this control!");

            if (Context.SelectionService.IsObjectSelected(obj))
                SetSelection(obj, SelectionTypes.Remove);
            obj.DetachVisualHost();

            if (obj.Parent != null)
                obj.Parent.RemoveChild(obj);
            if (obj == RootObject)
                RootObject = null;
        }
        /// <summary>
        /// Hands the current root, which may be null, to the builder as one page.
        /// </summary>
        public void BuildHMI(IHMIBuilder builder) {
            if (builder == null) {
                throw new ArgumentNullException("builder");
            }
            builder.BuildPage(RootObject);
        }

        /// <summary>
        /// Designed elements go into the panel's children, not into this control's three fixed
        /// visual children.
        /// </summary>
        internal void AddChild(FrameworkElement el) {
            Children.Add(el);
        }
        internal void RemoveChild(FrameworkElement el) {
            Children.Remove(el);
        }
        internal UIElementCollection Children {
            get { return itemsContainer.Children; }
        }
        /// <summary>
        /// Index 0 is the panel, 1 the proxy and 2 the adorner layer; this order is also the
        /// drawing order, bottom to top.
        /// </summary>
        protected override System.Windows.Media.Visual GetVisualChild(int index) {
            if (index == 0) return itemsContainer;
            if (index == 1) return hitTestProxy;
            if (index == 2) return AdornerLayer;
            return base.GetVisualChild(index);
        }
        protected override int VisualChildrenCount {
            get { return 3; }
        }
        /// <summary>
        /// Each layer is measured with the full constraint. The control's own desired size is
        /// whatever base.MeasureOverride reports, not the layers' sizes.
        /// </summary>
        protected override Size MeasureOverride(Size constraint) {
            var size = base.MeasureOverride(constraint);
            ((UIElement)itemsContainer).Measure(constraint);
            ((UIElement)this.AdornerLayer).Measure(constraint);
            hitTestProxy.Measure(constraint);
            return size;
        }
        /// <summary>
        /// All three layers get the same rectangle starting at (0,0), so they overlap exactly and
        /// share coordinates. This is why one mouse point can be tested against both the panel and
        /// the adorner layer.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize) {
            var size = base.ArrangeOverride(arrangeSize);
            var rect = new Rect(new Point(0, 0), arrangeSize);
            ((UIElement)itemsContainer).Arrange(rect);
            ((UIElement)this.AdornerLayer).Arrange(rect);
            hitTestProxy.Arrange(rect);
            return size;
        }

        /// <summary>
        /// Claims every point and every geometry as a hit, regardless of position; geometry tests
        /// report the shape as fully contained.
        /// </summary>
        sealed class HitTestProxy : UIElement {
            protected override GeometryHitTestResult HitTestCore(System.Windows.Media.GeometryHitTestParameters hitTestParameters) {
                return new GeometryHitTestResult(this, System.Windows.Media.IntersectionDetail.FullyContains);
            }
            protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters) {
                return new PointHitTestResult(this, hitTestParameters.HitPoint);
            }
        }
    }
}

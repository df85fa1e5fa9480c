/*
 * Holds a placed component's size, position, and event and property bindings, and ties them to a
 * live VisualComponent. Binding fills in unset sizes from the component's element, then sets
 * two-way bindings so edits on either side stay in step. The component type is kept as an
 * assembly-qualified name. Object and PropertyChanged are excluded from serialization, so after a
 * round trip the model has to be attached again through AttachObject.
 */
using Microsoft.CodeAnalysis.Scripting;
using Microsoft.CodeAnalysis.Text;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Tool.UI.VisualDesigner.UI.Controls;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    [Serializable]
    public class BasaltVisualModel : IVisualModel
    {
        #region backing variables
        private double width;
        public double Width
        {
            get => width;
            set => SetProperty(ref width, value);
        }
        private double height;

        public double Height
        {
            get => height;
            set => SetProperty(ref height, value);
        }
        private double x;

        public double X
        {
            get => x;
            set => SetProperty(ref x, value);
        }
        private double y;

        public double Y
        {
            get => y;
            set => SetProperty(ref y, value);
        }
        #endregion

        /// <summary>
        /// The type is stored as a string so the model can be serialized, and it is set once by the
        /// constructor.
        /// </summary>
        private string ComponentTypeToString { get; init; }
        /// <summary>
        /// The stored name is resolved on every read. When it cannot be resolved, object is
        /// returned instead of null.
        /// </summary>
        public Type ComponentType => Type.GetType(ComponentTypeToString ?? "") ?? typeof(object);

        [field: NonSerialized]
        public VisualObject Object { get; internal set; }


        #region Bindings

        /// <summary>
        /// Both views return null until the first binding of that kind is added, because the
        /// dictionaries are created on demand.
        /// </summary>
        IEnumerable<IEventHandlerBinding> IVisualModel.EventBindings
            => EventBindings?.Values;
        IEnumerable<IPropertyBinding> IVisualModel.PropertyBindings
            => PropertyBindings?.Values;
        public Dictionary<string, IEventHandlerBinding> EventBindings { get; private set; }
        public Dictionary<string, IPropertyBinding> PropertyBindings { get; private set; }

        #endregion
        public BasaltVisualModel(Type componentType, VisualObject obj = null)
        {
            ComponentTypeToString = componentType.AssemblyQualifiedName;
            Object = obj;
        }

        #region PropertyChanged
        protected bool SetProperty<T>(ref T field, T value,
       [CallerMemberName] string propertyName = null)
        {
            // Equal values leave the field alone and raise no PropertyChanged. The return value
            // tells the caller whether anything changed.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region BindingHelper
        protected Dictionary<string, IEventHandlerBinding> EnsureEventBindins()
        {
            if (EventBindings == null)
            {
                EventBindings = new Dictionary<string, IEventHandlerBinding>();
            }
            return EventBindings;
        }
        protected Dictionary<string, IPropertyBinding> EnsurePropertyBindings()
        {
            if (PropertyBindings == null)
            {
                PropertyBindings = new Dictionary<string, IPropertyBinding>();
            }
            return PropertyBindings;
        }
        /// <summary>
        /// Bindings are keyed by the target property name. A second binding for the same property
        /// replaces the first, so the last one added wins.
        /// </summary>
        public void AddPropertyBinding(IPropertyBinding binding)
        {
            if (EnsurePropertyBindings().ContainsKey(binding.Property))
            {
                EnsurePropertyBindings().Remove(binding.Property);
            }
            EnsurePropertyBindings().Add(binding.Property, binding);
        }
        /// <summary>
        /// Bindings are keyed by event name, but unlike property bindings a duplicate is ignored
        /// and the first handler added stays.
        /// </summary>
        public void AddEventHandler(IEventHandlerBinding binding)
        {
            if (EnsureEventBindins().ContainsKey(binding.EventName))
            {
                return;
            }
            EnsureEventBindins().Add(binding.EventName, binding);
        }
        #endregion

        public virtual void AttachObject(VisualObject visualObject)
        {
            Object = visualObject;
        }
        /// <summary>
        /// Clears the reference whatever object is passed in.
        /// </summary>
        public virtual void DetachObject(VisualObject visualObject)
        {
            Object = null;
        }
        public virtual void Binding(VisualComponent component)
        {
            // Zero means no size has been set yet, so the element's current size is taken instead.
            // For example, a new model with width 0 on an element 120 wide becomes Width 120
            // before binding. A stored width of 80 is kept and then pushed to the element by the
            // two-way binding.
            if (width == 0) Width = component.Element.Width;
            if (height == 0) Height = component.Element.Height;
            // Width and Height are bound on the element, while X and Y are bound on the component
            // itself.
            component.Element.SetBinding(VisualComponent.WidthProperty, new Binding(nameof(Width)) { Source = this, Mode = BindingMode.TwoWay });
            component.Element.SetBinding(VisualComponent.HeightProperty, new Binding(nameof(Height)) { Source = this, Mode = BindingMode.TwoWay });
            BindingOperations.SetBinding(component, VisualComponent.XProperty, new Binding(nameof(X)) { Source = this, Mode = BindingMode.TwoWay });
            BindingOperations.SetBinding(component, VisualComponent.YProperty, new Binding(nameof(Y)) { Source = this, Mode = BindingMode.TwoWay });
        }
        public virtual void Unbinding(VisualComponent component)
        {
            // Removes every binding on the element, not only the ones set in Binding.
            BindingOperations.ClearAllBindings(component.Element);
            BindingOperations.ClearBinding(component, VisualComponent.XProperty);
            BindingOperations.ClearBinding(component, VisualComponent.YProperty);
        }
        /// <summary>
        /// The base model supplies no name; derived models can override this.
        /// </summary>
        public virtual string GetBindingSourceName()
        {
            return string.Empty;
        }
    }
}

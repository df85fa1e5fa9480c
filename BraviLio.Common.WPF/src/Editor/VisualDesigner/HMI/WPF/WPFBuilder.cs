/*
 * Turns a designer page tree of VisualObject nodes into WPF elements hosted by one VisionControl.
 * BuildPage wraps the VisionControl as the root. Instantiate then walks the children depth first:
 * it creates each node's ComponentType by reflection, sizes it, runs the subclass hook and
 * registers its bindings with the VisionControl. Children are attached through their parent's add
 * and layout delegates, which only the root and Page parents have; both put children on the
 * VisionControl's Canvas at X, Y. Failed binding lookups are collected in Exceptions rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Common.WPF.Editor.VisualDesigner.Utilities;
using BraviLio.Common.WPF.Runtime.WPF.Attributes.Controls;
using BraviLio.Common.WPF.Runtime.WPF.Attributes.Events;
using BraviLio.Common.WPF.Runtime.WPF.Events;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.HMI.WPF;

/// <summary>
/// builds the HMI UI
/// </summary>
public abstract class WPFBuilder : IHMIBuilder
{
    /// <summary>
    /// Subclass hook run for every built element, the root included, after Width and Height are
    /// copied from the component.
    /// </summary>
    protected abstract void BuildFrameworkElement(VisualElement visual, VisualComponent component);

    /// <summary>
    /// Live view of the error list, emptied at the start of each BuildPage; only failed property or
    /// event lookups add to it.
    /// </summary>
    public IEnumerable<Exception> Exceptions => exceptions;

    public VisionControl VisionControl { get; init; }

    /// <summary>
    /// Ancestors of the node being built; the root is never pushed, so Peak returns null while a
    /// top-level child is built.
    /// </summary>
    protected Stack<VisualElement> elementHierarchy = new Stack<VisualElement>();
    private List<Exception> exceptions = new List<Exception>();

    public WPFBuilder(VisionControl control = null)
    {
        VisionControl = control ?? new VisionControl();
    }

    public virtual void BuildPage(VisualObject root)
    {
        exceptions.Clear();

        var visual = root.GetComponent<VisualComponent>();
        if (visual is null) return;

        var element = VisionControl;
        var visualElement = new VisualElement()
        {
            visualObject = root,
            element = element,
            addVisualChild = VisionControl_AddVisualChild,
            layoutVisualChild = VisionControl_LayoutVisualChild
        };

        // The root is sized and passed to the subclass hook, but BuildBindings is never called for
        // it, so the root model's bindings are not registered.
        BuildVisualElement(visualElement, visual);
        InstantiateChildren(root, visualElement);
    }

    protected VisualElement? Instantiate(VisualObject obj)
    {
        var visual = obj.GetComponent<VisualComponent>();
        if (visual is null) return null;

        // A failed creation returns null, which drops this node and its whole subtree.
        var visualElement = Instantiate(obj, obj.ComponentType);
        if (!visualElement.HasValue) return null;

        var visualValue = visualElement.Value;

        BuildVisualElement(visualValue, visual);
        BuildBindings(visualValue, visual.Model);

        // Pushed after its own build and before its children, so only its descendants see it as
        // their parent.
        Push(visualValue);
        InstantiateChildren(obj, visualValue);
        Pop();

        return visualValue;
    }

    protected void InstantiateChildren(VisualObject obj, VisualElement el)
    {
        var children = obj.Children;
        if (children is null) return;
        foreach (var childObj in children)
        {
            var childElement = Instantiate(childObj);
            if (childElement.HasValue)
            {
                // A parent without delegates still has each child built and its bindings
                // registered, but the child is attached nowhere.
                el.addVisualChild?.Invoke(el, childElement.Value);
                el.layoutVisualChild?.Invoke(el, childElement.Value);
            }
        }
    }

    protected VisualElement? Instantiate(VisualObject obj, Type type)
    {
        var element = CreateInstance(type);
        if (element is null) return null;

        return CreateVisualElement(obj, element);
    }

    /// <summary>
    /// Any constructor exception, or a type that is not a FrameworkElement, yields null, and
    /// nothing is added to Exceptions.
    /// </summary>
    protected virtual FrameworkElement CreateInstance(Type type)
    {
        FrameworkElement element = null;
        try
        {
            element = Activator.CreateInstance(type) as FrameworkElement;
        }
        catch (Exception)
        {
        }

        return element;
    }

    protected virtual VisualElement CreateVisualElement(VisualObject obj, FrameworkElement el)
    {
        GetAddAndLayoutChild(el, out var add, out var layout);

        var visualElement = new VisualElement()
        {
            visualObject = obj,
            element = el,
            addVisualChild = add,
            layoutVisualChild = layout
        };

        return visualElement;
    }

    protected virtual void GetAddAndLayoutChild(FrameworkElement el, out AddVisualChildElement add, out LayoutVisualChildElement layout)
    {
        var elType = el.GetType();
        // Page and its subclasses get the delegates; a Page's children go onto the
        // VisionControl's Canvas, not into the Page.
        if (typeof(Page).IsAssignableFrom(elType))
        {
            add = VisionControl_AddVisualChild;
            layout = VisionControl_LayoutVisualChild;
        }
        else
        {
            add = null;
            layout = null;
        }
    }

    public void Push(VisualElement el)
    {
        elementHierarchy.Push(el);
    }

    public bool Pop()
    {
        return elementHierarchy.TryPop(out _);
    }

    public VisualElement? Peak()
    {
        return elementHierarchy.TryPeek(out var el) ? el : null;
    }

    protected virtual void BuildVisualElement(VisualElement visual, VisualComponent component)
    {
        BuildVisualComponent(visual, component);
        BuildFrameworkElement(visual, component);
    }

    protected virtual void BuildVisualComponent(VisualElement visual, VisualComponent component)
    {
        visual.element.Width = component.Width;
        visual.element.Height = component.Height;
    }

    #region Bindings

    protected virtual void BuildBindings(VisualElement visual, IVisualModel model)
    {
        // Either list may be null and is skipped; each binding is built on its own, so one failure
        // does not stop the rest.
        if (model.PropertyBindings != null)
        {
            BuildPropertyBindings(visual, model, model.PropertyBindings);
        }

        if (model.EventBindings != null)
        {
            BuildEventBindings(visual, model, model.EventBindings);
        }
    }

    protected virtual void BuildPropertyBindings(VisualElement visual, IVisualModel model, IEnumerable<IPropertyBinding> bindings)
    {
        foreach (var binding in bindings)
        {
            BuildPropertyBinding(visual, model, binding);
        }
    }

    protected virtual void BuildEventBindings(VisualElement visual, IVisualModel model, IEnumerable<IEventHandlerBinding> bindings)
    {
        foreach (var binding in bindings)
        {
            BuildEventBinding(visual, model, binding);
        }
    }

    protected virtual void BuildPropertyBinding(VisualElement visual, IVisualModel model, IPropertyBinding binding)
    {
        var elementType = visual.element.GetType();
        var propName = binding.Property;
        // Looked up by name on the element's runtime type; on failure only this binding is
        // dropped.
        var property = DPUtils.GetDependencyProperty(elementType, propName);
        if (property is null)
        {
            exceptions.Add(new Exception($"Type {elementType.FullName} can't find the property {propName}"));
            return;
        }

        var mode = System.Windows.Data.BindingMode.Default;
        // OneTime, OneWay, TwoWay and OneWayToSource are mapped; any other value keeps
        // BindingMode.Default, which lets the target property's metadata decide.
        switch (binding.Mode)
        {
            case PropertyBindingMode.OneTime:
                mode = System.Windows.Data.BindingMode.OneTime;
                break;
            case PropertyBindingMode.OneWay:
                mode = System.Windows.Data.BindingMode.OneWay;
                break;
            case PropertyBindingMode.TwoWay:
                mode = System.Windows.Data.BindingMode.TwoWay;
                break;
            case PropertyBindingMode.OneWayToSource:
                mode = System.Windows.Data.BindingMode.OneWayToSource;
                break;
        }

        // The binding's Name is passed as the source name, and the result is handed to the
        // VisionControl, not kept here.
        var propExpBinding = new PropertyExpressionBinding(visual.element, property, binding.Name, mode);

        VisionControl.AddPropertyExpression(propExpBinding);
    }

    protected virtual void BuildEventBinding(VisualElement visual, IVisualModel model, IEventHandlerBinding binding)
    {
        var elementType = visual.element.GetType();
        var eventName = binding.EventName;
        var reflectInfo = elementType.GetEvent(eventName);
        if (reflectInfo == null)
        {
            exceptions.Add(new Exception($"Type {elementType.FullName} can't find event {eventName}"));
            return;
        }

        var eventDispatcher = new EventDispatcherBinding(visual.element, reflectInfo, binding.HandlerName);

        VisionControl.AddEventHandler(eventDispatcher);
    }

    #endregion

    #region Center VisionControl

    private void VisionControl_AddVisualChild(VisualElement element, VisualElement child)
    {
        // The parent argument is ignored: every child lands on the single VisionControl Canvas.
        VisionControl.Canvas.Children.Add(child.element);
    }

    private void VisionControl_LayoutVisualChild(VisualElement element, VisualElement child)
    {
        // Position comes from the child's own component; e.g. X = 40, Y = 12 places its top-left
        // corner 40 right and 12 down.
        var visual = child.visualObject.GetComponent<VisualComponent>();
        if (visual is null) return;

        Canvas.SetLeft(child.element, visual.X);
        Canvas.SetTop(child.element, visual.Y);
    }

    #endregion
}

/*
 * A user control whose whole content is a Canvas and which keeps two lists of pending wiring:
 * event bindings and property expression bindings. Nothing is wired when items are added.
 * Assigning a non-null EventDispatcherResolver or ExpressionResolver starts a pass over the
 * matching list that looks up each name and then hooks the event or sets the data binding. Items
 * must therefore be added before the resolver is assigned, and setting a resolver back to null
 * undoes nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BraviLio.Common.WPF.Runtime.WPF.Attributes.Events;
using BraviLio.Common.WPF.Runtime.WPF.Events;

namespace BraviLio.Common.WPF.Runtime.WPF.Attributes.Controls
{
    public class VisionControl : System.Windows.Controls.UserControl
    {
        private Canvas canvas;
        public Canvas Canvas => canvas;
        
        private List<PropertyExpressionBinding> bindingExpressions = new List<PropertyExpressionBinding>();
        private List<EventDispatcherBinding> eventHanlders = new List<EventDispatcherBinding>();

        public VisionControl()
        {
            // Because Content is replaced with the canvas, child elements belong on Canvas, not in
            // Content.
            canvas = new Canvas();
            base.Content = canvas;
        }

        public static readonly DependencyProperty EventDispatcherResolverProperty = DependencyProperty.Register(
            nameof(EventDispatcherResolver), typeof(IEventDispatcherResolver),
            typeof(VisionControl), new PropertyMetadata(null, OnEventDispatcherResolverPropertyChanged));
        /// <summary>
        /// WPF calls this only when the value actually changes, so assigning the same resolver
        /// again does not rerun the pass.
        /// </summary>
        private static void OnEventDispatcherResolverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (VisionControl)d;
            if (e.NewValue != null)
            {
                control.ResolveEventDispatchers();
            }
        }

        public IEventDispatcherResolver EventDispatcherResolver
        {
            get => (IEventDispatcherResolver)GetValue(EventDispatcherResolverProperty);
            set => SetValue(EventDispatcherResolverProperty, value);
        }

        public static readonly DependencyProperty ExpressionResolverProperty = DependencyProperty.Register(
            nameof(ExpressionResolver), typeof(IPropertyExpressionResolver),
            typeof(VisionControl), new PropertyMetadata(null, OnExpressionResolverPropertyChanged));
        private static void OnExpressionResolverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (VisionControl)d;
            if (e.NewValue != null)
            {
                control.ResolveExpressionBindings();
            }
        }
        
        public IPropertyExpressionResolver ExpressionResolver
        {
            get => (IPropertyExpressionResolver)GetValue(ExpressionResolverProperty);
            set => SetValue(ExpressionResolverProperty, value);
        }


        /// <summary>
        /// A handler whose name the resolver cannot find stays unwired and gets no dispatcher.
        /// </summary>
        private void ResolveEventDispatchers()
        {
            foreach (var handler in EventHandlers)
            {
                var dispatcher = EventDispatcherResolver.ResolveDispatcher(handler.HandlerName);
                if (dispatcher != null)
                {
                    handler.EventDispatcher = dispatcher;
                    var eventInfo = handler.EventInfo;
                    var type = eventInfo.EventHandlerType;
                    var method = typeof(EventDispatcherBinding).GetMethod("HandleEvent");
                    // The event's handler type must accept a method taking (object,
                    // RoutedEventArgs), such as RoutedEventHandler or a handler whose argument
                    // type derives from RoutedEventArgs; otherwise CreateDelegate throws.
                    var del = Delegate.CreateDelegate(type, handler, method);
                    eventInfo.RemoveEventHandler(handler.TargetObject, del);
                    eventInfo.AddEventHandler(handler.TargetObject, del);
                }
            }
        }

        private void ResolveExpressionBindings()
        {
            foreach (var binding in bindingExpressions)
            {
                var expression = ExpressionResolver.ResolveExpression(binding.SourcePropertyPath);
                if (expression != null)
                {
                    // Binds to the Value property of the resolved expression object; with
                    // BindingMode TwoWay, edits on the target are written back to that Value.
                    var bind = new Binding("Value");
                    bind.Source = expression;
                    bind.Mode = binding.BindingMode;
                    binding.TargetObject.SetBinding(binding.TargetProperty, bind);
                }
            }
        }

        /// <summary>
        /// An item added after a resolver is set is picked up only if a different non-null resolver
        /// is assigned later, which reruns the whole list.
        /// </summary>
        public void AddPropertyExpression(PropertyExpressionBinding expr)
        {
            bindingExpressions.Add(expr);
        }

        public void AddEventHandler(EventDispatcherBinding handler)
        {
            eventHanlders.Add(handler);
        }

        public IEnumerable<PropertyExpressionBinding> BindingExpressions => bindingExpressions;
        public IEnumerable<EventDispatcherBinding> EventHandlers => eventHanlders;
    }
}

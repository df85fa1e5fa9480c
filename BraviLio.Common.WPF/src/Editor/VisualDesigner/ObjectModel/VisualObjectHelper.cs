/*
 * Maps WPF elements to designer objects and back. Every element overload narrows its input to
 * FrameworkElement and reads the VisualComponent stored on it through VisualDesignerControl, so an
 * element that is not a FrameworkElement yields null; GetVisualObject then follows the component
 * to its object. The VisualObject overload goes the other way and asks the object's own component
 * system, not any element.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

public static class VisualObjectHelper
{
	public static VisualObject GetVisualObject(DependencyObject visual)
	{
		return GetVisualObject(visual as FrameworkElement);
	}
	public static VisualObject GetVisualObject(Visual visual)
	{
		return GetVisualObject(visual as FrameworkElement);
	}

	public static VisualObject GetVisualObject(UIElement element)
	{
		return GetVisualObject(element as FrameworkElement);
	}
	public static VisualObject GetVisualObject(FrameworkElement element)
	{
		if (element == null)
			return null;
		return GetVisualComponent(element)?.Object;
	}

	public static Components.VisualComponent GetVisualComponent(DependencyObject visual)
	{
		return GetVisualComponent(visual as FrameworkElement);
	}
	public static Components.VisualComponent GetVisualComponent(Visual visual)
	{
		return GetVisualComponent(visual as FrameworkElement);
	}

	public static Components.VisualComponent GetVisualComponent(UIElement element)
	{
		return VisualDesignerControl.GetVisualComponent(element as FrameworkElement);
	}
	public static Components.VisualComponent GetVisualComponent(FrameworkElement element)
	{
		if (element == null)
			return null;
		return VisualDesignerControl.GetVisualComponent(element);
	}

	/// <summary>
	/// The explicit cast throws InvalidCastException for a UIElement that is not a
	/// FrameworkElement, whereas the getters return null.
	/// </summary>
	public static void SetVisualComponent(UIElement element, Components.VisualComponent component)
	{
		VisualDesignerControl.SetVisualComponent((FrameworkElement)element, component);
	}
	public static void SetVisualComponent(FrameworkElement element, Components.VisualComponent component)
	{
		VisualDesignerControl.SetVisualComponent(element, component);
	}

	public static void ClearVisualComponent(FrameworkElement element)
	{
	}

	public static Components.VisualComponent GetVisualComponent(VisualObject obj)
	{
		return obj?.GetComponent<Components.VisualComponent>();
	}



}

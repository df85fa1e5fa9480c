/*
 * Creates the WPF element that stands for a visual object in the designer. A Page cannot sit in a
 * panel, so the designer shows a PageControl in its place. Subclasses give new elements their
 * starting look in SetupElement. A type that cannot be created gives null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Common.WPF.Editor.VisualDesigner.Controls;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

public abstract class FrameworkElementFactory
{
	public FrameworkElement CreateFrameworkElement(Type type)
	{
		FrameworkElement element = null;
		try
		{
			element = typeof(Page).IsAssignableFrom(type)
				? new PageControl()
				: Activator.CreateInstance(type) as FrameworkElement;
		}
		catch (Exception)
		{
		}

		if (element != null)
			SetupElement(element);
		return element;
	}

	protected virtual void SetupElement(FrameworkElement el)
	{
	}
}

public class DefaultFrameworkElementFactory : FrameworkElementFactory
{
}

/// <summary>
/// This library has no visual model of its own, so the default factory makes none; hosts set
/// their own factory.
/// </summary>
public class DefaultVisualModelFactory : VisualModelFactory
{
	public override IVisualModel CreateVisualModel(Type type)
	{
		return null;
	}
}

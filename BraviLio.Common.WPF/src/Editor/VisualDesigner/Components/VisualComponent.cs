/*
 * The WPF element of one visual object in the designer. X and Y are the element's position on the
 * designer surface (DesignerPanel reads them), Width and Height are the element's own size, so
 * WidthProperty and HeightProperty are FrameworkElement's. The model is bound on creation and
 * unbound on destruction; the element joins the host's surface while the object is in a host.
 */
using System.Windows;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Components;

public class VisualComponent : DependencyObject, IVisualComponent
{
	public static readonly DependencyProperty WidthProperty = FrameworkElement.WidthProperty;
	public static readonly DependencyProperty HeightProperty = FrameworkElement.HeightProperty;

	public static readonly DependencyProperty XProperty = DependencyProperty.Register(nameof(X), typeof(double), typeof(VisualComponent), new PropertyMetadata(0.0, OnPositionChanged));
	public static readonly DependencyProperty YProperty = DependencyProperty.Register(nameof(Y), typeof(double), typeof(VisualComponent), new PropertyMetadata(0.0, OnPositionChanged));

	/// <summary>
	/// A new position takes effect at the next arrange of the surface and of the adorners.
	/// </summary>
	private static void OnPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		var component = (VisualComponent)d;
		if (component.host is VisualDesignerControl control)
		{
			control.itemsContainer.InvalidateArrange();
			control.AdornerLayer?.UpdateAllAdorners(false);
		}
	}

	public double X
	{
		get => (double)GetValue(XProperty);
		set => SetValue(XProperty, value);
	}

	public double Y
	{
		get => (double)GetValue(YProperty);
		set => SetValue(YProperty, value);
	}

	public double Width
	{
		get => Element.Width;
		set => Element.Width = value;
	}

	public double Height
	{
		get => Element.Height;
		set => Element.Height = value;
	}

	public FrameworkElement Element { get; }
	public VisualObject Object { get; }
	public VisualSystem System { get; }
	public IVisualModel Model => Object.Model;

	ISystem ObjectModel.IComponent.System => System;
	IObject ObjectModel.IComponent.Object => Object;

	private IVisualHost host;

	public VisualComponent(VisualSystem system, VisualObject obj, FrameworkElement element)
	{
		System = system;
		Object = obj;
		Element = element;
	}

	public void OnCreate()
	{
		Model?.Binding(this);
	}

	public void OnDestroy()
	{
		Model?.Unbinding(this);
	}

	public void AttachVisualHost(IVisualHost host)
	{
		if (host == null || this.host == host)
			return;
		this.host = host;
		if (host is VisualDesignerControl control)
			control.AddChild(Element);
	}

	public void DetachVisualHost(IVisualHost host)
	{
		if (this.host == null || (host != null && host != this.host))
			return;
		if (this.host is VisualDesignerControl control)
			control.RemoveChild(Element);
		this.host = null;
	}
}

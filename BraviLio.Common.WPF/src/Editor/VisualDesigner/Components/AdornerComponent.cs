/*
 * Keeps a list of adorner providers for one visual object, each flagged as enabled or not.
 * EnableAdorner finds the entry whose provider has exactly type T, or creates one bound to the
 * context's designer control, then attaches it to the object once. DisableAdorner clears the flag
 * and detaches every entry of type T. Entries stay in the list, so enabling again reuses the same
 * provider instance.
 */
using System;
using System.Collections.Generic;
using BraviLio.Common.WPF.Editor.VisualDesigner.Adorners.Providers;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Components;

public class AdornerComponent : Component, IVisualComponent
{
	public VisualObject Object
	{
		get => (VisualObject)base.Object;
		init => base.Object = value;
	}
	public new AdornerSystem System
	{
		get => (AdornerSystem)base.System;
		init => base.System = value;
	}






	public AdornerComponent(AdornerSystem system, VisualObject obj)
	{
		this.Object = obj;
		this.System = system;
	}



	private List<AdornerInfo> adorners = new List<AdornerInfo>();

	public void AttachVisualHost(IVisualHost host)
	{

	}
	public void DetachVisualHost(IVisualHost host)
	{

	}


	public void EnableAdorner<T>() where T : ComponentAdornerProvider, new()
	{
		Type t = typeof(T);
		AdornerInfo adorner = null;
		foreach (var item in adorners)
		{
			// The type must match exactly, so a provider of a subclass of T is not found here.
			if (item.Provider?.GetType() == t)
			{
				adorner = item;
				break;
			}
		}
		if (adorner == null)
		{
			adorner = AddAdorner<T>();
		}


		// Prevents attaching the same provider twice.
		if (adorner.IsEnabled == true)
			return;

		adorner.IsEnabled = true;
		adorner.Provider?.Attach(this.Object);
	}
	public void DisableAdorner<T>()
	{
		Type t = typeof(T);
		foreach (var item in adorners)
		{
			if (item?.Provider?.GetType() == t)
			{
				item.IsEnabled = false;
				item.Provider.Deatch();
			}
		}

	}

	class AdornerInfo
	{
		public bool IsEnabled;
		public ComponentAdornerProvider Provider;
	}



	private AdornerInfo AddAdorner<T>() where T : ComponentAdornerProvider, new()
	{
		var info = new AdornerInfo() { IsEnabled = false, Provider = new T() };
		// Needs System, which the constructor sets, to reach the designer control.
		info.Provider.DesignerControl = this.System.Context.Control;
		this.adorners.Add(info);
		return info;
	}
	private void RemoveAdorner(ComponentAdornerProvider adorner)
	{

	}


	public void Dispose()
	{

	}

}

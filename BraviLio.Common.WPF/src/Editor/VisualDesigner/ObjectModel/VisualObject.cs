/*
 * Represents one node of the designer's object tree. Each object is bound to a model and a
 * DesignerContext when it is constructed, and its features are fetched on demand from systems the
 * context holds, looked up by component type. Parent and Children change only through AddChild and
 * RemoveChild, which keep both sides of the link in step. A visual host attached to an object
 * spreads to all its descendants, including children added later. Destroy tears down a subtree
 * bottom-up, while Dispose releases one object from selection, parent, host, context and model, in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

#nullable disable
namespace BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel
{
	// 基于组件模式。使用IComponent集合代替（有界面仅限）派生类，这样理论上可以自由组装成任意模式，降低开发难度和复杂度
	public class VisualObject : DependencyObject, IVisualObject
	{
		/// <summary>
		/// Backing list for Children, created lazily by EnsureChildren; it stays null for an object
		/// that never had a child.
		/// </summary>
		private ObservableCollection<VisualObject> children;

		/// <summary>
		/// The setter is internal, and AddChildInternal and RemoveChildInternal set it together
		/// with the parent's list so the two stay matched.
		/// </summary>
		public VisualObject Parent
		{
			get => (VisualObject)GetValue(ParentProperty);
			internal set => SetValue(ParentProperty, value);
		}
		public static readonly DependencyProperty ParentProperty = DependencyProperty.Register(nameof(Parent), typeof(VisualObject), typeof(VisualObject), new PropertyMetadata(null, OnParentPropertyChanged, OnCoerceParentValue));
		private static object OnCoerceParentValue(DependencyObject d, object value)
		{
			return value;
		}
		private static void OnParentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			VisualObject obj = (VisualObject)d;
			VisualObject oldValue = (VisualObject)e.OldValue;
			VisualObject newValue = (VisualObject)e.NewValue;
		}

		public String Name
		{
			get => (String)GetValue(NameProperty);
			set => SetValue(NameProperty, value);
		}
		public static readonly DependencyProperty NameProperty = DependencyProperty.Register(nameof(Name), typeof(String), typeof(VisualObject), new PropertyMetadata(null));


		/// <summary>
		/// Creates the writable list and its read-only wrapper together on first use, and publishes
		/// the wrapper through the Children property; callers therefore test Children for null
		/// before walking it.
		/// </summary>
		protected ObservableCollection<VisualObject> EnsureChildren()
		{
			if (this.children == null)
			{
				this.children = new ObservableCollection<VisualObject>();
				this.Children = new ReadOnlyObservableCollection<VisualObject>(this.children);
			}
			return this.children;
		}
		/// <summary>
		/// A read-only view of the private list, so outside code must go through AddChild and
		/// RemoveChild to change the tree.
		/// </summary>
		public ReadOnlyObservableCollection<VisualObject> Children
		{
			get => (ReadOnlyObservableCollection<VisualObject>)GetValue(ChildrenProperty);
			private set => SetValue(ChildrenProperty, value);
		}
		public static readonly DependencyProperty ChildrenProperty = DependencyProperty.Register(nameof(Children), typeof(ReadOnlyObservableCollection<VisualObject>), typeof(VisualObject), new PropertyMetadata(null, OnChildrenPropertyChanged));
		private static void OnChildrenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((VisualObject)d).OnChildrenPropertyChanged((ReadOnlyObservableCollection<VisualObject>)e.OldValue, (ReadOnlyObservableCollection<VisualObject>)e.NewValue);
		}
		protected virtual void OnChildrenPropertyChanged(ReadOnlyObservableCollection<VisualObject> oldVal, ReadOnlyObservableCollection<VisualObject> newVal)
		{
		}


		private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		}


		/// <summary>
		/// Moves child under this object. A child already here is left as is, and one owned by
		/// another parent is removed from it first. Example: child sits under A, so
		/// B.AddChild(child) calls A.RemoveChild(child), then appends the child to B's list and
		/// sets its Parent to B.
		/// </summary>
		public void AddChild(VisualObject child)
		{
			if (child == null)
				throw new ArgumentNullException(nameof(child));


			if (child.Parent == this)
				return;

			if (child.Parent != null)
			{
				child.Parent.RemoveChild(child);
			}

			AddChildInternal(child);
		}

		public void RemoveChild(VisualObject child)
		{
			if (child == null)
				throw new ArgumentNullException(nameof(child));

			// Removing an object that is not a direct child throws rather than doing nothing.
			if (child.Parent != this)
				throw new Exception();

			RemoveChildInternal(child);

		}

		/// <summary>
		/// Adds to the list, then sets Parent. If this object already has a host, the child and its
		/// whole subtree are bound to that same host.
		/// </summary>
		private void AddChildInternal(VisualObject child)
		{
			EnsureChildren().Add(child);
			child.Parent = this;

			if (this.VisualHost != null)
				child.AttachVisualHost(this.VisualHost);
		}

		internal void RemoveChildInternal(VisualObject child)
		{
			if (child.VisualHost != null)
				child.DetachVisualHost();
			child.Parent = null;
			this.children?.Remove(child);
		}

		/// <summary>
		/// Changed only from inside this assembly; Dispose clears it through the context's
		/// selection service rather than by setting it directly.
		/// </summary>
		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			internal set { SetValue(IsSelectedProperty, value); }
		}
		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(VisualObject), new PropertyMetadata(false, OnIsSelectedPropertyChanged));
		private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			VisualObject obj = (VisualObject)d;
			bool oldVal = (bool)e.OldValue;
			bool newVal = (bool)e.NewValue;
		}

		public IVisualModel Model
		{
			get => (IVisualModel)GetValue(ModelProperty);
			private set => SetValue(ModelProperty, value);
		}
		public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(nameof(Model), typeof(IVisualModel), typeof(VisualObject), new PropertyMetadata(null));


		/// <summary>
		/// Reads through Model, which the constructor sets.
		/// </summary>
		public Type ComponentType => this.Model.ComponentType;

		public bool IsDisposed { get; internal set; }

		/// <summary>
		/// The model is told about this object before the abstract check, and the object is
		/// registered with the context only after the check passes, so an object with an abstract
		/// component type never reaches the context.
		/// </summary>
		public VisualObject(DesignerContext context, IVisualModel model)
		{
			this.Context = context;

			this.IsDisposed = false;

			this.Model = model;
			this.Model.AttachObject(this);


			if (model.ComponentType.IsAbstract)
				throw new Exception("Abstract component type can't instantiate!");


			this.Context.AttachObject(this);



		}
		/// <summary>
		/// The position takes effect only if the context supplies a VisualComponent for this object
		/// after registration; otherwise the point is ignored.
		/// </summary>
		public VisualObject(DesignerContext context, IVisualModel model, Point position)
			: this(context, model)
		{
			var component = this.GetComponent<Components.VisualComponent>() as Components.VisualComponent;
			if (component != null)
			{
				component.X = position.X;
				component.Y = position.Y;
			}
		}
		public VisualObject(DesignerContext context, IVisualModel model, Size size)
			: this(context, model)
		{
			var component = this.GetComponent<Components.VisualComponent>() as Components.VisualComponent;
			if (component != null)
			{
				component.Width = size.Width;
				component.Height = size.Height;
			}
		}
		/// <summary>
		/// Sets position and size in one step, like the two constructors above; both are dropped
		/// when no VisualComponent exists.
		/// </summary>
		public VisualObject(DesignerContext context, IVisualModel model, Point position, Size size)
			: this(context, model)
		{
			var component = this.GetComponent<Components.VisualComponent>() as Components.VisualComponent;
			if (component != null)
			{
				component.X = position.X;
				component.Y = position.Y;
				component.Width = size.Width;
				component.Height = size.Height;
			}
		}

		/// <summary>
		/// Runs at most once, guarded by IsDisposed. It deselects first, so the selection service
		/// never holds a disposed object, then unlinks from parent, host and context, and finally
		/// from the model. Children are not touched; Destroy releases a whole subtree.
		/// </summary>
		public void Dispose()
		{
			if (this.IsDisposed == true)
				return;
			this.IsDisposed = true;

			if (this.IsSelected)
			{
				this.Context.SelectionService.SetSelectedObjects(new VisualObject[] { this }, SelectionTypes.Remove);
			}

			if (this.Parent != null)
				this.Parent.RemoveChild(this);

			if (this.VisualHost != null)
				this.Context.DetachVisualHost(this.VisualHost, this);
			this.Context.DetachObject(this);

			this.Model.DetachObject(this);
		}



		public DesignerContext Context { get; protected internal set; }

		public IVisualHost VisualHost { get; private set; }

		/// <summary>
		/// The same host again is a no-op, and a different host while one is set throws, so
		/// DetachVisualHost must come first. The context is told before the children are bound, so
		/// a parent registers ahead of its descendants.
		/// </summary>
		protected internal void AttachVisualHost(IVisualHost host)
		{

			if (this.VisualHost == host)
				return;

			if (this.VisualHost != null)
				throw new NotImplementedException();

			this.VisualHost = host;
			this.Context.AttachVisualHost(host, this);

			if (this.Children != null)
			{
				foreach (var child in this.Children)
					child.AttachVisualHost(host);
			}
		}

		/// <summary>
		/// Works in the reverse order of AttachVisualHost: descendants are unbound first, then this
		/// object, and the property is cleared last.
		/// </summary>
		protected internal void DetachVisualHost()
		{
			if (this.Children != null)
			{
				foreach (var child in this.Children)
					child.DetachVisualHost();
			}
			this.Context.DetachVisualHost(this.VisualHost, this);
			this.VisualHost = null;
		}

		/// <summary>
		/// Finds the system registered for T in the context and asks it for this object's
		/// component. It returns default(T), which is null for reference types, when the context
		/// has no such system.
		/// </summary>
		public T GetComponent<T>() where T : IComponent
		{
			var t = Context.GetSystem<T>();
			if (t == null)
				return default(T);
			return (T)t.GetComponent(this);
		}

		/// <summary>
		/// Accepts null and hands the teardown to the context.
		/// </summary>
		public static void Destroy(VisualObject obj)
		{
			if (obj == null)
				return;

			obj.Context.DestroyObject(obj);
		}

		/// <summary>
		/// Depth-first: every descendant is destroyed before this object. The children are copied
		/// to an array because each child's Dispose calls RemoveChild on this object, which would
		/// change the list during the loop.
		/// </summary>
		public void Destroy()
		{
			if (this.Children != null)
			{
				foreach (var child in this.Children.ToArray())
					child.Destroy();
			}


			this.Dispose();
		}
	}
}

/*
 * Data behind a visual object: the WPF type it shows, its bindings for the built HMI, and the
 * hooks that tie it to its object and its visual component.
 */
using System;
using System.Collections.Generic;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

public interface IVisualModel
{
	Type ComponentType { get; }

	IEnumerable<IEventHandlerBinding> EventBindings { get; }
	IEnumerable<IPropertyBinding> PropertyBindings { get; }

	void AttachObject(VisualObject visualObject);
	void DetachObject(VisualObject visualObject);

	/// <summary>
	/// Called when the object's visual component is created, and Unbinding when it is destroyed.
	/// </summary>
	void Binding(VisualComponent component);
	void Unbinding(VisualComponent component);
}

public enum PropertyBindingMode
{
	TwoWay,
	OneWay,
	OneTime,
	OneWayToSource,
}

/// <summary>
/// Binds the element property named Property to the source named Name.
/// </summary>
public interface IPropertyBinding
{
	string Name { get; }
	string Property { get; }
	PropertyBindingMode Mode { get; }
}

/// <summary>
/// Sends the element event named EventName to the dispatcher named HandlerName.
/// </summary>
public interface IEventHandlerBinding
{
	string EventName { get; }
	string HandlerName { get; }
}

public interface IVisualModelFactory
{
	IVisualModel CreateVisualModel(Type type);
}

public interface IVisualObjectVisitor
{
	void Visit(VisualObject visualObject);
}

/*
 * Base for factories that build an IVisualModel for a given type.
 */
using System;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

public abstract class VisualModelFactory : IVisualModelFactory
{
    public abstract IVisualModel CreateVisualModel(Type type);
}

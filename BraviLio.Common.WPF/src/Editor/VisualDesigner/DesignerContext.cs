/*
 * Holds the designer's systems and services and drives component lifetimes for visual objects.
 * Each system is registered with the component type it serves, in an ordered list used for attach
 * and detach and in a dictionary used for lookup by component type. The constructor builds the
 * visual and adorner systems, then the mouse and selection services, then the adorner providers;
 * Initialize activates the services afterwards. Attaching an object creates one component per
 * system before any runs OnCreate, and detaching reverses this.
 */
using System;
using System.Linq;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Core;
using ObjectModel = BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using System.Collections.Generic;
using BraviLio.Common.WPF.Editor.VisualDesigner.Adorners;
using BraviLio.Common.WPF.Editor.VisualDesigner.Adorners.Providers;
using BraviLio.Common.WPF.Editor.VisualDesigner.Services;

namespace BraviLio.Common.WPF.Editor.VisualDesigner
{
    public class DesignerContext : ObjectModel.IVisualContext
    {
        private struct SystemInfo
        {
            public ObjectModel.ISystem System;
            public Type ComponentType;
            public int Priority;
            public int Order;
        }

        /// <summary>
        /// Registration order: AttachObject and DetachObject visit systems in this order, so the
        /// built-in systems come before any added later.
        /// </summary>
        private List<SystemInfo> systems = new List<SystemInfo>();
        private Dictionary<Type, SystemInfo> systemTypes = new Dictionary<Type, SystemInfo>();

        internal MouseClickService mouseClickService;
        internal MouseMoveService mouseMoveService;
        internal SelectionService SelectionService;

        public FrameworkElementFactory FrameworkElementFactory { get; internal set; }
        public VisualModelFactory VisualModelFactory { get; internal set; }

        public VisualDesignerControl Control { get; init; }
        public MouseHorverAdornerProvider HorveredAdorner { get; init; }
        public ResizeThumbAdornerProvider ResizeAdorner { get; init; }
        public MultipleObjectSelectedAdornerProvier MultiSelectedAdorner { get; init; }

        public DesignerContext(VisualDesignerControl control, FrameworkElementFactory fef, VisualModelFactory vmf)
        {
            Control = control;
            FrameworkElementFactory = fef;
            VisualModelFactory = vmf;

            CreateSystems();
            CreateSerivces();

            HorveredAdorner = new MouseHorverAdornerProvider(Control);
            ResizeAdorner = new ResizeThumbAdornerProvider(Control);
            MultiSelectedAdorner = new MultipleObjectSelectedAdornerProvier(Control);
        }

        private void CreateSystems()
        {
            var renderData = new VisualSystem(this);

            // VisualSystem is registered first, so its components are created and receive OnCreate
            // before adorner components do.
            var sysInfo1 = new SystemInfo()
            {
                System = renderData,
                ComponentType = typeof(VisualComponent)
            };
            RegisterSystem(sysInfo1);

            var adornerSystem = new AdornerSystem(this);
            var sysInfo2 = new SystemInfo()
            {
                System = adornerSystem,
                ComponentType = typeof(AdornerComponent)
            };
            RegisterSystem(sysInfo2);
        }

        private void CreateSerivces()
        {
            mouseClickService = new MouseClickService(Control);
            mouseMoveService = new MouseMoveService(Control);
            SelectionService = new SelectionService(Control);
        }

        /// <summary>
        /// The services are created in the constructor but activated only here, in a fixed order:
        /// click, move, selection.
        /// </summary>
        internal void Initialize()
        {
            mouseClickService.Activate();
            mouseMoveService.Activate();
            SelectionService.Activate();
        }

        /// <summary>
        /// All components exist before any OnCreate runs, so an OnCreate can look up a sibling
        /// component from another system. A system that returns no component is skipped by the null
        /// check.
        /// </summary>
        public void AttachObject(VisualObject obj)
        {
            foreach (var sysInfo in systems)
            {
                sysInfo.System.CreateComponent(obj);
            }

            foreach (var sysInfo in systems)
            {
                var com = sysInfo.System.GetComponent(obj);
                com?.OnCreate();
            }
        }

        /// <summary>
        /// Mirrors AttachObject: every OnDestroy runs while all components still exist, and only
        /// then are they destroyed.
        /// </summary>
        public void DetachObject(VisualObject obj)
        {
            foreach (var sysInfo in systems)
            {
                var com = sysInfo.System.GetComponent(obj);
                com?.OnDestroy();
            }

            foreach (var sysInfo in systems)
            {
                sysInfo.System.DestroyComponent(obj);
            }
        }

        /// <summary>
        /// Tries an exact component-type match first, then the first registered type assignable to
        /// T in dictionary enumeration order. With no match, FirstOrDefault yields a default entry
        /// whose SystemInfo is a default struct, so the result is null rather than an exception.
        /// </summary>
        public ObjectModel.ISystem GetSystem<T>() where T : ObjectModel.IComponent
        {
            if (systemTypes.TryGetValue(typeof(T), out SystemInfo foundValue))
            {
                return foundValue.System;
            }

            return systemTypes.FirstOrDefault(x => typeof(T).IsAssignableFrom(x.Key)).Value.System;
        }

        /// <summary>
        /// Any IVisualObject that is not a VisualObject makes this cast throw InvalidCastException.
        /// </summary>
        public void AttachObject(IVisualObject obj)
        {
            AttachObject((VisualObject)obj);
        }

        public void DetachObject(IVisualObject obj)
        {
            DetachObject((VisualObject)obj);
        }

        /// <summary>
        /// Passes the host to every component of obj, across all systems, that implements
        /// IVisualComponent.
        /// </summary>
        public void AttachVisualHost(IVisualHost host, IVisualObject obj)
        {
            foreach (var sysInfo in systems)
            {
                if (sysInfo.System.GetComponent(obj) is IVisualComponent visualComponent)
                {
                    visualComponent.AttachVisualHost(host);
                }
            }
        }

        public void DetachVisualHost(IVisualHost host, IVisualObject obj)
        {
            foreach (var sysInfo in systems)
            {
                if (sysInfo.System.GetComponent(obj) is IVisualComponent visualComponent)
                {
                    visualComponent.DetachVisualHost(host);
                }
            }
        }

        public void DestroyObject(IDestroyableObject obj)
        {
            obj.Destroy();
        }

        private void RegisterSystem(SystemInfo sysInfo)
        {
            systems.Add(sysInfo);
            // A second system for an already registered component type makes Dictionary.Add throw,
            // after the list has already received it.
            systemTypes.Add(sysInfo.ComponentType, sysInfo);
        }

        private void UnregisterSystem(Type componentType)
        {
        }

        /// <summary>
        /// Builds the system with its parameterless constructor and appends it after existing
        /// systems. Objects attached earlier get no component from it, since AttachObject only
        /// visits the systems present when it is called.
        /// </summary>
        public void RegisterSystem<Component, System>()
            where Component : ObjectModel.IComponent
            where System : ObjectModel.ISystem, new()
        {
            var system = new System();
            var info = new SystemInfo()
            {
                System = system,
                ComponentType = typeof(Component)
            };

            RegisterSystem(info);
        }

        public void UnregisterSystem<IComponent>() { }
    }
}

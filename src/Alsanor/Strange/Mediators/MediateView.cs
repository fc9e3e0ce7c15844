using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Strange.Mediators
{
    /// <summary>
    /// Creates the mediator of the view with this context's injector. The mediator is the
    /// concrete Mediator&lt;TView&gt; whose TView the view implements (ArrowView gets
    /// ArrowMediator : Mediator&lt;IArrowView&gt;); when several fit, the one named after the view.
    /// </summary>
    public class MediateView : Command
    {
        private static readonly Dictionary<Type, Type> _mediatorTypes = new Dictionary<Type, Type>();

        [Inject]
        public IMediatableView mediatableView { get; set; }

        public override void Execute()
        {
            Type viewType = mediatableView.GetType();
            Type mediatorType = GetMediatorType(viewType);
            if (mediatorType == null)
            {
                calmefen.Log.Warning("MediateView: no mediator for " + viewType.Name);
                return;
            }

            // The link on the view's game object runs OnRemove when the object is destroyed; it
            // also keeps a view from getting a second mediator.
            MediatorLink link = null;
            Component component = mediatableView as Component;
            if (component != null)
            {
                link = component.GetComponent<MediatorLink>();
                if (link == null)
                {
                    link = component.gameObject.AddComponent<MediatorLink>();
                }
                else if (link.Has(mediatableView))
                {
                    return;
                }
            }

            IMediator mediator = (IMediator)Activator.CreateInstance(mediatorType, true);
            mediatorType.GetProperty("view").SetValue(mediator, mediatableView);
            injectionBinder.injector.Inject(mediator);
            if (link != null)
            {
                link.Add(mediatableView, mediator);
            }
            mediator.OnRegister();
        }

        private static Type GetMediatorType(Type viewType)
        {
            Type result;
            if (_mediatorTypes.TryGetValue(viewType, out result))
            {
                return result;
            }

            string mediatorName = (viewType.Name.EndsWith("View") ? viewType.Name.Substring(0, viewType.Name.Length - 4) : viewType.Name) + "Mediator";
            foreach (Type type in viewType.Assembly.GetTypes())
            {
                if (type.IsAbstract || !Mediates(type, viewType))
                {
                    continue;
                }
                if (result == null || type.Name == mediatorName)
                {
                    result = type;
                }
            }
            _mediatorTypes[viewType] = result;
            return result;
        }

        private static bool Mediates(Type mediatorType, Type viewType)
        {
            for (Type t = mediatorType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Mediator<>))
                {
                    return t.GetGenericArguments()[0].IsAssignableFrom(viewType);
                }
            }
            return false;
        }
    }
}

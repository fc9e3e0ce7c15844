// Stand-in for StrangeIoC (strange.extensions.injector.impl): Injector, fills [Inject] properties and calls [PostConstruct].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    public class Injector : IInjector
    {
        private static readonly Dictionary<Type, InjectionPoints> _points = new Dictionary<Type, InjectionPoints>();

        private readonly InjectionBinder _binder;

        public Injector(InjectionBinder binder)
        {
            _binder = binder;
        }

        public object Inject(object target)
        {
            return Inject(target, null, null);
        }

        /// <summary>
        /// Values given with their declared types (a signal's payload) win over the bindings: a
        /// property takes the value of its exact type, else one whose type it is assignable from.
        /// </summary>
        public object Inject(object target, Type[] valueTypes, object[] values)
        {
            var targetType = target.GetType();
            var points = GetPoints(targetType);
            foreach (var property in points.properties)
            {
                object value;
                if (!TryGetValue(property.PropertyType, valueTypes, values, out value))
                {
                    try
                    {
                        // The property's type is the only key here, while StrangeIoC also matches
                        // an [Inject] name against named bindings.
                        value = _binder.GetInstance(property.PropertyType);
                    }
                    catch (InjectionException e)
                    {
                        throw new InjectionException("Cannot inject " + targetType.FullName + "." + property.Name +
                            " (" + property.PropertyType.FullName + "): " + e.Message, e);
                    }
                }
                property.SetValue(target, value);
            }
            foreach (var method in points.postConstructs)
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            return target;
        }

        /// <summary>
        /// StrangeIoC's Uninject also calls [Deconstruct] methods; this one only resets the
        /// [Inject] properties to their defaults.
        /// </summary>
        public void Uninject(object target)
        {
            foreach (var property in GetPoints(target.GetType()).properties)
            {
                var type = property.PropertyType;
                property.SetValue(target, type.IsValueType ? Activator.CreateInstance(type) : null);
            }
        }

        static bool TryGetValue(Type type, Type[] valueTypes, object[] values, out object value)
        {
            value = null;
            if (valueTypes == null)
            {
                return false;
            }
            int index = Array.IndexOf(valueTypes, type);
            if (index < 0)
            {
                index = Array.FindIndex(valueTypes, t => type.IsAssignableFrom(t));
            }
            if (index < 0)
            {
                return false;
            }
            value = values[index];
            return true;
        }

        static InjectionPoints GetPoints(Type type)
        {
            lock (_points)
            {
                InjectionPoints points;
                if (!_points.TryGetValue(type, out points))
                {
                    points = new InjectionPoints(type);
                    _points.Add(type, points);
                }
                return points;
            }
        }

        private class InjectionPoints
        {
            public readonly PropertyInfo[] properties;
            public readonly MethodInfo[] postConstructs;

            public InjectionPoints(Type type)
            {
                properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => Attribute.IsDefined(p, typeof(global::Inject), true) && p.GetSetMethod(true) != null)
                    .ToArray();
                // Base-class methods first.
                postConstructs = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .Where(m => Attribute.IsDefined(m, typeof(global::PostConstruct), true) && m.GetParameters().Length == 0)
                    .OrderBy(m => Depth(m.DeclaringType))
                    .ToArray();
            }

            static int Depth(Type type)
            {
                int depth = 0;
                for (; type != null; type = type.BaseType)
                {
                    depth++;
                }
                return depth;
            }
        }
    }
}

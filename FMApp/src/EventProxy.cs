using System;
using System.Reflection;

namespace FMApp
{
    /// <summary>
    /// Hooks the [EventProxy] methods of a target to the events of a source.
    /// </summary>
    public static class EventProxy
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// For each parameterless [EventProxy] method of target named &lt;TypeName&gt;_&lt;Event&gt;
        /// (TypeName: the source's type or a base type), adds a handler to that event of source that
        /// calls the method.
        /// </summary>
        public static void ConnectProxies(object source, object target)
        {
            foreach (MethodInfo m in target.GetType().GetMethods(All))
            {
                EventProxyAttribute a = (EventProxyAttribute)Attribute.GetCustomAttribute(m, typeof(EventProxyAttribute));
                if (a == null || m.GetParameters().Length != 0)
                {
                    continue;
                }
                string name = a.EventName;
                for (Type t = source.GetType(); name == null && t != null; t = t.BaseType)
                {
                    if (m.Name.StartsWith(t.Name + "_", StringComparison.Ordinal))
                    {
                        name = m.Name.Substring(t.Name.Length + 1);
                    }
                }
                EventInfo ev = name == null ? null : source.GetType().GetEvent(name, All);
                if (ev == null)
                {
                    throw new ArgumentException("No event for " + m.Name);
                }
                MethodInfo method = m;
                EventHandler h = (s, e) => method.Invoke(target, null);
                // the handler's method takes (object, EventArgs), so it binds to any EventArgs-based delegate type
                ev.AddEventHandler(source, Delegate.CreateDelegate(ev.EventHandlerType, h.Target, h.Method));
            }
        }
    }
}

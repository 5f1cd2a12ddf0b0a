using System;

namespace FMApp
{
    /// <summary>
    /// Marks a parameterless method named &lt;TypeName&gt;_&lt;Event&gt; that EventProxy.ConnectProxies
    /// hooks to that event of the source.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class EventProxyAttribute : Attribute
    {
        /// <summary>Marks the method; eventName, when not null, names the event instead of the method name (source is not used).</summary>
        public EventProxyAttribute(string source, string eventName)
        {
            EventName = eventName;
        }

        /// <summary>The event name, or null.</summary>
        public string EventName { get; }
    }
}

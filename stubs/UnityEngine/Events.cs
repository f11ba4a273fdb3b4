// Stand-in for UnityEngine.Events and UnityEngine.EventSystems: events with the inspector's
// persistent calls (run first) and the listeners that code adds; the tapped object of the moment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object[] arguments;
        }

        private List<PersistentCall> persistentCalls = new List<PersistentCall>();
        protected List<Delegate> listeners = new List<Delegate>();

        /// <summary>An OnClick or OnValueChanged entry of the inspector: a public method of target,
        /// with fixed arguments, or with the event's own argument when none are given.</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = methodName, arguments = arguments });
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void InvokeAll(object[] eventArguments)
        {
            foreach (PersistentCall call in persistentCalls.ToList())
            {
                if (call.target == null)
                {
                    continue;
                }
                object[] arguments = call.arguments.Length > 0 ? call.arguments : eventArguments;
                MethodInfo method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(m => m.Name == call.method && m.GetParameters().Length <= arguments.Length)
                    .OrderByDescending(m => m.GetParameters().Length).First();
                arguments = arguments.Take(method.GetParameters().Length).ToArray();
                Call(() => method.Invoke(call.target, arguments));
            }
            foreach (Delegate listener in listeners.ToList())
            {
                Call(() => listener.DynamicInvoke(eventArguments));
            }
        }

        /// <summary>Lets the listener's own exception reach the caller, as a direct call would.</summary>
        private static void Call(Func<object> call)
        {
            try
            {
                call();
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>The copy that Instantiate gives: its own lists, pointing into the copied tree.</summary>
        internal UnityEventBase Clone(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistentCalls = persistentCalls.Select(x => new PersistentCall
            {
                target = x.target != null && map.TryGetValue(x.target, out Object mapped) ? mapped : x.target,
                method = x.method,
                arguments = x.arguments
            }).ToList();
            copy.listeners = listeners.Select(x => x.Target is Object target && map.TryGetValue(target, out Object mapped)
                ? Delegate.CreateDelegate(x.GetType(), mapped, x.Method) : x).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            InvokeAll(new object[0]);
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 });
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>Set by a tap before the tapped button's listeners run.</summary>
        public GameObject currentSelectedGameObject { get; set; }
    }
}

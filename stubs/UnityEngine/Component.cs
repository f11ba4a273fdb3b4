// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: messages found by name whatever
// their access, coroutines on simulated time, and Invoke timers.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag)
                {
                    return;
                }
                enabledFlag = value;
                if (this is MonoBehaviour behaviour && Engine.InScene(gameObject) && gameObject.activeInHierarchy && !Engine.loading)
                {
                    if (value)
                    {
                        Engine.Wake(behaviour);
                    }
                    else
                    {
                        Engine.Disable(behaviour);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awoken = false;
            copy.enableCalled = false;
            copy.started = false;
            return copy;
        }

        /// <summary>
        /// Unity refuses to start a coroutine on an inactive object and logs an error. Here the
        /// routine always starts and runs to its first yield, whatever the object's state.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new InvokeTimer(this, methodName, Engine.time + time, repeatRate));
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.invokes.Exists(x => x.owner == this && x.method == methodName);
        }
    }
}

// Stand-in for UnityEngine.GameObject: components, activation, tags, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData scene;
        internal bool activeFlag = true;
        private readonly Transform ownTransform;

        /// <summary>
        /// Any string is accepted here, while Unity throws a UnityException when the tag being set
        /// is not defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";

        /// <summary>A new object joins the active scene.</summary>
        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Engine.activeScene)
        {
        }

        /// <summary>scene null makes an asset, such as a prefab, that is in no scene.</summary>
        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            this.scene = scene;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get { return activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeFlag)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            if (!value && wasActive)
            {
                Engine.Deactivate(this);
            }
            activeFlag = value;
            if (value && activeInHierarchy)
            {
                Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // RequireComponent attributes are not read, so no component that the type requires is
            // added along with it, unlike Unity, which adds them.
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Serializer.FillInspectorDefaults(behaviour);
                Engine.behaviours.Add(behaviour);
                if (Engine.InScene(this) && activeInHierarchy && !Engine.loading)
                {
                    Engine.Wake(behaviour);
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>Itself, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        /// <summary>An active object of the loaded scenes, by name or by the end of its path.</summary>
        public static GameObject Find(string name)
        {
            return Engine.LiveObjects().FirstOrDefault(x => x.activeInHierarchy && Engine.PathMatches(x, name));
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws a UnityException.
            return Engine.LiveObjects().Where(x => x.activeInHierarchy && x.tag == tag).ToArray();
        }

        /// <summary>Calls the method, whatever its access, on each MonoBehaviour of the object.</summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Engine.Send(behaviour, methodName);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
            }
        }
    }
}

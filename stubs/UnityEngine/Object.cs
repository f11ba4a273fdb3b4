// Stand-in for UnityEngine.Object: the base of every engine object, with Unity's null rule (a
// destroyed object compares equal to null), Instantiate's deep copy and the Destroy calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Copies a GameObject tree: each component is copied, references that point inside the
        /// tree point into the copy, and events and lists are the copy's own. Other objects, such
        /// as assets, are returned as they are.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = Serializer.CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.scene = Engine.activeScene;
            Engine.Activate(copy);
            return original is GameObject ? copy as T : (T)map[original];
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.destroyQueue.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                Engine.DestroyNow(obj);
            }
        }

        /// <summary>The root of the object's tree survives scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.scene = Engine.dontDestroyScene;
            }
        }
    }
}

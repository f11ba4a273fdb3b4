// Helpers that make a scene's objects by path with their components, and its inspector wiring, as
// a Unity scene file would hold them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    private static readonly Dictionary<string, GameObject> roots = new Dictionary<string, GameObject>();

    /// <summary>Starts a new scene: paths are looked up among its own roots.</summary>
    public static void Begin()
    {
        roots.Clear();
    }

    /// <summary>The object at path (under parent, if given), made with any missing parents, and
    /// the components added to it.</summary>
    public static GameObject Make(GameObject parent, string path, params Type[] components)
    {
        GameObject current = parent;
        foreach (string part in path.Split('/'))
        {
            Transform found = current == null ? (roots.TryGetValue(part, out GameObject root) ? root.transform : null) : current.transform.Find(part);
            if (found == null)
            {
                found = new GameObject(part).transform;
                if (current == null)
                {
                    roots[part] = found.gameObject;
                }
                else
                {
                    found.SetParent(current.transform, false);
                }
            }
            current = found.gameObject;
        }
        foreach (Type type in components)
        {
            current.AddComponent(type);
        }
        return current;
    }

    public static GameObject Make(string path, params Type[] components)
    {
        return Make(null, path, components);
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = EngineHost.Prefab(name);
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    public static T Get<T>(this GameObject go) where T : Component
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static Text Label(GameObject parent, string path, string text)
    {
        Text label = Make(parent, path).Get<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button with a label, and its inspector OnClick call if a target is given.</summary>
    public static Button Button(GameObject parent, string path, string text, UnityEngine.Object target = null, string method = null, params object[] arguments)
    {
        GameObject go = Make(parent, path, typeof(Image));
        Button button = go.Get<Button>();
        if (text != null)
        {
            Label(go, "Text", text);
        }
        if (target != null)
        {
            button.onClick.AddPersistentListener(target, method, arguments);
        }
        return button;
    }

    /// <summary>A button whose OnClick shows or hides an object.</summary>
    public static Button Switch(GameObject parent, string path, string text, GameObject target, bool show)
    {
        return Button(parent, path, text, target, "SetActive", show);
    }

    public static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static Texture2D Texture(string path)
    {
        return Resources.Load<Texture2D>(path);
    }

    public static AudioSource Audio(GameObject parent, string path, string clip)
    {
        AudioSource source = Make(parent, path).Get<AudioSource>();
        source.playOnAwake = false;
        source.clip = Resources.Load<AudioClip>(clip);
        return source;
    }
}

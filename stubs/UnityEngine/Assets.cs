// Stand-in for Unity's assets and Resources: files under Assets/Resources found by path without
// extension (Texture2D and Sprite from .png, AudioClip from .wav, Material from .mat), one instance
// per file and type; and the device camera's WebCamTexture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        // As in the engine, only a kind of texture is made, never a bare Texture
        protected Texture()
        {
        }
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds, read from the WAV header.</summary>
        public float length;
    }

    /// <summary>The device camera: it only records whether it is playing.</summary>
    public class WebCamTexture : Texture
    {
        public bool isPlaying { get; private set; }

        public WebCamTexture()
        {
            name = "WebCamTexture";
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        private static string Root
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        private static string[] Extensions(Type type)
        {
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite))
            {
                return new[] { ".png" };
            }
            if (type == typeof(AudioClip))
            {
                return new[] { ".wav" };
            }
            if (type == typeof(Material))
            {
                return new[] { ".mat" };
            }
            return new[] { ".png", ".wav", ".mat" };
        }

        private static Object LoadFile(string file, Type type)
        {
            if (type == typeof(Object) || type == typeof(Texture))
            {
                type = Path.GetExtension(file) == ".wav" ? typeof(AudioClip) : Path.GetExtension(file) == ".mat" ? typeof(Material) : typeof(Texture2D);
            }
            if (!loaded.TryGetValue((file, type), out Object asset))
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = Path.GetFileNameWithoutExtension(file);
                if (asset is AudioClip clip)
                {
                    byte[] wav = File.ReadAllBytes(file);
                    int byteRate = BitConverter.ToInt32(wav, 28);
                    clip.length = byteRate > 0 ? (wav.Length - 44) / (float)byteRate : 0;
                }
                loaded[(file, type)] = asset;
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            foreach (string extension in Extensions(typeof(T)))
            {
                string file = Path.Combine(Root, path + extension);
                if (File.Exists(file))
                {
                    return (T)LoadFile(file, typeof(T));
                }
            }
            return null;
        }

        /// <summary>Every asset of the type in the folder and its subfolders.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            string[] extensions = Extensions(systemTypeInstance);
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Where(x => extensions.Contains(Path.GetExtension(x)))
                .OrderBy(x => x, StringComparer.Ordinal)
                .Select(x => LoadFile(x, systemTypeInstance))
                .ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>Assets stay cached while the game runs, so nothing is released here.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { done = true };
        }
    }
}

// The host's part of Unity's player, for the example and the tests (a stand-in only): it registers
// scenes, loads the first, runs frames on simulated time (waiting for web replies), taps UI objects
// or touches 3D objects as a player would, and prints what the loaded scenes show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Exceptions and errors logged since the start.</summary>
        public static IReadOnlyList<string> Errors
        {
            get { return Engine.errors; }
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            Engine.scenes[name] = new SceneData { name = name, buildIndex = buildIndex, build = build };
        }

        /// <summary>An object in no scene, such as a prefab; children parented to it join it.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, null);
        }

        /// <summary>Forgets every object, scene and setting of a previous run.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Engine.scenes.Clear();
            WebRequests.pending.Clear();
            Input.pressFrame = -1;
            EventSystem.current.currentSelectedGameObject = null;
            AudioListener.volume = 1f;
            Application.platform = RuntimePlatform.LinuxPlayer;
        }

        public static void Start(string firstScene)
        {
            Engine.pendingScene = Engine.scenes[firstScene];
            Engine.SwitchScene();
        }

        private static bool WaitForWeb()
        {
            Task[] pending = WebRequests.pending.ToArray();
            WebRequests.pending.Clear();
            // Each frame blocks until the pending web tasks end or 20 real seconds pass, so
            // simulated time stands still during a request's real latency. A Unity player keeps
            // running frames while a request is in flight.
            Task.WaitAll(pending.Select(x => x.ContinueWith(_ => { })).ToArray(), TimeSpan.FromSeconds(20));
            return pending.Length > 0;
        }

        public static void RunFrame()
        {
            WaitForWeb();
            Engine.Frame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs until web replies are answered and then quiet simulated seconds pass.</summary>
        public static void Settle(float quietSeconds = 2f)
        {
            int quiet = 0;
            for (int i = 0; i < 100000 && quiet < quietSeconds / Time.deltaTime; i++)
            {
                bool busy = WaitForWeb() || Engine.pendingScene != null;
                Engine.Frame();
                quiet = busy ? 0 : quiet + 1;
            }
        }

        /// <summary>An active object of the loaded scenes by name or path, the active scene first.</summary>
        public static GameObject Find(string path)
        {
            return Engine.LiveObjects().Where(x => x.activeInHierarchy && Engine.PathMatches(x, path))
                .OrderBy(x => x.transform.root.gameObject.scene == Engine.activeScene ? 0 : 1).FirstOrDefault()
                ?? throw new InvalidOperationException("No active object " + path);
        }

        /// <summary>A button is selected and clicked when interactable; a toggle flips; a 3D object
        /// is touched.</summary>
        public static void Tap(string path)
        {
            GameObject go = Find(path);
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            if (go.GetComponent<BoxCollider>() != null)
            {
                Touch(go);
                return;
            }
            if (button == null && toggle == null)
            {
                throw new InvalidOperationException(path + " is not tappable");
            }
            Selectable selectable = (Selectable)button ?? toggle;
            if (!selectable.interactable || !selectable.enabled)
            {
                Console.WriteLine(path + " is not interactable");
                return;
            }
            EventSystem.current.currentSelectedGameObject = go;
            try
            {
                if (button != null)
                {
                    // The click goes straight to onClick without Unity's pointer events or UI
                    // raycast. A button covered by another element still reacts here, as long as
                    // it is active, enabled and interactable.
                    button.onClick.Invoke();
                }
                else
                {
                    toggle.isOn = !toggle.isOn;
                }
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }

        public static void Set(string path, float value)
        {
            var slider = Find(path).GetComponent<Slider>() ?? throw new InvalidOperationException(path + " is not a slider");
            try
            {
                slider.value = value;
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }

        /// <summary>Presses the screen where the main camera sees the object, for one frame.</summary>
        private static void Touch(GameObject go)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position + go.GetComponent<BoxCollider>().center);
            Input.pressFrame = Engine.frame + 1;
            RunFrame();
        }

        public static string ActiveScene
        {
            get { return Engine.activeScene.name; }
        }

        private static bool Visible(Graphic graphic)
        {
            return graphic.enabled && graphic.color.a > 0.01f && graphic.canvasRenderer.GetAlpha() > 0.01f;
        }

        private static string Describe(GameObject go)
        {
            var parts = new List<string>();
            foreach (Component c in go.components)
            {
                switch (c)
                {
                    case Text text when Visible(text) && text.text != "":
                        parts.Add("\"" + text.text.Replace("\n", " / ") + "\"");
                        break;
                    case RawImage raw when Visible(raw) && (raw.texture != null || go.GetComponent<Selectable>() == null):
                        parts.Add(raw.texture == null ? "image" : "image " + raw.texture.name);
                        break;
                    case Image image when Visible(image) && (image.sprite != null || go.GetComponent<Selectable>() == null):
                        parts.Add(image.sprite == null ? "image" : "image " + image.sprite.name);
                        break;
                    case Button button:
                        parts.Add(button.interactable ? "button" : "button (disabled)");
                        break;
                    case Toggle toggle:
                        parts.Add("toggle " + (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : " (disabled)"));
                        break;
                    case Slider slider:
                        parts.Add("slider " + slider.value.ToString("0.00"));
                        break;
                    case MeshRenderer mesh when mesh.enabled:
                        parts.Add("3D " + (mesh.material == null ? "" : mesh.material.name + " ") + "at " + go.transform.position);
                        break;
                }
            }
            return string.Join("; ", parts);
        }

        private static void ShowTree(GameObject go, StringBuilder sb)
        {
            string description = Describe(go);
            if (description != "")
            {
                sb.AppendLine("  " + Engine.PathOf(go) + ": " + description);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    ShowTree(child.gameObject, sb);
                }
            }
        }

        /// <summary>The visible texts, images, buttons, toggles, sliders and 3D objects.</summary>
        public static string Show()
        {
            var sb = new StringBuilder("Scene " + Engine.activeScene.name + Environment.NewLine);
            foreach (GameObject root in Engine.LiveObjects().Where(x => x.transform.parent == null && x.activeSelf)
                .OrderBy(x => x.scene == Engine.activeScene ? 0 : 1))
            {
                ShowTree(root, sb);
            }
            return sb.ToString();
        }
    }
}

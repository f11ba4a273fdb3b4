// Stand-in for UnityEngine.UI: graphics with colour and a renderer alpha that fades on simulated
// time, texts and images, and the selectables (Button, Toggle with ToggleGroup, Slider).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// In this stub CrossFadeAlpha ignores ignoreTimeScale, so every fade runs on the simulated
    /// Engine.time, and a new fade replaces any earlier fade on the same renderer.
    /// </summary>
    public class CanvasRenderer
    {
        private float alpha = 1f;

        public void SetAlpha(float value)
        {
            alpha = value;
        }

        public float GetAlpha()
        {
            return alpha;
        }

        internal CanvasRenderer Copy()
        {
            return new CanvasRenderer { alpha = alpha };
        }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        private CanvasRenderer renderer = new CanvasRenderer();

        public CanvasRenderer canvasRenderer
        {
            get { return renderer; }
        }

        /// <summary>Moves the renderer's alpha to the target over duration simulated seconds.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Engine.fades.RemoveAll(x => x.renderer == renderer);
            Engine.fades.Add(new Fade { renderer = renderer, from = renderer.GetAlpha(), to = alpha, start = Engine.time, duration = duration });
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool on;
        private ToggleGroup toggleGroup;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup = value;
                if (value != null && !value.toggles.Contains(this))
                {
                    value.toggles.Add(this);
                }
            }
        }

        /// <summary>A change raises onValueChanged; turning on turns the group's others off first.</summary>
        public bool isOn
        {
            get { return on; }
            // In this stub a toggle in a group can always be switched off, while Unity keeps the
            // group's last toggle on unless allowSwitchOff is set.
            set
            {
                if (value == on)
                {
                    return;
                }
                on = value;
                if (value && toggleGroup != null)
                {
                    toggleGroup.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.ToList())
            {
                if (other != toggle && other != null)
                {
                    other.isOn = false;
                }
            }
        }

        public void SetAllTogglesOff()
        {
            foreach (Toggle toggle in toggles.ToList())
            {
                if (toggle != null)
                {
                    toggle.isOn = false;
                }
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        private float current = 1f;

        public float value
        {
            get { return current; }
            // Unity clamps a slider's value to minValue..maxValue, but this stub stores any float.
            set
            {
                if (value == current)
                {
                    return;
                }
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

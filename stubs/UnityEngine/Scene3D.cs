// Stand-in for Unity's audio, renderers and taps on 3D objects: AudioSource and AudioListener
// (playing for the clip's length on simulated time), MeshRenderer, and Input, Camera (top-down and
// orthographic), Physics.Raycast against BoxColliders as plain boxes.
using System.Linq;

namespace UnityEngine
{
    public class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        private bool playing;
        private double startTime;
        private double oneShotUntil = -1;

        public bool isPlaying
        {
            get
            {
                bool main = playing && clip != null && (loop || Engine.time - startTime < clip.length);
                return main || Engine.time < oneShotUntil;
            }
        }

        public void Play()
        {
            playing = true;
            startTime = Engine.time;
        }

        public void Stop()
        {
            playing = false;
            oneShotUntil = -1;
        }

        public void Pause()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
            {
                oneShotUntil = Engine.time + oneShot.length;
            }
        }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public BoxCollider collider;
        public Vector3 point;
        public float distance;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Input
    {
        internal static int pressFrame = -1;

        public static Vector3 mousePosition;

        /// <summary>True during the one frame in which the host presses.</summary>
        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can report a press here; Unity also reports 1 for the secondary and 2
            // for the middle button.
            return button == 0 && pressFrame == Engine.frame;
        }
    }

    /// <summary>Looks straight down (-y) over a 1080 x 1920 screen.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen size is fixed here, while Unity takes the pixel size of the camera's view
        /// from the actual screen.
        /// </summary>
        internal const float screenWidth = 1080f;
        internal const float screenHeight = 1920f;

        public float orthographicSize = 40f;

        public static Camera main
        {
            get
            {
                GameObject go = Engine.LiveObjects().FirstOrDefault(x => x.activeInHierarchy && x.tag == "MainCamera" && x.GetComponent<Camera>() != null);
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        private float UnitsPerPixel
        {
            get { return 2f * orthographicSize / screenHeight; }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 eye = transform.position;
            var origin = new Vector3(eye.x + (pos.x - screenWidth / 2) * UnitsPerPixel, eye.y, eye.z + (pos.y - screenHeight / 2) * UnitsPerPixel);
            return new Ray(origin, new Vector3(0, -1, 0));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + screenWidth / 2, (position.z - eye.z) / UnitsPerPixel + screenHeight / 2, eye.y - position.y);
        }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box of an active object that the downward ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (GameObject go in Engine.LiveObjects().Where(x => x.activeInHierarchy))
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !box.enabled)
                {
                    continue;
                }
                Vector3 c = go.transform.position + box.center;
                // The box is not scaled by the transform, and ray.direction is never read, so
                // every ray goes straight down; in Unity a BoxCollider grows with the object's
                // lossy scale, and rays may point anywhere.
                Vector3 half = box.size * 0.5f;
                bool inside = ray.origin.x >= c.x - half.x && ray.origin.x <= c.x + half.x
                    && ray.origin.z >= c.z - half.z && ray.origin.z <= c.z + half.z;
                float distance = ray.origin.y - (c.y + half.y);
                if (inside && distance >= 0 && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo.collider = box;
                    hitInfo.distance = distance;
                    hitInfo.point = new Vector3(ray.origin.x, c.y + half.y, ray.origin.z);
                }
            }
            return found;
        }
    }
}

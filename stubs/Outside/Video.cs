// Stand-in for UnityEngine.Video (a renderer): a VideoPlayer that "plays" its clip for the clip's
// length in simulated time and shows a texture named after the clip.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip
    }

    public enum VideoAudioOutputMode
    {
        AudioSource
    }

    public class VideoClip : Object
    {
        public double length { get; private set; }

        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class VideoPlayer : Behaviour
    {
        public bool playOnAwake = true;
        public VideoSource source;
        public VideoAudioOutputMode audioOutputMode;
        public VideoClip clip;
        private bool playing;
        private double startTime;

        public bool isPrepared { get; private set; }

        public Texture texture { get; private set; }

        public bool isPlaying
        {
            get { return playing && Engine.time - startTime < clip.length; }
        }

        /// <summary>
        /// Does nothing here, while Unity's VideoPlayer turns the given audio track on or off.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        /// <summary>
        /// Finishes at once here, while Unity prepares asynchronously and sets isPrepared later.
        /// </summary>
        public void Prepare()
        {
            isPrepared = clip != null;
            texture = new Texture2D { name = clip == null ? "" : clip.name };
        }

        public void Play()
        {
            playing = true;
            startTime = Engine.time;
        }
    }
}

// Stands in for the Unity engine's video player (UnityEngine.Video): it holds its settings, prepares on the
// next frame and decodes nothing.
namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode
    {
        None,
        AudioSource,
        Direct,
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer _source);

        public event EventHandler prepareCompleted;

        public string url { get; set; }
        public RenderTexture targetTexture { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public ushort controlledAudioTrackCount { get; set; }
        public bool isPlaying { get; private set; }

        public void Prepare()
        {
            new AsyncOperation().completed += _op => prepareCompleted?.Invoke(this);
        }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void SetTargetAudioSource(ushort _track, AudioSource _source)
        {
        }
    }
}

// Stand-in for the sound device and the few other engine components the game uses: AudioSource, AudioClip, AudioListener, Camera, BoxCollider.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Play prints one line and keeps isPlaying true for clip.length seconds of real time, unless loop.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;
        public AudioClip clip;
        bool playing;
        double playedAt;

        public bool isPlaying { get { return playing && (loop || clip == null || Time.real - playedAt < clip.length); } }

        public void Play()
        {
            playing = true;
            playedAt = Time.real;
            Debug.Log("play " + name);
        }

        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    /// <summary>No renderer: a screen point is its own world point.</summary>
    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size;
    }
}

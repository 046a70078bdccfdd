// Stand-in for the Unity engine's audio, rendering, particles and cameras: not Unity. They only hold what the
// scripts set and read; nothing is played or drawn.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>The last clip given to PlayOneShot.</summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { PlayOneShot(oneShot); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Plays for duration seconds of game time (for ever when loop), then is done; with
    /// playOnAwake (as the builder sets it) it starts when its object becomes active.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake;
        public Color startColor = Color.white;
        public int maxParticles = 1000;
        bool playing;
        float startedAt;

        public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
        public bool IsAlive(bool withChildren = true) { return isPlaying; }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) { Stop(); }
    }

    /// <summary>A plain orthographic mapping between world and screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = transform.position;
            return new Vector3((s.x - Screen.width / 2f) * UnitsPerPixel + c.x, (s.y - Screen.height / 2f) * UnitsPerPixel + c.y, s.z + c.z);
        }
    }
}

// Stand-in for the Unity engine's Light and AudioSource.PlayOneShot with a volume, as CrossyRoad
// uses them: not Unity. They only hold what the scripts set.
namespace UnityEngine
{
    public class Light : Behaviour { }

    public partial class AudioSource
    {
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { PlayOneShot(oneShot); }
    }
}

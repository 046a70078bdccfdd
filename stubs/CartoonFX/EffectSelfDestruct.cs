// Stand-in for the effects pack's EffectSelfDestruct: not that pack. Added to a spawned effect, it
// destroys the effect's object once none of its particle systems is alive any more.
using UnityEngine;

public class EffectSelfDestruct : MonoBehaviour
{
    void Update()
    {
        foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            if (ps.IsAlive(true)) return;
        Destroy(gameObject);
    }
}

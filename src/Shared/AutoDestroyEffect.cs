using System.Collections;
using UnityEngine;

/// <summary>
/// Removes its effect once the particles are done: destroys the object, or only deactivates it
/// when OnlyDeactivate is set so that it can be shown again.
/// </summary>
public class AutoDestroyEffect : MonoBehaviour
{
    public bool OnlyDeactivate;

    public virtual void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        var ps = GetComponent<ParticleSystem>();
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (ps == null || !ps.IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    Destroy(gameObject);
                }
                break;
            }
        }
    }
}

using UnityEngine;

// Disables/stops looped particle system effects after a few seconds.
[RequireComponent(typeof(ParticleSystem))]
public class CFX3_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	private float timer;

	void OnEnable()
	{
		timer = effectDuration;
	}

	void Update()
	{
		// Once the timer drops to zero or below, the stop runs only once until the next enable.
		if (timer > 0)
		{
			timer -= Time.deltaTime;
			if (timer <= 0)
			{
				var ps = GetComponent<ParticleSystem>();
				ps.Stop(true); // Stop all particles

				// Disable helper script so it won't restart the effect if enabled again
				var helper = gameObject.GetComponent<CFX3_Demo_Translate>();
				if (helper != null) helper.enabled = false;
			}
		}
	}
}

/*
 * When a collider on layer 12 enters, hides this object, waits for the player's flashing
 * coroutine, then turns off the shield buff object and clears GameCtrl's shield flag.
 */
using System.Collections;
using UnityEngine;

namespace CrossyRoad
{
    public class ShieldTrigger : MonoBehaviour
    {
        public GameObject shieldBuffObj;

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == 12)
            {
                // Runs on Player because this object deactivates itself, which would stop a
                // coroutine it owned.
                Player.Instance.StartCoroutine(PlayerShield());
            }
        }

        IEnumerator PlayerShield()
        {
            gameObject.SetActive(false);
            yield return Player.Instance.StartCoroutine(Player.Instance.AnimalFlashing());
            shieldBuffObj.SetActive(false);
            GameCtrl.Instance.boughtShiled = false;
        }
    }
}

/*
 * Forwards a trigger contact from an object named Player to PlayerGetSpike via SendMessage, only
 * while the game is in progress.
 */
using UnityEngine;

namespace DownHill
{
	public class SpikeTrigger : MonoBehaviour
    {
        void OnTriggerEnter(Collider other)
        {
            if (other.name != "Player")
                return;
            if (!Singleton<GameCtrl>.Instance.gameState.CheckIsInGame())
                return;
            other.SendMessage("PlayerGetSpike", SendMessageOptions.DontRequireReceiver);
        }
	}
}

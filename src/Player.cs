/*
 * Stops and hides the ball, and loses the game unless isWin is set or the state is already Win.
 */
using UnityEngine;

public class Player : MovingObject 
{
	private void Start()
	{
	}
	
	public void RemoveBallAndGameOver(bool isWin)
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		
		gameObject.SetActive(false);
		
		if(Singleton<RollingBallGameCtrl>.Instance.gameState.CurState != PublicDefinitions.GameStateClass.GameState.Win && !isWin)
		{
			Singleton<RollingBallGameCtrl>.Instance.GameLose();
		}
		
	}
}

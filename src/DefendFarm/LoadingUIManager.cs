/*
 * Fills the progress image from empty to full over two seconds each time this object is enabled,
 * then tells the menu manager to show the level group.
 */
using UnityEngine;
using System.Collections;

namespace DefendFarm {
	/// <summary>
	/// Loading UI manager.
	/// </summary>
	public class LoadingUIManager : MonoBehaviour {

		public UnityEngine.UI.Image progressImg;

		private void OnEnable() {
			this.progressImg.fillAmount = 0f;
			this.StartCoroutine( this.StartLoading( 2f ) );
		}

		IEnumerator StartLoading(float loadingTime) {
			float t = 0f;
			while( t < loadingTime ) {
				// With a loadingTime of 2, after 0.5 s the fill is 0.25. The last frame can stop
				// short of 1, so the fill is set to exactly 1 after the loop.
				this.progressImg.fillAmount = Mathf.Lerp( 0f, 1f, t / loadingTime );
				t += Time.deltaTime;
				yield return 0;
			}
			this.progressImg.fillAmount = 1f;

			// Show level.
			Singleton<MenuUIManager>.Instance.SendMessage( "ShowUIGroup", "Level" );
		}
	}
}

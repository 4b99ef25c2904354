/*
 * Sits on the current snake head, shows its ball count on the CountText child, and forwards
 * trigger contacts with balls and blocks to GameLogic.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class SnakeHeadBehaviour : MonoBehaviour {
	private GameLogic mGameLogic;
	private TextMeshPro mCountText;
	void Awake () {
		mGameLogic = GameObject.Find ("GameLogic").GetComponent<GameLogic>();
		Transform textT = this.transform.Find ("CountText");
		mCountText = textT.GetComponent<TextMeshPro> ();
		mCountText.gameObject.SetActive (true);
	}

	void Update () {
	}

	void OnTriggerEnter(Collider other) {
		// Contacts outside Playing are ignored, so nothing is collected or lost while paused.
		if (TheGame.Instance.CurrentState == GameState.Playing) {
			if (other.gameObject.CompareTag (Tags.Ball)) {
				mGameLogic.HandleCollectBall (other.gameObject);
			} else if (other.gameObject.CompareTag (Tags.Block)) {
				mGameLogic.HandleCollisionBlock (other.gameObject);
			}
		}
	}

	public void setBallCount(int count){
		mCountText.text = string.Empty + count;
	}
}

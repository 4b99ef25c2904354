using UnityEngine;
using DG.Tweening;
using TMPro;

public class SnakeHeadBehaviour : MonoBehaviour {
	private GameLogic mGamelogic;
	private TextMeshPro mCountText;
	void Awake () {
		mGamelogic = GameObject.Find ("GameLogic").GetComponent<GameLogic>();
		Transform textT = this.transform.Find ("CountText");
		mCountText = textT.GetComponent<TextMeshPro> ();
		mCountText.gameObject.SetActive (true);
	}

	void Update () {
	}

	void OnTriggerEnter(Collider other) {
		if (TheGame.Instance.CurrentState == GameState.Playing) {
			if (other.gameObject.CompareTag (Tags.Ball)) {
				mGamelogic.HandleCollectBall (other.gameObject);
			} else if (other.gameObject.CompareTag (Tags.Block)) {
				mGamelogic.HandleCollisionBlock (other.gameObject);
			}
		}
	}

	public void setBallCount(int count){
		mCountText.text = string.Empty + count;
	}
}

/*
 * Runs one round of the snake game. The snake is a list of segment objects: FixedUpdate drives the
 * head forward and pulls the other segments after it, and horizontal drags turn the head.
 * SnakeHeadBehaviour's trigger callbacks grow the snake on balls, and on blocks they trade the
 * head segment for one block point. On a loss the state in TheGame moves from Playing to Pause,
 * then either to GameOver or, after a rewarded video, through WaitForContinue back to Playing,
 * with the snake rebuilt from the last block-contact snapshot.
 */
using UnityEngine;
using System.Collections;
using Lean.Touch;
using System.Collections.Generic;
using DG.Tweening;
using System;
using TMPro;
using Lean.Localization;
using UnityEngine.SceneManagement;

public class GameLogic : MonoBehaviour
{

	[Header("蛇头")]
	public GameObject SnakeHeadPrefabs;

	public GameObject ExplodeEffect;

	[Header("每秒向前移动大小")]
	public float moveSpeed = 15;

	[Header("分数")]
	public TextMeshProUGUI scoreText;
	public TextMeshProUGUI gameOverScoreText;
	public TextMeshProUGUI bestScoreText;
	public TextMeshProUGUI timeCountDownText;
	public GameObject gameOverPanel;
	public GameObject gameStartPanel;
	public GameObject gameContinuePanel;
	public Transform continueBtnBg;

	public AudioClip addCoinSound;
	public AudioClip addScoreSound;
	public AudioClip gameOverSound;

	private GameObject mSnakehead;
	private float rotateSpeedZ ;
	private Rigidbody body;
	private int currentScore;
	private float mSpeed;

	/// <summary>
	/// Index 0 is the head. During play the list holds CurrentBalls + 1 entries, because collecting
	/// adds as many segments as balls and each block hit removes the head and one ball.
	/// </summary>
	private List<GameObject> mSnakeBalls;

	private SnakeHeadBehaviour mSnakeHeadBehaviour;

	/// <summary>
	/// These four fields hold a snapshot taken when the head first touches a given block;
	/// ContinueGame uses it to rebuild the snake as it was at that moment.
	/// </summary>
	private GameObject mContactBlock;
	private int mContactBallCount;
	private float mContactPosZ;
	private float mContactAngleZ;
	void Awake ()
	{
		mSnakeBalls = new List<GameObject> ();
		// Dragging across the full screen width turns the head by 300 degrees.
		rotateSpeedZ = 300f/Screen.width;
        currentScore = 0;
		TheGame.Instance.CurrentBalls = 4;
		// The head exists before play starts; the four body segments are only added in StartGame.
		SetSnakeHead (CreateSnakeBall(0,0));
	}

	public void StartGame(){
		ADManager.HideBannerAd ();
		mSpeed = moveSpeed;
		gameStartPanel.SetActive (false);
		TheGame.Instance.CurrentState = GameState.Playing;
		scoreText.gameObject.SetActive (true);
		scoreText.SetText (string.Empty+currentScore);

		setCurrentBalls (TheGame.Instance.CurrentBalls);
		AddSnakeBallToLast (TheGame.Instance.CurrentBalls);
	}
	int mLeftTime = 5;

	private void SetSnakeHead (GameObject snakehead){
		body = snakehead.transform.GetComponent<Rigidbody> ();
		mSnakeHeadBehaviour = snakehead.AddComponent<SnakeHeadBehaviour> ();

		SphereCollider col = snakehead.GetComponent <SphereCollider> ();
		col.enabled = true;

		snakehead.tag = Tags.SnakeHead;
		mSnakehead = snakehead;
	}

	private GameObject CreateSnakeBall(float posZ,float rotationZ){
		GameObject go = Instantiate (SnakeHeadPrefabs, new Vector3 (0, 0, posZ), Quaternion.identity);
		go.transform.eulerAngles = new Vector3 (0f,0f,rotationZ);
		go.tag = Tags.SnakeBall;
		mSnakeBalls.Add (go);
		return go;
	}

	private void AddExplodeEffect(float posZ,float rotationZ){
		GameObject go = Instantiate (ExplodeEffect, new Vector3 (0, 0, posZ), Quaternion.identity);
		go.transform.eulerAngles = new Vector3 (0f,0f,rotationZ);
	}

	void FixedUpdate ()
	{
		if (TheGame.Instance.CurrentState != GameState.Playing) {
		} else if (mSnakehead && body) {

			// Velocity is only raised to mSpeed, never lowered.
			if (body.velocity.z < mSpeed) {
				body.velocity = new Vector3 (0, 0, mSpeed);
			}

			//确定蛇头移动
			mSnakehead.transform.position = new Vector3(0,0,mSnakehead.transform.position.z);
			//确定蛇头是最前始终处于中间
			if(mSnakehead.transform.position.z > this.transform.position.z){
				// This transform only ever moves forward, and the spawners measure their distances
				// from it.
				this.transform.position = mSnakehead.transform.position;
			}
				
			//由蛇头跟随身体的运动
			for (int k = 1, length = mSnakeBalls.Count; k < length; k++) {
				GameObject thisBall = mSnakeBalls [k - 1];
				GameObject followBall = mSnakeBalls [k];
				float thisBallZ = thisBall.transform.position.z;
				float followBallZ = followBall.transform.position.z;
				// Each segment is pulled forward to within 2 units of the one ahead, and the first
				// one to within 1 unit. Example: with the head at 10 and the first follower at 7,
				// distance = 3 - 2 + 1 = 2, so the follower moves to 9. Segments are never pushed
				// back.
				float distance = (thisBallZ - followBallZ) - 2;
				if (k == 1) {
					//和蛇头之间的距离要放大一些。不然碰撞的时候会造成卡顿
					distance ++;
				}
				//如果超过，则等于超过的部分
				if (distance > 0) {
					followBall.transform.position = new Vector3 (0, 0, followBallZ + distance);
				}

				//计算角度
				float thisBallR = thisBall.transform.eulerAngles.z;
				float followBallR = followBall.transform.eulerAngles.z;

				// The target is the leading segment's angle; slerping halfway each step lets a
				// turn ripple down the body.
				float rotationZ = thisBallR - followBallR ;
				if (Mathf.Abs(rotationZ)>0) {
					Vector3 euler = new Vector3 (0,0,followBall.transform.eulerAngles.z+rotationZ);
					Quaternion target = Quaternion.Euler (euler);
					followBall.transform.rotation = Quaternion.Slerp (followBall.transform.rotation, target, 0.5f);
				}
			}

		}
	}

	void OnEnable ()
	{
		LeanTouch.OnGesture += OnGesture;
		LeanTouch.OnFingerTap += OnTap;


		CrossPlatform.Instance.OnRewardVideoCompleteEvent.AddListener(OnVideoWatched);
		CrossPlatform.Instance.OnWaitingTaskFinishedEvent.AddListener(OnWaitingTaskFinished);
	}

	void OnDisable ()
	{
		LeanTouch.OnGesture -= OnGesture;
		LeanTouch.OnFingerTap -= OnTap;

		CrossPlatform.Instance.OnRewardVideoCompleteEvent.RemoveListener(OnVideoWatched);
		CrossPlatform.Instance.OnWaitingTaskFinishedEvent.RemoveListener(OnWaitingTaskFinished);
	}

	private void OnGesture(List<LeanFinger> finger){
		if (LeanTouch.GuiInUse || mSnakehead == null) {
			return;
		}
			
		// While playing, a drag turns the head; in any other state except Pause and
		// WaitForContinue, a gesture starts the game.
		if (TheGame.Instance.CurrentState == GameState.Playing) {
			Vector3 euler = new Vector3 (0,0,mSnakehead.transform.eulerAngles.z+rotateSpeedZ*finger [0].ScreenDelta.x);
			mSnakehead.transform.eulerAngles = euler;
		} else if (TheGame.Instance.CurrentState != GameState.Pause && TheGame.Instance.CurrentState != GameState.WaitForContinue) {
			System.GC.Collect ();
			AudioManager.Instance.PlayClickSound ();
			StartGame();
		}
	}

	void OnTap(LeanFinger finger){
		// While the continue panel is up, a tap outside the UI skips the countdown and goes to the
		// game over panel.
		if (!LeanTouch.GuiInUse && TheGame.Instance.CurrentState == GameState.Pause && gameContinuePanel.activeSelf) {
			AudioManager.Instance.PlayClickSound ();
			CancelCountDown ();
		}
	}

	public void HandleCollectBall(GameObject ball){
		Transform textT = ball.transform.Find ("CountText");
		TextMeshPro countText = textT.GetComponent<TextMeshPro> ();

		//获取到当前数量
		int ballCount = MyUtils.GetInt (countText.text);
		setCurrentBalls (TheGame.Instance.CurrentBalls + ballCount);

		AddSnakeBallToLast (ballCount);

		DestroyObject (ball.transform.parent.gameObject);

		AudioManager.Instance.PlaySound (addCoinSound);
	}

	public void HandleCollisionBlock(GameObject block){
		if (TheGame.Instance.CurrentBalls >= 0) {
			Transform blockT = block.transform.parent;


			Transform textT = blockT.Find ("block/CountText");
			TextMeshPro countText = textT.GetComponent<TextMeshPro> ();

			//获取到当前数量
			int count = MyUtils.GetInt (countText.text)-1;

			AddExplodeEffect (mSnakehead.transform.position.z+1,mSnakehead.transform.eulerAngles.z);

			// The snapshot is only refreshed for a new block, so repeated hits on the same block
			// keep the first state.
			if (mContactBlock != blockT.gameObject) {
				mContactBlock = blockT.gameObject;
				mContactBallCount = TheGame.Instance.CurrentBalls;
				mContactPosZ = mSnakehead.transform.position.z;
				mContactAngleZ = mSnakehead.transform.eulerAngles.z;
			}


			// Each hit costs one ball and one point of the block's count. Example: 3 balls against
			// a block showing 2: the first hit leaves 2 balls and a count of 1, and the second hit
			// leaves 1 ball and destroys the block.
			TheGame.Instance.CurrentBalls--;
			// Going below zero means the head hit the block with no body left, which ends the
			// round.
			if (TheGame.Instance.CurrentBalls <0) {
				DestroyObject (mSnakehead);
                HandleGameOver();
			} else {
				if (count > 0) {
					countText.text = count+string.Empty;
				} else {
					DestroyObject (blockT.gameObject);
				}

				//替换蛇头
				float angleZ = mSnakehead.transform.eulerAngles.z;
				// The old head is discarded and the next segment, now at index 0, becomes the head
				// with the old heading; the list invariant guarantees that segment exists.
				mSnakeBalls.Remove (mSnakehead);
				DestroyObject (mSnakehead);
				mSnakehead = null;

				SetSnakeHead (mSnakeBalls[0]);
					
				mSnakehead.transform.eulerAngles = new Vector3 (0f, 0f, angleZ);

				setCurrentBalls (TheGame.Instance.CurrentBalls);
				AddScore ();

			}
		} else {
			DestroyObject (mSnakehead);
			Destroy (block);

			HandleGameOver ();
		}
	}


	private void AddSnakeBallToLast(int addcount){
		GameObject ball = null;
		// New segments start on top of the current tail and spread out as the follow step in
		// FixedUpdate pulls each one forward.
		for (int i = 0; i < addcount; i++) {
			ball = mSnakeBalls [mSnakeBalls.Count - 1];
			CreateSnakeBall (ball.transform.position.z,ball.transform.eulerAngles.z);
		}
	}

	private void setCurrentBalls(int count){
		TheGame.Instance.CurrentBalls = count;
		mSnakeHeadBehaviour.setBallCount (count);
	}

	public void AddScore ()
	{
		if (TheGame.Instance.CurrentState == GameState.Playing) {
			AudioManager.Instance.PlaySound (addScoreSound);
			currentScore++;
			scoreText.SetText (string.Empty+currentScore);

			// Speed grows linearly with score, up to +20 at 1000 points. Example: with moveSpeed
			// 15, a score of 250 gives 15 + 20 × 0.25 = 20.
			float sub = currentScore / 1000f;
			sub = sub > 1 ? 1f : sub;
			mSpeed = moveSpeed + 20f * sub;
		}
	}

	public void HandleGameOver()
	{		
		// The state check makes this run once per loss; the continue offer appears only when a
		// rewarded ad is available.
		if (TheGame.Instance.CurrentState == GameState.Playing) {
			AudioManager.Instance.PlaySound (gameOverSound);
			TheGame.Instance.CurrentState = GameState.Pause;
			if (ADManager.HasRewardAD ()) {
				mLeftTime = 5;
				timeCountDownText.SetText (string.Empty + mLeftTime);
				Invoke ("ShowContinuePanel", 0.5f);
			} else {
				Invoke ("ShowGameOverPanel", 0.5f);
			}
		}
	}

	private void ShowContinuePanel(){
		gameContinuePanel.SetActive (true);

		//显示View
		continueBtnBg.DOKill ();
		// Killing tweens on continueBtnBg first, and targeting the looping pulse at it, stops
		// pulses from piling up each time the panel is shown.
		Sequence se = DOTween.Sequence();
		se.SetTarget (continueBtnBg);
		se.SetLoops(-1);
		se.Append(continueBtnBg.DOScale(1.1f,0.5f).SetEase(Ease.Linear));
		se.Append(continueBtnBg.DOScale(1f,0.5f).SetEase(Ease.Linear));

		// Starting from 5, CountDown shows 4, 3, 2 and 1 at one-second steps and ends the
		// countdown on the fifth tick.
		InvokeRepeating ("CountDown", 1.0f, 1.0f);
	}

	private void CountDown(){
		mLeftTime -= 1;
		if (mLeftTime > 0) {
			timeCountDownText.SetText (string.Empty + mLeftTime);
		} else {
			CancelCountDown ();

		}
	}
	private void CancelCountDown(){
		CancelInvoke ("CountDown");
		Invoke ("ShowGameOverPanel", 0.2f);
	}

	private void ContinueGame(){
		if (TheGame.Instance.CurrentState != GameState.Playing) {
			gameContinuePanel.SetActive (false);

			if (mContactBlock) {
				DestroyObject (mContactBlock);
			}

			//出发块的时候，生成数量
			mSnakeBalls.Clear ();
			// The snake is rebuilt from the contact snapshot. WaitForContinue keeps it idle until
			// OnWaitingTaskFinished switches the state back to Playing.
			TheGame.Instance.CurrentBalls = mContactBallCount;
			SetSnakeHead (CreateSnakeBall (mContactPosZ, mContactAngleZ));

			setCurrentBalls (TheGame.Instance.CurrentBalls);
			AddSnakeBallToLast (TheGame.Instance.CurrentBalls);

			TheGame.Instance.CurrentState = GameState.WaitForContinue;
		}
	}

	private void ShowGameOverPanel(){
		
		TheGame.Instance.CurrentState = GameState.GameOver;
		scoreText.gameObject.SetActive (false);
		gameContinuePanel.SetActive (false);
		gameOverPanel.SetActive (true);
		gameOverScoreText.SetText (string.Empty+currentScore);
		// The stored best is read before it is overwritten, so the panel shows the previous best.
		int bestScore = GamePlayerPrefs.GetInt (GameConstans.KEY_BEST_SCORE);
		bestScoreText.SetText (string.Empty+bestScore);
		if (currentScore > bestScore) {
			GamePlayerPrefs.SetInt (GameConstans.KEY_BEST_SCORE, currentScore);
			CrossPlatform.Instance.PostScore (currentScore,PlatformConstants.leaderboard_id);
		}
		ADManager.showBannerAD (true);
		ADManager.ShowScreenAD ();
	}

	/// <summary>
	/// 返回首界面
	/// </summary>
	public void BackToStartScene()
	{
		AudioManager.Instance.PlayClickSound ();
		// Clearing DOTween first ends the endlessly looping tweens before the scene unloads.
		DOTween.Clear (false);
		GC.Collect ();
		SceneManager.LoadScene ("StartScene");
	}

	/// <summary>
	/// 重玩游戏
	/// </summary>
	public void RestartGame()
	{
		AudioManager.Instance.PlayClickSound ();
		DOTween.Clear (false);
		System.GC.Collect ();
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public void RateGame(){
		AudioManager.Instance.PlayClickSound ();
		CrossPlatform.Instance.RateGame (PlatformConstants.app_id);
	}

	public void showLeaderborad(){
		AudioManager.Instance.PlayClickSound ();
		CrossPlatform.Instance.ShowLeaderboard(PlatformConstants.leaderboard_id);
	}

	public void shareGame(){
		AudioManager.Instance.PlayClickSound ();
		string text = LeanLocalization.GetTranslationText ("Share_Msg_for_over");
		CrossPlatform.Instance.ShareGame (string.Format(text,currentScore), PlatformConstants.share_url, PlatformConstants.share_thumbimg);
	}

	public void WatchVideoContinueGame(){
		AudioManager.Instance.PlayClickSound ();
		ADManager.ShowRewardAD ();
		// Stops the countdown so the panel stays open while the video plays.
		CancelInvoke ("CountDown");
	}
	private void OnVideoWatched(){
		// Ignored once the panel has closed, for example after the countdown ran out.
		if(gameContinuePanel.activeSelf){
			Invoke ("ContinueGame", 0.1f);
		}
	}



	public void OnWaitingTaskFinished()
	{
		StartCoroutine(watchVideoContinueFailed());
	}
	/// <summary>
	/// After half a second, a round still in Pause goes to the game over panel, and a rebuilt round
	/// in WaitForContinue resumes play.
	/// </summary>
	IEnumerator watchVideoContinueFailed(){
		yield return new WaitForSeconds(0.5f);

		if (TheGame.Instance.CurrentState == GameState.Pause) {
			ShowGameOverPanel();
		} else if (TheGame.Instance.CurrentState == GameState.WaitForContinue) {
			TheGame.Instance.CurrentState = GameState.Playing;
		}
	}
}

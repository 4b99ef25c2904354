/*
 * Spawns rings of blocks and collectible balls ahead of the snake and destroys them once they fall
 * behind. Each ring sits 12 units further along Z and has eight slots 45 degrees apart around the
 * Z axis. Update calls CreateRandomElement whenever the last ring is less than frontDistanceToAdd
 * ahead. That method picks the ring type from lastElementType and two run counters, and
 * CreateElement then builds the ring as children of this transform.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
public class CreateBlockandBall : MonoBehaviour {
	public GameObject[] BlockPrefabs;
	public GameObject BallPrefabs;

	private Transform snakeTransform;
	[Header("最后一个圈离蛇头多远时候创建下一个外圈")]
	public float frontDistanceToAdd = 36f;
	[Header("距离蛇头多远时候清除外圈")]
	public float backDistanceToClear = -18f;

	/// <summary>
	/// Z of the latest ring; each CreateElement call adds 12 first, so the five rings built in
	/// Start land at 17, 29, 41, 53 and 65.
	/// </summary>
	private float lastPositionZ = 5f;
	//每个元素有8种可能
	private const int ELEMENT_COUNT = 8;
	//45度角
	private float[] mAllAngles;
	//随机BlockStyle
	private int mRandomBlockStyle;

	//每个小球的旋转角度
	private float mBallAngleOffset = 67.5f;

	void Start () {
		snakeTransform = GameObject.Find ("GameLogic").GetComponent<GameLogic> ().transform;

		//初始化角度信息
		mAllAngles = new float[ELEMENT_COUNT];
		for (int i = 0; i < ELEMENT_COUNT; i++) {
			mAllAngles[i] = i * 45f;
		}

		for(int i=0;i<2;i++){
			CreateElement (ElementType.RandomBall,false);
		}

		CreateElement (ElementType.FullBlock,true);
		CreateElement (ElementType.RandomBall,false);
		CreateElement (ElementType.BlockandBall,false);
		// CreateRandomElement reads this history, so it is seeded here; a non-ball value makes the
		// next ring a ball ring.
		lastElementType = ElementType.BlockandBall;
	}

	ElementType lastElementType;
	int mContinuousCount;
	int mContinuousBlock;
	/// <summary>
	/// After a non-ball ring the next one is always a ball ring. After a ball ring, a roll of 0..4
	/// gives a full block ring (0), a mixed ring (1-3) or another ball ring (4), and the counters
	/// below may then override that choice.
	/// </summary>
	void CreateRandomElement(){
		ElementType eleType = ElementType.RandomBall;
		if (lastElementType != ElementType.RandomBall) {
			//上一个如果不是小球，则下一个直接使用小球即可
			eleType = ElementType.RandomBall;
		} else {
			//先抽块
			int random = Random.Range (0, 5);
			switch (random) {
			case 0:
				eleType = ElementType.FullBlock;
				mContinuousBlock = 0;
				break;
			case 1:
			case 2:
			case 3:
				eleType = ElementType.BlockandBall;
					mContinuousBlock ++;
				break;
			case 4:
				//再抽球
				eleType = ElementType.RandomBall;
				break;
			default:
			break;
			}
		}

		// mContinuousBlock counts mixed rings since the last full block ring, so the fifth one
		// becomes a full block ring.
		if (eleType == ElementType.BlockandBall && mContinuousBlock > 4) {
			//连续块超过4次，将替换为空块
			eleType = ElementType.FullBlock;
			mContinuousBlock = 0;
		}

		// mContinuousCount counts successive calls that follow a ball ring. Below 2, a full block
		// ring is turned back into balls; at 3, a full block ring is forced and the count
		// restarts.
		if (lastElementType == ElementType.RandomBall) {
			//如果连续出现了2次小球
			mContinuousCount++;
			if (mContinuousCount > 2) {
				mContinuousCount = 0;
				eleType = ElementType.FullBlock;
				mContinuousBlock = 0;
			} else if(eleType == ElementType.FullBlock && mContinuousCount < 2){
				//如果抽到空块，且球的数量不够，弄成小球
				eleType = ElementType.RandomBall;
			}
		} else {
			//否则重置
			mContinuousCount = 0;
		}
		lastElementType = eleType;


		CreateElement (eleType, false);
	}

	void CreateElement(ElementType elementType,bool isFirst){
		GameObject[] elements = new GameObject[ELEMENT_COUNT];
		for (int index = 0; index < ELEMENT_COUNT; index++) {
			elements [index] = null;
		}

		lastPositionZ += 36f/3;

		int ballCount = TheGame.Instance.CurrentBalls;
	

		if (elementType == ElementType.FullBlock) {
			mRandomBlockStyle = Random.Range (0,BlockPrefabs.Length);
			int randomCount = Random.Range (0,3);
			// Blocks on normal full rings score 5..59; the opening ring (isFirst) uses 1 or 2.
			int x = 60;
			if (isFirst) {
				x = 2;
			}
			int exceptIndex = Random.Range (0, ELEMENT_COUNT);
			for (int i = 0; i < ELEMENT_COUNT; i++) {
				int blockScore = 0;
				if (!isFirst) {
					//确保在合理范围内
					blockScore = 5 + Random.Range (0, x-5);
					if (exceptIndex == i) {
						//确定一个快，他的数量是小于上一个的小球数量的。
						int spare = 1 + Random.Range (0,ballCount > 15 ? 15 : ballCount + 1);
						int left = ballCount - spare;
						if (left < 15 && left > 0) {
							blockScore = 1+Random.Range(0,left);
						} else {
							blockScore = 1 + Random.Range (0, 15);
						}
					}

				} else {
					blockScore = 1 + Random.Range (0, x);
				}

				// One time in three the style is rerolled for each block; otherwise the whole ring
				// shares one style.
				if (randomCount == 1) {
					mRandomBlockStyle = Random.Range (0,BlockPrefabs.Length);
				}
				elements[i] = createBlock(mRandomBlockStyle,lastPositionZ,mAllAngles[i],blockScore);
			}
		} else if (elementType == ElementType.BlockandBall) {
			mRandomBlockStyle = Random.Range (0,BlockPrefabs.Length);
			int randomCount = Random.Range (0,3);
			// A mixed ring gets 2..7 blocks, so at least two slots are still empty before each
			// placement and the list of free slots below is never empty.
			int itemCount = 2 + Random.Range (0, 6);
			for (int i = 0; i < itemCount; i++) {
				int randomIndex = Random.Range (0, ELEMENT_COUNT);
				if (elements [randomIndex] == null) {
					int blockScore = 1+Random.Range (0,60);
					if (randomCount == 1) {
						mRandomBlockStyle = Random.Range (0,BlockPrefabs.Length);
					}
					elements [randomIndex] = createBlock (mRandomBlockStyle, lastPositionZ, mAllAngles [randomIndex], blockScore);
				} else {
					List<int>  unSetIndex = new List<int>();
					for(int j=0;j<ELEMENT_COUNT;j++){
						if(elements[j]==null){
							unSetIndex.Add(j);
						}
					}
					int index = Random.Range(0,unSetIndex.Count);
					randomIndex = unSetIndex [index];
					int blockScore = 1+Random.Range (0,50);
					if (randomCount == 1) {
						mRandomBlockStyle = Random.Range (0,BlockPrefabs.Length);
					}
					elements [randomIndex] = createBlock (mRandomBlockStyle, lastPositionZ, mAllAngles [randomIndex], blockScore);
				}
			}

			createBalls (elements);
		} else if (elementType == ElementType.RandomBall) {
			// A ball ring gets 1..4 balls; at most three slots are taken before any placement, so
			// a free one always exists.
			int count = 1 + Random.Range (0, 4);
			for (int i = 0; i < count; i++) {
				int randomIndex = Random.Range (0, ELEMENT_COUNT);
				if (elements [randomIndex] == null) {
					elements [randomIndex] = createBall (lastPositionZ, mAllAngles [randomIndex]);
				} else {
					List<int>  unSetIndex = new List<int>();
					for(int j=0;j<ELEMENT_COUNT;j++){
						if(elements[j]==null){
							unSetIndex.Add(j);
						}
					}
					int index = Random.Range(0,unSetIndex.Count);
					randomIndex = unSetIndex [index];
					elements [randomIndex] = createBall (lastPositionZ, mAllAngles [randomIndex]);
				}
			}
		}
	}

	/// <summary>
	/// Each slot still empty gets a ball one time in five.
	/// </summary>
	void createBalls(GameObject[] elements){
		for (int index = 0; index < ELEMENT_COUNT; index++) {
			if (elements [index] == null && Random.Range (0, 5) == 2) {
				elements [index] = createBall (lastPositionZ, mAllAngles [index]);
			}
		}
	}

	GameObject createBlock(int blockStyle,float posZ,float rotationZ,int score){
		GameObject go = Instantiate (BlockPrefabs [blockStyle], new Vector3 (0, 0, posZ), Quaternion.identity);
		go.transform.eulerAngles = new Vector3 (0f,0f,rotationZ);
		go.transform.SetParent (this.transform);
		//设置数量
		Transform countTextT = go.transform.Find ("block/CountText");
		TextMeshPro countText = countTextT.GetComponent<TextMeshPro> ();
		// GameLogic reads this label back on every hit and counts it down.
		countText.text = score+string.Empty;
		return go;
	}

	GameObject createBall(float posZ,float rotationZ){
		GameObject go = Instantiate (BallPrefabs, new Vector3 (0, 0, posZ), Quaternion.identity);
		// The extra 67.5 degrees places a ball midway between two block slot angles.
		go.transform.eulerAngles = new Vector3 (0f,0f,rotationZ+mBallAngleOffset);
		go.transform.SetParent (this.transform);

		//设置数量
		Transform countTextT = go.transform.Find ("ball/CountText");
		TextMeshPro countText = countTextT.GetComponent<TextMeshPro> ();
		int count = 1+Random.Range(0,5);
		countText.text = count+string.Empty;

		return go;
	}

	void Update () {
		if (TheGame.Instance.CurrentState != GameState.Playing) {
		} else {
			GameObject child = null;
			// Destroy takes effect at the end of the frame, so child indices stay valid while this
			// loop runs.
			for (int i = 0, length = this.transform.childCount; i < length; i++) {
				child = this.transform.GetChild (i).gameObject;
				if (child.transform.position.z - snakeTransform.position.z < backDistanceToClear) {
		
					Destroy (child);
				}
			}

			if (lastPositionZ - snakeTransform.position.z < frontDistanceToAdd) {
				CreateRandomElement ();
			}
		} 
	}
}

/*
 * Keeps cylinder pieces laid out ahead of the GameLogic transform. It places each new piece 12
 * units past the last whenever that one is less than frontDistanceToAdd ahead, and destroys
 * children further behind than backDistanceToClear.
 */
using UnityEngine;

public class CreateCylinder : MonoBehaviour {
	public GameObject CylinderPrefabs;

	private Transform snakeTransform;
	[Header("最后一个圈离蛇头多远时候创建下一个外圈")]
    public float frontDistanceToAdd = 36f;
	[Header("距离蛇头多远时候清除外圈")]
	public float backDistanceToClear = -18f;

	private float lastPositionZ = 36f;

	void Start () {
		snakeTransform = GameObject.Find ("GameLogic").GetComponent<GameLogic> ().transform;
	}

	void Update () {
		GameObject child = null;
		for (int i = 0, length = this.transform.childCount; i < length; i++) {
			child = this.transform.GetChild (i).gameObject;
            if (child.transform.position.z - snakeTransform.position.z < backDistanceToClear)
            {

                Destroy(child);
			}
		}

        if (lastPositionZ - snakeTransform.position.z < frontDistanceToAdd)
        {
            // At most one piece is added per frame, so a large gap closes over several frames.
            lastPositionZ += 12f;
            GameObject go = Instantiate(CylinderPrefabs, new Vector3(0, 0, lastPositionZ), Quaternion.identity);
			go.transform.SetParent (this.transform);
		}
	}

}

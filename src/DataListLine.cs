/*
 * Rebuilds the grid lines behind a list of items. SetLine first clears all existing child lines.
 * It then adds one vertical line prefab per block of up to 25 items and one horizontal sprite line
 * per 5 items plus one, stacking both kinds downward in local space.
 */
using UnityEngine;

public class DataListLine : MonoBehaviour {

	[SerializeField] Sprite[] horizonLineList;
	[SerializeField] Material lineMaterial;

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}

	public void SetLine(int _itemNum){
		//現在の線を全削除
		foreach (Transform child in transform) {
			// Destroy is deferred to the end of the frame, so the old lines still exist as
			// children until then.
			GameObject.Destroy (child.gameObject);
		}

		GameObject work;
		// Ceiling division: 30 items give 1 + 1 = 2 vertical lines, and 25 items give exactly 1.
		int verticalLineNum = _itemNum / 25;
		if(_itemNum % 25 != 0){
			verticalLineNum++;
		}

		// 30 items give 7 horizontal lines; 0 items still give 1.
		int horizonLineNum = _itemNum / 5 + 1;

		for(int i = 0; i < verticalLineNum; i++){
			//縦線を用意する
			work = GameObject.Instantiate (Resources.Load ("Prefabs/VirticalLine")) as GameObject;
			work.name = "VirticalLine";
			work.transform.parent = this.transform;
			// Vertical lines sit at y = -2.5, -8.9, and so on, 6.4 apart.
			work.transform.localPosition = new Vector3(0, -2.5f + -6.4f * (i), 10);
			work.transform.localScale = new Vector3(1, 1, 1);
		}

		int spriteNum = 0;
		for(int i = 0; i < horizonLineNum; i++){
			//横線を用意する

			work = new GameObject ();
			work.name = "HorizonLine";
			work.transform.parent = this.transform;
			work.transform.localPosition = new Vector3(0, 0.5f - (i * 1.1f), 10);
			work.transform.localScale = new Vector3(1.2f, 1, 1);
			work.layer = this.gameObject.layer;

			SpriteRenderer sprite = work.AddComponent<SpriteRenderer>();
			sprite.sprite = horizonLineList[spriteNum];
			sprite.material = lineMaterial;

			// Cycles through the serialized sprites, so with three sprites the lines use 0, 1, 2,
			// 0, ...
			spriteNum = (spriteNum + 1) % horizonLineList.Length;
		}
	}
}

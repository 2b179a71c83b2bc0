using System;
using System.Security.Cryptography;

using UnityEngine;

public class HintView : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		//レンダーを取得
		Transform findObj = transform.Find("hintText");
		SpriteRenderer renderer = findObj.GetComponent<SpriteRenderer>();

		//文章を取得
		int index = UnityEngine.Random.Range(0, 8);


		//スプライトを読み込み
		Sprite[] sprites = Resources.LoadAll<Sprite>("Textures/ui_texture_b00");

		//該当スプライトを特定
		Sprite specifiedTexture =
			Array.Find<Sprite>
		(
			sprites,
			(Sprite sprite) => sprite.name.Equals("hint_" + index)
		);

		//nullだったら
		if(specifiedTexture == null)
		{
			return;
		}


		//セット
		renderer.sprite = specifiedTexture;
		
		
		
		//自身を削除
		Destroy(this);
	}

	// Update is called once per frame
	void Update ()
	{}
}

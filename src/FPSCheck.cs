using UnityEngine;
using System.Collections.Generic;

public class FPSCheck : MonoBehaviour {
	private TextMesh textMesh;

	private float fpsTimer;

	//Fpsをリストで保存
	private List<float> fpsList = new List<float>();

	public int targetFps = 60;



	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake()
	{
		//テキストメッシュを取得
		textMesh = GetComponent<TextMesh>();
	}



	// Use this for initialization
	void Start ()
	{
		Application.targetFrameRate = targetFps;

		fpsTimer = Time.fixedTime;

		Destroy(gameObject);
	}



	// Update is called once per frame
	void Update () 
	{
		//毎秒のFpsを取得。保存されている全てのFpsの平均を計算
		if( Time.fixedTime - fpsTimer >= 1.0f )
		{
			//平均値用変数
			float ave = 0.0f;

			//保存された全てのFpsを足す
			for(int i = 0; i < fpsList.Count; i++)
			{
				ave += fpsList[i];
			}

			//足した値をFpsの保存数で割る
			ave = ave / fpsList.Count;

			//テキストに文字列を入れる
			textMesh.text = " FPS:" + (int)ave;


			//全てのFpsを削除
			fpsList.Clear();

			//フレーム管理用変数を初期化
			fpsTimer = Time.fixedTime;
		}
		else
		{
			//Fpsを求めてそのフレームのFps値を保存
			fpsList.Add( 1.0f / Time.deltaTime );
		}
	}
}

using UnityEngine;

public class HowtoItem : MonoBehaviour {

	//チュートリアル識別インデックス
	[SerializeField]
	private int tutorialIndex = -1;




	/// <summary>
	/// チュートリアル識別インデックスを返す
	/// </summary>
	/// <returns>The tutorial index.</returns>
	public int GetTutorialIndex()
	{
		return tutorialIndex;
	}



	// Use this for initialization
	void Start () {
	
	}
	


	// Update is called once per frame
	void Update () {
	
	}
}

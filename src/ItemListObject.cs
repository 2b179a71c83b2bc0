using UnityEngine;

public class ItemListObject : MonoBehaviour {

	//ボタンオブジェクト
	private ButtonObject buttonObject;

	//いくつ持っているか
	private SpriteNumber haveNum;

	//アイテムの種類
	[SerializeField]
	private int itemIndex = -1;

	/// <summary>
	/// アイテムのインデックスを返す
	/// </summary>
	public int GetItemIndex()
	{
		return itemIndex;
	}

	/// <summary>
	/// 渡されたインデックスをセット
	/// </summary>
	public void SetItemIndex( int _index )
	{
		itemIndex = _index;
	}

	/// <summary>
	/// ボタンオブジェクトを返す
	/// </summary>
	public ButtonObject GetButtonObject()
	{
		return buttonObject;
	}



	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake ()
	{
		//ボタンオブジェクトを取得
		buttonObject = GetComponent<ButtonObject>();


		//子どもにいるスプライトナンバーを持ってくる
		Transform findObj = transform.Find("ItemNum");
		haveNum = findObj.GetComponent<SpriteNumber>();
	}


	// Use this for initialization
	void Start () {
	
	}


	// Update is called once per frame
	void Update () {
	
	}




	/// <summary>
	/// 現在いくつ持っているかを返す
	/// </summary>
	/// <returns>The number.</returns>
	public int GetItemHaveNum()
	{
		return haveNum.GetNumber();
	}




	/// <summary>
	/// 現在の所持数をセット
	/// </summary>
	/// <param name="_num">Number.</param>
	public void SetItemHaveNum(int _num)
	{
		haveNum.Set(_num);
	}



	/// <summary>
	/// 現在の所持数に渡された数字を足す
	/// </summary>
	public void AddItemHaveNum(int _add)
	{
		haveNum.Set( haveNum.GetNumber() + _add );
	}



	/// <summary>
	/// ボタンを初期化
	/// </summary>
	/// <param name="_cameraIndex">Camera index.</param>
	/// <param name="_touch">Touch.</param>
	public void InitButton(int _cameraIndex, TouchManager _touch, SoundManager _sound)
	{
		buttonObject.ButtonInit(_cameraIndex, _touch, _sound);
	}



	/// <summary>
	/// ボックスコライダー2dを返す
	/// </summary>
	/// <returns>The collider.</returns>
	public BoxCollider2D GetCollider()
	{
		return buttonObject.GetCollider();
	}
}

/*
 * Drives one picture-book icon sprite. SetParam parses a comma-separated record into the
 * serialized fields and checks the entry's flag against the user's release list. SetIcon then
 * looks up the matching chip sprite, and SetLockIcon and SetNoItems swap in fixed placeholder
 * sprites. Awake must run first, because all of these write through the cached SpriteRenderer.
 * isIconLoad and isRelease are the state callers read back: a released entry leaves isIconLoad
 * false after SetParam, so SetIcon still has to load its image, while a locked entry is marked
 * loaded at once with the lock sprite.
 */
using UnityEngine;

public class DataIcon : MonoBehaviour {
	/// <summary>
	/// -1 marks an empty slot: SetIcon skips any id below zero, and SetNoItems writes -1 back.
	/// </summary>
	[SerializeField] int id = -1;			//図鑑id
	[SerializeField] string flag = string.Empty;	//データ照会の為のフラグ
	/// <summary>
	/// Chooses the chip sheet list searched in SetIcon; only the values 0 to 3 load anything.
	/// </summary>
	[SerializeField] int type = -1;			//図鑑タイプ
	[SerializeField] string imageFileName = string.Empty;	//表示するファイル名
	[SerializeField] string dataName = string.Empty;	//表示するデータの名前（データタイプによって変わる）
	[SerializeField] string dataRare = string.Empty;	//表示するデータのレア度
	[SerializeField] string text = string.Empty;	//表示するテキスト

	UnityEngine.SpriteRenderer spriteRenderer;
	bool isIconLoad = false;
	bool isRelease = false;

	public int GetID(){
		return id;
	}
	public string GetFlag(){
		return flag;
	}
	public string GetImageFileName(){
		return imageFileName;
	}
	public string GetName(){
		return dataName;
	}
	public string GetRare(){
		return dataRare;
	}
	public string GetText(){
		return text;
	}
	public bool IsIconLoad(){
		return isIconLoad;
	}
	public bool IsRelease(){
		return isRelease;
	}

	// Use this for initialization
	void Awake () {
		spriteRenderer = this.GetComponent<SpriteRenderer> ();
	}
	void Start () {}
	
	// Update is called once per frame
	void Update () {}

	public void SetParam(string _param){
		// Splits on a single comma with no trimming or unquoting. A record needs at least seven
		// fields (indexes 0 to 6) or the index lookups throw, and the id and type fields must be
		// integer text or int.Parse throws.
		string[] paramArray = _param.Split(","[0]);

		id		= int.Parse(paramArray[ParamConst.DATA_PARAM_NO]);
		flag	= paramArray[ParamConst.DATA_PARAM_FLAG];
		type	= int.Parse(paramArray[ParamConst.DATA_PARAM_TYPE]);
		imageFileName = paramArray[ParamConst.DATA_PARAM_FILE];
		dataName = paramArray[ParamConst.DATA_PARAM_NAME];
		text	= paramArray[ParamConst.DATA_PARAM_TEXT];
		dataRare = paramArray [ParamConst.DATA_PARAM_RARE];

		//自分自身のリリース状況を確認する
		string[] releaseList ;
		// When no release list can be read, the entry is treated as locked and counts as loaded.
		if (!UserDataManager.GetPictureBookReleaseFlag (out releaseList)) {
			this.SetLockIcon();
			isIconLoad = true;
			return ;
		}

		for (int i = 0; i < releaseList.Length; i++) {
			// Exact, case-sensitive match between a release-list entry and this record's flag.
			if(releaseList[i] != flag){
				continue;
			}
			
			//リリース状態になっていればアイコンをロードする

			isRelease = true;

			// Cleared so nothing shows until SetIcon finds the image; isIconLoad stays false on
			// this path.
			spriteRenderer.sprite = null;
			return;
		}
	  
		// No release entry matched, so the lock sprite is shown.
		this.SetLockIcon ();
		isIconLoad = true;
	}

	public void SetIcon(DataManager _manager){
		if (id < 0) {
			return ;
		}

		string[] textureNameList = null;
		Sprite targetIcon = null;
		// Each type maps to sheet paths searched in order: type 3 tries three sheets, and types 0,
		// 1 and 2 try two each.
		if(0 == type){
			textureNameList = new string[2] { "PictureBookIcon/ipb_chip_a00", "PictureBookIcon/ipb_chip_a01" };
		}else if(1 == type){
			textureNameList = new string[2] { "PictureBookIcon/ipb_chip_b00", "PictureBookIcon/ipb_chip_b01" };
		}else if(3 == type){
			textureNameList = new string[3] { "PictureBookIcon/ipb_chip_c00", "PictureBookIcon/ipb_chip_c01", "PictureBookIcon/ipb_chip_c02" };
		}else if(2 == type){
			textureNameList = new string[2] { "PictureBookIcon/ipb_chip_d00", "PictureBookIcon/ipb_chip_d01"};
		}

		if (textureNameList == null) {
			return ;
		}

		for(int i = 0; i < textureNameList.Length; i++){
			Sprite[] spriteList;
			// A sheet the manager cannot supply is skipped rather than ending the search.
			if(!_manager.GetSprites(textureNameList[i], out spriteList)){
				continue;
			}

			//画像アイコンを使う
			targetIcon = System.Array.Find (spriteList, sprite => sprite.name.Equals ("i" + imageFileName));

			// Sprite names carry an "i" prefix, so file name 012 matches sprite i012; the first
			// sheet holding it wins and also marks the entry released.
			if(targetIcon == null){
				continue;
			}
			else{
				//アイコンが見つかった
				spriteRenderer.sprite = targetIcon;

				isIconLoad = true;
				isRelease = true;

				return ;
			}
		}

		// Reached only when every sheet was missing or lacked the sprite; the renderer and both
		// flags keep their previous values.
		Debug.LogError("None Icon File : " + imageFileName);

	}

	//NO DATAアイコンを表示
	public void SetNoItems(){
		id = -1;
		// Loads the whole sheet on each call and picks by name; if no sprite has that name, Find
		// yields null and the renderer shows nothing.
		Sprite[] spriteList = Resources.LoadAll<Sprite>("Textures/ui_texture_b02");
		spriteRenderer.sprite = System.Array.Find (spriteList, sprite => sprite.name.Equals ("ipb_non"));
	}

	//図鑑未解放アイコンを表示
	public void SetLockIcon(){
		Sprite[] spriteList = Resources.LoadAll<Sprite>("Textures/ui_texture_b02");
		spriteRenderer.sprite = System.Array.Find (spriteList, sprite => sprite.name.Equals ("ipb_locked"));
	}
}

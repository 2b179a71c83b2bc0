/*
 * Draws a number with one child SpriteRenderer per digit. Awake and Init load ten digit sprites by
 * substituting 0 to 9 into spriteNameFormat, then create the children 0.25 units apart, with index
 * 0 as the most significant digit. Set clamps negative values to zero, destroys and recreates the
 * children when the digit count changes, then writes digits from right to left. lowestDigit sets a
 * minimum width: when it is 0, leading positions are hidden, and otherwise they show zeros.
 */
using UnityEngine;

// スプライトで数字を表示する
// @テクスチャ内の0〜9のスプライトを桁ごとに並べて表示する
public class SpriteNumber : MonoBehaviour 
{
	// 位置タイプ.
	enum POSITION
	{
		LEFT	= 0,	// 左詰め
		RIGHT	= 1		// 右詰め
	}
	
	// 位置
	// @左詰め，右詰め
	[SerializeField]
	private POSITION		position		= POSITION.LEFT;
	
	// 数字画像格納体
	private SpriteRenderer[] number 		= null;
	
	// マテリアル
	// @各数字画像格納体がもつSpriteRendererにはマテリアルがセットされる
	[SerializeField]
	private Material 		material		= null;
	
	// セット中の数値.
	[SerializeField]
	private int				SetNumber 		= 0;
	
	// 最低桁数.
	[SerializeField]
	private int				lowestDigit 	= 0;
	
	// 現在の桁数.
	private int				nowDigit 		= 1;

	// テクスチャ内の数字をまとめた配列.
	private Sprite[]		numberList		= new Sprite[10];

	// テクスチャのパス.
	[SerializeField]
	private string			textureFilePath	= string.Empty;

	// スプライト名のフォーマット.
	[SerializeField]
	private string			spriteNameFormat= string.Empty;
	
	//============================
    // 初期化
    //===========================
    void Awake ()
	{
		// Setting -1 means the early-return check in Set never matches the first real value, which
		// is always at least 0.
		SetNumber = -1;
		Init ();
    }

	void Start ()
	{
	}
	
	// 更新.
	void Update ()
	{		
    }

	// 初期化.
	// @他のスクリプトからも呼び出すので，アクセス修飾子をpublicにしている
	public void Init()
	{
		GetNumberSprite();
		CreateNumberObject();
	}

	/// <summary>
	/// <description>
	/// テクスチャからスプライトを取得.
	/// </description>
	/// </summary>
	private bool GetNumberSprite()
	{
		// フォーマットが間違ってないかどうか確認.
		if( !spriteNameFormat.Contains("%d") )
		{
			// A format without "%d" leaves every slot of numberList null, but CreateNumberObject
			// still builds the children with no visible sprite.
			return false;
		}

		// 共通テクスチャからSprite取得.
		Sprite[] sprites = Resources.LoadAll<Sprite>( textureFilePath );
		
		for( int i = 0;  i < 10; ++i )
		{
			// スプライト名を作成.
			string name = spriteNameFormat.Replace("%d", i.ToString());
			
			// A format of "num_%d" looks up "num_0" through "num_9" in the loaded sheet.
			numberList[i] = System.Array.Find( sprites, sprite=>sprite.name.Equals( name ) );

			// スプライトが見つからなければ.
			if(numberList[i] == null)
			{
				// A missing digit is only logged, its slot stays null, and the method still
				// returns true.
				Debug.LogError(i + " sprite null;" + name);
			}
		}

		return true;
	}

	/// <summary>
	/// <description>
	/// 0が入った数字のオブジェクトを作る.
	/// </description>
	/// </summary>
	private void CreateNumberObject()
	{
		// 最低桁数より低ければ最低桁数に
		if (nowDigit < lowestDigit)
		{
			// nowDigit starts at 1, so with lowestDigit 3 at least three children are built.
			nowDigit = lowestDigit;
		}
		
		// オブジェクトの修正.
		number = new SpriteRenderer[nowDigit];
		
		for( int i = 0; i < nowDigit; ++i )
		{
			// Digitごとに座標を定める.
			GameObject obj = new GameObject();
			obj.AddComponent<SpriteRenderer>();
			obj.transform.parent = this.transform;
			// Digit i sits at x = i/4, so three digits sit at 0, 0.25 and 0.5.
			obj.transform.localPosition = new Vector3(i / 4.0f, 0, 0);
			obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.name = "Digit_" + i;
			obj.layer = gameObject.layer;
			
			// SpriteRendererの取得.
			number[i] = obj.GetComponent<SpriteRenderer>();

			// マテリアルのセット.
			number[i].sharedMaterial	= material;
			// とりあえず０にしておく.
			number[i].sprite			= numberList[0];

			// With no minimum width, only the first child starts out visible.
			if(lowestDigit == 0 && i > 0)
			{
				number[i].gameObject.SetActive(false);
			}
		}

		// 右詰めなら0から作られているのでマイナスする.
		if( position == POSITION.RIGHT )
		{
			// 座標調整.
			float localPosX = number[nowDigit-1].transform.localPosition.x;

			for( int i = 0; i < nowDigit; ++i )
			{
				// For right alignment the last digit's x is subtracted, so three digits move to
				// -0.5, -0.25 and 0, and the rightmost ends at the origin.
				number[i].transform.localPosition -= new Vector3(localPosX, 0, 0);
			}
		}
		
	}
	
	/// <summary>
	/// <description>
	/// 数字のオブジェクトを破棄する.
	/// </description>
	/// </summary>
	private void DeleteNumberObject()
	{
		// nullなら何もしない.
		if( number == null )
		{
			return;
		}
		
		for( int i = 0; i < number.Length; ++i )
		{
			if( number[i] == null )
			{
				continue;
			}
			
			// オブジェクトを破棄.
			Destroy( number[i].gameObject );
			// Destroy takes effect later in the frame, but the array slots are cleared at once.
			number[i] = null;
		}
		
		number = null;
	}
	
	/// <summary>
	/// テクスチャを指定された数字に合わせて設定する.
	/// </summary>
	public void Set(long _num)
	{
		if( _num < 0 )
		{
			_num = 0;
		}

		// 数値取得.
		if(SetNumber == _num && number.Length != 0)
		{
			return;
		}


		// The count comes from GetDigit, so 0 gives 1 and 123 gives 3.
		int numDigit = GetDigit (_num);

		// 桁数が違う場合,オブジェクトの修正.
		if(nowDigit != numDigit)
		{
			// オブジェクトを破棄して作り直す.
			DeleteNumberObject();
			nowDigit = numDigit;
			// With lowestDigit 3 and value 5, the count of 1 differs from nowDigit 3, so the
			// children are rebuilt and CreateNumberObject raises nowDigit back to 3.
			CreateNumberObject();
		}
		
		
		SetNumber = (int)_num;

		// 値がしきい値以上ならば
		if(_num >= 10000000000)
		{
			// At or above this threshold, every visible digit shows 9.
			for( int i = 0; i < nowDigit; ++i )
			{
				number[i].gameObject.SetActive(true);
				// 「９」にする.
				number[i].sprite = numberList[9];
			}	
		}
		else
		{
			// 最下位桁から設定するので逆順.
			for( int i = nowDigit-1; i >= 0; --i )
			{
				number[i].gameObject.SetActive(true);
				// Once the value runs out, higher positions show 0 and are hidden only when
				// lowestDigit is 0. Index 0 always takes the digit branch, so 42 in three slots
				// reads "042" and 0 shows "0".
				if( i > 0 && _num <= 0)
				{
					number[i].sprite = numberList[0];
					if(lowestDigit == 0)
					{
						number[i].gameObject.SetActive(false);
					}
				}
				else
				{
					int num = (int)(_num % 10);
					number[i].sprite = numberList[num];
					_num /= 10;
				}
			}

		}	
	}
	
	/// <summary>
	/// Numberの値の変更
	/// </summary>
	public void Add(int _add)
	{
		// The sum goes through Set, so a negative result displays 0.
		Set(SetNumber + _add);
	}
	
	/// <summary>
	/// 桁数を求める.
	/// </summary>
	private int GetDigit ( long _num )
	{
		int digit = 0;

		// The loop body runs at least once, so 0 and negative inputs both count as one digit.
		while (true)
		{
			digit++;
			_num /= 10;
			if(_num <= 0)
			{
				break;
			}
		}

		return digit;
	}
	
	/// <summary>
	/// 数字画像格納体がもつSpriteが描画に使われる数の幅を返す.
	/// </summary>
	public float GetNumberWidth()
	{
		// Nullなら0を返し終了する
		if(number == null)
		{
			return 0.0f;
		}				
		
		// 幅を格納する変数の定義
		float lengthX;
		
		// もし数値描画体の数が1つなら配列0番目のスプライトの幅を返す
		if(nowDigit == 1)
		{
			lengthX = number[0].sprite.bounds.size.x;
			return lengthX;
		}
		else // 数値描画体の数が複数なら
		{
			lengthX = 0.0f;
			
			// まず配列0番目と配列の数値描画体最後尾の座標を取得し、それらの2点の距離を求める
			lengthX = Vector3.Distance( number[0].transform.localPosition, number[nowDigit - 1].transform.localPosition );
			// 更に配列0番目のスプライトの幅の半分と配列の数値描画体最後尾のスプライトの幅の半分を足す。
			lengthX += number[0].sprite.bounds.extents.x;
			// The width is the distance between the first and last digit centres plus half the
			// width of each end sprite. For three left-aligned digits, that is 0.5 plus both
			// extents.
			lengthX += number[nowDigit - 1].sprite.bounds.extents.x;
			
			return lengthX;
		}
	}	
	
	/// <summary>
	/// 現在セットされている数字を返す.
	/// </summary>
	public int GetNumber()
	{
		return SetNumber;		
	}
	
	/// <summary>
	/// スプライト名のフォーマット(%dの部分に数値が入る)を設定する.
	/// </summary>
	public void SetSpriteNameFormat( string _format )
	{
		// フォーマットの設定.
		spriteNameFormat = _format;
		
		// 再ロード.
		GetNumberSprite();
	}

	/// <summary>
	/// <description>
	/// スプライトが消えて行くアニメーション
	/// </description>
	/// </summary>
	public void SetFadeAnima(  )
	{
		// Every child gets the clip, including the ones hidden as leading positions.
		for( int i = 0; i < number.Length; ++i )
		{
			// Animationの初期化.
			number[i].gameObject.AddComponent<Animation>();
			// The clip is loaded once per digit from "Animation/SpriteFade" and registered under
			// the name "SpriteFade" before it is played.
			AnimationClip anim = Resources.Load("Animation/SpriteFade") as AnimationClip;
			number[i].animation.AddClip( anim, "SpriteFade" );
			number[i].animation.Play("SpriteFade");
		}
	}
}

/*
 * Scrolls a list root vertically by dragging inside a camera's area registered with a
 * TouchManager, and moves a scroll bar to match. The owner must first call the setters for the
 * camera, list root, limits, bar and touch manager, and only then Init, which registers the camera
 * and places the list at scrollMin and the bar at scrollBarMax. Scroll then dispatches the current
 * touch phase. vectorY is shared: SetMoveSpeed sets it during a drag or at release,
 * SelectPhaseMoved applies it, and SelectPhaseCanceled keeps applying and decaying it as coasting
 * momentum.
 */
using UnityEngine;


// アイテムリストのスクロール制御
// @利用にはTouchManagerが必要
// @カメラ座標を基準にスクロールする
public class ScrollItemList
{
	// スクロールリストのカメラ
	private Camera		myCamera		= null;
	
	// スクロールさせるアイテムたち
	private GameObject	listBase		= null;
	
	// スクロールの上限
	private float		scrollMax		= 4.6f;
	
	// スクロールの下限
	private float		scrollMin		= 0.0f;
	
	// スクロールバー
	private GameObject	scrollBar		= null;
	
	// スクロールバーの上限
	private float		scrollBarMax	= 1.0f;
	
	// スクロールバーの下限
	private float		scrollBarMin	= -3.3f;

	// タッチマネージャ
	private TouchManager touchManager = null;
	
	// スクロールカメラのインデックス
	private int			cameraIndex		= -1;
	
	// 縦方向への移動量
	private float		vectorY			= 0.0f;
	
	// スクロールしたか
	private bool		isMove			= false;
	
	/*
	 * スクロールはスワイプのように扱われる．
	 * つまりカメラを縦方向にドラッグした時，その移動量分をスクロールに反映する
	 * 指を離した時，最後に移動（dragged）した量を一定割合で減らしながらスクロールを止める
	 */

	public float GetVectorY()
	{
		// A value of zero means no momentum is left.
		return vectorY;
	}
	
	public bool IsMove()
	{
		return isMove;
	}

	// スクロール用カメラのセット
	public void SetCamera( Camera _camera )
	{
		myCamera = _camera;
	}
	
	// スクロールさせるアイテムのルートオブジェクトをセット
	public void SetListBase( GameObject _base )
	{
		listBase = _base;
	}
	
	// スクロールの上下限のセット
	public void SetScrollMaxMin( float _max, float _min )
	{
		scrollMax = _max;
		scrollMin = _min;
	}
	
	// スクロールバーのオブジェクトをセット
	public void SetScrollBar( GameObject _bar, float _max, float _min )
	{
		scrollBar = _bar;
		scrollBarMax = _max;
		scrollBarMin = _min;
	}
	
	// タッチマネージャのセット
	public void SetTouchManager( TouchManager _manager )
	{
		touchManager = _manager;
	}

	// 初期化処理
	public void Init()
	{
		// スクロールカメラの追加
		cameraIndex = touchManager.AddCamera( myCamera );
		
		// スクロールバーの位置
		Vector3 v = scrollBar.transform.localPosition;
		scrollBar.transform.localPosition = new Vector3( v.x, scrollBarMax, v.z );
		
		// スクロールボックスの初期位置
		v = listBase.transform.localPosition;
		listBase.transform.localPosition = new Vector3( v.x, scrollMin, v.z );
	}

	// スクロール開始
	// _isScroll はスクロール移動量からスクロールを始めるかどうか
	//		標準では横スクロールのみカメラ基準だが，縦方向はボタン基準で行う
	//		標準では真のみで動作している
	public void Scroll(bool _isScroll)
	{
		// Input is ignored unless the touch manager reports this list's camera as in use.
		if(!touchManager.IsUseCamera(cameraIndex))
		{
			return;
		}
		
		InputData input = touchManager.GetInputData();
		
		switch (input.phase)
		{
		case TouchPhase.Began :
		// Began and Stationary both zero the momentum, but only Began clears isMove, so a finger
		// held still does not erase the fact that a drag already happened.
		case TouchPhase.Stationary :
			SelectPhasePushed(input);
			break;
		case TouchPhase.Moved :
			SelectPhaseMoved(_isScroll, input);
			break;
		case TouchPhase.Ended :
			SelectPhaseEnded(_isScroll, input);
			break;
		case TouchPhase.Canceled :
			SelectPhaseCanceled();
			break;
		}
	}

	// カメラにタッチが認識されたとき
	private void SelectPhasePushed( InputData _input )
	{
		// スクロール値を止める
		vectorY = 0;
		
		// スクロールフラグを立てない
		if(_input.phase == TouchPhase.Began)
		{
			isMove = false;
		}
	}
	
	// 動いたとき
	private void SelectPhaseMoved( bool _isScroll, InputData _input )
	{
		// カメラの外ならば移動なし
		if(!touchManager.IsCameraContains(cameraIndex, _input.nowPosition))
		{
			return;
		}
		
		// タップの座標と前フレームでのタップ座標
		Vector3 touchPoint = _input.nowPosition;
		// The distance uses both axes, so horizontal motion also counts toward the threshold
		// below.
		Vector3 prevTouchPoint = _input.prevPosition;

		// タッチ移動量の計算
		float moveY = Vector3.Distance( prevTouchPoint, touchPoint );

		// 一定以下の移動はしない処理
		if( Mathf.Abs(moveY) < 10 )
		{
			// Moves shorter than 10 input units per frame are ignored and do not set isMove.
			return;
		}
		
		// If SetMoveSpeed returns early, the vectorY left from an earlier frame is applied again.
		isMove = true;
		
		// 移動速度の算出
		SetMoveSpeed( _isScroll, _input );
		
		// スクロールボックスの移動
		// ただし前フレームの値を参照して行う
		// これは指を離した後もスクロールをさせるためである
		// つまりスクロール量をバッファしている
		listBase.transform.localPosition -= new Vector3( 0, vectorY, 0 );
	
		// 上下限の制御
		Vector3 v = listBase.transform.localPosition;
		// Clamping keeps the list's local y within scrollMin to scrollMax after every drag step.
		if(v.y < scrollMin)
		{
			listBase.transform.localPosition = new Vector3( v.x, scrollMin, v.z );
		}
		if(v.y > scrollMax)
		{
			listBase.transform.localPosition = new Vector3( v.x, scrollMax, v.z );
		}
		
		// スクロールバーの移動
		SetScrollBarPos();
	}
	
	// タッチ移動中にタッチが中断された
	public void SelectPhaseCanceled()
	{
		// ボックスの現在位置による移動
		Vector3 v = listBase.transform.localPosition;
		// With no momentum, the call only re-clamps the position.
		if( vectorY == 0 )
		{
			// 上下限の制御
			if(v.y < scrollMin)
			{
				listBase.transform.localPosition = new Vector3( v.x, scrollMin, v.z );
			}
			if(v.y > scrollMax)
			{
				listBase.transform.localPosition = new Vector3( v.x, scrollMax, v.z );
			}
		}
		else
		{
			// スクロールボックスの移動
			listBase.transform.localPosition -= new Vector3( 0, vectorY, 0 );
			
			// 上下限の制御
		 	CheckScrollLimit();
			
			// 速度を減少
			vectorY -= (vectorY / 10.0f);
			// Each call keeps 90 percent of the speed, for example 0.5, then 0.45, then 0.405, and
			// snaps to zero once it falls below 0.001.
			if( Mathf.Abs(vectorY) < 0.001f )
			{
				vectorY = 0.0f;
			}
						
			// スクロールバーの移動
			SetScrollBarPos();
		}
	}

	// スクロールバーの移動量を算出して位置をセットする
	public void SetScrollBarPos()
	{
		// テーブルサイズが0だとエラーが出るので対処
		float tableSize = scrollMax - scrollMin;
		// When scrollMax equals scrollMin the list cannot scroll, so the bar is hidden.
		if( tableSize == 0 )
		{
			scrollBar.SetActive(false);
			return;
		}
		scrollBar.SetActive(true);

		// テーブルスライド値の算出	
		// tableSize : tableY = yValueMaxMin : difY
		
		// 行数と表示窓枠の大きさより、 
		// 1.0fを対象に何%のところに位置するかを求める
		float dify = (listBase.transform.localPosition.y - scrollMin);
		// With the list at scrollMin, dify is 0 and this float division gives infinity, so difY
		// becomes 0 and the bar sits at scrollBarMax.
		float tableY = tableSize / dify;
		
		// listの表示幅で１
		float yValueMaxMin = scrollBarMax - scrollBarMin;
		
		// テーブルのスライド移動量
		float difY = yValueMaxMin / tableY;
	
		// オフセットの算出.
		Vector3 pos = scrollBar.transform.localPosition;
		// With the defaults 4.6, 0, 1.0 and -3.3 and the list at 2.3: tableY is 2, the bar range
		// is 4.3, difY is 2.15, and the bar y is -1.15.
		float y = scrollBarMax - difY;
		if( y < scrollBarMin )
		{
			y = scrollBarMin;
		}
		
		scrollBar.transform.localPosition = new Vector3( 
			pos.x,
			y,
			pos.z
		);
	}

	// タッチを終了したとき
	private void SelectPhaseEnded( bool _isScroll, InputData _input )
	{
		// カメラ上をドラッグ中でなければ移動の必要がないので終了
		if(_input.hit[cameraIndex] != null)
		{
			// Momentum is computed at release only when the touch manager recorded no hit for this
			// list's camera.
			return;
		}
		
		// タッチ終了位置がカメラの外なら移動しない
		if(!touchManager.IsCameraContains(cameraIndex, _input.nowPosition))
		{
			return;
		}
		
		// スクロールの移動量の算出
		SetMoveSpeed( _isScroll, _input );
	}

	// スクロール速度の算出
	// cameraIndexのカメラによって操作している場合以外はすべて操作を行わない
	// つまり複数タッチによるスクロール操作を防いでいる
	private void SetMoveSpeed( bool _isScroll, InputData _input )
	{
		// 横スクロールのタッチ移動のみカメラ基準
		if( !_isScroll )
		{
			// With _isScroll false, the speed is never updated.
			return;
		}

		// cameraIndex以外のカメラタッチが認識されていないことを確認
		for( int i = 0; i < _input.hit.Length; ++i )
		{
			if( i == cameraIndex )
			{
				continue;
			}

			// 他のスクロールリストの移動中なら以下の動作はしない
			if( _input.hit[i] != null )
			{
				// A hit on any other registered camera blocks the update, so another list being
				// dragged does not also move this one.
				return;
			}
		}
		
		// タップの座標と前フレームでのタップ座標
		Vector3 touchPoint = _input.nowPosition;
		Vector3 prevTouchPoint = _input.prevPosition;
		
		// スクリーン座標をワールド座標に直す
		Vector3 wTouchPoint = myCamera.ScreenToWorldPoint( touchPoint );
		// vectorY is the previous world y minus the current world y. Dragging up from 1.0 to 1.2
		// gives -0.2, and subtracting it raises the list by 0.2 so it follows the finger.
		Vector3 wPrevTouchPoint = myCamera.ScreenToWorldPoint( prevTouchPoint );
		
		// スワイプ移動量の算出
		vectorY = wPrevTouchPoint.y - wTouchPoint.y; // 縦方向スクロールのみ
	}
	
	// カメラのサイズを指定した矩形にセットする
	public void SetCameraSize( float _y, float _h )
	{
		// The viewport spans the full width, with _y and _h as fractions of screen height.
		Rect rect = new Rect(0.0f, _y, 1.0f, _h);
		// The orthographic size is rescaled from its current value, so calling this twice
		// compounds the change. For a 1080 by 1920 screen, h is about 1.78 and divide about 0.84,
		// which enlarges the size by about 1.19 before multiplying by _h.
		myCamera.rect = rect;
		
		// 画面の幅は縦横比４：３の時を基準として 1.5(project settingにより決定) とする
		float divideX = 1.5f;
		
		// 現在の画面の縦横比
		float h = (float)Screen.height / (float)Screen.width;
		
		// 現在の縦横比に合わせて 1.5 と割る値を計算
		float divide = divideX / h;
		
		// ワールド上での見える部分の半分を割る値
		myCamera.orthographicSize /= divide;
		
		// 表示する部分を半分にする
		myCamera.orthographicSize *= _h;
	}
	
	// スクロール座標を縦方向に加算する.
	public void AddScrollPosY ( float _y )
	{
		// スクロールボックスの移動
		listBase.transform.localPosition -= new Vector3( 0, _y, 0 );
		
		// 上下限の制御
		CheckScrollLimit ();
		
		// スクロールバーの移動
		SetScrollBarPos ();
	}
	
	// 上下限のチェック
	private void CheckScrollLimit()
	{
		// 上下限の制御
		Vector3 v = listBase.transform.localPosition;
		// This applies the same clamp that the drag and coast steps use.
		if(v.y < scrollMin)
		{
			listBase.transform.localPosition = new Vector3( v.x, scrollMin, v.z );
		}
		if(v.y > scrollMax)
		{
			listBase.transform.localPosition = new Vector3( v.x, scrollMax, v.z );
		}
	}
}

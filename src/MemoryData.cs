/*
 * A collapsible entry of the memory list: an entry with MemoryData children shows or hides them on
 * tap, plays an arrow animation forward to open and backward to close, and lays out its rows every
 * frame. Set collects the direct MemoryData children and makes this entry their parent; a
 * top-level entry takes the last MemoryData sibling before it as the entry it hangs below. A
 * parent's Set must run before its children's, or a child finds no parent and is treated as
 * top-level. Update then steps the open and close states, and it accepts taps only in the settled
 * OPEN and CLOSE states.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------------------------------
//!	@brief 思い出リストの項目
//!	@note		子供の項目はヒエラルキー上の直下の子供。タップで子供を開閉し、矢印のアニメーションを再生する
//!				一番上の階層の項目は、前にある兄弟の項目（基準）の下に並ぶ
//--------------------------------------------------------------------
public class MemoryData : MonoBehaviour
{
	const string	ARROW_ANIMA	= "memory_arrow_open";	//!< 矢印のアニメーション（逆再生で閉じる）
	const float		ROW_HEIGHT	= 0.5f;					//!< 1項目の高さ

	[SerializeField]	int				chartID = -1;		//!< 解放条件のチャートID（マイナスは子供の解放で解放）
	[SerializeField]	TextAsset		eventData;			//!< 思い出のイベントファイル
	[SerializeField]	MEMORY_MOVE_STATE	state;			//!< 矢印のアニメーションの状態

	public	List<MemoryData>	childList = new List<MemoryData>();		//!< 子供の項目

	MemoryData		parentData = null;			//!< 親の項目
	MemoryData		basePosData = null;			//!< この下に並ぶ基準の項目（親の項目が並べる時はnull）
	bool			isUnlock = false;			//!< 解放されているか
	TouchManager	touchManager;				//!< タッチマネージャー
	ScrollItemList	scrollItemList;				//!< スクロールリスト
	int				cameraIndex = -1;			//!< touchmanagerに設定したカメラインデックス

	//--------------------------------------------------------------------
	//!	@brief チャートIDを返す
	//!	@return		int		チャートID
	//--------------------------------------------------------------------
	public int GetChartID()
	{
		return chartID;
	}

	//--------------------------------------------------------------------
	//!	@brief イベントファイルを返す
	//!	@return		TextAsset	イベントファイル
	//--------------------------------------------------------------------
	public TextAsset GetEventData()
	{
		return eventData;
	}

	//--------------------------------------------------------------------
	//!	@brief 基準のオブジェクトを返す
	//!	@return		GameObject	基準のオブジェクト
	//--------------------------------------------------------------------
	public GameObject GetBasePosObject()
	{
		if(basePosData == null)
		{
			return null;
		}
		return basePosData.gameObject;
	}

	//--------------------------------------------------------------------
	//!	@brief 矢印のアニメーションの状態を返す
	//!	@return		MEMORY_MOVE_STATE	状態
	//--------------------------------------------------------------------
	public MEMORY_MOVE_STATE GetState()
	{
		return state;
	}

	//--------------------------------------------------------------------
	//!	@brief 解放されているか
	//!	@return		bool	true : 解放済み
	//--------------------------------------------------------------------
	public bool IsUnlock()
	{
		return isUnlock;
	}

	//--------------------------------------------------------------------
	//!	@brief 解放する
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetUnlock()
	{
		isUnlock = true;
	}

	//--------------------------------------------------------------------
	//!	@brief 子孫に解放されている項目があるか
	//!	@return		bool	true : 解放されている子孫がある
	//--------------------------------------------------------------------
	public bool IsChildUnlocked()
	{
		foreach(MemoryData child in childList)
		{
			// The recursion walks the whole subtree depth-first and stops at the first unlocked
			// descendant it finds.
			if(child.IsUnlock() || child.IsChildUnlocked())
			{
				return true;
			}
		}
		return false;
	}

	//--------------------------------------------------------------------
	//!	@brief リストに表示されているか（親が全て開いているか）
	//!	@return		bool	true : 表示されている
	//--------------------------------------------------------------------
	public bool IsOpen()
	{
		if(parentData == null)
		{
			return true;
		}
		// An entry counts as visible only while every ancestor up to the top level shows its
		// children, and this includes the frames of their open and close animations.
		return parentData.IsOpen() && parentData.IsShowChild();
	}

	//--------------------------------------------------------------------
	//!	@brief 子供を開き終わっているか
	//!	@return		bool	true : 開いている
	//--------------------------------------------------------------------
	public bool IsOpenChild()
	{
		return state == MEMORY_MOVE_STATE.OPEN;
	}

	//--------------------------------------------------------------------
	//!	@brief 子供を表示しているか（開閉のアニメーション中も含む）
	//!	@return		bool	true : 表示している
	//--------------------------------------------------------------------
	bool IsShowChild()
	{
		// CLOSE_ANIMA is counted here, so children stay visible and keep their rows while the
		// arrow closes; Update hides them only once the reverse animation has finished.
		return state == MEMORY_MOVE_STATE.OPEN_ANIMA ||
			state == MEMORY_MOVE_STATE.OPEN_ANIMA_END ||
			state == MEMORY_MOVE_STATE.OPEN ||
			state == MEMORY_MOVE_STATE.CLOSE_ANIMA;
	}

	//--------------------------------------------------------------------
	//!	@brief 表示を設定
	//!	@param		(bool)	_flag		表示にするならtrue
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetActive(bool _flag)
	{
		gameObject.SetActive(_flag);
	}

	//--------------------------------------------------------------------
	//!	@brief 初期化する（閉じた状態にする）
	//!	@param		(TouchManager)		_touchManager		タッチマネージャー
	//!	@param		(ScrollItemList)	_scrollItemList		スクロールリスト
	//!	@param		(int)				_cameraIndex		スクロールリストのカメラインデックス
	//!	@return		-
	//--------------------------------------------------------------------
	public void Set(TouchManager _touchManager, ScrollItemList _scrollItemList, int _cameraIndex)
	{
		touchManager = _touchManager;
		scrollItemList = _scrollItemList;
		cameraIndex = _cameraIndex;

		// 直下の子供の項目を集める
		childList.Clear();
		// Iterating a Transform visits only its direct children; deeper entries are collected when
		// their own Set runs.
		foreach(Transform child in transform)
		{
			MemoryData memory = child.GetComponent<MemoryData>();
			if(memory == null)
			{
				continue;
			}
			memory.parentData = this;
			childList.Add(memory);
		}

		// 一番上の階層なら前にある兄弟の項目を基準にする
		if(parentData == null)
		{
			// The loop stops at this entry, so the base becomes the nearest preceding MemoryData
			// sibling. The first entry finds none, keeps basePosData as it was (null at start) and
			// is never moved by SetPosition.
			foreach(Transform sibling in transform.parent)
			{
				if(sibling == transform)
				{
					break;
				}
				MemoryData memory = sibling.GetComponent<MemoryData>();
				if(memory != null)
				{
					basePosData = memory;
				}
			}
		}

		state = MEMORY_MOVE_STATE.CLOSE;
		// Starting closed also hides every descendant row.
		SetChildActive(false);
	}

	//--------------------------------------------------------------------
	//!	@brief 状態を設定し、開閉のアニメーションを始める
	//!	@param		(MEMORY_MOVE_STATE)	_state		OPEN_ANIMAで開き、CLOSE_ANIMAで閉じる
	//!	@return		-
	//--------------------------------------------------------------------
	public void SetState(MEMORY_MOVE_STATE _state)
	{
		if(_state == MEMORY_MOVE_STATE.OPEN_ANIMA)
		{
			// 子供を表示して矢印を開く
			state = _state;
			SetChildActive(true);
			// Starting at time 0 with speed 1 plays the arrow forward in full; each call restarts
			// it from the beginning.
			animation[ARROW_ANIMA].time = 0;
			animation[ARROW_ANIMA].speed = 1.0f;
			animation.Play(ARROW_ANIMA);
			return;
		}

		if(_state == MEMORY_MOVE_STATE.CLOSE_ANIMA)
		{
			// 閉じているなら何もしない
			if(!IsShowChild())
			{
				return;
			}
			// 矢印を閉じる（逆再生）
			state = _state;
			// Starting at the clip's length with speed -1 plays the clip backward to time 0.
			animation[ARROW_ANIMA].time = animation[ARROW_ANIMA].length;
			animation[ARROW_ANIMA].speed = -1.0f;
			animation.Play(ARROW_ANIMA);
			return;
		}

		// Any other state is stored directly, with no animation and no change to the children's
		// visibility.
		state = _state;
	}

	//--------------------------------------------------------------------
	//!	@brief 更新処理
	//!	@return		-
	//--------------------------------------------------------------------
	private void Update()
	{
		// Nothing happens until Set has supplied a touch manager.
		if(touchManager == null)
		{
			return;
		}

		// 破棄された（未解放の）子供を外す
		childList.RemoveAll(child => child == null);

		switch(state)
		{
		case MEMORY_MOVE_STATE.OPEN_ANIMA:
			if(!animation.IsPlaying(ARROW_ANIMA))
			{
				// OPEN_ANIMA_END and CLOSE_ANIMA_END each last exactly one frame before settling,
				// which gives other code a single frame in which GetState reports that the
				// animation has just finished.
				state = MEMORY_MOVE_STATE.OPEN_ANIMA_END;
			}
			break;
		case MEMORY_MOVE_STATE.OPEN_ANIMA_END:
			state = MEMORY_MOVE_STATE.OPEN;
			break;
		case MEMORY_MOVE_STATE.CLOSE_ANIMA:
			if(!animation.IsPlaying(ARROW_ANIMA))
			{
				SetChildActive(false);
				state = MEMORY_MOVE_STATE.CLOSE_ANIMA_END;
			}
			break;
		case MEMORY_MOVE_STATE.CLOSE_ANIMA_END:
			state = MEMORY_MOVE_STATE.CLOSE;
			break;
		case MEMORY_MOVE_STATE.OPEN:
		case MEMORY_MOVE_STATE.CLOSE:
			Select();
			break;
		}

		// Layout runs every frame whatever the state, so rows follow along during animations and
		// when the entry above grows or shrinks.
		SetPosition();
	}

	//--------------------------------------------------------------------
	//!	@brief タップで子供を開閉する
	//!	@return		-
	//--------------------------------------------------------------------
	void Select()
	{
		if(childList.Count <= 0)
		{
			return;
		}

		InputData input = touchManager.GetInputData();
		if(input.phase != TouchPhase.Ended)
		{
			return;
		}
		// Taps are ignored while the scroll list is moving, so dragging the list does not toggle
		// an entry. The touch must also end inside this camera's area, with this entry as the
		// tapped object for that camera index.
		if(scrollItemList.IsMove())
		{
			return;
		}
		if(!touchManager.IsCameraContains(cameraIndex, input.nowPosition))
		{
			return;
		}
		if(input.tap[cameraIndex] != gameObject)
		{
			return;
		}

		if(state == MEMORY_MOVE_STATE.CLOSE)
		{
			SetState(MEMORY_MOVE_STATE.OPEN_ANIMA);
		}
		else
		{
			SetState(MEMORY_MOVE_STATE.CLOSE_ANIMA);
		}
	}

	//--------------------------------------------------------------------
	//!	@brief 子供の項目の表示を設定（孫は子供が開いていれば表示）
	//!	@param		(bool)	_flag		表示にするならtrue
	//!	@return		-
	//--------------------------------------------------------------------
	void SetChildActive(bool _flag)
	{
		foreach(MemoryData child in childList)
		{
			child.SetActive(_flag);
			// Grandchildren are shown only if the child itself shows its children, so a child that
			// was left open comes back open when its parent reopens.
			child.SetChildActive(_flag && child.IsShowChild());
		}
	}

	//--------------------------------------------------------------------
	//!	@brief 表示している行数（自分と表示している子孫）
	//!	@return		int		行数
	//--------------------------------------------------------------------
	int GetRowNum()
	{
		int num = 1;
		if(!IsShowChild())
		{
			return num;
		}
		foreach(MemoryData child in childList)
		{
			// Example: an open entry with two children, one closed and one open with three closed
			// children, counts 1 + 1 + (1 + 3) = 6 rows.
			num += child.GetRowNum();
		}
		return num;
	}

	//--------------------------------------------------------------------
	//!	@brief 基準の項目の下に自分を、自分の下に子供を並べる
	//!	@return		-
	//--------------------------------------------------------------------
	void SetPosition()
	{
		Vector3 pos;

		if(basePosData != null)
		{
			pos = transform.position;
			// Only y changes; x and z are kept. Example: a base at y 2.0 that shows 3 rows puts
			// this entry at 2.0 - 3 × 0.5 = 0.5.
			transform.position = new Vector3(pos.x, basePosData.transform.position.y - basePosData.GetRowNum() * ROW_HEIGHT, pos.z);
		}

		if(!IsShowChild())
		{
			return;
		}

		int row = 1;
		foreach(MemoryData child in childList)
		{
			pos = child.transform.position;
			child.transform.position = new Vector3(pos.x, transform.position.y - row * ROW_HEIGHT, pos.z);
			// Example: the first child goes to y - 0.5; if it shows 3 rows, the next child goes to
			// y - 2.0.
			row += child.GetRowNum();
		}
	}
}

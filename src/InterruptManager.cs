/*
 * Shows a series of text lines in an overlay: a start call plays the open clip, then the public
 * callbacks OpenAnimaEnd, TextAnimaEnd and CloseAnimaEnd move strIndex through strList, showing
 * one line with its sound and text clip each time. A tap while in TEXT_WAIT jumps that clip ahead.
 * After the last line the close clip plays and gameMainManager.EndInterrupt is called.
 * SetSoundManager and SetTouchManager must run before the start call.
 */
using UnityEngine;

public class InterruptManager : MonoBehaviour {
	[SerializeField]
	private INTERRUPT_STATE state;
	private TextMesh textMesh;
	private string[] strList;
	private float[] charSizeList;
	private int strIndex;
	private TouchManager touchManager;
	private SoundManager soundManager;

	[SerializeField]
	private AudioClip startSE;
	/// <summary>
	/// Index returned by soundManager.AddSE; -1 means the clip is not registered yet, so it is
	/// added only on first use.
	/// </summary>
	private int startSeIndex = -1;
	private bool isPlayStartSe;
	[SerializeField]
	private AudioClip clearSE;
	private int clearSeIndex = -1;
	private bool isPlayClearSe;

	public GameMainManager gameMainManager;
	public INTERRUPT_STATE GetState()
	{
		return state;
	}
	
	public void SetTouchManager(TouchManager _manager)
	{
		touchManager = _manager;
	}
	public void SetSoundManager(SoundManager _manager)
	{
		soundManager = _manager;
	}

	private void Awake()
	{
		Transform child = transform.Find("Text");
		textMesh = child.GetComponent<TextMesh>();
	}
	private void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
		SkipTextAnima();
	}

	public void SetStrings(params string[] _str)
	{
		strList = _str;
		// Each element is converted in place, so an array passed directly rather than as separate
		// arguments is changed for the caller too.
		for(int i=0;i < strList.Length; i++)
		{
			strList[i] = CommonProcess.ConvertNewLine(strList[i]);
		}
	}
	public void SetCharaSizes(params float[] _size)
	{
		charSizeList = _size;
	}

	public void StartInterruptAnimaStart()
	{
		if (startSeIndex < 0)
		{
			startSeIndex = soundManager.AddSE(startSE);
		}
		// Only one of the two flags is set, so StartTextAnima plays this sound once for every line
		// shown.
		isPlayStartSe = true;
		isPlayClearSe = false;
		animation.Play("interrupt_open");
		state = INTERRUPT_STATE.OPEN;
	}
	public void ClearInterruptAnimaStart()
	{
		if (clearSeIndex < 0)
		{
			clearSeIndex = soundManager.AddSE(clearSE);
		}
		isPlayStartSe = false;
		isPlayClearSe = true;
		animation.Play("interrupt_open");
		state = INTERRUPT_STATE.OPEN;
	}
	public void StartTextAnima()
	{
		if (isPlayStartSe)
		{
			soundManager.PlaySE(startSeIndex);
		}
		if (isPlayClearSe)
		{
			soundManager.PlaySE(clearSeIndex);
		}
		animation["interrupt_text_in_out"].time = 0;
		animation.Play("interrupt_text_in_out");
		state = INTERRUPT_STATE.TEXT_IN;
	}
	public void SkipTextAnima()
	{
		if (state != INTERRUPT_STATE.TEXT_WAIT)
		{
			return;
		}
		if (touchManager.GetInputData().phase != TouchPhase.Ended)
		{
			return;
		}
		// Moves the text clip straight to 2.25 seconds instead of waiting for it to get there.
		animation["interrupt_text_in_out"].time = 2.25f; 
		state = INTERRUPT_STATE.TEXT_OUT;
	}
	public void SetActive(bool _flag)
	{
		gameObject.SetActive(_flag);
	}

	/**
	 * アニメーション動作用関数
	 */
	public void OpenAnimaEnd()
	{
		strIndex = 0;
		state = INTERRUPT_STATE.TEXT_WAIT;
		TextAnimaCheck();
	}
	public void TextWait()
	{
		state = INTERRUPT_STATE.TEXT_WAIT;
	}
	public void TextOut()
	{
		state = INTERRUPT_STATE.TEXT_OUT;
	}
	public void TextAnimaEnd()
	{
		strIndex++;
		state = INTERRUPT_STATE.TEXT_WAIT;
		TextAnimaCheck();
	}
	private void TextAnimaCheck()
	{
		// Example: with two strings, indexes 0 and 1 are shown and at 2 the close clip starts; a
		// null list closes at once.
		if (strList == null ||
			strIndex >= strList.Length)
		{
			animation.Play("interrupt_close");
			state = INTERRUPT_STATE.CLOSE;
			return;
		}
		textMesh.text = strList[strIndex];
		// A shorter size list leaves later lines at the last size set, e.g. sizes {0.1} with three
		// strings keeps 0.1 for all three.
		if (charSizeList != null &&
			strIndex < charSizeList.Length)
		{
			textMesh.characterSize = charSizeList[strIndex];
		}
		StartTextAnima();
	}
	public void CloseAnimaEnd()
	{
		gameMainManager.EndInterrupt();
		state = INTERRUPT_STATE.NONE;
	}
}

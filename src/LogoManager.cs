/*
 * Runs a logo sequence as a per-frame state machine. Each sprite in imageList fades in while the
 * camera background takes the matching bgColorList entry. It stays for two seconds or until a tap
 * ends, then fades out by playing the same clip backwards, and the next index follows. After the
 * last sprite the Title scene is loaded, and bgColorList needs at least as many entries as
 * imageList.
 */
using UnityEngine;
using System;

public class LogoManager : MonoBehaviour {
	[SerializeField]
	private LOGO_STATE state;
	[SerializeField]
	private SpriteRenderer[] imageList;
	/// <summary>
	/// Step whose logo leaves only on a tap; the default -1 matches no step, so every logo also
	/// times out.
	/// </summary>
	[SerializeField]
	private int attentionIndex = -1;
	[SerializeField]
	private Color[] bgColorList;
	private Camera mainCamera;
	[SerializeField]
	private TouchManager touchManager;
	private DateTime waitEndTime;
	private int stepIndex;

	private void Start ()
	{
	}
	
	private void Update ()
	{
		switch(state)
		{
		case LOGO_STATE.INIT:
			Init();
			break;
		case LOGO_STATE.FADE_IN:
			FadeIn();
			break;
		case LOGO_STATE.WAIT:
			Wait();
			break;
		case LOGO_STATE.FADE_OUT:
			FadeOut();
			break;
		case LOGO_STATE.END:
			End();
			break;
		}
	}

	private void Init()
	{
		mainCamera = GetComponent<Camera>();
		foreach(SpriteRenderer sr in imageList)
		{
			// All sprites start with zero alpha before any clip plays.
			sr.color = new Color(1,1,1,0);
		}
		mainCamera.backgroundColor = bgColorList[stepIndex];
		imageList[stepIndex].animation["logo_fade"].time = 0;
		imageList[stepIndex].animation["logo_fade"].speed = 1;
		imageList[stepIndex].animation.Play("logo_fade");
		state = LOGO_STATE.FADE_IN;
	}
	private void FadeIn()
	{
		if (imageList[stepIndex].animation.isPlaying)
		{
			return;
		}
		// Uses wall-clock DateTime rather than frame time for the two-second hold.
		waitEndTime = DateTime.Now.AddSeconds(2);
		state = LOGO_STATE.WAIT;
	}
	private void Wait()
	{
		if (attentionIndex != stepIndex)
		{
			TimeSpan span = waitEndTime - DateTime.Now;
			if (span.TotalSeconds < 0)
			{
				// Starting at the clip's length with speed -1 plays the fade in reverse.
				imageList[stepIndex].animation["logo_fade"].time = imageList[stepIndex].animation["logo_fade"].length;
				imageList[stepIndex].animation["logo_fade"].speed = -1;
				imageList[stepIndex].animation.Play("logo_fade");
				state = LOGO_STATE.FADE_OUT;
				return;
			}
		}

		if (touchManager.GetInputData().phase != TouchPhase.Ended)
		{
			return;
		}
		imageList[stepIndex].animation["logo_fade"].time = imageList[stepIndex].animation["logo_fade"].length;
		imageList[stepIndex].animation["logo_fade"].speed = -1;
		imageList[stepIndex].animation.Play("logo_fade");
		state = LOGO_STATE.FADE_OUT;
	}
	private void FadeOut()
	{
		if (imageList[stepIndex].animation.isPlaying)
		{
			return;
		}
		stepIndex++;
		if (stepIndex >= imageList.Length)
		{
			state = LOGO_STATE.END;
			return;
		}
		mainCamera.backgroundColor = bgColorList[stepIndex];
		imageList[stepIndex].animation["logo_fade"].time = 0;
		imageList[stepIndex].animation["logo_fade"].speed = 1;
		imageList[stepIndex].animation.Play("logo_fade");
		state = LOGO_STATE.FADE_IN;
	}
	private void End()
	{
		Application.LoadLevel("Title");
	}
}

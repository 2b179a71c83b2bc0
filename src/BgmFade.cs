/*
 * Plays one AudioSource and fades its volume by 0.01 per frame from Update, so a full fade lasts
 * about 100 frames. Play resets volume to 1, so StartFadeIn sets volume to 0 afterwards; a
 * finished fade-out stops playback and restores volume 1 for the next play.
 */
using UnityEngine;

// 使い方
// emitterオブジェクトにスクリプトを付ける

public class BgmFade : MonoBehaviour
{
	[SerializeField]
	private BGM_FADE_STATE state;
	
	private AudioSource audioSource;
	
	private void Awake()
	{
		// An AudioSource on the same object is required; every other method uses it.
		audioSource = GetComponent<AudioSource>();
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch(state){
		case BGM_FADE_STATE.FADE_IN:
			FadeIn();
			break;
		case BGM_FADE_STATE.FADE_OUT:
			FadeOut();
			break;
		}
	}
	
	private void FadeIn()
	{
		audioSource.volume += 0.01f;
		if(audioSource.volume >= 1.0f){
			audioSource.volume = 1.0f;
			state = BGM_FADE_STATE.NONE;
		}
	}
	
	private void FadeOut()
	{
		audioSource.volume -= 0.01f;
		// Volume goes back to 1 after stopping, so a later Play is not silent.
		if(audioSource.volume <= 0.0f){
			audioSource.Stop();
			audioSource.volume = 1.0f;
			state = BGM_FADE_STATE.NONE;
		}
	}
	
	public bool SetClip(AudioClip _clip)
	{
		// Returns false only when this clip is already playing, letting StartFadeIn avoid
		// restarting the same music.
		if(audioSource.clip == _clip){
			if(audioSource.isPlaying){
				return false;
			}
			return true;
		}
		audioSource.clip = _clip;
		state = BGM_FADE_STATE.NONE;
		return true;
	}
	
	public AudioClip GetClip()
	{
		return audioSource.clip;
	}
	
	public bool Play(bool _loop)
	{
		return Play(0, _loop);
	}
	
	public bool Play(ulong _delay, bool _loop)
	{
		if(audioSource.clip == null){
			return false;
		}
		state = BGM_FADE_STATE.NONE;
		audioSource.volume = 1.0f;
		audioSource.loop = _loop;
		audioSource.Play(_delay);
		return true;
	}
	
	public void Stop()
	{
		audioSource.Stop();
	}
	
	public bool isPlaying()
	{
		return audioSource.isPlaying;
	}
	
	public void StartFadeIn(AudioClip _clip)
	{
		if(!SetClip(_clip)){
			return;
		}
		Play(true);
		// Must follow Play, which sets volume to 1.
		audioSource.volume = 0.0f;
		state = BGM_FADE_STATE.FADE_IN;
	}
	
	public void StartFadeOut()
	{
		if(audioSource.clip == null){
			return;
		}
		
		// Nothing happens if the source is stopped, so state never enters FADE_OUT without sound.
		if(!audioSource.isPlaying){
			return;
		}
		
		state = BGM_FADE_STATE.FADE_OUT;
	}
	
	public float GetVolume()
	{
		return audioSource.volume;
	}
	
	public void SetVolume(float _vol)
	{
		audioSource.volume = _vol;
	}
}

/*
 * Manages background music on two fading channels and one-shot sound effects, both held in clip
 * lists that callers address by index. Clips are registered with AddBGM or AddSE, which return a
 * stable slot index that PlayBGM, PlaySE and the fade methods then take. Playback only happens
 * when both the saved user sound setting (UserDataManager.IsPlaySound) and this object's own
 * isPlaySound flag allow it. Awake must run before any call, since it binds the two music
 * channels.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
  /// <summary>
  /// The two music channels; every channel-index argument in this class must be 0 or 1.
  /// </summary>
  BgmFade[] audioSource;

  [SerializeField]
  public List<AudioClip> bgmList = new List<AudioClip>();
  [SerializeField]
  public List<AudioClip> seList = new List<AudioClip>();

  /// <summary>
  /// Local mute switch, checked alongside the saved user setting.
  /// </summary>
  bool isPlaySound = true;

  public bool IsPlaySound()
  {
    return isPlaySound;
  }

  public void SetPlaySound(bool _flag)
  {
    isPlaySound = _flag;
  }

  /// <summary>
  /// Binds the child objects "BGM00" and "BGM01" to channels 0 and 1, so both children must exist
  /// with a BgmFade component.
  /// </summary>
  void Awake()
  {
    audioSource = new BgmFade[2];
    Transform get = transform.Find("BGM00");
    audioSource[0] = get.GetComponent<BgmFade>();

    get = transform.Find("BGM01");
    audioSource[1] = get.GetComponent<BgmFade>();
  }

  void Start()
  {

  }

  void Update()
  {

  }

  /// <summary>
  /// Returns the index of a clip whose name matches the part of the path after the last "/", or
  /// loads it from Resources and registers it under that name. For "Sound/title" the name is
  /// "title"; a path with no "/" gives LastIndexOf -1, so the whole path is the name.
  /// </summary>
  public int AddBGM(string _filePath)
  {
    int index = _filePath.LastIndexOf("/");
    string filename = _filePath.Substring(index + 1);
    for (int i = 0; i < bgmList.Count; i++)
    {
      if (bgmList[i] != null && bgmList[i].name == filename) { return i; }
    }

    AudioClip clip = Resources.Load(_filePath) as AudioClip;
    if (clip != null) { clip.name = filename; }

    return AddBGM(clip);
  }

  /// <summary>
  /// Returns the existing index for a clip already in the list, so duplicates are never added.
  /// Otherwise it fills the first slot emptied by RemoveBGM, and only then appends, which keeps
  /// earlier indices valid.
  /// </summary>
  public int AddBGM(AudioClip _clip)
  {
    if (_clip == null) { return -1; }

    for (int i = 0; i < bgmList.Count; i++)
    {
      if (bgmList[i] == _clip) { return i; }
    }

    for (int i = 0; i < bgmList.Count; i++)
    {
      if (bgmList[i] == null)
      {
        bgmList[i] = _clip;
        return i;
      }
    }

    bgmList.Add(_clip);
    return (bgmList.Count - 1);
  }

  public int AddSE(string _filePath)
  {
    int index = _filePath.LastIndexOf("/");
    string filename = _filePath.Substring(index + 1);
    for (int i = 0; i < seList.Count; i++)
    {
      if (seList[i] != null && seList[i].name == filename) { return i; }
    }

    AudioClip clip = Resources.Load(_filePath) as AudioClip;
    if (clip != null) { clip.name = filename; }

    return AddSE(clip);
  }

  public int AddSE(AudioClip _clip)
  {
    if (_clip == null)
    {
      Debug.LogError("SE AudioClip null");
      return -1;
    }

    for (int i = 0; i < seList.Count; i++)
    {
      if (seList[i] == _clip) { return i; }
    }

    for (int i = 0; i < seList.Count; i++)
    {
      if (seList[i] == null)
      {
        seList[i] = _clip;
        return i;
      }
    }

    seList.Add(_clip);
    return (seList.Count - 1);
  }

  public bool PlayBGM(int _bgmIndex)
  {
    return PlayBGM(0, _bgmIndex);
  }

  public bool PlayBGM(int _index, int _bgmIndex)
  {
    return PlayBGM(_index, _bgmIndex, true);
  }

  /// <summary>
  /// Gives false for a channel outside 0..1, a music index outside the list, or an emptied slot.
  /// </summary>
  public bool PlayBGM(int _index, int _bgmIndex, bool _loop)
  {
    if (_index < 0) { return false; }
    if (_index >= 2) { return false; }

    if (_bgmIndex < 0) { return false; }
    if (_bgmIndex >= bgmList.Count) { return false; }
    if (bgmList[_bgmIndex] == null) { return false; }

    if (!audioSource[_index].SetClip(bgmList[_bgmIndex])) { return true; }

    if (!UserDataManager.IsPlaySound()) { return false; }
    if (!isPlaySound) { return true; }

    audioSource[_index].Play(_loop);
    return true;
  }

  public bool PlayNowSetedBGM(int _index)
  {
    if (_index < 0) { return false; }
    if (_index >= 2) { return false; }
    if (audioSource[_index].GetClip() == null) { return false; }

    if (!isPlaySound) { return true; }
    if (!UserDataManager.IsPlaySound()) { return false; }

    audioSource[_index].Play(true);
    return true;
  }

  /// <summary>
  /// True only when the given channel is playing exactly the clip at the given music index, and the
  /// local mute flag is off.
  /// </summary>
  public bool isPlayBGM(int _bgmIndex, int _index)
  {
    if (_index < 0) { return false; }
    if (_index >= 2) { return false; }
    if (audioSource[_index].GetClip() == null) { return false; }

    if (!isPlaySound) { return false; }

    if (audioSource[_index].isPlaying() && audioSource[_index].GetClip() == bgmList[_bgmIndex])
    {
      return true;
    }


    return false;
  }

  public void StopBGM()
  {
    StopBGM(0);
    StopBGM(1);
  }

  public void StopBGM(int _index)
  {
    audioSource[_index].Stop();
  }

  public void PlaySE(int _index)
  {
    PlaySE(_index, false, 1.0f);
  }

  public void PlaySE(int _index, bool _isOnce)
  {
    PlaySE(_index, _isOnce, 1.0f);
  }

  public void PlaySE(int _index, float _vol)
  {
    PlaySE(_index, false, _vol);
  }

  /// <summary>
  /// Every PlaySE overload ends here; the clip is played at the world origin with the given volume
  /// once both sound settings allow it.
  /// </summary>
  public void PlaySE(int _index, bool _isOnce, float _vol)
  {
    if (_index < 0) { return; }
    if (_index >= seList.Count) { return; }
    if (seList[_index] == null) { return; }

    if (!UserDataManager.IsPlaySound()) { return; }
    if (!isPlaySound) { return; }

    AudioSource.PlayClipAtPoint(seList[_index], Vector3.zero, _vol);
  }

  public void PlaySE(AudioClip _clip)
  {
    if (!UserDataManager.IsPlaySound()) { return; }
    if (!isPlaySound) { return; }

    if (_clip == null) { return; }

    AudioSource.PlayClipAtPoint(_clip, Vector3.zero, 1.0f);
  }

  public int GetBGMIndex(string _fileName)
  {
    for (int i = 0; i < bgmList.Count; i++)
    {
      if (bgmList[i] != null && bgmList[i].name == _fileName) { return i; }
    }

    return -1;
  }

  public int GetSeIndex(string _fileName)
  {
    for (int i = 0; i < seList.Count; i++)
    {
      if (seList[i] != null && seList[i].name == _fileName) { return i; }
    }

    return -1;
  }

  public float GetVolume()
  {
    return GetVolume(0);
  }

  /// <summary>
  /// Returns -1 for a channel outside 0..1 instead of a volume.
  /// </summary>
  public float GetVolume(int _index)
  {
    if (_index < 0) { return -1; }
    if (_index >= 2) { return -1; }

    return audioSource[_index].GetVolume();
  }

  public void SetVolume(float _vol)
  {
    SetVolume(0, _vol);
  }

  public void SetVolume(int _index, float _vol)
  {
    if (_index < 0) { return; }
    if (_index >= 2) { return; }

    audioSource[_index].SetVolume(_vol);
  }

  public void AddVolume(float _add)
  {
    AddVolume(0, _add);
  }

  /// <summary>
  /// Reads the current channel volume and writes it back plus _add, so with a volume of 0.5,
  /// AddVolume(0.2f) sets 0.7.
  /// </summary>
  public void AddVolume(int _index, float _add)
  {
    if (_index < 0) { return; }
    if (_index >= 2) { return; }

    SetVolume(_index, GetVolume(_index) + _add);
  }



  /// <summary>
  /// Sets the slot to null rather than removing it, so indices other callers hold still point at
  /// the same clips and AddBGM can reuse the slot.
  /// </summary>
  public void RemoveBGM(int _index)
  {
    bgmList[_index] = null;
  }

  public void RemoveBGM(AudioClip _clip)
  {
    for (int i = 0; i < bgmList.Count; i++)
    {
      if (bgmList[i] == _clip)
      {
        bgmList[i] = null;
        break;
      }
    }
  }

  /// <summary>
  /// Clearing the list makes every previously returned music index invalid.
  /// </summary>
  public void RemoveAllBGM()
  {
    bgmList.Clear();
  }

  /// <summary>
  /// Clears the clip on both music channels.
  /// </summary>
  public void RemoveAudioClip()
  {
    audioSource[0].SetClip(null);
    audioSource[1].SetClip(null);
  }

  /// <summary>
  /// Leaves a null slot like RemoveBGM, so other sound-effect indices keep their meaning.
  /// </summary>
  public void RemoveSE(int _index)
  {
    seList[_index] = null;
  }

  public void RemoveSE(AudioClip _clip)
  {
    for (int i = 0; i < seList.Count; i++)
    {
      if (seList[i] == _clip)
      {
        seList[i] = null;
        break;
      }
    }
  }

  public void RemoveAllSE()
  {
    seList.Clear();
  }


  /// <summary>
  /// Starts a fade-in of the given music clip on the given channel, skipped when the saved sound
  /// setting or the local mute switch is off.
  /// </summary>
  public void PlayFadein(int _index, int _bgmIndex)
  {
    if (!UserDataManager.IsPlaySound()) { return; }
    if (!isPlaySound) { return; }
    audioSource[_index].StartFadeIn(bgmList[_bgmIndex]);
  }

  public void StopFadeOut()
  {
    StopFadeOut(0);
    StopFadeOut(1);
  }

  /// <summary>
  /// Fades out only a channel that has a clip and is playing, and only when the saved sound setting
  /// is on.
  /// </summary>
  public void StopFadeOut(int _index)
  {
    if (audioSource[_index].GetClip() == null) { return; }
    if (!audioSource[_index].isPlaying()) { return; }
    if (!UserDataManager.IsPlaySound()) { return; }

    audioSource[_index].StartFadeOut();
  }
}

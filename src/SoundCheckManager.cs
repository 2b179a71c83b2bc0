/*
 * Draws a developer sound-test panel with Unity's immediate-mode GUI, rebuilding every control on
 * each OnGUI call. Each call first reads the two sliders into bgmVolume and seVlolume, the only
 * state this class keeps between calls, and then checks every button. A music button loads its
 * clip from Resources and registers it with soundManager to get an index. It then stops or starts
 * music depending on what isPlayBGM reports for that index. An effect button loads and registers
 * its clip the same way and asks soundManager to play it at the stored effect volume.
 */
using UnityEngine;

public class SoundCheckManager : MonoBehaviour
{
    /// <summary>
    /// Must be assigned in the Inspector. The music slider and every sound button call through it
    /// with no null check, so a missing reference throws as soon as one of them is used; only the
    /// return button works without it.
    /// </summary>
    public	SoundManager		soundManager;
    /// <summary>
    /// Music volume, kept from 0 to 1 and shown on the slider as 0 to 100. The starting value of
    /// 1.0 is not sent to soundManager here; SetVolume runs only once the slider yields a different
    /// value.
    /// </summary>
    public	float				bgmVolume = 1.0f;
    /// <summary>
    /// Effect volume from 0 to 1. It is never pushed to soundManager as a setting. Instead it is
    /// passed as the volume argument of each PlaySE call, so a slider change applies from the next
    /// effect button press.
    /// </summary>
    public	float				seVlolume = 1.0f;
    
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Unity may call this several times per frame, once per GUI event such as layout, repaint and
    /// input. The controls must be issued in the same order on every call so that GUILayout can
    /// match them up. A button returns true only during the event in which it was clicked.
    /// </summary>
    private void OnGUI()
    {
		// Scratch values shared by all the buttons below. Only the clicked button's branch writes
		// them, and they are reset on every call.
		AudioClip	sound = null;
		int	soundIndex = -1;

		//画面遷移ボタン
		if(GUILayout.Button("Return Title", GUILayout.Height(45f), GUILayout.Width(Screen.width))){
			// Loads the scene named Title, which must be included in the build for the load to
			// succeed.
			Application.LoadLevel("Title");
			// Leaving here skips the rest of the panel for this event. No layout group has been
			// opened yet, so no Begin call is left without its End.
			return;
		}

		//BGMのボリューム
        GUILayout.BeginVertical("box");
        GUILayout.Label("BGM Volume");
		// The slider works in percent. The stored 0-to-1 volume is scaled up to place the thumb,
		// and the result is cut to a whole number, so volume moves in steps of 0.01. For example,
		// a thumb at 57.8 becomes 57, and then 0.57 after the division below.
		float	newBGMvolume	= (int)GUILayout.HorizontalSlider(bgmVolume * 100.0f, 0f, 100f, GUILayout.Width(Screen.width - 15), GUILayout.Height(20f));
		newBGMvolume /= 100.0f;
		// SetVolume is called only when the truncated value differs from the stored one, so a
		// redraw that yields the same value does not call into soundManager.
		if(newBGMvolume != bgmVolume){
			bgmVolume = newBGMvolume;
			soundManager.SetVolume(bgmVolume);
		}
        GUILayout.EndVertical();

		//SEのボリューム
        GUILayout.BeginVertical("box");
        GUILayout.Label("SE Volume");
		// Same percent scaling and truncation as the music slider, giving effect volume in steps
		// of 0.01.
		float	newSEvolume	= (int)GUILayout.HorizontalSlider(seVlolume * 100.0f, 0f, 100f, GUILayout.Width(Screen.width - 15), GUILayout.Height(20f));
		newSEvolume /= 100.0f;
		// Only the stored value changes. Nothing reaches soundManager until an effect button
		// passes it to PlaySE.
		if(newSEvolume != seVlolume){
			seVlolume = newSEvolume;
		}
        GUILayout.EndVertical();

		//サウンドチェック用のボタン
        GUILayout.BeginVertical("box");
        GUILayout.BeginHorizontal("box");

		//BGM
		if (GUILayout.Button("BGM1", GUILayout.Height(45f)))
		{
			// Resources.Load looks the path up under a Resources folder and yields null if nothing
			// is found there. The as cast also gives null if the asset is not an AudioClip. In
			// either case the null goes to AddBGM unchecked.
			sound = Resources.Load("Sound/BGM/BGM1") as AudioClip;
			// The index that AddBGM returns is the handle taken by isPlayBGM and PlayBGM. It is
			// requested again on every click rather than stored.
			soundIndex = soundManager.AddBGM(sound);
			
			// If soundManager reports this index as playing, StopBGM, which takes no index, stops
			// the music; otherwise PlayBGM starts this track. A second click on the same button
			// therefore stops it, while another track's button goes to PlayBGM for that track.
			if (soundManager.isPlayBGM(soundIndex, 0)) {
				soundManager.StopBGM();
			} else {
				soundManager.PlayBGM(soundIndex);
			}
		}

		// BGM2 through BGM9 repeat the BGM1 toggle and differ only in the clip path, so a change
		// to the toggle must be made in all nine.
		if (GUILayout.Button("BGM2", GUILayout.Height(45f))){
			sound = Resources.Load("Sound/BGM/BGM2") as AudioClip;
			soundIndex = soundManager.AddBGM(sound);
			
			if (soundManager.isPlayBGM(soundIndex, 0)) {
				soundManager.StopBGM();
			}
			else {
				soundManager.PlayBGM(soundIndex);
			}
		}
		
		if (GUILayout.Button("BGM3", GUILayout.Height(45f))){
			sound = Resources.Load("Sound/BGM/BGM3") as AudioClip;
			soundIndex = soundManager.AddBGM(sound);
			
			if (soundManager.isPlayBGM(soundIndex, 0)) {
				soundManager.StopBGM();
			}
			else {
				soundManager.PlayBGM(soundIndex);
			}
		}
		
		if (GUILayout.Button("BGM4", GUILayout.Height(45f))){
			sound = Resources.Load("Sound/BGM/BGM4") as AudioClip;
			soundIndex = soundManager.AddBGM(sound);
			
			if (soundManager.isPlayBGM(soundIndex, 0)) {
				soundManager.StopBGM();
			}
			else {
				soundManager.PlayBGM(soundIndex);
			}
		}
		
		if (GUILayout.Button("BGM5", GUILayout.Height(45f))){
			sound = Resources.Load("Sound/BGM/BGM5") as AudioClip;
			soundIndex = soundManager.AddBGM(sound);
			
			if (soundManager.isPlayBGM(soundIndex, 0)) {
				soundManager.StopBGM();
			}
			else {
				soundManager.PlayBGM(soundIndex);
			}
		}
		GUILayout.EndHorizontal();

		// The second music row holds the remaining four tracks, after the five in the first row.
		GUILayout.BeginHorizontal("box");
		if (GUILayout.Button("BGM6", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/BGM/BGM6") as AudioClip;
			soundIndex = soundManager.AddBGM(sound);
			
			if (soundManager.isPlayBGM(soundIndex, 0)) {
				soundManager.StopBGM();
			}
			else {
				soundManager.PlayBGM(soundIndex);
			}
		}
		
		if (GUILayout.Button("BGM7", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/BGM/BGM7") as AudioClip;
			soundIndex = soundManager.AddBGM(sound);
			
			if (soundManager.isPlayBGM(soundIndex, 0)) {
				soundManager.StopBGM();
			}
			else {
				soundManager.PlayBGM(soundIndex);
			}
		}
		
		if (GUILayout.Button("BGM8", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/BGM/BGM8") as AudioClip;
			soundIndex = soundManager.AddBGM(sound);
			
			if (soundManager.isPlayBGM(soundIndex, 0)) {
				soundManager.StopBGM();
			}
			else {
				soundManager.PlayBGM(soundIndex);
			}
		}
		
		if (GUILayout.Button("BGM9", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/BGM/BGM9") as AudioClip;
			soundIndex = soundManager.AddBGM(sound);
			
			if (soundManager.isPlayBGM(soundIndex, 0)) {
				soundManager.StopBGM();
			}
			else {
				soundManager.PlayBGM(soundIndex);
			}
		}
		GUILayout.EndHorizontal();

		// A 10-pixel gap separates the music rows from the effect rows.
		GUILayout.Space(10.0f);

		//SE
		GUILayout.BeginHorizontal("box");

		// Each effect button loads its clip and gets an index from AddSE. It then calls PlaySE
		// with that index, true, and the value of seVlolume at the moment of the click.
		if (GUILayout.Button("SE1", GUILayout.Height(45f))) {
			// Asset names are padded to two digits, so the button labelled SE1 loads SE01. Labels
			// and paths match directly from SE10 on.
			sound = Resources.Load("Sound/SE/SE01") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		// SE2 to SE41 repeat this pattern and change only the label and the path, laid out in rows
		// of five.
		if (GUILayout.Button("SE2", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE02") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE3", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE03") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE4", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE04") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE5", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE05") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal("box");
		if (GUILayout.Button("SE6", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE06") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE7", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE07") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE8", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE08") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE9", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE09") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE10", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE10") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal("box");
		if (GUILayout.Button("SE11", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE11") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE12", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE12") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE13", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE13") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE14", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE14") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE15", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE15") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal("box");
		if (GUILayout.Button("SE16", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE16") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE17", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE17") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE18", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE18") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE19", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE19") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE20", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE20") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal("box");
		if (GUILayout.Button("SE21", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE21") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE22", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE22") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE23", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE23") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE24", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE24") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE25", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE25") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal("box");
		if (GUILayout.Button("SE26", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE26") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE27", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE27") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE28", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE28") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE29", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE29") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE30", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE30") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal("box");
		if (GUILayout.Button("SE31", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE31") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE32", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE32") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE33", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE33") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE34", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE34") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE35", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE35") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		GUILayout.EndHorizontal();
		
		// The last row holds six buttons, SE36 to SE41, giving 41 effects across eight rows.
		GUILayout.BeginHorizontal("box");
		if (GUILayout.Button("SE36", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE36") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE37", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE37") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE38", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE38") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE39", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE39") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE40", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE40") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		
		if (GUILayout.Button("SE41", GUILayout.Height(45f))) {
			sound = Resources.Load("Sound/SE/SE41") as AudioClip;
			soundIndex = soundManager.AddSE(sound);
			soundManager.PlaySE(soundIndex, true, seVlolume);
		}
		// Closes the last effect row and then the outer box opened before the music rows. Every
		// Begin in this method must pair with an End, in the same order, on every call.
		GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
}

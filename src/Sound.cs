/*
 * Plays background music from one AudioSource on an object that survives scene loads. Awake loads
 * all eight clips from Resources into arrays indexed by the BGM constants. Play restarts the
 * chosen clip from zero with a fade-in coroutine, while muting only records the clip. On
 * application pause the sample position and playing state are saved so that unpausing resumes from
 * the same spot.
 */
using UnityEngine;
using System.Collections;

public class Sound : MonoBehaviour {

	public const int BGM_MAIN       = 0;
	public const int BGM_QUEST	    = 1;
	public const int BGM_AREANA     = 2;
	public const int BGM_BATTLE1    = 3;
	public const int BGM_BATTLE2    = 4;
	public const int BGM_BATTLE3    = 5;
	public const int BGM_OPENING    = 6;
	public const int BGM_BOSS_STORY = 7;
	public const int BGM_NUM        = 8;
	

	private bool isMuting = false;
	private int audioTimeSamples = 0;
	private bool wasPlayingOnPause = false;
	bool[] SoundLoaded = new bool[BGM_NUM];
	AudioClip[] SoundSource = new AudioClip[BGM_NUM];
	
	/// <summary>
	/// Stays -1 until a clip is started unmuted and returns to -1 after Stop; Resume restarts audio
	/// only when it is 0 or above.
	/// </summary>
	private int PlayingIndex = -1;
	

	void Awake () {
		DontDestroyOnLoad (transform.gameObject);
		AllSoundLoad();
	}
	
	void OnApplicationPause(bool pauseStatus) {
		// audio is the component's AudioSource shortcut; position and state are captured before
		// Stop resets them.
		if(pauseStatus){
			audioTimeSamples = audio.timeSamples;
			wasPlayingOnPause = audio.isPlaying;
			audio.Stop();
		}else{
			ResumeAudio();
		}

	}

	private void ResumeAudio()
	{
		audio.timeSamples = audioTimeSamples;
		if(!wasPlayingOnPause){
			return;
		}
		// Volume starts at zero so the fade below rises from silence.
		audio.volume = 0.0f;
		if(isMuting){
			return;
		}
		audio.Play();
		StartCoroutine(_VolumeOn());
	}

	void AllSoundLoad(){
		
		//リソースフォルダにあるからか、
		//上手くしないと重くなる。。
		for(int i=0;i<BGM_NUM;i++){
			SoundLoaded[i] = false;
		}
		
		SoundLoad(BGM_MAIN,"bgm/bgm_main");
		SoundLoad(BGM_QUEST,"bgm/bgm_quest");
		SoundLoad(BGM_AREANA,"bgm/bgm_areana");
		SoundLoad(BGM_BATTLE1,"bgm/bgm_battle1");
		SoundLoad(BGM_BATTLE2,"bgm/bgm_battle2");
		SoundLoad(BGM_BATTLE3,"bgm/bgm_battle3");
		SoundLoad(BGM_OPENING,"bgm/bgm_opening");
		SoundLoad(BGM_BOSS_STORY,"bgm/bgm_boss_story");
	}
	
	void SoundLoad(int index, string name){
		SoundSource[index] = Resources.Load(name) as AudioClip;
		SoundLoaded[index] = true;
	}
	
	public bool isSoundLoaded(){
		for(int i=0;i<BGM_NUM;i++){
			if(SoundLoaded[i] == false){
				return false;
			}
		}
		return true;
	}
	
	public void Play(int index){
		Debug.Log("SOUND Play");
		if(isMuting){
			PlayingIndex = -1;
			// The clip is kept so that MuteOff plays the track asked for while muted.
			audio.clip = SoundSource[index];
			return;
		}
		PlayingIndex = index;
		audio.clip = SoundSource[index];
		audio.timeSamples=0;
		audio.volume = 0.0f;
		audio.Play();
		StartCoroutine(_VolumeOn());
	}
    

  	/// <summary>
  	/// Adds 0.05 per frame, so full volume takes about 20 frames, and the final assignment clamps
  	/// the float sum to exactly 1.
  	/// </summary>
  	IEnumerator _VolumeOn(){
    while (audio.volume < 1.0f)
    {
      // 次のフレームまで待機
      yield return null;
      // 徐々にボリュームを上げます。
      audio.volume += 0.05f;
    }	
	audio.volume = 1.0f;
  }


	public void Stop(){
		Debug.Log("SOUND Stop");
		PlayingIndex = -1;
		audio.Stop();
		audio.clip = null;
	}
	
	public void MuteOn(){
		Debug.Log("SOUND MUTE:ON");
		isMuting = true;
		// Stop rewinds the source, so MuteOff restarts the clip from its beginning.
		this.audio.Stop();
	}
	
	public void MuteOff(){
		Debug.Log("SOUND MUTE:OFF");
		isMuting = false;
		// Plays the current clip again with a fade, unless Stop has cleared it.
		if(this.audio.clip != null){
			this.audio.volume = 0.0f;
			this.audio.Play();
			StartCoroutine(_VolumeOn());
		}
	}
	
	
	/// <summary>
	/// Keeps the playback position, unlike MuteOn, which stops the source.
	/// </summary>
	public void  Pause() {
		if(isPlaying()){
	        audio.Pause ();
		}
    }
	
	public void Resume() {
		if(PlayingIndex >= 0){
	        audio.Play ();
		}
	}
	
	public bool isPlaying(){
		return audio.isPlaying;
	}
	
	public int isPlayingIndex(){
		return PlayingIndex;
	}

}

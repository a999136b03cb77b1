/*
 * Plays background music, sound effects and voice clips from inspector-assigned arrays through
 * pools of AudioSource components on one persistent object. Awake adds one looping BGM source, 29
 * SE sources and 16 voice sources, then loads saved mute flags from CharacterGameDataController.
 * Update copies the mute and volume settings of the shared SoundVolume object onto every source
 * each frame, so a change takes effect on the next frame. The play methods take the first idle
 * source in a pool and drop the sound when every source is busy.
 */
using UnityEngine;
using System;
using UnityEngine.Serialization;

public class SoundManager : MonoBehaviour
{
	protected static SoundManager instance;

		private AudioSource BGMsource;
		private AudioSource[] SEsources = new AudioSource[29];
		private AudioSource[] VoiceSources = new AudioSource[16];
		[FormerlySerializedAs("BGM")] public AudioClip[] bgmClips;
		[FormerlySerializedAs("SE")] public AudioClip[] seClips;
		public AudioClip[] Voice;

		/// <summary>
		/// Serializable so it appears in the inspector; the setters store values unchanged, and
		/// Update applies them to the sources.
		/// </summary>
		[System.Serializable]
		public class SoundVolume
		{
				public bool bgmMute = false;
				public bool seMute = false;
				public float vBGM = 1.0f;
				public float vVoice = 1.0f;
				public float vSE = 1.0f;
			
			public void Init ()
			{
				this.vBGM = 1.0f;
				this.vVoice = 1.0f;
				this.vSE = 1.0f;
				this.bgmMute = false;
				this.seMute = false;
			}

			public bool GetBgmMute ()
			{
				return bgmMute;
			}

			public void SetBgmMute (bool onOff)
			{
				bgmMute = onOff;
			}

			public bool GetSeMute ()
			{
				return seMute;
			}

			public void SetSeMute (bool onOff)
			{
				seMute = onOff;
			}

			public float GetBgmVolume ()
			{
				return vBGM;
			}

			public void SetBgmVolume (float vol)
			{
				vBGM = vol;
			}

			public float GetSeVolume ()
			{
				return vSE;
			}

			public void SetSeVolume (float vol)
			{
				vSE = vol;
			}
	}


		public SoundVolume volume = new SoundVolume ();

		//seClipsの番号
		public static class SE {
			/// <summary>
			/// Each value is a position in seClips, passed to PlaySE, PlaySELoop or StopSETarget.
			/// </summary>
			public const int SE_DECIDE1 = 1;
			public const int SE_CURSOR02 = 3;
			public const int SE_CURSOR99 = 5;
			public const int SE_GETITEM_CANNON = 9;
			public const int SE_START = 16;
			public const int SE_GET03 = 17;
			public const int SE_CLEAR = 18;
			public const int SE_RESULT = 19;
			public const int SE_GETITEM01 = 20;
			public const int SE_GETITEM11 = 21;
		}

		//bgmClipsの番号 (0はCommon.BGM_TYPE.MYPAGE)
		public static class BGM {
			public const int BGM_MAIN01 = 1;
			public const int BGM_MAIN02 = 2;
			public const int BGM_MAIN03 = 3;
			public const int BGM_MAIN04 = 4;
			public const int BGM_MAIN05 = 5;
			public const int BGM_MAIN06 = 6;
		}
	
		/// <summary>
		/// Singleton
		/// </summary>
		public static SoundManager Instance {
				// Finds the scene's SoundManager on first access and caches it; if none exists it
				// logs an error and returns null.
				get {
						if (instance == null) {
								instance = (SoundManager)FindObjectOfType (typeof(SoundManager));
								if (instance == null) {
										Debug.LogError ("SoundManager Instance Error");
								}
						}
						return instance;
				}
		}

		//生成時に最初に呼ぶ
		private void Awake ()
		{
			//すでにオブジェクトがあったら消す
				GameObject[] objs = GameObject.FindGameObjectsWithTag ("SoundManager");
				// More than one object with the SoundManager tag means another manager already
				// persists, so this copy is destroyed; Destroy is deferred, so the rest of Awake
				// still runs on it.
				if (objs.Length > 1) {
						Destroy (this.gameObject);
				} else {
					DontDestroyOnLoad (this.gameObject);
				}
				CharacterGameDataController cgdc =  GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController> ();

		//BGM用のAudioSourceをアタッチして、BGMSourceに登録
		BGMsource = gameObject.AddComponent<AudioSource>();
		// Only the BGM source loops by default; the SE sources get loop set on each play.
		BGMsource.loop = true;
		BGMsource.mute = volume.bgmMute;

		int i = 0;

		//SE用のAudioSourceをアタッチして、SESourceに登録
		for(i = 0; i < SEsources.Length; i++)
		{
			SEsources[i] = gameObject.AddComponent<AudioSource>();
		}
		//Voice用のAudioSourceをアタッチして、SESourceに登録
		for(i = 0; i < VoiceSources.Length; i++)
		{
			VoiceSources[i] = gameObject.AddComponent<AudioSource>();
		}

		// The saved flags replace the default mute values, and Update applies them from the next
		// frame.
		if (null != cgdc) {
			volume.bgmMute = cgdc.etcData.bgmFlg;
			volume.seMute = cgdc.etcData.seFlg;
		} 
		}

		//毎フレーム呼ばれる
		private void Update ()
		{
		//ミュートはずーっと呼んでおく
		BGMsource.mute = volume.bgmMute;
		// Voice sources follow the SE mute flag but take their own vVoice volume below.
		foreach (AudioSource SEsource in SEsources) {
			SEsource.mute = volume.seMute;
		}

		//ボイスソースもミュートさせる
		foreach (AudioSource VoiceSource in VoiceSources) {
			VoiceSource.mute = volume.seMute;
		}

		BGMsource.volume = volume.vBGM;
		foreach (AudioSource SEsource in SEsources) {
			SEsource.volume = volume.vSE;
		}
		foreach (AudioSource VoiceSource in VoiceSources) {
			VoiceSource.volume = volume.vVoice;
		}
		}
		public void PlayBGM (int index)
		{
				// An index outside bgmClips is ignored.
				if (0 > index || bgmClips.Length <= index) {
						return;
				}
				// Asking for the clip already loaded returns without restarting it.
				if (BGMsource.clip == bgmClips [index]) {
						return;
				}
				BGMsource.Stop ();
				BGMsource.clip = bgmClips [index];
				BGMsource.Play ();
		}


		public void StopBGM ()
		{
				BGMsource.Stop ();
				BGMsource.clip = null;
		}

		//SE用命令
		public void PlaySE (int index)
		{
				if (0 > index || seClips.Length <= index) {
						return;
				}
		// Uses the first idle source; if all 29 are playing, the effect is skipped. loop is
		// cleared because a pooled source may last have played a looping effect.
		foreach(AudioSource SEsource in SEsources){
			if (!SEsource.isPlaying){ 
				SEsource.clip = seClips[index];
				SEsource.Play();
				SEsource.loop = false;
				return;
			}
		}
		}

	//SE用命令
	//ループ再生
	public void PlaySELoop (int index)
	{
		if (0 > index || seClips.Length <= index) {
			return;
		}
		// A looping effect holds its source until StopSE or StopSETarget stops it.
		foreach(AudioSource SEsource in SEsources){
			if (!SEsource.isPlaying){ 
				SEsource.clip = seClips[index];
				SEsource.loop = true;
				SEsource.Play();
				return;
			}
		}
	}


	public void StopSE(){
		// Clearing clip and loop on every source returns them all to the idle pool.
		foreach(AudioSource SEsource in SEsources){
			SEsource.Stop();
			SEsource.clip = null;
			SEsource.loop = false;
		}
	}

	//引数のIdのみ停止
	public void StopSETarget(int idx){
		foreach(AudioSource SEsource in SEsources){
			// Stops only the first playing source that holds this clip; other copies keep playing.
			if (SEsource.isPlaying && SEsource.clip == this.seClips[idx]) {
				SEsource.Stop ();
				SEsource.clip = null;
				SEsource.loop = false;
				return;
			}
		}
	}

	//Voice用命令
	public void PlayVoice (int index)
	{
		if (0 > index || Voice.Length <= index) {
			return;
		}

		// Voice sources are never set to loop, so loop is left as it is.
		foreach(AudioSource VoiceSource in VoiceSources){
			if (!VoiceSource.isPlaying){ 
				VoiceSource.clip = Voice[index];
				VoiceSource.Play();
				return;
			}
		}
	}

	public void StopVoice(){
		foreach(AudioSource VoiceSource in VoiceSources){
			VoiceSource.Stop();
			VoiceSource.clip = null;
		}
	}

}

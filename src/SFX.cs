/*
 * Plays UI, voice, world, music and ambient sounds through one SoundFX object, created on first
 * Init and kept across scene loads. UI and world playback share a per-clip timestamp table, which
 * drops repeats within 0.1 s for UI and 0.5 s for world sounds. World sounds come from a pool, and
 * named clips are loaded from Resources once and cached. SoundFX reapplies the volume settings
 * every frame, and Localized_AC picks a clip for the current language.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityObject = UnityEngine.Object;

public class SFX : SingletonCMN<SFX>
{
	//for player
	static SoundFX player;
	public Dictionary<string, AudioClip> dic_ac = new Dictionary<string, AudioClip>();
	public Dictionary<AudioClip, float> dic_played_time = new Dictionary<AudioClip, float>();

	

 	float last_voice_done =-1;

	public static SoundLib lib;
	protected override void Init(){
		base.Init ();
		lib = Resources.Load<SoundLib>("SoundLib");

		// player is static, so the prefab and the world pool are created only once even if Init
		// runs again.
		if (player == null) {
			var lib_obj = UnityObject.Instantiate (Resources.Load<GameObject> ("SoundFX")) as GameObject;
			UnityObject.DontDestroyOnLoad (lib_obj);
			player = lib_obj.GetComponent<SoundFX>();

			InitWorldSoundPool();
		}
	}

	
		




//for UI
	public void Play(Localized_AC ac, SoundChannel chn = SoundChannel.UI , bool avoid_multi = true){
		//避免短时间内发声很多次
		if (avoid_multi) {
			// A clip played at 2.00 s and requested again at 2.05 s is dropped; at 2.12 s it plays
			// and the stamp moves to 2.12. Dropped calls leave the stamp unchanged, and
			// avoid_multi false neither checks nor records it.
			if (dic_played_time.ContainsKey (ac.clip)) {
				if (Time.time < dic_played_time [ac.clip] + 0.1f) {
					return;
				} else {
					dic_played_time [ac.clip] = Time.time;
				}
			} else {
				dic_played_time.Add (ac.clip, Time.time);
			}
		}

		switch (chn) {
		case SoundChannel.UI:
			player.PlaySound (ac.clip, player.ass_ui);
			break;
		case SoundChannel.UI_HIGH:
			player.PlaySound (ac.clip, player.ass_ui_h);
			break;
		case SoundChannel.UI_LOW:
			player.PlaySound (ac.clip, player.ass_ui_l);
			break;
		case  SoundChannel.VOICE:
			//不播放一半
			if (Time.time < last_voice_done) {
				return;
			}
			last_voice_done = Time.time + ac.clip.length;
			player.PlaySound (ac.clip, player.ass_voice);
			break;
		}
	}


//world sound
	private Pool pool;

	public void InitWorldSoundPool(){
		pool = new Pool ();
		var temp_source = Resources.Load<GameObject>("ASS_World");
		if (temp_source == null){
			Debug.LogError("Can't find template : ASS_World ");
		}
		pool.Init (temp_source , player.transform);
	}
	
	public void PlayAt(string name , Vector3 wp){
		if (string.IsNullOrEmpty(name)){
			return;
		}
		if (!dic_ac.ContainsKey(name)){
			AudioClip ac = Resources.Load<AudioClip>(name);
			// A missing clip is not cached, so each later call loads and logs again.
			if (ac == null){
				Debug.LogError("SFX can not find " + name);
				return ;
			}
			dic_ac.Add(name , ac);
		}
		PlayAt(dic_ac[name] , wp);
	}
	public void PlayAt(Localized_AC ac , Vector3 wp   ){
		PlayAt(ac.clip , wp  );
	}

	public void PlayAt( AudioClip ac, Vector3 wp  )
	{//避免短时间内多次播放
		// Shares the timestamp table with Play, so a UI playback also blocks the same clip here
		// for 0.5 s.
		if (dic_played_time.ContainsKey(ac))
		{
			if (Time.time < dic_played_time[ac] + 0.5f)
			{
				return;
			}
			else
			{
				dic_played_time[ac] = Time.time;
			}
		}
		else
		{
			dic_played_time.Add(ac, Time.time);
		}
		WorldSound ws = pool.GetItem() as WorldSound;
		// Volume is set once, when playback starts, from the settings, unlike the SoundFX sources,
		// which are updated every frame.
		ws.ass.volume = SingletonCMN<GlobalObject>.self.settings.sfx_volume;
		ws.PlayAt(ac , wp);
	}

	public void PlayBGM(Localized_AC ac){
		if (ac == null){
			player.ass_bgm.Stop();
			return ;
		}
		if (player.ass_bgm.clip == ac.clip){
			return ;
		}
		// Kills any running BGM fade, which targets the SoundFX, and restores full fade volume
		// before switching clips.
		DOTween.Kill(player);
		player.volume_bgm = 1;
		player.ass_bgm.clip = ac.clip;
		player.ass_bgm.Play();
	}

	public void BGMFadeOut(){
		player.FadeVolume_BGM(0 , 1);
	}

	public void PlayAMB(Localized_AC ac){
		if (ac == null){
			player.ass_amb.Stop();
			return ;
		}
		if (player.ass_amb.clip == ac.clip){
			return ;
		}
		player.ass_amb.clip = ac.clip;
		player.ass_amb.Play();
	}
}

public class SoundFX : MonoBehaviour
{
	


	[Space()]
	public AudioSource ass_ui;
	public AudioSource ass_ui_h;
	public AudioSource ass_ui_l;
	public AudioSource ass_voice;

	public AudioSource ass_bgm;
	public AudioSource ass_amb;

	




	
	/// <summary>
	/// PlayOneShot lets several clips overlap on one source.
	/// </summary>
	public void PlaySound(AudioClip sound , AudioSource ass)
	{
		ass.PlayOneShot(sound);
	}

	public float volume_bgm = 1;

	void Update(){
		ass_ui.volume = SingletonCMN<GlobalObject>.self.settings.sfx_volume;
		ass_ui_h.volume = SingletonCMN<GlobalObject>.self.settings.sfx_volume;
		ass_ui_l.volume = SingletonCMN<GlobalObject>.self.settings.sfx_volume;
		ass_voice.volume = SingletonCMN<GlobalObject>.self.settings.voice_volume;
		// Music volume is the setting scaled by volume_bgm, which FadeVolume_BGM tweens;
		// BGMFadeOut takes it to 0 over 1 s without changing the setting.
		ass_bgm.volume =  SingletonCMN<GlobalObject>.self.settings.music_volume * volume_bgm;
		ass_amb.volume = SingletonCMN<GlobalObject>.self.settings.amb_volume;
	}

	public void FadeVolume_BGM(float target , float time){
		DOTween.To(()=>{return volume_bgm;}, (v)=>{volume_bgm = v;}, target, time).SetTarget(this);
	}
}



[System.Serializable]
public class Localized_AC
{
	[System.Serializable]
	public struct AC_PAIR{
		public LocalizedLanguage language;
		public AudioClip clip;
	}

	public AudioClip default_ac;
	public List<AC_PAIR> dic_ac;

	[System.NonSerialized]
	AudioClip last_ac;
	[System.NonSerialized]
	LocalizedLanguage last_lan = LocalizedLanguage.en;
	public AudioClip clip{
		get{
			 // The cached clip is reused while it is set and the language is unchanged. Otherwise
			 // the list is scanned, the last matching entry wins, and default_ac is used when none
			 // matches.
			 if (last_ac != null && last_lan == SingletonCMN<GlobalObject>.self.settings.language){
				 return last_ac;
			 }
			 else{ //update last
				last_ac = null;
				foreach (var item in dic_ac)
				{
					if (item.language == SingletonCMN<GlobalObject>.self.settings.language){
						last_ac = item.clip;
					
						
					}
				}
				if (last_ac == null){
					last_ac = default_ac;
				}
				last_lan = SingletonCMN<GlobalObject>.self.settings.language;
				
				return last_ac;
			 }
		}
	}
}

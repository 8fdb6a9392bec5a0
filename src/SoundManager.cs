/*
 * Keeps one background music player alive across scene loads and picks its track from the loaded
 * scene name. PlayBGM and StopBGM run either directly or through PLAY_BGM and STOP_BGM events
 * received while the object is enabled. Each scene load mutes all audio when the saved setting
 * says sound is off.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {
	
	public AudioClip titleBGM;
	public AudioClip homeBGM;
	public AudioClip mirrorWorldBGM;
	public AudioClip mapBGM;
	
	private AudioSource m_Audio;
	private AudioClip m_PausedClip;
	private float m_PausedTime;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
		// The AudioSource is guaranteed by the RequireComponent attribute on the class.
		m_Audio = audio;
	}
	
	/**
	 * 播放背景音乐
	 */
	public void PlayBGM(string sceneName){
		AudioClip clip = null;
		if(sceneName.StartsWith("Initial") || sceneName == GameScene.kCreatePlayer){
			clip = titleBGM;
		} else if(sceneName == GameScene.kHome || sceneName == GameScene.kEquipment || 
				sceneName == GameScene.kMagicBook || sceneName == GameScene.kFriend 
				|| sceneName == GameScene.kPetUI || sceneName == GameScene.kPurchase 
				|| sceneName == GameScene.kLeaderBoards || sceneName == GameScene.kItem){
			clip = homeBGM;
		} else if(sceneName == GameScene.kMirrorWorld){
			clip = mirrorWorldBGM;
		} else if(sceneName == GameScene.kMap || sceneName == GameScene.kMapArea){
			clip = mapBGM;
		}
		
		// Playback restarts only when the track changes, so moving between home scenes keeps the
		// music going; an unmatched scene name gives a null clip, which clears the source.
		if(m_Audio.clip == null || clip == null || m_Audio.clip.name != clip.name){
			m_Audio.clip = clip;
			m_Audio.Play();
		}
	}
	
	/**
	 * 停止背景音乐
	 */
	public void StopBGM(){
		m_Audio.Stop();
		m_Audio.clip = null;
	}
	
	public void FadeOutHalf(){
		Utility.FireTweenEvent(gameObject,"Fade_Out_Half");
	}
	
	public void FadeIn(){
		Utility.FireTweenEvent(gameObject,"Fade_In");
	}
	
	void OnEnable(){
		GameEventMgr.RegisterHandler(OnEvent);
	}
	
	void OnDisable(){
		GameEventMgr.RemoveHandler(OnEvent);
	}
	
	void OnLevelWasLoaded(int level){
		if(PersonalInfoMgr.loaded && PersonalInfoMgr.soundOff){
			AudioListener.volume = 0;
		}
	}
	
	private bool OnEvent(GameEvent evt){
		if(evt.type == GameEventType.PLAY_BGM){
			PlayBGM(Application.loadedLevelName);
		}
		if(evt.type == GameEventType.STOP_BGM){
			StopBGM();
		}
		return true;
	}
}

/*
 * Plays music and sound effects through AudioSources attached to a GameObject. Get adds this
 * component and its sources on first use, but keeps the sources in static fields, so every
 * instance plays through the sources the latest new component created. Each Play method loads its
 * clip from Resources by path unless the dictionary already holds one. Mute state comes from the
 * "SOUND_MUTE" preference, which is re-read on every Get.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Music manager.
/// </summary>
public class MusicManger : MonoBehaviour
{

	private static AudioSource _backMusicSource;
	public static AudioSource _SoundSource;
	public static AudioSource _SoundSource1;

	private Dictionary<string, AudioClip> m_Audios_dic = new Dictionary<string, AudioClip>();

	public static bool m_mute_sound;
	public static bool m_mute_music;

	/// <summary>
	/// Get the specified go and bg_flag.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="bg_flag">bg_flag是否会播放背景音乐.</param>
	public static MusicManger Get(GameObject go, bool bg_flag = false)
	{
		MusicManger com = go.GetComponent<MusicManger>();

		if (com == null)
		{
			com = go.AddComponent<MusicManger>();
			// PlayMusic uses this source. It exists only if some Get call that created a component
			// passed bg_flag true.
			if (bg_flag)
			{
				//background
				_backMusicSource = go.AddComponent<AudioSource>();
				_backMusicSource.loop = true;
			}
			//loading
			_SoundSource = go.AddComponent<AudioSource>();
			_SoundSource.volume = 0.8f;
			//UI
			_SoundSource1 = go.AddComponent<AudioSource>();
			_SoundSource1.volume = 0.8f;
		}

		// A stored 0 means muted. This literal matches GameRecord.SOUND.
		m_mute_sound = PlayerPrefs.GetInt("SOUND_MUTE", 1) == 0;

		return com;
	}
	/// <summary>
	/// Plaies the music.
	/// </summary>
	/// <param name="musicPath">Music path.</param>
	public void PlayMusic(string musicPath)
	{
		AudioClip clip = null;
		if (m_Audios_dic.ContainsKey(musicPath))
		{
			clip = m_Audios_dic[musicPath];
		}
		else
		{
			clip = Resources.Load(musicPath) as AudioClip;
		}

			//背景音乐循环播放
			_SoundSource.pitch = 1;
			_backMusicSource.clip = clip;
			_backMusicSource.Play();

	}

	/// <summary>
	/// 播音效（原本是audio ,发现影响了动画会卡顿，所以用音源）
	/// </summary>
	/// <param name="soundPath">Sound path.</param>
	/// <param name="vol">Volume.</param>
	public void PlaySound(string soundPath, float vol = 1)
	{

		AudioClip clip = null;
		if (m_Audios_dic.ContainsKey(soundPath))
		{
			clip = m_Audios_dic[soundPath];
		}
		else
		{
			clip = Resources.Load(soundPath) as AudioClip;
		}

		// PlaySound and PlaySound1 share one source, so starting a clip cuts off whatever that
		// source was playing.
		_SoundSource1.pitch = 1.0f ;
				_SoundSource1.mute = m_mute_sound;
				_SoundSource1.clip = clip;
				_SoundSource1.Play();
			
		 
	}
	public void PlaySound1(string soundPath, float vol = 1)
	{

		AudioClip clip = null;
		if (m_Audios_dic.ContainsKey(soundPath))
		{
			clip = m_Audios_dic[soundPath];
		}
		else
		{
			clip = Resources.Load(soundPath) as AudioClip;
		}
		_SoundSource1.pitch = 1.0f;
		_SoundSource1.mute = m_mute_sound;
		_SoundSource1.clip = clip;
		_SoundSource1.Play();
	}


	public void StopSound()
	{
		_SoundSource.Stop();
	}

	public void PlayPitch(string soundPath, float pitch, AudioSource source)
	{
		


		AudioClip clip = null;
		if (m_Audios_dic.ContainsKey(soundPath))
		{
			clip = m_Audios_dic[soundPath];
		}
		else
		{
			clip = Resources.Load(soundPath) as AudioClip;
		}
		source.mute = m_mute_sound;
		source.pitch = 1;
		// Pitch is reset before scaling, so the result is exactly the argument, such as 1.5, and
		// never builds up across calls.
		source.pitch *= pitch;
		source.clip = clip;
		source.Play();
	}
	/// <summary>
	/// 播音效（原本是audio ,发现影响了动画会卡顿，所以用音源）
	/// </summary>
	/// <param name="soundPath">Sound path.</param>
	/// <param name="vol">Volume.</param>
	public void PlayOneShot(string soundPath, float vol = 1)
	{
		
		AudioClip clip = null;
		if (m_Audios_dic.ContainsKey(soundPath))
		{
			clip = m_Audios_dic[soundPath];
		}
		else
		{
			clip = Resources.Load(soundPath) as AudioClip;
		}
		_SoundSource1.pitch = 1;
				_SoundSource1.mute = m_mute_sound;
				_SoundSource1.clip = clip;

				// PlayOneShot layers the clip over anything already playing on the source, scaled
				// by vol, instead of replacing it.
				_SoundSource1.PlayOneShot(clip, vol);
		 
		
	}
}

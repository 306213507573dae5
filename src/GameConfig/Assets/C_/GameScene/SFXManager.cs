/*
 * Plays sounds by clip name. PlaySound checks the sound data table: entries flagged as BGM go to
 * one looping AudioSource added in Start, and other names play once through NGUITools at volume
 * 0.3. The option window's BGM and SoundFx switches gate playback unless IgnoreOption is set.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour 
{
	public AudioClip[] m_AudioSource;	
	public AudioSource m_BGMAudioAource;
	private string m_LastPlayBGMFileName = string.Empty;

	// Use this for initialization
	void Start ()
	{		
		m_BGMAudioAource = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Scans the inspector-filled array by clip name, skipping null slots, and returns null when no
	/// clip matches.
	/// </summary>
	AudioClip FindSoundClip(string _SFXFileName)
	{
		for( int i = 0; i < m_AudioSource.Length; ++i )
		{
			if( m_AudioSource[i] != null && m_AudioSource[i].name == _SFXFileName )
			{
				return m_AudioSource[i];
			}
		}
		return null;
	}

	public void ActiveBGM(bool _isActive)
	{		
		if( _isActive == false )
		{
			m_BGMAudioAource.Stop();
			// Clearing the remembered name lets the next PlaySound of the same BGM start it again.
			m_LastPlayBGMFileName = string.Empty;
		}
		else
		{
			m_BGMAudioAource.Play();
		}	
	}

	public void PlaySound(string _SFXFileName, bool IgnoreOption = false, float _fPitch = 1.0f)
	{
		if( _SFXFileName == "Battle" )
		{
			// The int overload excludes the upper bound, so "Battle" becomes Battle01 to Battle05.
			int Index = Random.Range(1, 6);
			_SFXFileName = string.Format("Battle0{0}", Index );
		}

		SoundDataTable pTable = Main.m_GameTableManager.Find_SDT_Table( _SFXFileName );
		if( pTable == null )
		{
			if( !Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.SoundFx) && !IgnoreOption )
				return;

			NGUITools.PlaySound(FindSoundClip(_SFXFileName), 0.3f, _fPitch );
		}
		else
		{
			if( pTable.m_isBGM == 1 )
			{
				m_BGMAudioAource.clip = FindSoundClip(_SFXFileName);
				m_BGMAudioAource.loop = true;
				m_BGMAudioAource.volume = pTable.m_fDefaultVolume;
				// The same track as last time is not restarted unless IgnoreOption is set.
				if( ( Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.BGM) && m_LastPlayBGMFileName != _SFXFileName ) || IgnoreOption )
				{
					m_BGMAudioAource.Play();
				}			

				m_LastPlayBGMFileName = _SFXFileName;
			}
			else
			{
				if( !Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.SoundFx) && !IgnoreOption )
					return;

				NGUITools.PlaySound(FindSoundClip(_SFXFileName), 0.3f, _fPitch );
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}
}

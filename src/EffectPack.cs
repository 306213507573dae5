/*
 * Manages a set of named visual effects, each a direct child of this object. Awake runs its setup
 * once: it collects those children (inactive ones included), raises the sorting order of every
 * child particle renderer and sets every child audio source to 0.6 volume. PlayEffect looks up a
 * child by exact name, first bringing the audio mute state in line with the SoundFx option, and
 * restarts it. StopEffect hides one named child and StopEffects hides them all. m_pCurOnEffect
 * holds whichever child the last lookup found.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectPack : MonoBehaviour {

    List<GameObject> m_Effects = new List<GameObject>();
    GameObject m_pCurOnEffect;
    AudioSource[] m_AudioSources;

    bool m_initOnce = true;
    bool m_isFXSoundOn = true;
	// Use this for initialization
    void Awake()
    {
        // Lets setup run only once; a second run would add every child to m_Effects again and
        // leave duplicate entries.
        if (m_initOnce == false)
        {
            return;
        }
        m_initOnce = false;

        // The result includes this object's own Transform and deeper descendants; the parent check
        // below keeps only direct children.
        Transform[] _allChildren = gameObject.GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < _allChildren.Length; i++)
        {
            if (_allChildren[i].transform.parent == gameObject.transform)
            {
                m_Effects.Add(_allChildren[i].gameObject);
            }
        }

        ParticleSystem[] ParticleRenderers = gameObject.GetComponentsInChildren<ParticleSystem>(true);

        for (int i = 0; i < ParticleRenderers.Length; i++)
        {
            // 32700 is near the top of the sorting-order range, so these particles draw over
            // renderers with lower orders in the same sorting layer.
            ParticleRenderers[i].GetComponent<Renderer>().sortingOrder = 32700;
        }

        m_AudioSources = gameObject.GetComponentsInChildren<AudioSource>(true);

        for (int i = 0; i < m_AudioSources.Length; i++)
        {
            m_AudioSources[i].volume = 0.6f;
        }
	}

    public void StopEffects()
    {
        for (int i = 0; i < m_Effects.Count; i++)
        {
            m_Effects[i].SetActive(false);
        }
    }

    public void SetFXSoundOnOff(bool _isPlay)
    {
        for (int i = 0; i < m_AudioSources.Length; i++)
        {
            m_AudioSources[i].mute = !_isPlay;
        }
    }
	
    public void PlayEffect(string _EffectName)
    {
        if (_EffectName == string.Empty)
        {
            return;
        }


        // Audio sources are re-muted only when the SoundFx option differs from the cached flag;
        // the flag starts true, so the first play with the option off mutes them.
        if (m_isFXSoundOn != Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.SoundFx))
        {
            SetFXSoundOnOff(Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.SoundFx));
            m_isFXSoundOn = Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.SoundFx);
        }
        // Find returns the first child with this exact name, or null, in which case nothing is
        // played.
        m_pCurOnEffect = m_Effects.Find((GameObject rdm) => {
            return rdm.name == _EffectName;
        });

        if (m_pCurOnEffect != null)
        {
            // Deactivating first makes an effect that is already showing go through activation
            // again, so it restarts.
            m_pCurOnEffect.SetActive(false);
            m_pCurOnEffect.SetActive(true);
        }
    }

    public void StopEffect(string _EffectName)
    {
        m_pCurOnEffect = m_Effects.Find((GameObject rdm) => {
            return rdm.name == _EffectName;
        });

        if (m_pCurOnEffect != null)
        {
            m_pCurOnEffect.SetActive(false);
        }
    }

	// Update is called once per frame
    void Update()
    {
    
    }
}

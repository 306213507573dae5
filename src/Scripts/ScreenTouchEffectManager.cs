/*
 * Pools screen-touch effects and shows one where the left mouse button is pressed. GetEmptyEffect
 * reuses an inactive pooled object or instantiates a new one under this object, and LateUpdate
 * activates it at the click's world position.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScreenTouchEffectManager : MonoBehaviour
{
	private List<GameObject> m_EffectList = new List<GameObject>();

	public ScreenTouchEffectManager()
	{
	}

	public GameObject GetEmptyEffect()
	{
		// An effect counts as free only while it is inactive, so deactivating it returns it to the
		// pool.
		for(int i = 0; i < m_EffectList.Count; ++i)
		{
			if(m_EffectList[i].activeSelf == false)
			{
				return m_EffectList[i];
			}
		}

		GameObject effect = GameObject.Instantiate(Resources.Load("ScreenTouch")) as GameObject;
                if (effect != null)
                {
                    Transform tf = effect.transform;
                    tf.parent = gameObject.transform;
                    tf.localPosition = Vector3.zero;
                    tf.localRotation = Quaternion.identity;
                    tf.localScale = Vector3.one;
                }
		m_EffectList.Add(effect);
		return effect;
	}

	void LateUpdate()
	{
		if (Input.GetMouseButtonDown (0)) 
		{
			GameObject go = GetEmptyEffect();

			Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if(go != null)
			{
				go.SetActive(true);
				go.transform.position = position;
			}
		}
	}

}

/*
 * Serializable record of one potion buff: an index, buff time and active flag.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class PotionBuffState
{
	public int m_MITIndex;

	public double m_BuffTime;

	public bool m_isActive;

	public PotionBuffState()
	{
	}
}

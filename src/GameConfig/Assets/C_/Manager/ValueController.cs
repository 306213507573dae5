/*
 * Shows a value kept in an ObscuredLong in an NGUI label, easing the displayed number toward the
 * stored one each frame. InitGUI must run before Update, because it finds the label by its GUI ID.
 * SetValue replaces the value and restarts the easing; after the first call it reports increases
 * to the reward text manager. AddValue changes the value at once and plays a gain or loss sound.
 */
using UnityEngine;
using CodeStage;

public class ValueController : MonoBehaviour 
{
	UILabel m_ValueLabel = null;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_iValue;
	double m_fLastValue = -1.0f;
	double m_fCurValue = 0;
	float deltatime = 1.0f;
	bool m_ShowPlus = false;
	bool m_FirstSetValue = true;

	int iGUIIndex = 0;

	public ValueController()
	{
	}

	public void InitGUI( int _iGUI_ID, bool _ShowPlus = false )
	{
		iGUIIndex = _iGUI_ID;

		this.m_ValueLabel = NGUI_IDManager.FindInID<UILabel>(_iGUI_ID);
		this.m_ValueLabel.text = "0";
		this.m_ShowPlus = _ShowPlus;
	}

	double Lerp(double a, double b, float c)
	{
		return (b - a)*Mathf.Clamp(c,0.0f,1.0f) + a;
	}

	double Abs(double a)
	{		
		double Temp = a;

		if( a < 0.0f )
			Temp *= -1.0f;

		return Temp;
	}

	void Update()
	{
		long currentValue = (long)m_iValue;
		// SetValue resets deltatime to 0, and it grows by frame time. Lerp clamps it, so after one
		// second the display equals the stored value. Each frame lerps from the value already
		// moved, so the display closes in faster than linear.
		m_fCurValue = Lerp(m_fCurValue,currentValue,deltatime/1.0f);
		deltatime += Time.deltaTime;
		
		if(m_fCurValue != m_fLastValue)
		{
			//마지막 값과 비교하여 LABEL업데이트
			m_fLastValue = m_fCurValue;

			if( m_ShowPlus == false )
			{
				// Within 0.01 of the target the exact long is shown, so the label ends on the
				// stored number rather than a rounded double.
				if( Abs(currentValue-m_fCurValue) < 0.01f )
				{
					m_ValueLabel.text = string.Format("{0:N0}", currentValue);
				}
				else
				{
					m_ValueLabel.text = string.Format("{0:N0}", m_fLastValue);
				}

			}
			else
			{
				if( m_fCurValue > 0.0f )
				{
					if( Abs(currentValue-m_fCurValue) < 0.01f )
					{
						m_ValueLabel.text = string.Format("+{0:N0}", currentValue);
					}
					else
					{
						m_ValueLabel.text = string.Format("+{0:N0}", m_fLastValue);
					}
				}
				else
				{
					if( Abs(currentValue - m_fCurValue) < 0.01f )
					{
						m_ValueLabel.text = string.Format("{0:N0}", currentValue);
					}
					else
					{
						m_ValueLabel.text = string.Format("{0:N0}", m_fLastValue);
					}
				}
			}
				

		}
	}	

	public bool isEnoughValue(long _Value)
	{		
		if( (long)m_iValue >= _Value )
			return true;

		return false;
	}

	public Vector3 GetValueUIPos()
	{
		return m_ValueLabel.transform.position;
	}

	public long GetValue()
	{
		return (long)m_iValue;
	}
	
	public void ResetValue()
	{
		m_iValue = 0;
	}

	// 골드, 루비, 입장권
	public void SetValue( long _Value )
	{
		if(!m_FirstSetValue)
		{
			// The difference is cast to int. The GUI ID from InitGUI picks the reward call, and
			// IDs not listed add nothing.
			int iUseValue = (int)(_Value - GetValue());

			if( iUseValue > 0 )
			{
				switch(iGUIIndex)
				{
				case 6141:
					Main.m_RewardTextManager.AddRuby(iUseValue);
					break;
				
				case 6140:
					Main.m_RewardTextManager.AddGold(iUseValue);
					break;
                case 6145:
                    Main.m_RewardTextManager.AddTicket(iUseValue);
                    break;

				case 6146:
					Main.m_RewardTextManager.AddPWChest( iUseValue );
					break;

				case 6147:
					Main.m_RewardTextManager.AddEnchantStoneChest( iUseValue );
					break;

				case 6143:
					Main.m_RewardTextManager.AddMedal(iUseValue);
					break;
				}
			}
		}

		m_FirstSetValue = false;

		if( (long)m_iValue < _Value && (long)m_iValue != 0 )
		{
			Main.m_SFXManager.PlaySound( "GetCoin2" );
		}
		
		this.m_iValue = _Value;	
		this.deltatime = 0.0f;
	}

	/// <summary>
	/// Does not reset deltatime, so once an earlier easing has finished the label jumps straight to
	/// the new value.
	/// </summary>
	public void AddValue(long _addValue)
	{
		if( _addValue > 0 )
		{
			Main.m_SFXManager.PlaySound( "GetCoin2" );
		}

		if( _addValue < 0 )
		{
			Main.m_SFXManager.PlaySound( "money_out" );
		}

		this.m_iValue += _addValue;	
	}
}

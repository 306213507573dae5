/*
 * Holds one pet table row for a list slot. SetData stores the row and then calls UpdateWindow to
 * refresh the slot.
 */
using UnityEngine;

public class PetListSlot : MonoBehaviour 
{
	[HideInInspector] public bool m_isUse = false;
	public UISprite m_ImageSprite;
	public UILabel m_NameLabel;
	public UILabel m_OptionLabel;
	public UISlider m_ExpGauge;
	public UILabel m_ExpLabel;
	public UIToggle m_UseCheckBox;

	public PetTable m_pPET;

	/// <summary>
	/// The three rune slot references are sized at creation, and assignment in the Inspector can
	/// replace the array.
	/// </summary>
	public RuneSlot[] m_RuneSlots = new RuneSlot[3];

	// Update is called once per frame
	void Update ()
	{
	
	}

	void ClickLevelUpBtn0()
	{

	}

	void ClickLevelUpBtn1()
	{
	}

	void ClickLevelUpBtn2()
	{
	}

	public void UpdateWindow()
	{
	}

	public void SetData(PetTable _pPET)
	{
		// The row is stored before UpdateWindow runs, so the refresh reads the new pet.
		m_pPET = _pPET;
		UpdateWindow();
	}
}

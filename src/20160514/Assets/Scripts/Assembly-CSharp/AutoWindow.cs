/*
 * Keeps a window of auto-play toggles in step with a settings string that is saved on the server.
 * LoadServerSetting splits the string on ';'. Section 0 drives three stage toggles, section 1
 * drives four repeat toggles, sections 2–5 go to four princess skill slots and sections 6–9 go to
 * four character skill slots. GetCurStateString rebuilds the same layout from the current toggles.
 * m_SaveSettingStr is the baseline: saving sends only when the current string differs from it, and
 * closing puts back unsaved edits by reloading it. InitGUI must run first, because the other
 * methods read the slots it looks up.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class AutoWindow : MonoBehaviour
{
	private GameObject m_MainPanel;
	/// <summary>
	/// Filled by InitGUI from IDs 4530–4533, one entry per repeat toggle in section 1 of the
	/// settings string.
	/// </summary>
	public StageAutoRepeatSlot[] m_StageAutoRepeatSlot = new StageAutoRepeatSlot[4];

	private bool m_isVisible;

	private StageAutoSlot[] m_StageAutoSlot = new StageAutoSlot[3];

	private PrincessAutoSkillSlot[] m_PrincessAutoSkillSlot = new PrincessAutoSkillSlot[4];

	private CharAutoSkillSlot[] m_CharAutoSkillSlot = new CharAutoSkillSlot[4];

	/// <summary>
	/// Null until LoadServerSetting receives a non-empty string, so before that any current string
	/// counts as changed.
	/// </summary>
	private string m_SaveSettingStr;

	public void InitGUI()
	{
		this.m_MainPanel = NGUI_IDManager.FindInID<Transform>(4500).gameObject;
		for (int i = 0; i < 3; i++)
		{
			this.m_StageAutoSlot[i] = NGUI_IDManager.FindInID<StageAutoSlot>(4520 + i);
			// Lets every stage toggle be off at once, which the "0,0,0" section needs.
			this.m_StageAutoSlot[i].m_AutoToggle.optionCanBeNone = true;
		}
		for (int i = 0; i < 4; i++)
		{
			this.m_StageAutoRepeatSlot[i] = NGUI_IDManager.FindInID<StageAutoRepeatSlot>(4530 + i);
		}
		for (int i = 0; i < 4; i++)
		{
			// Princess slots use IDs 4501–4504 and character slots use 4505–4508, paired by the
			// same index i.
			this.m_PrincessAutoSkillSlot[i] = NGUI_IDManager.FindInID<PrincessAutoSkillSlot>(4501 + i);
			this.m_PrincessAutoSkillSlot[i].m_AutoToggle[0].optionCanBeNone = true;
			this.m_PrincessAutoSkillSlot[i].m_AutoToggle[1].optionCanBeNone = true;
			this.m_PrincessAutoSkillSlot[i].m_AutoToggle[2].optionCanBeNone = true;
			this.m_CharAutoSkillSlot[i] = NGUI_IDManager.FindInID<CharAutoSkillSlot>(4505 + i);
		}
		// Handlers are bound by method name as a string, so renaming ClickSaveBtn, CloseWindow or
		// ClickOpenBtn means changing these strings too.
		NGUI_IDManager.SetButtonEvent(4510, base.gameObject, "ClickSaveBtn");
		NGUI_IDManager.SetButtonEvent(4511, base.gameObject, "CloseWindow");
		NGUI_IDManager.SetButtonEvent(4523, base.gameObject, "ClickOpenBtn");
	}

	private void ClickOpenBtn()
	{
		this.OpenWindow();
	}

	/// <summary>
	/// Shows exactly one stage slot: Normal shows 0, Raid shows 1, and PVP and LogBridge both show
	/// 2. Any other stage type leaves visibility unchanged.
	/// </summary>
	public void SetUI(StageType _StageType)
	{
		switch (_StageType)
		{
			case StageType.Normal:
				this.m_StageAutoSlot[0].gameObject.SetActive(true);
				this.m_StageAutoSlot[1].gameObject.SetActive(false);
				this.m_StageAutoSlot[2].gameObject.SetActive(false);
				break;
			case StageType.Raid:
				this.m_StageAutoSlot[0].gameObject.SetActive(false);
				this.m_StageAutoSlot[1].gameObject.SetActive(true);
				this.m_StageAutoSlot[2].gameObject.SetActive(false);
				break;
			case StageType.PVP:
				this.m_StageAutoSlot[0].gameObject.SetActive(false);
				this.m_StageAutoSlot[1].gameObject.SetActive(false);
				this.m_StageAutoSlot[2].gameObject.SetActive(true);
				break;
			case StageType.LogBridge:
				this.m_StageAutoSlot[0].gameObject.SetActive(false);
				this.m_StageAutoSlot[1].gameObject.SetActive(false);
				this.m_StageAutoSlot[2].gameObject.SetActive(true);
				break;
		}
	}

	public void ClickSaveBtn()
	{
		if (this.GetCurStateString() != this.m_SaveSettingStr)
		{
			base.StartCoroutine("REQ_ChangeAutoState");
		}
	}

	private void SettingAutoSlot(string _StateString)
	{
		// Needs at least three comma entries. "1" switches a toggle on and any other integer
		// switches it off; a non-integer entry makes int.Parse throw.
		string[] array = _StateString.Split(',');
		for (int i = 0; i < 3; i++)
		{
			if (int.Parse(array[i]) == 1)
			{
				this.m_StageAutoSlot[i].m_AutoToggle.value = true;
			}
			else
			{
				this.m_StageAutoSlot[i].m_AutoToggle.value = false;
			}
		}
	}

	private string GetCurAutoSlotStateString()
	{
		string text = string.Empty;
		// With three slots this yields text such as "1,0,0", which is the format SettingAutoSlot
		// reads back.
		for (int i = 0; i < this.m_StageAutoSlot.Length; i++)
		{
			if (this.m_StageAutoSlot[i].m_AutoToggle.value)
			{
				text += "1";
			}
			else
			{
				text += "0";
			}
			
			if (i != this.m_StageAutoSlot.Length - 1)
			{
				text += ",";
			}
		}
		return text;
	}

	private void SettingAutoRepeatSlot(string _StateString)
	{
		string[] array = _StateString.Split(',');
		// Needs four entries. Slots that are null are skipped here, although
		// GetCurAutoRepeatSlotStateString reads all four without a check.
		for (int i = 0; i < 4; i++)
		{
			if (int.Parse(array[i]) == 1)
			{
				if (this.m_StageAutoRepeatSlot[i] != null)
				{
					this.m_StageAutoRepeatSlot[i].m_AutoToggle.value = true;
				}
			}
			else if (this.m_StageAutoRepeatSlot[i] != null)
			{
				this.m_StageAutoRepeatSlot[i].m_AutoToggle.value = false;
			}
		}
	}

	private string GetCurAutoRepeatSlotStateString()
	{
		string text = string.Empty;
		for (int i = 0; i < this.m_StageAutoRepeatSlot.Length; i++)
		{
			if (this.m_StageAutoRepeatSlot[i].m_AutoToggle.value)
			{
				text += "1";
			}
			else
			{
				text += "0";
			}
			if (i != this.m_StageAutoRepeatSlot.Length - 1)
			{
				text += ",";
			}
		}
		return text;
	}

	public void LoadServerSetting(string _strSetting)
	{
		// Null or empty input keeps the previous baseline and toggles.
		if (string.IsNullOrEmpty(_strSetting))
		{
			return;
		}
		this.m_SaveSettingStr = _strSetting;
		string[] array = _strSetting.Split(';');
		// Sections past index 9 fall through the switch, including the empty one left by the
		// trailing ';' that GetCurStateString writes. A shorter string leaves the later slots
		// unchanged.
		for (int i = 0; i < array.Length; i++)
		{
			switch (i)
			{
			case 0:
				this.SettingAutoSlot(array[i]);
				break;
			case 1:
				this.SettingAutoRepeatSlot(array[i]);
				break;
			case 2:
			case 3:
			case 4:
			case 5:
				this.m_PrincessAutoSkillSlot[i - 2].SetStateString(array[i]);
				break;
			case 6:
			case 7:
			case 8:
			case 9:
				this.m_CharAutoSkillSlot[i - 6].SetStateString(array[i]);
				break;
			}
		}
	}

	/// <summary>
	/// The result has the form "s;r;p0;p1;p2;p3;c0;c1;c2;c3;". It always ends with ';', so
	/// splitting it gives 11 parts and the last part is empty.
	/// </summary>
	public string GetCurStateString()
	{
		string text = string.Empty;
		text += this.GetCurAutoSlotStateString();
		text += ";";
		text += this.GetCurAutoRepeatSlotStateString();
		text += ";";
		for (int i = 0; i < 4; i++)
		{
			text += this.m_PrincessAutoSkillSlot[i].GetCurStateString();
			text += ";";
		}
		for (int i = 0; i < 4; i++)
		{
			text += this.m_CharAutoSkillSlot[i].GetCurStateString();
			text += ";";
		}
		return text;
	}

	public void OpenWindow()
	{
		this.m_isVisible = true;
		this.m_MainPanel.SetActive(true);
	}

	public void CloseWindow()
	{
		// A differing string means unsaved edits, so the toggles are reset from the baseline
		// before the window hides.
		if (this.GetCurStateString() != this.m_SaveSettingStr)
		{
			this.LoadServerSetting(this.m_SaveSettingStr);
		}
		this.m_isVisible = false;
		this.m_MainPanel.SetActive(false);
	}

	private IEnumerator REQ_ChangeAutoState()
	{
		// Polls every 0.1 s until the shared server layer is no longer sending.
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "changeautostate");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		// Sends the current string. m_SaveSettingStr is only replaced when RES_ChangeAutoState
		// handles the reply.
		dic.Add("AutoState", this.GetCurStateString());
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}

	/// <summary>
	/// "0" shows a message. For "1", the text is split into records on '&amp;' and fields on '`',
	/// and the last split part is not processed. Example: "x`1,0,0;...&amp;" splits into two parts,
	/// so only record 0 is handled. Its field 1 becomes the baseline, and CloseWindow then reloads
	/// the toggles if they differ from it.
	/// </summary>
	public string RES_ChangeAutoState(string _Result, string _text)
	{
		switch (_Result)
		{
			case "0":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "1":
			{
				string[] array = _text.Split('&');
				string[][] array2 = new string[array.Length][];
				for (int i = 0; i < array.Length; i++)
				{
					array2[i] = array[i].Split('`');
				}
				for (int i = 0; i < array2.Length - 1; i++)
				{
					this.m_SaveSettingStr = array2[i][1];
					this.CloseWindow();
				}
				break;
			}
		}
		return _Result;
	}
}

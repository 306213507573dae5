/*
 * Runs a popup for selling summon stones. InitGUI must run first: it binds the widgets by numeric
 * ID and hooks up the slider and two buttons. OpenWindow takes a SummonStoneTable row, limits the
 * sell count to the owned count, sets up the slider and calls UpdateWindow, which shows the count
 * and the price. The sell button starts a coroutine that posts an encrypted request.
 * RES_SellSummonStone parses a reply string, updates gold and stone state, posts a message and
 * closes the window.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SellSummonStoneWindow : MonoBehaviour
{
	[HideInInspector]
	public GameObject m_MainPanel;

	[HideInInspector]
	public bool m_isVisible;

	private UISprite m_SummonStoneImage;

	private UILabel m_ItemExplainLabel;

	private UILabel m_UseItemCntLabel;

	private UISlider m_CntSlider;

	private UILabel m_PriceLabel;

	private UIButton m_Btn;

	private ObscuredInt m_CurSellCnt;

	private SummonStoneTable m_pSUT;

	/// <summary>
	/// When false, the next ChangeItemCntSlider call only refreshes the labels and then sets this
	/// back to true. A slider value set from code therefore leaves m_CurSellCnt unchanged.
	/// </summary>
	private bool m_EnableChangeSliderValue;

	/// <summary>
	/// Stone index from the last OpenWindow call. Starting at -1 means it matches no real index
	/// before the first open.
	/// </summary>
	private int m_iOldMITIndex = -1;

	public void InitGUI()
	{
		this.m_MainPanel = NGUI_IDManager.FindInID<Transform>(1700).gameObject;
		this.m_SummonStoneImage = NGUI_IDManager.FindInID<UISprite>(1701);
		this.m_ItemExplainLabel = NGUI_IDManager.FindInID<UILabel>(1702);
		this.m_UseItemCntLabel = NGUI_IDManager.FindInID<UILabel>(1704);
		this.m_CntSlider = NGUI_IDManager.FindInID<UISlider>(1705);
		this.m_PriceLabel = NGUI_IDManager.FindInID<UILabel>(1707);
		this.m_Btn = NGUI_IDManager.FindInID<UIButton>(1708);
		EventDelegate.Add(this.m_CntSlider.onChange, new EventDelegate.Callback(this.ChangeItemCntSlider));
		NGUI_IDManager.SetButtonEvent(1708, base.gameObject, "ClicBtn");
		NGUI_IDManager.SetButtonEvent(1709, base.gameObject, "CloseWindow");
	}

	private void ClicBtn()
	{
		base.StartCoroutine("REQ_SellSummonStone");
	}

	public void ChangeItemCntSlider()
	{
		if (this.m_EnableChangeSliderValue)
		{
			// Turns the slider position back into a count, rounding up. For example, 5 steps at
			// 0.4 gives 0.4*5+0.999 = 2.999, which becomes 2. A value of 0 gives 0, which is then
			// raised to 1.
			this.m_CurSellCnt = (int)(this.m_CntSlider.value * (float)this.m_CntSlider.numberOfSteps + 0.999f);
			if (this.m_CurSellCnt == 0)
			{
				this.m_CurSellCnt = 1;
			}
		}
		this.UpdateWindow();
		this.m_EnableChangeSliderValue = true;
	}

	private void UpdateWindow()
	{
		this.m_UseItemCntLabel.text = $"{this.m_CurSellCnt}";
		string text = this.m_pSUT.m_Name[(int)Main.m_UserData.m_SelectedLanguageIndex];
		// Unit price by stone index: 0→5, 1→10, 2→20, 3→30, 4→40. Any other index keeps 5.
		int num = 5;
		if (this.m_pSUT.m_iIndex == 0)
		{
			num = 5;
		}
		if (this.m_pSUT.m_iIndex == 1)
		{
			num = 10;
		}
		if (this.m_pSUT.m_iIndex == 2)
		{
			num = 20;
		}
		if (this.m_pSUT.m_iIndex == 3)
		{
			num = 30;
		}
		if (this.m_pSUT.m_iIndex == 4)
		{
			num = 40;
		}
		// For example, index 2 selling 3 stones gives 60, shown with digit grouping.
		int num2 = num * this.m_CurSellCnt;
		this.m_PriceLabel.text = string.Format("{0:N0}", num2);
	}

	public void OpenWindow(SummonStoneTable _pSUT)
	{
		this.m_pSUT = _pSUT;
		this.m_EnableChangeSliderValue = false;
		int num = (int)this.m_pSUT.m_CurCnt;
		int num2 = num;
		this.m_SummonStoneImage.spriteName = $"item_feather_{this.m_pSUT.m_iIndex + 1}";
		this.m_ItemExplainLabel.text = this.m_pSUT.m_Exp[(int)Main.m_UserData.m_SelectedLanguageIndex];
		// On a fresh open, or when a different stone is chosen, the count resets to the full owned
		// count. Reopening the same stone while the window is visible keeps the current count.
		if (!this.m_isVisible || this.m_pSUT.m_iIndex != this.m_iOldMITIndex)
		{
			num2 = num;
			this.m_CurSellCnt = num2;
			this.m_EnableChangeSliderValue = true;
		}
		this.m_iOldMITIndex = this.m_pSUT.m_iIndex;
		if (num < num2)
		{
			num2 = num;
		}
		// Keeps the remembered count from going above what is now owned.
		if (this.m_CurSellCnt > num2)
		{
			this.m_CurSellCnt = num2;
			this.m_EnableChangeSliderValue = true;
		}
		// With no stones owned, selling is disabled and the slider is hidden.
		if (num2 == 0)
		{
			this.m_CurSellCnt = 0;
			this.m_Btn.isEnabled = false;
			this.m_PriceLabel.text = string.Empty;
			this.m_UseItemCntLabel.text = $"0";
			this.m_CntSlider.gameObject.SetActive(false);
		}
		else
		{
			this.m_Btn.isEnabled = true;
			// The slider appears only for two or more stones, with one step per owned stone.
			if (num2 >= 2)
			{
				this.m_CntSlider.numberOfSteps = num2;
				this.m_CntSlider.gameObject.SetActive(true);
			}
			else
			{
				this.m_CntSlider.gameObject.SetActive(false);
			}
			// Places the slider at count/owned, so 3 of 6 gives 0.5.
			this.m_CntSlider.value = 1f / (float)num2 * (float)this.m_CurSellCnt;
		}
		this.UpdateWindow();
		CommonFuctions.ActiveSubBtnState(this.m_Btn);
		this.m_isVisible = true;
		this.m_MainPanel.SetActive(true);
	}

	public void CloseWindow()
	{
		this.m_isVisible = false;
		this.m_MainPanel.SetActive(false);
	}

	private IEnumerator REQ_SellSummonStone()
	{
		// If a request is already in flight, the click is dropped.
		if (Main.m_PHPServerLayer.isSending())
		{
			yield break;
		}
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "sellsummonstone");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("SummonStoneIndex", this.m_pSUT.m_iIndex.ToString());
		dic.Add("sellcnt", this.m_CurSellCnt.ToString());
		// All parameters are encrypted together into the single "data" field.
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}

	public string RES_SellSummonStone(string _Result, string _text)
	{
		switch (_Result)
		{
		case "1":
		{
			// Records are split on '&' and fields on '`'. The loop skips the last record. Field 1
			// is gold, field 2 the stone state string, field 3 the stone index, and fields 4 and 5
			// fill message 295.
			string[] array = _text.Split('&');
			string[][] array2 = new string[array.Length][];
			for (int i = 0; i < array.Length; i++)
			{
				array2[i] = array[i].Split('`');
			}
			for (int j = 0; j < array2.Length - 1; j++)
			{
				long money = long.Parse(array2[j][1]);
				string text = array2[j][2];
				int num = int.Parse(array2[j][3]);
				int num2 = int.Parse(array2[j][4]);
				int num3 = int.Parse(array2[j][5]);
				Main.m_UserData.m_GoldController.SetValue(money);
				Main.m_UserData.m_SummonStoneManager.LoadStatString(text);
				SummonStoneTable sUTTable = Main.m_GameTableManager.Find_SUT_Table(num);
				if (sUTTable != null)
				{
					string text2 = string.Format(ErrorList.GetErrorText(295), sUTTable.m_Name[(int)Main.m_UserData.m_SelectedLanguageIndex], num2, num3);
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, text2);
				}
				this.CloseWindow();
			}
			break;
		}
		case "0":
			// A result of "0" posts a message with empty text.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		}
		return _Result;
	}
}

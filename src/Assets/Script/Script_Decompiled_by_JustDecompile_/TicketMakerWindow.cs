/*
 * Exchanges gold for tickets at m_ServerTicketPrice each. OpenWindow computes how many tickets the
 * current gold buys and sizes a slider to that count. The slider callback turns the slider
 * position into a ticket count and shows the total price. The exchange button posts that count. A
 * "1" reply stores the new gold and ticket totals, shows a message and reopens the window, so the
 * limits are worked out again from the new gold.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TicketMakerWindow : MonoBehaviour
{
	[HideInInspector]
	public GameObject m_MainPanel;

	[HideInInspector]
	public bool m_isVisible;

	/// <summary>
	/// Price of one ticket. OpenWindow divides by it, so it must stay above zero.
	/// </summary>
	[HideInInspector]
	public int m_ServerTicketPrice = 5000;

	private UILabel m_UseTicketCntLabel;

	private UISlider m_KryptonCntSlider;

	private UILabel m_RefinePriceLabel;

	private UIButton m_RefineBtn;

	private int m_CurBuyTicketCnt;

	/// <summary>
	/// When false, the slider callback redraws the labels from m_CurBuyTicketCnt without reading
	/// the slider. Every callback sets it back to true.
	/// </summary>
	private bool m_EnableChangeSliderValue;

	public TicketMakerWindow()
	{
	}

	public void InitGUI()
	{
		this.m_MainPanel = NGUI_IDManager.FindInID<Transform>(6600).gameObject;
		this.m_UseTicketCntLabel = NGUI_IDManager.FindInID<UILabel>(6604);
		this.m_KryptonCntSlider = NGUI_IDManager.FindInID<UISlider>(6605);
		this.m_RefinePriceLabel = NGUI_IDManager.FindInID<UILabel>(6607);
		this.m_RefineBtn = NGUI_IDManager.FindInID<UIButton>(6608);
		EventDelegate.Add(this.m_KryptonCntSlider.onChange, new EventDelegate.Callback(this.ChangeRefineItemCntSlider));
		NGUI_IDManager.SetButtonEvent(6608, base.gameObject, "ClickExchangeBtn");
		NGUI_IDManager.SetButtonEvent(6609, base.gameObject, "CloseWindow");
	}

	private void ClickExchangeBtn()
	{
		base.StartCoroutine("REQ_GoldToTicket");
	}

	public void ChangeRefineItemCntSlider()
	{
		if (this.m_EnableChangeSliderValue)
		{
			// count = value × steps + 0.999, truncated, with a minimum of 1. With 5 steps, value
			// 0.5 gives 3.499, so 3, and value 0 gives 0.999, so 0, raised to 1.
			this.m_CurBuyTicketCnt = (int)((float)this.m_KryptonCntSlider.value * (float)this.m_KryptonCntSlider.numberOfSteps + 0.999f);
			if (this.m_CurBuyTicketCnt == 0)
			{
				this.m_CurBuyTicketCnt = 1;
			}
		}
		this.m_UseTicketCntLabel.text = string.Format("{0}", this.m_CurBuyTicketCnt);
		// For example, 3 tickets at 5000 each shows "15,000".
		this.m_RefinePriceLabel.text = string.Format("{0:N0}", this.m_CurBuyTicketCnt * this.m_ServerTicketPrice);
		this.m_EnableChangeSliderValue = true;
	}

	private void UpdateWindow()
	{
	}

	public void OpenWindow()
	{
		this.m_EnableChangeSliderValue = false;
		// Gold 23,000 at price 5000 gives 4. The clamps below end with the maximum equal to this
		// quotient.
		int buyableCnt = (int)Main.m_UserData.m_GoldController.GetValue() / this.m_ServerTicketPrice;
		int maxCnt = buyableCnt;
		// On a first open the whole buyable amount is preselected. On a reopen while visible, the
		// current count is kept and only clamped down.
		if (!this.m_isVisible)
		{
			maxCnt = buyableCnt;
			this.m_CurBuyTicketCnt = maxCnt;
			this.m_EnableChangeSliderValue = true;
		}
		if (buyableCnt < maxCnt)
		{
			maxCnt = buyableCnt;
		}
		int goldLimitCnt = (int)(Main.m_UserData.m_GoldController.GetValue() / this.m_ServerTicketPrice);
		if (maxCnt > goldLimitCnt)
		{
			maxCnt = goldLimitCnt;
		}
		if (this.m_CurBuyTicketCnt > maxCnt)
		{
			this.m_CurBuyTicketCnt = maxCnt;
			this.m_EnableChangeSliderValue = true;
		}
		// With nothing affordable, the button is disabled, the price is blanked and the slider is
		// hidden.
		if (maxCnt == 0)
		{
			this.m_CurBuyTicketCnt = 0;
			this.m_RefineBtn.isEnabled = false;
			this.m_RefinePriceLabel.text = string.Empty;
			this.m_UseTicketCntLabel.text = string.Format("0", new object[0]);
			this.m_KryptonCntSlider.gameObject.SetActive(false);
		}
		else
		{
			this.m_RefineBtn.isEnabled = true;
			// The slider appears only for two or more choices, with one step per ticket.
			if (maxCnt >= 2)
			{
				this.m_KryptonCntSlider.numberOfSteps = maxCnt;
				this.m_KryptonCntSlider.gameObject.SetActive(true);
			}
			else
			{
				this.m_KryptonCntSlider.gameObject.SetActive(false);
			}
			// The slider is placed at the current count. For example, 3 of 4 gives 0.75, which the
			// callback maps back to 0.75 × 4 + 0.999, so 3.
			this.m_KryptonCntSlider.value = 1f / (float)maxCnt * (float)this.m_CurBuyTicketCnt;
		}
		CommonFuctions.ActiveSubBtnState(this.m_RefineBtn);
		this.m_isVisible = true;
		this.m_MainPanel.SetActive(true);
	}

	public void CloseWindow()
	{
		this.m_isVisible = false;
		this.m_MainPanel.SetActive(false);
	}

	/// <summary>
	/// Waits until the shared server layer is idle, then sends the chosen ticket count.
	/// </summary>
	private IEnumerator REQ_GoldToTicket()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm wWWForm = new WWWForm();
		Dictionary<string, string> strs = new Dictionary<string, string>();
		strs.Add("select", "goldtoticket");
		strs.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		strs.Add("BuyTicketCnt", this.m_CurBuyTicketCnt.ToString());
		wWWForm.AddField("data", AES256.GetEncryptString(strs));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, wWWForm);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		Main.m_PHPServerLayer.ParseDownloadData();
	}

	/// <summary>
	/// Result "0" queues an empty message and "2" does nothing. Each data row on "1" carries the
	/// gold total, the ticket total and a count for the message in fields 1–3.
	/// </summary>
	public string RES_goldtoticket(string _Result, string _text)
	{
		if (_Result != null)
		{
			if (_Result == "0")
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				return _Result;
			}
			else if (_Result == "2")
			{
				return _Result;
			}
			else if (_Result == "1")
			{
				string[][] strArrays = new string[(int)_text.Split(new char[] { '&' }).Length][];
				for (int i = 0; i < (int)strArrays.Length; i++)
				{
					strArrays[i] = _text.Split(new char[] { '&' })[i].Split(new char[] { '`' });
				}
				for (int j = 0; j < (int)strArrays.Length - 1; j++)
				{
					long num = long.Parse(strArrays[j][1]);
					int num1 = int.Parse(strArrays[j][2]);
					int num2 = int.Parse(strArrays[j][3]);
					Main.m_UserData.m_GoldController.SetValue(num);
					Main.m_UserData.m_RaidTicketController.SetValue(num1);
					string str = string.Format(ErrorList.GetErrorText(197), num2);
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, str);
					// Reopening recomputes the slider range from the new gold while m_isVisible is
					// still true.
					this.OpenWindow();
				}
			}
		}
		return _Result;
	}
}

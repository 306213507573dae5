/*
 * Sends every server request through one HTTP endpoint and routes each reply to its handler. Each
 * REQ_ coroutine first waits until no other request is in flight. It then packs its parameters
 * into a dictionary whose "select" entry names the operation, posts that dictionary as one
 * encrypted "data" form field, and shows a loading panel while the WWW download runs.
 * ParseDownloadData decrypts the reply, reads a "tag?status&body" header and passes the body to
 * the matching RES_ handler, most of which live on windows and managers reached through Main. The
 * shared www field, the m_isSending flag and the loading panel carry every request, so requests
 * run one at a time, and InitGUI must run before the first send.
 */
using UnityEngine;
using System.Collections;
using Stores;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour so it can run coroutines; the REQ_ methods do nothing unless started with
/// StartCoroutine on an active object.
/// </summary>
public class PHPServerLayer : MonoBehaviour
{
    /// <summary>
    /// Endpoint addresses set in the Inspector; Start copies Server1 into url, and requests post to
    /// url rather than to these fields.
    /// </summary>
    public string Server1    = string.Empty;
    public string Server2    = string.Empty;
    public string Server3    = string.Empty;
	public string Server4	 = string.Empty;
	public string Server5	 = string.Empty;

    [HideInInspector]
	public string url;

	public WWW www;

	/// <summary>
	/// Loading overlay switched by SentPacket and ReceivePacket; it stays null until InitGUI runs,
	/// so sending before InitGUI throws a NullReferenceException inside SentPacket.
	/// </summary>
	public GameObject m_LoadingPanel = null;

	/// <summary>
	/// Makes InitGUI do its lookup only once.
	/// </summary>
	public bool m_InitGUI = false;
    
    /// <summary>
    /// True from SentPacket until ReceivePacket; every REQ_ coroutine polls it through
    /// Main.m_PHPServerLayer before it posts.
    /// </summary>
    public bool m_isSending = false;

	/// <summary>
	/// Key that ParseDownloadData passes to AES256.Decrypt256 for every reply; it must hold the
	/// right key before the first response is parsed.
	/// </summary>
	public string tempkey = string.Empty;
	
	// Use this for initialization
	public void Start () 
	{
        // Requests go to Server1 unless url is reassigned later.
        url = Server1;
	}
	
	public void InitGUI()
	{
		// Second and later calls return at once and keep the first panel reference.
		if(m_InitGUI)
			return;

		m_InitGUI = true;

		// Finds the loading panel by NGUI id 8900 through NGUI_IDManager and keeps its GameObject
		// for SentPacket and ReceivePacket.
		m_LoadingPanel = NGUI_IDManager.FindInID<Transform>(8900).gameObject;
	}
	
	public bool isSending()
	{
        return m_isSending;
	}
    
    public void SentPacket()
    {
        // Marks the layer busy and shows the panel; each REQ_ calls this right after creating www
        // and before yielding on it.
        m_isSending = true;
        m_LoadingPanel.SetActive(true);
    }

    public void ReceivePacket()
    {
        // Clears the busy flag and hides the panel once the download finishes, which lets the next
        // waiting REQ_ coroutine go ahead on its next 0.1 s poll.
        m_isSending = false;
        m_LoadingPanel.SetActive(false);
    }

    public IEnumerator REQ_Login()
    {
        // Polls every 0.1 seconds until the previous request has called ReceivePacket. No yield
        // separates leaving this loop from SentPacket below, so on Unity's single-threaded
        // coroutine scheduler no other request can start in between.
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        // The select value names the operation, and ParseDownloadData has a case with the same
        // word; here that word is login, which leads to RES_Login.
        dic.Add("select", "login");
        dic.Add("GoogleID", Main.m_LoginWindow.m_GoogleID);
        dic.Add("GoogleUserNickName", Main.m_LoginWindow.m_GoogleUserNickName);
        dic.Add("UserNickName", Main.m_LoginWindow.m_NickName);

        // The whole dictionary goes out as one form field named data, produced by
        // AES256.GetEncryptString.
        form.AddField("data", AES256.GetEncryptString(dic));
      
        // Constructing a WWW with a form starts the POST; yielding on it below suspends the
        // coroutine until the download is done.
        www = new WWW(url, form);
               
        SentPacket();
        yield return www;
        ReceivePacket();
    }

	/// <summary>
	/// Asks for profile rows of other users. The ID list goes out as one string, together with the
	/// caller's ID, clan index and the requested friend type as an integer.
	/// </summary>
	public IEnumerator REQ_OtherUserInfo(string _OtherUserIDArray, FriendType _FriendType)
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "otheruserinfo");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("OtherUserIDArray", _OtherUserIDArray);
		dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());

		// The enum travels as its underlying int, the same form in which RES_OtherUserInfo
		// compares the type field of each returned row.
		int iFriendType = (int)(_FriendType);
		dic.Add("FriendType", iFriendType.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));
        
		www = new WWW(url, form);
				
        SentPacket();
        yield return www;
        ReceivePacket();
		
		// ParseDownloadData decrypts and dispatches the reply; for an otheruserinfo tag it ends in
		// RES_OtherUserInfo, whose returned status string lands in _Result.
		string _Result = ParseDownloadData();
		
		if (_Result == "1")
		{

		}
		else
		{
		}
	}


	/// <summary>
	/// Sends a store purchase record for jewels together with the user ID; each PurchaseStructure
	/// field below is sent as text, and purchaseTime is sent through ToString.
	/// </summary>
	public IEnumerator REQ_BuyJewel(PurchaseStructure purchase)
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "buyjewel");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("orderId", purchase.orderId); // 주문 번호
		dic.Add("productId", purchase.productId);
		dic.Add("purchaseTime", purchase.purchaseTime.ToString());
		dic.Add("purchaseToken", purchase.purchaseToken);
		dic.Add("signature", purchase.signature);
		dic.Add("originalJson", purchase.originalJson);

        form.AddField("data", AES256.GetEncryptString(dic));
     
		www = new WWW(url, form);
				
        SentPacket();
        yield return www;
        ReceivePacket();
		
		// A buyjewel tag in the reply routes to Main.m_ShopWindow.RES_BuyJewel.
		string _Result = ParseDownloadData();
		
		if (_Result == "1")
		{

		}
		else
		{
		}
	}


	/// <summary>
	/// Gold, potion and ticket purchases share one shape: the user ID plus a productId. They differ
	/// only in the select word (buygold, buypotion, buyticket), and each is answered by the
	/// matching ShopWindow handler.
	/// </summary>
	public IEnumerator REQ_BuyGold(string purchaseCode)
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "buygold");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("productId", purchaseCode);
		
        form.AddField("data", AES256.GetEncryptString(dic));
    
		www = new WWW(url, form);
				
        SentPacket();
        yield return www;
        ReceivePacket();
		
		string _Result = ParseDownloadData();
		
		if (_Result == "1")
		{

		}
		else
		{
		}
	}
	
	/// <summary>
	/// Same flow as REQ_BuyGold with select buypotion; the reply goes to ShopWindow.RES_buypotion.
	/// </summary>
	public IEnumerator REQ_BuyPotion(string purchaseCode)
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "buypotion");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("productId", purchaseCode);

        form.AddField("data", AES256.GetEncryptString(dic));
        
		www = new WWW(url, form);
				
        SentPacket();
        yield return www;
        ReceivePacket();
		
		string _Result = ParseDownloadData();
		
		if (_Result == "1")
		{

		}
		else
		{
		}
	}
	
	/// <summary>
	/// Same flow with select buyticket, answered by ShopWindow.RES_BuyTicket.
	/// </summary>
	public IEnumerator REQ_BuyTicket(string purchaseCode)
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "buyticket");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("productId", purchaseCode);

        form.AddField("data", AES256.GetEncryptString(dic));
       
        www = new WWW(url, form);
				
        SentPacket();
        yield return www;
        ReceivePacket();
		
		string _Result = ParseDownloadData();
		
		if (_Result == "1")
		{

		}
		else
		{
		}
	}
	
	/// <summary>
	/// Unlike the requests that wait, this one ends at once without sending anything if another
	/// request is still in flight, so a call made while the layer is busy is dropped.
	/// </summary>
	public IEnumerator REQ_SummonStone(string purchaseCode)
	{
        if (Main.m_PHPServerLayer.isSending())
            yield break;
        
		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        // The select word buysummonstone differs from the method name; ParseDownloadData matches
        // on this word and hands the reply to ShopWindow.RES_BuySummonStone.
        dic.Add("select", "buysummonstone");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("productId", purchaseCode);

        form.AddField("data", AES256.GetEncryptString(dic));
       
        www = new WWW(url, form);
				
        SentPacket();     
        yield return www;
        ReceivePacket();
		
		string _Result = ParseDownloadData();
		
		if (_Result == "1")
		{
			
		}
		else
		{
		}
	}
		
	/// <summary>
	/// Also dropped rather than queued while a request is in flight; the buymitbox tag routes the
	/// reply to ShopWindow.RES_buymitbox.
	/// </summary>
	public IEnumerator REQ_buymitbox(string purchaseCode)
	{
        if (Main.m_PHPServerLayer.isSending())
            yield break;

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "buymitbox");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("productId", purchaseCode);

        form.AddField("data", AES256.GetEncryptString(dic));
        
		www = new WWW(url, form);
				
        SentPacket();
        yield return www;
        ReceivePacket();
		
		string _Result = ParseDownloadData();
		
		if (_Result == "1")
		{
			
		}
		else
		{
		}
	}
	

	/// <summary>
	/// Reports the end of a stage with dungeon flags, area, monster level, counters and drop
	/// results. It updates local achievement counters, then waits at most about ten seconds for the
	/// reply instead of yielding on www directly.
	/// </summary>
	public IEnumerator REQ_StageClear()
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "stageclear");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		
		// Booleans are sent as the strings 1 and 0.
		if(Main.m_Stage.m_isEliteDungeon == true)
            dic.Add("isEliteDungeon", "1");
		else
            dic.Add("isEliteDungeon", "0");

		if(Main.m_Stage.m_isEliteNormalDungeon == true)
            dic.Add("isEliteNormalDungeon", "1");
		else
            dic.Add("isEliteNormalDungeon", "0");

		// Integer division groups floors by ten: floor 37 gives area index 3 and floor 9 gives 0.
		// The world map table row for that area supplies the WMTIndex value.
		int iAreaIndex = Main.m_Stage.GetCurStageTable().m_Floor / 10;

        WorldMapTable pWMT = Main.m_GameTableManager.Find_WMT_Table(iAreaIndex);

        dic.Add("WMTIndex", pWMT.m_Index.ToString());

		dic.Add("MonsterLevel", Main.m_Stage.GetCurStageTable().m_iMonsterLevel.ToString());

		dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		dic.Add("CurBattleRating", Main.m_UserData.m_UserInfo.m_BattleRating.ToString());

		// Client-side record of this stage run; its m_isClear field decides where the coin and
		// experience values come from and what isClear reports.
		ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();

        dic.Add("ItemDropCnt", pClientStageStartInfo.CreateItemDropCntStr());

		// 서버 스테이지 정보 넣어주고 그걸로 보상을 주고 아니면 오류.
		if (pClientStageStartInfo.m_isClear == 1)
		{
            // When the run is not a clear, the else branch sends the client record's own coin and
            // experience values instead of the values from
            // Main.m_BattleManager.m_ServerStageStartInfo.
            dic.Add("DropCoinCnt", Main.m_BattleManager.m_ServerStageStartInfo.m_DropCoinCnt.ToString());
			dic.Add("ExpValue", Main.m_BattleManager.m_ServerStageStartInfo.m_ExpValue.ToString());
		}
		else
		{
			dic.Add("DropCoinCnt", pClientStageStartInfo.m_DropCoinCnt.ToString());
			dic.Add("ExpValue", pClientStageStartInfo.m_ExpValue.ToString());
		}

		// isClear and StageIndex come from the client record in both branches.
		dic.Add("isClear", pClientStageStartInfo.m_isClear.ToString());
		dic.Add("StageIndex", pClientStageStartInfo.m_StageIndex.ToString());

		dic.Add("CurSelectedChar", Main.m_CharacterManager.GetCurSelectedCharString());

		// 업적에 적용되라
		Main.m_AchievementListWindow.AddAchievementCnt(0, 1);

        // Counter 0 has already been raised for every finish, and exactly one of counters 1 and 2
        // follows, chosen by clear state. These local increments happen before the request is
        // posted, whatever the server later answers.
        if (pClientStageStartInfo.m_isClear == 1)
		{
			Main.m_AchievementListWindow.AddAchievementCnt(1, 1);
		}
		else
		{
			Main.m_AchievementListWindow.AddAchievementCnt(2, 1);
		}

        form.AddField("data", AES256.GetEncryptString(dic));

        www = new WWW(url, form);
				
        SentPacket();
        // Manual timeout: frame time is summed while the download runs, and the wait is abandoned
        // once the sum passes 10 s, which at 60 fps takes roughly 600 frames.
        float m_TimeOut = 0;
        while (Main.m_PHPServerLayer.www.isDone == false)
        {
            m_TimeOut += Time.deltaTime;
            if (m_TimeOut > 10f)
            {
                break;
            }

            yield return null;
        }
        // ReceivePacket runs on both paths, so a timed-out request still frees the layer and hides
        // the panel.
        ReceivePacket();
        // Logs the elapsed wait in seconds.
        print(m_TimeOut);
        // The reply is parsed only when the download reported no error and finished within the
        // limit; after a timeout nothing reaches StageResultWindow.RES_StageClear.
        if (Main.m_PHPServerLayer.www.error == null && m_TimeOut < 10f)
        {
            string _Result = ParseDownloadData();

            if (_Result == "1")
            {
            }
            else
            {
            }
        }
	}


    /// <summary>
    /// Runs REQ_ChangeLanguage as a nested coroutine, so whoever yields on this wrapper resumes
    /// only after the language request has finished.
    /// </summary>
    public IEnumerator co_REQ_ChangeLanguage()
    {
        yield return StartCoroutine(Main.m_PHPServerLayer.REQ_ChangeLanguage());
    }

	public IEnumerator REQ_ChangeLanguage()
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "changelanguage");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // The index sent is whatever m_SelectedLanguageIndex holds at call time; the
        // changelanguage reply goes to Main.m_SelectLanguage.RES_ChangeLanguage.
        dic.Add("SelectedLanguageIndex", Main.m_UserData.m_SelectedLanguageIndex.ToString());
		
        form.AddField("data", AES256.GetEncryptString(dic));
        
		www = new WWW(url, form);
				
        SentPacket();
        yield return www;
        ReceivePacket();
		
		string _Result = ParseDownloadData();
		
		if (_Result == "1")
		{
		}
		else
		{
		}
	}
	
	
	/// <summary>
	/// Sends the chosen nickname and a recommendation code; the createnickname tag routes the reply
	/// to Main.m_CreateNickName.RES_CreateName.
	/// </summary>
	public IEnumerator REQ_CreateNickName(string _UserNickName, string _RecomCode)
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "createnickname");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("NickName", _UserNickName);
        dic.Add("RecomCode", _RecomCode);
        form.AddField("data", AES256.GetEncryptString(dic));

		www = new WWW(url, form);
				
        SentPacket();
        yield return www;
        ReceivePacket();
		
		string _Result = ParseDownloadData();
		
		if (_Result == "1")
		{
		}
		else
		{
		}
	}

	/// <summary>
	/// Sends the number to exchange as ChangeCnt under select exchangecoupon.
	/// </summary>
	public IEnumerator REQ_ExChangeCoupon(int _ExchangeCnt)
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "exchangecoupon");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("ChangeCnt", _ExchangeCnt.ToString());
        form.AddField("data", AES256.GetEncryptString(dic));
        
		www = new WWW(url, form);
				
        SentPacket();
        yield return www;
        ReceivePacket();
	}

	/// <summary>
	/// Asks for score data with only the user ID; the score tag routes the reply to
	/// Main.m_ScoreWindow.RES_Score.
	/// </summary>
	public IEnumerator REQ_Score()
	{
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

		WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "score");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        form.AddField("data", AES256.GetEncryptString(dic));
        
		www = new WWW(url, form);
				
        SentPacket();
        yield return www;
        ReceivePacket();
		
		string _Result = ParseDownloadData();
		
		if (_Result == "1")
		{
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Applies the login reply to game state. Status 0 and 2 change nothing. Status 1 splits the
	/// body into rows on &amp; and each row into fields on backtick, then reads every field by
	/// position. Each read advances iSplitIndex, so the order here must match the server's field
	/// order exactly: adding or dropping one read shifts every later value. A field that int.Parse
	/// or long.Parse cannot read throws a FormatException, and the fields read before it stay
	/// applied. The status string is returned unchanged.
	/// </summary>
	public string RES_Login(string _Result, string _text)
	{
		switch(_Result)
		{
			case "0":
			break;
			case "2":
			break;
			case "1":
			{
				string[] _RowLine = _text.Split('&');
				string[][] _LineSplit = new string[_RowLine.Length][];
				
				for (int i = 0; i < _RowLine.Length; ++i)
				{
					_LineSplit[i] = _RowLine[i].Split('`');
				}
				
				// The final piece after the last & is skipped. A body a`b& splits into a`b and an
				// empty piece, and only a`b is read, so each real row must be followed by an &.
				for (int j = 0; j < _LineSplit.Length - 1; ++j)
				{
					// Field cursor, restarted at 0 for each row.
					int iSplitIndex = 0;

					// 기본정보
					Main.m_UserData.SetUserNickName(_LineSplit[j][iSplitIndex++]);

					// 클랜 정보

					Main.m_UserData.m_UserInfo.m_ID = _LineSplit[j][iSplitIndex++];
					// Clan index is numeric, while clan name and join day are kept as raw strings.
					Main.m_UserData.m_UserInfo.m_MyClanIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_UserData.m_UserInfo.m_MyClanName = _LineSplit[j][iSplitIndex++];
					Main.m_UserData.m_UserInfo.m_ClanJoinDay = _LineSplit[j][iSplitIndex++];

					// 아지트전 포인트
					Main.m_UserData.m_UserInfo.m_AzitBattlePoint = long.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_UserData.m_UserInfo.m_LastEnterAzitBattleUniqueIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_UserData.m_UserInfo.m_AzitBattleEnterCnt = int.Parse(_LineSplit[j][iSplitIndex++]);

					// 보상 가능한 클랜이 있는지 확인 하는거 같다.
					Main.m_Clan_MyClanInfo_Window.m_isExistClanReward = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_UserData.m_UserInfo.m_SecurityCode = _LineSplit[j][iSplitIndex++];
					
					// The admin flag arrives as an integer; only 1 sets m_Admin, and any other
					// number clears it.
					if(int.Parse(_LineSplit[j][iSplitIndex++]) == 1)
					{
                        Main.m_UserData.m_UserInfo.m_Admin = true;
					}
					else
					{
                        Main.m_UserData.m_UserInfo.m_Admin = false;
					}
                    
                    Main.m_UserData.m_UserInfo.m_Email = _LineSplit[j][iSplitIndex++];
                    Main.m_UserData.m_SelectedLanguageIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_UserData.m_SelectedLanguageIndex = 1;

                    //stage
                    Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_UserData.m_UserInfo.m_iMaxClearEliteStageIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					// The general max-clear index starts equal to the normal-stage value; the
					// elite value is kept separately.
					Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex = Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex;
					
					//재화
					Main.m_UserData.m_JewelController.SetValue(int.Parse(_LineSplit[j][iSplitIndex++]));
				
					// Gold and enchant stones are parsed as long, while jewels are parsed as int;
					// a gold value above the int range still reads correctly here.
					Main.m_UserData.m_GoldController.SetValue(long.Parse(_LineSplit[j][iSplitIndex++]));	
					
					Main.m_UserData.m_EnchantStoneController.SetValue(long.Parse(_LineSplit[j][iSplitIndex++]));
                    
                    
                    
                    Main.m_UserData.iGetDayRewardArrayIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
				
		
                    // Stored as an int; a non-numeric value aborts the rest of the login parse.
                    Main.m_UserData.iLoginKey = int.Parse(_LineSplit[j][iSplitIndex++]);
				
                    // Drop percentages arrive as one raw string and are handed to
                    // MaterialItemManager.SetServerDropPercentString.
                    Main.m_MaterialItemManager.SetServerDropPercentString(_LineSplit[j][iSplitIndex++]);

                    Main.m_UserData.m_MedalController.SetValue(long.Parse(_LineSplit[j][iSplitIndex++]));
				                    
                    Main.m_UserData.m_MPPotionItemController.SetValue(int.Parse(_LineSplit[j][iSplitIndex++]));
				
                    
					
					//아이템 상태
                     Main.m_UserData.m_ItemStateServerData = _LineSplit[j][iSplitIndex++];
										
					//. 룬 상태
                    Main.m_UserData.m_RuneStateServerData = _LineSplit[j][iSplitIndex++];
				
					
					//스페셜 웨폰 상태
                    Main.m_UserData.m_SpecialWeaponStateServerData = _LineSplit[j][iSplitIndex++];
				
					//엘리트 던전 입장 횟수
                    Main.m_UserData.m_EliteDungeonEnterStateServerData = _LineSplit[j][iSplitIndex++];
				
					
					//엘리트 던전 리셋 횟수
                    Main.m_UserData.m_EliteDungeonResetStateServerData = _LineSplit[j][iSplitIndex++];
				
					
					//카드 캐릭터 상태
                    Main.m_UserData.m_CharCardStateServerData = _LineSplit[j][iSplitIndex++];
					
					
					//펫 상태
                    Main.m_UserData.fPetExp = float.Parse(_LineSplit[j][iSplitIndex++], System.Globalization.CultureInfo.InvariantCulture);
			
                    // The selected pet index follows the pet experience, and the pet unlock state
                    // string comes after it, in that order.
                    Main.m_UserData.iSelectedPetIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
			
                    Main.m_UserData.m_PetUnLockStateServerData = _LineSplit[j][iSplitIndex++];
				
					
					// 칭호
                    Main.m_UserData.m_CharAlbumServerData = _LineSplit[j][iSplitIndex++];
				
					
					// 업적
                    Main.m_UserData.m_ArchievementStateServerData = _LineSplit[j][iSplitIndex++];
				
                    Main.m_UserData.m_ArchievementStarStateServerData = _LineSplit[j][iSplitIndex++];
				
					
					//캐릭터 보유 상태
                    Main.m_UserData.m_EquipHaveStateServerData = _LineSplit[j][iSplitIndex++];
					
					// 유저 메세지
					Main.m_UserData.m_UserInfo.m_FriendMessage = _LineSplit[j][iSplitIndex++];
					
					// Kept as a raw string in m_strChar4Infos; this class does not split it
					// further.
					Main.m_UserData.m_UserInfo.m_strChar4Infos = _LineSplit[j][iSplitIndex++];
				
					// 소환석 상태
					Main.m_UserData.m_SummonStoneStateServerData = _LineSplit[j][iSplitIndex++];
				
					Main.m_UserData.m_CurSelectedCharServerData = _LineSplit[j][iSplitIndex++];
				
					Main.m_UserData.m_FriendIDListServerData = _LineSplit[j][iSplitIndex++];		
				
					Main.m_UserData.m_OtherFriendListServerData = _LineSplit[j][iSplitIndex++];
					
					// The summon start time and summon stone grade are integers read straight
					// after the friend list strings.
					Main.m_UserData.m_iSummonStartTimeServerData = int.Parse(_LineSplit[j][iSplitIndex++]);
				
					Main.m_UserData.m_iSummonStoneGradeServerData = int.Parse(_LineSplit[j][iSplitIndex++]);
				
                    
                    // Floats and doubles are parsed with the invariant culture, so a server value
                    // such as 1.5 reads the same on devices whose locale uses a comma decimal
                    // mark. DateTime.Now is stored at the same moment, pairing the server time
                    // with the local clock reading at receipt.
                    Main.m_ServerTime = double.Parse(_LineSplit[j][iSplitIndex++], System.Globalization.CultureInfo.InvariantCulture);
                    Main.m_LastCheckTime = System.DateTime.Now;
                    
					Main.m_UserData.m_UserInfo.m_Exp = float.Parse(_LineSplit[j][iSplitIndex++], System.Globalization.CultureInfo.InvariantCulture);

                    // Experience character table index and grade are read as a pair right after
                    // the experience value.
                    Main.m_UserData.m_UserInfo.m_CurExpCharTableIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
                    Main.m_UserData.m_UserInfo.m_CurExpCharCurGrade = int.Parse(_LineSplit[j][iSplitIndex++]);

                    Main.m_UserData.m_UserInfo.m_MaxBattleRating = int.Parse(_LineSplit[j][iSplitIndex++]);

					// Two costume indices are stored on CharacterManager rather than on user data.
					Main.m_CharacterManager.m_CurPrincessCostumIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_CharacterManager.m_CurKimyongsaCostumIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					Main.m_UserData.m_KryptonController.SetValue(int.Parse(_LineSplit[j][iSplitIndex++]));
					
					// Server-side prices for refining and for selling materials are stored on
					// their windows.
					Main.m_RefiningWindow.m_ServerRefinePrice = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_SellMaterialWindow.m_ServerSellBasePrice = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					Main.m_TicketMiningManager.SetServerRewardCntString(_LineSplit[j][iSplitIndex++]);

					// Friend list capacity comes from the server and is stored on FriendManager.
					Main.m_FriendManager.m_ServerFriendMaxCnt = int.Parse(_LineSplit[j][iSplitIndex++]);

                    Main.m_UserData.m_RaidTicketController.SetValue(int.Parse(_LineSplit[j][iSplitIndex++]));
				
					Main.m_UserData.iTimeRaidTicketLastGetTime = int.Parse(_LineSplit[j][iSplitIndex++]);
					// Marks that the last raid-ticket time has been received from the server.
					Main.m_UserData.GetiTimeRaidTicketLastGetTime = true;
					
					// This stamp reads no field; several managers below store DateTime.Now next to
					// a value read at login in the same way.
					Main.m_LobbyWindowManager.m_LastCheckTime = System.DateTime.Now;
					
                    Main.m_UserData.m_PasswordChestController.SetValue(int.Parse(_LineSplit[j][iSplitIndex++]));
				
					// The three password chest codes are read in this order, green, orange then
					// blue, and passed to m_PWChestPlayWindow.init; the blue code stays a string.
					int iPWGreenCode = int.Parse(_LineSplit[j][iSplitIndex++]);
					int iPWOrangeCode = int.Parse(_LineSplit[j][iSplitIndex++]);
					string szServerPWBlueCode = _LineSplit[j][iSplitIndex++];
					Main.m_PWChestPlayWindow.init(iPWGreenCode, iPWOrangeCode, szServerPWBlueCode);
					
					Main.m_MaterialItemManager.SetMaterialInvenLevel(int.Parse(_LineSplit[j][iSplitIndex++]));

                    // Mining level and mining time are read as a pair, then stamped with the local
                    // time.
                    Main.m_KriptoniteMiningManager.m_KriptoniteMiningLevel = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_KriptoniteMiningManager.m_MiningTime = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_KriptoniteMiningManager.m_LastCheckTime = System.DateTime.Now;

					// Auto-play settings arrive as one string that AutoWindow.LoadServerSetting
					// receives unchanged.
					Main.m_AutoWindow.LoadServerSetting(_LineSplit[j][iSplitIndex++]);
					
					// Try and reward strings for the password chest are stored raw on
					// PWChestPlayWindow.
					Main.m_PWChestPlayWindow.m_ServerTryString = _LineSplit[j][iSplitIndex++];
					Main.m_PWChestPlayWindow.m_ServerRewardRubyString = _LineSplit[j][iSplitIndex++];
					
					// Default mining times for both mining managers come in this order: kriptonite
					// first, then ticket.
					Main.m_KriptoniteMiningManager.m_DefaultMiningTimeMin = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_TicketMiningManager.m_DefaultMiningTimeMin = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					Main.m_TicketMiningManager.m_TicketMiningLevel = int.Parse(_LineSplit[j][iSplitIndex++]);

                    Main.m_TicketMiningManager.m_MiningTime = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_TicketMiningManager.m_LastCheckTime = System.DateTime.Now;
					
				
					// Azit battle state and unique index are integers read ahead of the two battle
					// times.
					Main.m_AzitMapWindow.m_AzitBattleState = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_AzitMapWindow.m_AzitBattleUniqueIndex = int.Parse(_LineSplit[j][iSplitIndex++]);

					// Azit battle start and end times are text converted by
					// CommonFuctions.strToTime.
					Main.m_AzitMapWindow.m_NextAzitBattleTime = CommonFuctions.strToTime(_LineSplit[j][iSplitIndex++]);
					Main.m_AzitMapWindow.m_NextAzitBattleEndTime = CommonFuctions.strToTime(_LineSplit[j][iSplitIndex++]);

					
					Main.m_LogbridgeWindow.m_LastCheckTime = System.DateTime.Now;
					
					// PvP elapsed time is stored with the local time of receipt.
					Main.m_PvPWindow.m_LastPvPElapsedTime = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_PvPWindow.m_LastCheckTime = System.DateTime.Now;

					// Closing the lobby background reads no field, so the cursor is unchanged
					// here.
					Main.m_LobbyBGWindow.CloseWindow();

					// SQT
					Main.m_StoryQuestLobbyWindow.SetServerLastGetSQTIndex(int.Parse(_LineSplit[j][iSplitIndex++]));


                     // Thirteen profit totals follow in fixed order, each a long; twelve of them,
                     // all but CashProfit, are reported to leaderboards further down.
                     Main.m_UserData.m_UserInfo.FarmProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.LogBridgeProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.RaidProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.PvPProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.PasswordChestProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.TotalProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.AzitBattleProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.StageProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.AchieveProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.SellMITProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.OnlineRewardProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.ClanDayRewardProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
                     Main.m_UserData.m_UserInfo.CashProfit = long.Parse(_LineSplit[j][iSplitIndex++]);
					
					

                    // The day index is an int, followed by four multipliers parsed with the
                    // invariant culture.
                    Main.m_UserData.m_CurDay = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_UserData.m_CurDayValue = float.Parse(_LineSplit[j][iSplitIndex++], System.Globalization.CultureInfo.InvariantCulture);
                    Main.m_UserData.m_CurDayDungeonDefaultAttackStrMulti = float.Parse(_LineSplit[j][iSplitIndex++], System.Globalization.CultureInfo.InvariantCulture);
                    Main.m_UserData.m_CurAzitDefaultAttackStrMulti = float.Parse(_LineSplit[j][iSplitIndex++], System.Globalization.CultureInfo.InvariantCulture);
					Main.m_UserData.m_CurDayDungeonDefaultHPMulti = float.Parse(_LineSplit[j][iSplitIndex++], System.Globalization.CultureInfo.InvariantCulture);
					

					// The level bonus state arrives as one string handed to LevelBonusWindow.
					Main.m_LevelBonusWindow.GetLevelBonusStateString(_LineSplit[j][iSplitIndex++]);



					// Extra inn slots are read as an int.
					Main.m_UserData.m_AddInnSlot = int.Parse(_LineSplit[j][iSplitIndex++]);

					// Potion buff timing is set from its string and stamped with the local time of
					// receipt.
					Main.m_UsePotionWindow.SetServerBuffTimeData(_LineSplit[j][iSplitIndex++]);
					Main.m_UsePotionWindow.m_LastCheckTime = System.DateTime.Now;


					// This achievement and leaderboard block reads no fields and works on the
					// values just loaded. Each threshold is checked on its own, so one login can
					// report several achievements; no call passes a callback.
					if (Main.m_UserData.m_JewelController.GetValue() >= 100000)
					{
                        Social.ReportProgress("ACHIEVEMENT_ID_JEWEL", 1, null);
					}

                    // Integer division halves the start count before the comparison: 40002 gives
                    // 20001 and reports, while 40001 gives 20000 and does not.
                    if (Main.m_UserData.m_UserInfo.m_StageStartCnt / 2 > 20000)
					{
                        Social.ReportProgress("ACHIEVEMENT_ID_STAGE_START", 1, null);
					}

                    if (Main.m_UserData.m_UserInfo.FarmProfit >= 10000000)
					{
                        Social.ReportProgress("ACHIEVEMENT_ID_FARM", 1, null);
					}

                    if (Main.m_UserData.m_GoldController.GetValue() >= 10000000)
					{
                        Social.ReportProgress("ACHIEVEMENT_ID_GOLD", 1, null);
					}
					
                    // Stage achievements use rising thresholds 139, 279, 419 and 559 on the
                    // normal-stage index; an index of 300 reports the first two.
                    if (Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex >= 139)
					{
                        Social.ReportProgress("ACHIEVEMENT_ID_STAGE_1", 1, null);
					}

                    if (Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex >= 279)
					{
                        Social.ReportProgress("ACHIEVEMENT_ID_STAGE_2", 1, null);
					}

                    if (Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex >= 419)
					{
                        Social.ReportProgress("ACHIEVEMENT_ID_STAGE_3", 1, null);
					}

                    if (Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex >= 559)
					{
                        Social.ReportProgress("ACHIEVEMENT_ID_STAGE_4", 1, null);
					}
					
                    // Leaderboard scores are reported on every successful login, whether or not
                    // they changed.
                    Social.ReportScore(Main.m_UserData.m_UserInfo.FarmProfit, "LEADERBOARD_ID_FARM_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.LogBridgeProfit, "LEADERBOARD_ID_LOGBRIDGE_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.RaidProfit, "LEADERBOARD_ID_RAID_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.PvPProfit, "LEADERBOARD_ID_PVP_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.PasswordChestProfit, "LEADERBOARD_ID_PASSWORDCHEST_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.TotalProfit, "LEADERBOARD_ID_TOTAL_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.AzitBattleProfit, "LEADERBOARD_ID_AZITBATTLE_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.StageProfit, "LEADERBOARD_ID_STAGE_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.AchieveProfit, "LEADERBOARD_ID_ACHIEVE_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.SellMITProfit, "LEADERBOARD_ID_SELLMIT_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.OnlineRewardProfit, "LEADERBOARD_ID_ONLINEREWARD_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.ClanDayRewardProfit, "LEADERBOARD_ID_CLANDAYREWARD_PROFIT", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex, "LEADERBOARD_ID_MAX_CLEAR_STAGE", null);

                    Social.ReportScore(Main.m_UserData.m_UserInfo.m_MaxBattleRating, "LEADERBOARD_ID_MAX_BATTLE_RATING", null);


					// Parsing resumes after the reporting block with the server state, a bundle
					// version string and three maintenance messages, which need MaintenanceMessage
					// to have room for indices 0 to 2.
					Main.m_UserData.m_MaintenanceStruct.ServerState = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_UserData.m_MaintenanceStruct.LimitEnterBundleVersion = _LineSplit[j][iSplitIndex++];
					Main.m_UserData.m_MaintenanceStruct.MaintenanceMessage[0] = _LineSplit[j][iSplitIndex++];
					Main.m_UserData.m_MaintenanceStruct.MaintenanceMessage[1] = _LineSplit[j][iSplitIndex++];
					Main.m_UserData.m_MaintenanceStruct.MaintenanceMessage[2] = _LineSplit[j][iSplitIndex++];

					// The recommendation code is parsed as an int.
					Main.m_UserData.m_UserInfo.m_RecomCode = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					// Box gauge value is read and passed straight to the lobby.
					int iBoxGaugeServerValue = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_LobbyWindowManager.SetBoxGaugeValue(iBoxGaugeServerValue);
					
					// The event state is stored and then used to show or hide the lobby button.
					Main.m_UserData.m_FaceBookRubyEventState = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_LobbyWindowManager.ShowFaceBookRubyEventBtn(Main.m_UserData.m_FaceBookRubyEventState);
					
					// The selected deck index is followed by two comma lists, which LoadVer2Deck
					// unpacks into fixed arrays of 480 character slots and 120 pet slots.
					Main.m_CharacterManager.m_CurSelectedDeckIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					LoadVer2Deck(ref Main.m_CharacterManager.m_CurDeckCharUniqueIndex20, _LineSplit[j][iSplitIndex++], 480);
					LoadVer2Deck(ref Main.m_CharacterManager.m_CurDeckPetIndex, _LineSplit[j][iSplitIndex++], 120);				

					// Only 1 turns the gift gauge toggle on.
					if(int.Parse(_LineSplit[j][iSplitIndex++]) == 1)
					{
						Main.m_LobbyWindowManager.m_GiftGaugeOnOffToggle.value = true;							
					}
					else
					{
						Main.m_LobbyWindowManager.m_GiftGaugeOnOffToggle.value = false;
					}
					
					Main.m_UserData.m_iLevelBonusResetCnt = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					// The event flag is stored first, then the lobby's event display is updated
					// from it.
					Main.m_UserData.m_isEventTime = int.Parse(_LineSplit[j][iSplitIndex++]);
					Main.m_LobbyWindowManager.UpdateEventTime();
					
					// Gauge value stored as an int on user data.
					Main.m_UserData.m_7GradeFixGaugeValue = int.Parse(_LineSplit[j][iSplitIndex++]);

                    Main.m_UserData.m_PrincessSkillLevelServerData = _LineSplit[j][iSplitIndex++];

                    // Service open step is an int read just before the final field.
                    Main.m_UserData.m_CharServiceOpenStep = int.Parse(_LineSplit[j][iSplitIndex++]);

                    // Last field read: tutorial clear data, passed to OptionWindow. Any further
                    // fields in the row are ignored.
                    Main.m_OptionWindow.LoadTutorialClearFile(_LineSplit[j][iSplitIndex++]);
				}
			}
			break;
		}

		return _Result;
	}

	/// <summary>
	/// Replaces the caller's array, passed by ref, with a new one of MaxLength entries all set to
	/// -1, then copies comma-separated integers into the same positions. Example: "5,,7" with
	/// MaxLength 4 gives [5, -1, 7, -1]. More entries than MaxLength throw
	/// IndexOutOfRangeException, and a non-numeric entry throws FormatException from int.Parse.
	/// </summary>
	public void LoadVer2Deck(ref ObscuredInt[] _pDest, string _Source, int MaxLength )
	{
		// Empty source: every slot is -1.
		if(_Source == string.Empty )
		{
			_pDest = new ObscuredInt[MaxLength];
			for( int i=0;i<_pDest.Length; i++)
			{
				_pDest[i] = -1;
			}
		}
		else
		{
			string[] _ArraySplit;
			
			_ArraySplit = _Source.Split(',');

			_pDest = new ObscuredInt[MaxLength];
			for( int i=0;i<_pDest.Length; i++)
			{
				_pDest[i] = -1;
			}
			
			for (int i = 0; i < _ArraySplit.Length; ++i)
			{
				// Empty entries between commas keep the -1 placeholder, so positions stay aligned
				// with the source.
				if (_ArraySplit[i] != string.Empty)
				{
					_pDest[i] = int.Parse(_ArraySplit[i]);
				}
			}
		}
	}

	
	/// <summary>
	/// For status 1, each row becomes a new FriendData read field by field in fixed order. The
	/// row's own type field, not the type sent with the request, decides whether it goes to
	/// friends, incoming requests, clan members or clan join applicants. Rows whose type matches
	/// none of these are parsed and then dropped.
	/// </summary>
	public string RES_OtherUserInfo(string _Result, string _text)
	{
		switch(_Result)
		{
			case "0":
			break;
			case "2":
			break;
			case "1":
			{



				string[] _RowLine = _text.Split('&');
				string[][] _LineSplit = new string[_RowLine.Length][];
				
				for (int i = 0; i < _RowLine.Length; ++i)
				{
					_LineSplit[i] = _RowLine[i].Split('`');
				}
				
				// Holds the type of the most recently parsed row; with no rows it stays 0.
				int iFriendType = 0;

				for (int j = 0; j < _LineSplit.Length - 1; ++j)
				{
					int iSplitIndex = 0;
					
					FriendData pFriendData = new FriendData();
					
					pFriendData.m_UserID = _LineSplit[j][iSplitIndex++];
					pFriendData.m_UserName = _LineSplit[j][iSplitIndex++];
					pFriendData.m_ClanLevel = int.Parse(_LineSplit[j][iSplitIndex++]);
					pFriendData.m_ClanName = _LineSplit[j][iSplitIndex++];
					// Float fields use the invariant culture here as in RES_Login.
					pFriendData.m_Exp = float.Parse(_LineSplit[j][iSplitIndex++], System.Globalization.CultureInfo.InvariantCulture);
					pFriendData.m_ExpCharTableIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					pFriendData.m_ExpCharCurGrade = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					pFriendData.m_AzitBattleAttackPoint = long.Parse(_LineSplit[j][iSplitIndex++]);
					pFriendData.m_LastEnterAzitBattleUniqueIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					pFriendData.m_AzitBattleEnterCnt = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					pFriendData.m_ClanJoinDay = _LineSplit[j][iSplitIndex++];
					pFriendData.m_iLastConnectTime = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					pFriendData.m_MaxBattleRating = int.Parse(_LineSplit[j][iSplitIndex++]);
					pFriendData.m_CurBattleRating = int.Parse(_LineSplit[j][iSplitIndex++]);

					pFriendData.m_CurSelectedChar = _LineSplit[j][iSplitIndex++]; 
					pFriendData.m_strChar4Infos = _LineSplit[j][iSplitIndex++]; 
					
					pFriendData.m_CurPrincessCostumIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					pFriendData.m_CurKimyongsaCostumIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					pFriendData.m_iPetIndex = int.Parse(_LineSplit[j][iSplitIndex++]);
					pFriendData.m_fPetExp = float.Parse(_LineSplit[j][iSplitIndex++], System.Globalization.CultureInfo.InvariantCulture);
					
					pFriendData.m_ArtifactState = _LineSplit[j][iSplitIndex++];
					
					pFriendData.m_FriendMessage = _LineSplit[j][iSplitIndex++];
					
					// The type sits in the middle of the row and is not stored in FriendData.
					iFriendType = int.Parse(_LineSplit[j][iSplitIndex++]);
					
					pFriendData.m_GuildBossPoint = long.Parse(_LineSplit[j][iSplitIndex++]);
					pFriendData.m_GuildBossEnterCnt = int.Parse(_LineSplit[j][iSplitIndex++]);
					pFriendData.m_LastEnterGuildBossUniqueIndex = int.Parse(_LineSplit[j][iSplitIndex++]);

                    pFriendData.m_ServerBattleAttackPoint = long.Parse(_LineSplit[j][iSplitIndex++]);
                    pFriendData.m_ServerBattleEnterCnt = int.Parse(_LineSplit[j][iSplitIndex++]);
                    pFriendData.m_LastServerBattleUniqueIndex = int.Parse(_LineSplit[j][iSplitIndex++]);

                    pFriendData.m_ServerBattleWeekEnterCnt = int.Parse(_LineSplit[j][iSplitIndex++]);
                    pFriendData.m_AzitBattleWeekEnterCnt = int.Parse(_LineSplit[j][iSplitIndex++]);
                    pFriendData.m_GuildBossWeekEnterCnt = int.Parse(_LineSplit[j][iSplitIndex++]);
                    pFriendData.m_ClanPoint = int.Parse(_LineSplit[j][iSplitIndex++]);

                    pFriendData.m_iRubyDungeonGibuPoint = int.Parse(_LineSplit[j][iSplitIndex++]);
                    pFriendData.m_iRubyDungeonGetRubyCnt = int.Parse(_LineSplit[j][iSplitIndex++]);

					if (iFriendType == (int)(FriendType.Friend))
					{
						Main.m_FriendManager.AddFriend(pFriendData);
					}
					else if(iFriendType == (int)(FriendType.RequestFriend))
					{
						Main.m_OtherFriendManager.AddOtherFriend(pFriendData);
					}
					else if (iFriendType == (int)(FriendType.ClanMember))
					{
						Main.m_Clan_Member_Window.AddMemberInfo(pFriendData);
					}
					else if (iFriendType == (int)(FriendType.ClanWantJoinUser))
					{
						Main.m_Clan_ClanMaster_Window.AddWantJoinUserInfo(pFriendData);
					}
				}


				// The refresh is chosen once, from the last row's type. The friend type also
				// refreshes the raid friend list.
				if (iFriendType == (int)(FriendType.Friend))
				{
					Main.m_FriendListWindow.UpdateWindow();
					Main.m_RaidFriendListWindow.UpdateWindow();
				}
				else if (iFriendType == (int)(FriendType.RequestFriend))
				{
					Main.m_OtherFriendListWindow.UpdateWindow();
				}
				else if (iFriendType == (int)(FriendType.ClanMember))
				{
					Main.m_Clan_Member_Window.UpdateWindow();
				}
				else if (iFriendType == (int)(FriendType.ClanWantJoinUser))
				{
					Main.m_Clan_ClanMaster_Window.UpdateWindow();
				}
			}
			break;
		}
		
		return _Result;
	}
    

    /// <summary>
    /// Starts REQ_GetMITState by method name; Unity resolves the string at runtime, so renaming the
    /// coroutine breaks this call without a compile error.
    /// </summary>
    public void GetMITState()
    {
        StartCoroutine("REQ_GetMITState");
    }

    public IEnumerator REQ_GetMITState()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "getmitstate");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        string _Result = ParseDownloadData();

        if (_Result == "1")
        {
            
        }
        else
        {
        }
    }


    /// <summary>
    /// Status 0 shows a fail message. Status 1 takes the second field of each row, keeps the last
    /// row's value, splits it on commas and copies each number into the current count of the
    /// material table entry at the same index. Null table entries, indices beyond the list and
    /// empty values are left as they are. Example: "3,,5" sets m_MIT[0] to 3, leaves m_MIT[1] and
    /// sets m_MIT[2] to 5.
    /// </summary>
    public string RES_GetMITState(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "fail");
                }
                break;
            case "1":
                {
                    string[] _RowLine = _text.Split('&');
                    string[][] _LineSplit = new string[_RowLine.Length][];

                    for (int i = 0; i < _RowLine.Length; ++i)
                    {
                        _LineSplit[i] = _RowLine[i].Split('`');
                    }

                    string strMITStr = string.Empty;

                    for (int j = 0; j < _LineSplit.Length - 1; ++j)
                    {
                        string _TalbeName = _LineSplit[j][0];
                        strMITStr = _LineSplit[j][1];
                    }


                    // With no rows strMITStr stays empty, and splitting it gives one empty entry,
                    // so no count changes.
                    string[] _ArraySplit = strMITStr.Split(',');
                    

                    for (int i = 0; i < Main.m_GameTableManager.m_MIT.Length; ++i)
                    {
                        MaterialItemTable pMIT = Main.m_GameTableManager.m_MIT[i];
                        
                        if (pMIT != null)
                        {
                            if (i < _ArraySplit.Length && _ArraySplit[i] != string.Empty)
                            {
                                pMIT.m_CurCnt = int.Parse(_ArraySplit[i]);
                            }
                        }
                    }
                    
                   
                }
                break;
        }

        return _Result;
    }
	
	// General -------------------------------------------------------
	public string ParseDownloadData()
	{
		string strTemp = null;

		strTemp = www.text;
		
		strTemp = AES256.Decrypt256(strTemp, Main.m_PHPServerLayer.tempkey);
		
		int _iIndex = strTemp.IndexOfAny(new char[] { '&' });

	
		// No & at all counts as failure and returns 0.
		if (_iIndex == -1)
		{
			return "0";
		}
		
		string _strQueryResult = strTemp.Substring(0, _iIndex);
		string[] _SplitText = _strQueryResult.Split('?');
		
		// The header must split into exactly two parts; a?b?c or a plain word both return 0
		// without dispatching.
		if (_SplitText.Length != 2)
		{
			return "0";
		}

		
		string _Text = strTemp.Substring(_iIndex + 1);
		
		switch (_SplitText[0])
		{
			// These four refusal tags show a message and return an empty string, which never
			// equals 1 in the callers. error shows the body as a normal message; banuser,
			// hackbantime and keyerror use the ExitApp message type.
			case "error":

                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, _Text);
					return string.Empty;
            case "banuser":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.ExitApp, "ban user  ." + _Text);
					return string.Empty;
            case "hackbantime":
                // 298 and 118 are indices into ErrorList, whose text is shown.
                Main.m_MessageBoxManager.Add_Message(GameMessageType.ExitApp, ErrorList.GetErrorText(298));
					return string.Empty;
            case "keyerror":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.ExitApp, ErrorList.GetErrorText(118));
					return string.Empty;
			// The status part of the header becomes RES_Login's _Result and the rest of the text
			// its body.
			case "login":
				return RES_Login(_SplitText[1], _Text);
			case "otheruserinfo":
				return RES_OtherUserInfo(_SplitText[1], _Text);
			
			






			// Summon replies are all handled by Main.m_SummonManager.
			case "startsummon":
				return Main.m_SummonManager.RES_StartSummon(_SplitText[1], _Text);
			case "skipsummon":
				return Main.m_SummonManager.RES_SkipSummon(_SplitText[1], _Text);
			case "summon":
				return Main.m_SummonManager.RES_Summon(_SplitText[1], _Text);	
			case "instantsummon":
				return Main.m_SummonManager.RES_InstantSummon(_SplitText[1], _Text);
			case "instantsummonall":
				return Main.m_SummonManager.RES_InstantSummonAll(_SplitText[1], _Text);	
				
				
			
			
			// From here each case forwards the same two strings to a window or manager; those
			// handlers' return values pass straight back to the calling REQ_ coroutine.
			case "makingitem":
				return Main.m_EquipWindow.RES_MakingItem(_SplitText[1], _Text);
			case "getcharinven":
				return Main.m_CharacterManager.RES_GetCharInven(_SplitText[1], _Text);
			case "enchantchar":
				return Main.m_CharEnchantWindow.RES_EnchantChar(_SplitText[1], _Text);
			case "enchantcharblackfeather":
				return Main.m_CharEnchantWindow.RES_EnchantCharBlackFeather(_SplitText[1], _Text);	
			case "upgradechar":
				return Main.m_CharUpGradeWindow.RES_UpGradeChar(_SplitText[1], _Text);	
			case "rubyupgradechar":
				return Main.m_CharUpGradeWindow.RES_RubyUpGradeChar(_SplitText[1], _Text);	
			case "enchantoptionchar":
				return Main.m_EnchantOptionWindow.RES_EnchantOptionChar(_SplitText[1], _Text);	
			case "rubyenchantoptionchar":
				return Main.m_EnchantOptionWindow.RES_RubyEnchantOptionChar(_SplitText[1], _Text);
			case "chardefaultgradeup":
				return Main.m_CharDefaultGradeUpWindow.RES_chardefaultgradeup(_SplitText[1], _Text);	




			
			
			// Raid start, end and info replies all go to Main.m_DefenseTownWindow.
			case "raidinfo":
				return Main.m_DefenseTownWindow.RES_RaidInfo(_SplitText[1], _Text);
			case "startraid":
				return Main.m_DefenseTownWindow.RES_StartRaid(_SplitText[1], _Text);
			case "endraid":
				return Main.m_DefenseTownWindow.RES_EndRaid(_SplitText[1], _Text);
			
			
			
			
			
			
			case "changeautostate":
				return Main.m_AutoWindow.RES_ChangeAutoState(_SplitText[1], _Text);
			case "getminingkriptonite":
				return Main.m_KriptoniteMiningManager.RES_GetMiningKriptonite(_SplitText[1], _Text);
			// Tags match case-sensitively, so getminingTicket must keep its capital T; the same
			// holds for summitAchive below.
			case "getminingTicket":
				return Main.m_TicketMiningManager.RES_GetMiningTicket(_SplitText[1], _Text);

			
			
			case "getpvpchairlist":
				return Main.m_PvPWindow.RES_getpvpchairlist(_SplitText[1], _Text);
			case "startpvp":
				return Main.m_PVPManager.RES_StartPVP(_SplitText[1], _Text);
			case "endpvp":
				return Main.m_PVPManager.RES_EndPVP(_SplitText[1], _Text);
			
			case "startpasswordchest":
				return Main.m_PasswordChestWindowManager.RES_StartPasswordChest(_SplitText[1], _Text);
			case "trypasswordchest":
				return Main.m_PWChestPlayWindow.RES_TryPasswordChest(_SplitText[1], _Text);
				

			
			case "getmaillist":
				return Main.m_MailBoxWindow.RES_GetMailList(_SplitText[1], _Text);
			case "getmailboxreward":
				return Main.m_MailBoxWindow.RES_GetMailBoxReward(_SplitText[1], _Text);

			
			
			case "refining":
				return Main.m_RefiningWindow.RES_Refining(_SplitText[1], _Text);
			case "sellmaterial":
				return Main.m_SellMaterialWindow.RES_SellMaterial(_SplitText[1], _Text);
			case "usepotion":
				return Main.m_UsePotionWindow.RES_UsePotion(_SplitText[1], _Text);
			case "getrecommandfriendlist":
				return Main.m_SearchFriendListWindow.RES_getrecommandfriendlist(_SplitText[1], _Text);

			
			case "searchfriend":
				return Main.m_SearchFriendListWindow.RES_SearchFriend(_SplitText[1], _Text);
			case "addfriend":
				return Main.m_FriendManager.RES_AddFriend(_SplitText[1], _Text);
			case "requestfriend":
				return Main.m_FriendManager.RES_RequestFriend(_SplitText[1], _Text);
			case "removefriend":
				return Main.m_FriendManager.RES_RemoveFriend(_SplitText[1], _Text);
			case "removeallfriendrequest":
				return Main.m_OtherFriendManager.RES_removeallfriendrequest(_SplitText[1], _Text);
			case "changelanguage":
				return Main.m_SelectLanguage.RES_ChangeLanguage(_SplitText[1], _Text);
			case "createnickname":
				return Main.m_CreateNickName.RES_CreateName(_SplitText[1], _Text);
			case "summittutorial":
				return Main.m_OptionWindow.RES_summittutorial(_SplitText[1], _Text);

			// Purchase tags sent by the REQ_Buy coroutines in this class land on ShopWindow
			// handlers.
			case "buyjewel":
				return Main.m_ShopWindow.RES_BuyJewel(_SplitText[1], _Text);
			case "buygold":
				return Main.m_ShopWindow.RES_BuyGold(_SplitText[1], _Text);
			case "expandinn":
				return Main.m_INNWindowManager.RES_ExpandInn(_SplitText[1], _Text);
			case "goldtoticket":
				return Main.m_TicketMakerWindow.RES_goldtoticket(_SplitText[1], _Text);
			case "buyticket":
				return Main.m_ShopWindow.RES_BuyTicket(_SplitText[1], _Text);
			case "buysummonstone":
				return Main.m_ShopWindow.RES_BuySummonStone(_SplitText[1], _Text);
			case "buymitbox":
				return Main.m_ShopWindow.RES_buymitbox(_SplitText[1], _Text);
			case "buypotion":
				return Main.m_ShopWindow.RES_buypotion(_SplitText[1], _Text);


			case "startstage":
				return Main.m_Stage.RES_StartStage(_SplitText[1], _Text);
			// REQ_StageClear's reply lands in StageResultWindow.RES_StageClear, not in this class.
			case "stageclear":
				return Main.m_StageResultWindow.RES_StageClear(_SplitText[1], _Text);
			case "trycardgame":
				return Main.m_CardGameWindow.RES_TryCardGame(_SplitText[1], _Text);
				

			case "getachievementreward":
				return Main.m_AchievementListWindow.RES_GetAchievementReward(_SplitText[1], _Text);
				
			case "score":
				return Main.m_ScoreWindow.RES_Score(_SplitText[1], _Text);
			
			
			case "changeprincesscostum":
				return Main.m_DressMakingWindow.RES_changeprincesscostum(_SplitText[1], _Text);


			case "changeselectedchar":
				return Main.m_DeckWindowManager.RES_ChangeSelectedChar(_SplitText[1], _Text);
			case "setselectedchar":
				return Main.m_DeckWindowManager.RES_SetSelectedChar(_SplitText[1], _Text);
			


			

			
			// Clan replies are spread over several clan windows by action.
			case "createclan":
				return Main.m_Clan_CreateClan_Window.RES_createclan(_SplitText[1], _Text);
			case "getclanlist":
				return Main.m_Clan_ClanList_Window.RES_getclanlist(_SplitText[1], _Text);
			case "searchclanlist":
				return Main.m_Clan_ClanList_Window.RES_searchclanlist(_SplitText[1], _Text);
			case "myclaninfo":
				return Main.m_Clan_MyClanInfo_Window.RES_myclaninfo(_SplitText[1], _Text);
			case "addclanmember":
				return Main.m_Clan_ClanMaster_Window.RES_addclanmember(_SplitText[1], _Text);
			case "removeclanmember":
				return Main.m_Clan_Member_Window.RES_removeclanmember(_SplitText[1], _Text);
			case "leaveclan":
				return Main.m_Clan_MyClanInfo_Window.RES_leaveclan(_SplitText[1], _Text);
			case "getclanreward":
				return Main.m_Clan_MyClanInfo_Window.RES_getclanreward(_SplitText[1], _Text);
				
			case "addclanchat":
				return Main.m_Clan_ClanChatting_Window.RES_addclanchat(_SplitText[1], _Text);
				
			case "getclanchat":
				return Main.m_Clan_ClanChatting_Window.RES_getclanchat(_SplitText[1], _Text);
				
			case "addwantclanmember":
				return Main.m_Clan_ClanList_Window.RES_addwantclanmember(_SplitText[1], _Text);
				
			case "removewantclanmember":
				return Main.m_Clan_ClanMaster_Window.RES_removewantclanmember(_SplitText[1], _Text);
				
			case "removewantclanmemberall":
				return Main.m_Clan_ClanMaster_Window.RES_removewantclanmemberall(_SplitText[1], _Text);
				
				
			
			
			// 5.0 
			
			case "getazittableinfo":
				return Main.m_AzitMapWindow.RES_getazittableinfo(_SplitText[1], _Text);
				
			case "getazitinfo":
				return Main.m_AzitInfoWindow.RES_getazitinfo(_SplitText[1], _Text);
				
			case "startazit":
				return Main.m_AzitInfoWindow.RES_startazit(_SplitText[1], _Text);
				
			case "regazitattack":
				return Main.m_AzitInfoWindow.RES_regazitattack(_SplitText[1], _Text);
				
			case "endazit":
				return Main.m_AzitInfoWindow.RES_endazit(_SplitText[1], _Text);
				
			case "resetlogbridgeattackcnt":
				return Main.m_LogbridgeWindow.RES_resetlogbridgeattackcnt(_SplitText[1], _Text);
				
			case "getlogbridgeinfo":
				return Main.m_LogbridgeWindow.RES_getlogbridgeinfo(_SplitText[1], _Text);
				
			case "getlogbridgeenemycharinfo":
				return Main.m_LogBridgeManager.RES_getlogbridgeenemycharinfo(_SplitText[1], _Text);
				
			case "startlogbridge":
				return Main.m_LogBridgeManager.RES_startlogbridge(_SplitText[1], _Text);
				
			case "endlogbridge":
				return Main.m_LogBridgeManager.RES_endlogbridge(_SplitText[1], _Text);
				
			case "getlogbridgereward":
				return Main.m_LogbridgeWindow.RES_getlogbridgereward(_SplitText[1], _Text);
				
			case "getstoryquestreward":
				return Main.m_StoryQuestWindow.RES_getstoryquestreward(_SplitText[1], _Text);
			case "logbridgeranking":
				return Main.m_LogbridgeSimpleRankingWindow.RES_logbridgeranking(_SplitText[1], _Text);
				
				
			
			
			
			//V 5.1
				
			case "addnormalchat":
				// Chat tags are answered by the chatting windows, separate from the realtime chat
				// tags further down.
				return Main.m_NormalChatting_Window.RES_addnormalchat(_SplitText[1], _Text);
			
			case "getnormalchat":
				return Main.m_NormalChatting_Window.RES_getnormalchat(_SplitText[1], _Text);
				
			case "getfarminfo":
				return Main.m_FarmWindow.RES_getfarminfo(_SplitText[1], _Text);
				
			case "setplant":
				return Main.m_FarmWindow.RES_setplant(_SplitText[1], _Text);
				
			case "cancelplant":
				return Main.m_FarmWindow.RES_cancelplant(_SplitText[1], _Text);
				
			case "getcompleteplantreward":
				return Main.m_FarmWindow.RES_getcompleteplantreward(_SplitText[1], _Text);
				
			case "changefriendmessage":
				return Main.m_ChangeFriendMessageWindow.RES_changefriendmessage(_SplitText[1], _Text);
				
			case "changepvpmessage":
				return Main.m_ChangePvPMessageWindow.RES_changepvpmessage(_SplitText[1], _Text);
				

			case "resetpvpattacktime":
				return Main.m_PvPWindow.RES_resetpvpattacktime(_SplitText[1], _Text);
				
				
			
			// 버전 5.2
			case "getadpopreward":
				return Main.m_ShopWindow.RES_getadpopreward(_SplitText[1], _Text);
			
			case "getunityadsreward":
				return Main.m_ShopWindow.RES_getunityadsreward(_SplitText[1], _Text);
				
			case "getnormalchat2":
				return Main.m_RealtimeChatting_Window.RES_getnormalchat2(_SplitText[1], _Text);
				
			case "getclanchat2":
				return Main.m_RealtimeChatting_Window.RES_getclanchat2(_SplitText[1], _Text);
			
			case "sellsummonstone":
				return Main.m_SellSummonStoneWindow.RES_SellSummonStone(_SplitText[1], _Text);
				
			case "sellchar":
				return Main.m_SellCharWindow.RES_SellChar(_SplitText[1], _Text);
				
			case "reportreducehp":
				return Main.m_AzitInfoWindow.RES_reportreducehp(_SplitText[1], _Text);
				
				
				
			
			
			// 버전 5.3
			case "clangibu":
				return Main.m_Clan_MyClanInfo_Window.RES_clangibu(_SplitText[1], _Text);
			case "banchat":
				return Main.m_ChatWindow.RES_banchat(_SplitText[1], _Text);
				
				
				
				

			// 버전 5.4
			case "infinitydungeonranking":
				return Main.m_InfinityDungeonWindow.RES_infinitydungeonranking(_SplitText[1], _Text);
			case "startinfinitydungeon":
				return Main.m_InfinityDungeonWindow.RES_StartInfinityDungeon(_SplitText[1], _Text);
			case "endinfinitydungeon":
				return Main.m_InfinityDungeonWindow.RES_EndInfinityDungeon(_SplitText[1], _Text);
			case "changenickname":
				return Main.m_ChangeNickName.RES_ChangeNickName(_SplitText[1], _Text);
				
				
			case "geteventruby":
				return Main.m_EventCodeWindow.RES_geteventruby(_SplitText[1], _Text);
				
			// 버전 5.5
			case "summitAchive":	
				return Main.m_AchievementListWindow.RES_summitAchive(_SplitText[1], _Text);
				
			case "setmasterchar":
				return Main.m_CharCardWindow.RES_setmasterchar(_SplitText[1], _Text);
				
			case "setcharlock":
				return Main.m_INNWindowManager.RES_setcharlock(_SplitText[1], _Text);
				
			case "setcharstore":
				return Main.m_INNWindowManager.RES_setcharstore(_SplitText[1], _Text);
				
			case "skilllevelup":
				return Main.m_INNWindowManager.RES_skilllevelup(_SplitText[1], _Text);
				
			case "sendmail":
				return Main.m_ClanMessageWindow.RES_sendmail(_SplitText[1], _Text);
				
			case "changeclannotice":
				return Main.m_ChangeClanNoticeWindow.RES_changeclannotice(_SplitText[1], _Text);
				
			case "startdaydungeon":
				return Main.m_DayDungeonWindow.RES_StartDayDungeon(_SplitText[1], _Text);
				
			case "daydungeonclear":
				return Main.m_DayDungeonResultWindow.RES_DayDungeonClear(_SplitText[1], _Text);
				
			case "getlevelbonus":
				return Main.m_LevelBonusWindow.RES_GetLevelBonus(_SplitText[1], _Text);
				
			// 버전 5.6				
			case "settingrune":
				return Main.m_RuneSettingWindow.RES_SettingRune(_SplitText[1], _Text);
				
			case "removerune":
				return Main.m_RuneSettingWindow.RES_RemoveRune(_SplitText[1], _Text);
				
			case "runeslotunlock":
				return Main.m_RuneSettingWindow.RES_RuneSlotUnLock(_SplitText[1], _Text);
				
			case "extractrune":
				return Main.m_ExtractRuneWindow.RES_ExtractRune(_SplitText[1], _Text);
				
			case "makerune":
				return Main.m_RuneMakeWindow.RES_MakeRune(_SplitText[1], _Text);
				
			case "makepremiumrune":
				return Main.m_RuneMakeWindow.RES_MakePremiumRune(_SplitText[1], _Text);
				
			case "makerunemulti":
				return Main.m_RuneMakeWindow.RES_MakeRuneMulti(_SplitText[1], _Text);
				
			case "makepremiumrunemulti":
				return Main.m_RuneMakeWindow.RES_MakePremiumRuneMulti(_SplitText[1], _Text);
				
			// Routed to this class's own RES_ReportHack.
			case "reporthack":
				return RES_ReportHack(_SplitText[1], _Text);
				
			// 버전 5.7 -----
			case "changeclanmaster":
				return Main.m_Clan_Member_Window.RES_ChangeClanMaster(_SplitText[1], _Text);

			case "changeclancomaster":
				return Main.m_Clan_Member_Window.RES_ChangeClanCoMaster(_SplitText[1], _Text);
			

			// 버전 5.8 -----
			case "settingspecialweapon":
				return Main.m_SpecialWeaponSettingWindow.RES_SettingSpecialWeapon(_SplitText[1], _Text);
				
			case "removespecialweapon":
				return Main.m_SpecialWeaponSettingWindow.RES_RemoveSpecialWeapon(_SplitText[1], _Text);
				
			case "resetraid":
				return Main.m_DefenseTownWindow.RES_resetraid(_SplitText[1], _Text);
				
			case "getserverbattlereward":
				return Main.m_ServerBattleInfoWindow.RES_getserverbattlereward(_SplitText[1], _Text);
				
			case "getserverbattleserverreward":
				return Main.m_ServerBattleMapWindow.RES_getserverbattleserverreward(_SplitText[1], _Text);
				
			case "comsumeserverbattleregruby":
				return Main.m_ServerBattleInfoWindow.RES_comsumeserverbattleregruby(_SplitText[1], _Text);
				
			case "endserverbattle":
				return Main.m_ServerBattleInfoWindow.RES_endserverbattle(_SplitText[1], _Text);
				
			// 버전 5.9 -----
			case "addpetexp":
				return Main.m_PetExpRuneWindow.RES_AddPetExp(_SplitText[1], _Text);
				
			case "unlockpet":
				return Main.m_PetWindow.RES_UnlockPet(_SplitText[1], _Text);
				
			case "enchantpet":
				return Main.m_PetWindow.RES_enchantpet(_SplitText[1], _Text);



			// Private azit tags reuse the handler names of the clan azit windows, but on
			// Main.m_PrivateAzitMapWindow and Main.m_PrivateAzitInfoWindow.
			case "getprivateazittableinfo":
				return Main.m_PrivateAzitMapWindow.RES_getazittableinfo(_SplitText[1], _Text);
				
			case "getprivateazitinfo":
				return Main.m_PrivateAzitInfoWindow.RES_getazitinfo(_SplitText[1], _Text);
				
			case "startprivateazit":
				return Main.m_PrivateAzitInfoWindow.RES_startazit(_SplitText[1], _Text);
				
			case "regprivateazitattack":
				return Main.m_PrivateAzitInfoWindow.RES_regazitattack(_SplitText[1], _Text);
				
			case "endprivateazit":
				return Main.m_PrivateAzitInfoWindow.RES_endazit(_SplitText[1], _Text);
			

			case "reportprivateazitreducehp":
				return Main.m_PrivateAzitInfoWindow.RES_reportreducehp(_SplitText[1], _Text);

			// The server5win tags call the same handler names as the server battle tags, on the
			// Server5WinBattle windows.
			case "getserver5winbattlereward":
				return Main.m_Server5WinBattleInfoWindow.RES_getserverbattlereward(_SplitText[1], _Text);
				
			case "getserver5winbattleserverreward":
				return Main.m_Server5WinBattleMapWindow.RES_getserverbattleserverreward(_SplitText[1], _Text);
				
			case "comsumeserver5winbattleregruby":
				return Main.m_Server5WinBattleInfoWindow.RES_comsumeserverbattleregruby(_SplitText[1], _Text);
				

			case "extractweapon":
				return Main.m_ExtractWeaponWindow.RES_ExtractWeapon(_SplitText[1], _Text);

			case "enchantweapon":
				return Main.m_EnchantWeaponWindow.RES_EnchantWeapon(_SplitText[1], _Text);

			case "enchantrune":
				return Main.m_EnchantRuneWindow.RES_EnchantRune(_SplitText[1], _Text);

			case "changegiftboxtoggle":
				return Main.m_LobbyWindowManager.RES_ChangeGiftBoxToggle(_SplitText[1], _Text);

			case "getservertime":
				return Main.m_LobbyWindowManager.RES_GetServerTime(_SplitText[1], _Text);

			case "getdayqueststate":
				return Main.m_QuestWindow.RES_GetDayQuestState(_SplitText[1], _Text);

			case "getquestreward":
				return Main.m_QuestWindow.RES_GetQuestReward(_SplitText[1], _Text);

			case "testtowerranking":
				return Main.m_TestTowerWindow.RES_testtowerranking(_SplitText[1], _Text);

			case "starttesttower":
				return Main.m_TestTowerWindow.RES_starttesttower(_SplitText[1], _Text);

			case "endtesttower":
				return Main.m_TestTowerWindow.RES_endtesttower(_SplitText[1], _Text);

			case "resetelitedungeon":
				return Main.m_DeckWindowManager.RES_resetelitedungeon(_SplitText[1], _Text);
				
			case "getcardchar":
				return Main.m_CharCardWindow.RES_getcardchar(_SplitText[1], _Text);
				
			case "changepassive":
				return Main.m_INNWindowManager.RES_changepassive(_SplitText[1], _Text);

			case "passiveupgrade":
				return Main.m_INNWindowManager.RES_passiveupgrade(_SplitText[1], _Text);
			case "passiveopen":
				return Main.m_INNWindowManager.RES_passiveopen(_SplitText[1], _Text);
			case "passivereset":
				return Main.m_INNWindowManager.RES_passivereset(_SplitText[1], _Text);
			case "passiverubyreset":
				return Main.m_INNWindowManager.RES_passiverubyreset(_SplitText[1], _Text);
				
			case "gettimeticket":
				return Main.m_LobbyWindowManager.RES_gettimeticket(_SplitText[1], _Text);
				
			case "enchantlevelchar":
				return Main.m_EnchantCharWindow.RES_EnchantLevelChar(_SplitText[1], _Text);
				
			case "rubyenchantlevelchar":
				return Main.m_EnchantCharWindow.RES_RubyEnchantLevelChar(_SplitText[1], _Text);
				
			case "resetlevelbonus":
				return Main.m_LevelBonusWindow.RES_ResetLevelBonus(_SplitText[1], _Text);
				
			// 버젼 역대급
			case "startsotang":
				return Main.m_SotangWindow.RES_StartSotang(_SplitText[1], _Text);
				
			case "getguildbossinfo":
				return Main.m_GuildBossWindow.RES_getguildbossinfo(_SplitText[1], _Text);

			case "startguildboss":
				return Main.m_GuildBossWindow.RES_startguildboss(_SplitText[1], _Text);

			case "endguildboss":
				return Main.m_GuildBossWindow.RES_endguildboss(_SplitText[1], _Text);

			case "reportreducehpguildboss":
				return Main.m_GuildBossWindow.RES_reportreducehp(_SplitText[1], _Text);
				
			case "addguildbosstrycnt":
				return Main.m_GuildBossWindow.RES_addguildbosstrycnt(_SplitText[1], _Text);
				
			case "startrubydungeon":
				return Main.m_RubyDungeonWindow.RES_StartRubyDungeon(_SplitText[1], _Text);

			case "rubydungeonclear":
				return Main.m_RubyDungeonWindow.RES_RubyDungeonClear(_SplitText[1], _Text);
				
			case "getrubydungeoninfo":
				return Main.m_RubyDungeonWindow.RES_getrubydungeoninfo(_SplitText[1], _Text);
				
			case "rubydungeongibu":
				return Main.m_RubyDungeonWindow.RES_rubydungeongibu(_SplitText[1], _Text);
				
			case "buyguildpotion":
				return Main.m_GuildShopWindow.RES_buyguildpotion(_SplitText[1], _Text);
				
			case "buyguildweapon":
				return Main.m_GuildShopWindow.RES_buyguildweapon(_SplitText[1], _Text);
			

			case "maxdpsbattleranking":
				return Main.m_MaxDPSBattleWindow.RES_maxdpsbattleranking(_SplitText[1], _Text);

			case "startmaxdpsbattle":
				return Main.m_MaxDPSBattleWindow.RES_StartMaxDPSBattle(_SplitText[1], _Text);

			case "endmaxdpsbattle":
				return Main.m_MaxDPSBattleWindow.RES_EndMaxDPSBattle(_SplitText[1], _Text);
				
			case "avgdpsbattleranking":
				return Main.m_AvgDPSBattleWindow.RES_avgdpsbattleranking(_SplitText[1], _Text);

			case "startavgdpsbattle":
				return Main.m_AvgDPSBattleWindow.RES_StartAvgDPSBattle(_SplitText[1], _Text);

			case "endavgdpsbattle":
				return Main.m_AvgDPSBattleWindow.RES_EndAvgDPSBattle(_SplitText[1], _Text);

			case "eliteclearreward":
				return Main.m_WorldMapWindow.RES_eliteclearreward(_SplitText[1], _Text);

			case "princessskillupgrade":
				return Main.m_SkillLevelUpWindow.RES_PrincessSkillUpgrade(_SplitText[1], _Text);

			// Reply to REQ_GetMITState, routed through Main.m_PHPServerLayer to RES_GetMITState.
			case "getmitstate":
                return Main.m_PHPServerLayer.RES_GetMITState(_SplitText[1], _Text);

			case "worldbossranking":
				return Main.m_WorldBossWindow.RES_worldbossranking(_SplitText[1], _Text);

			case "startworldboss":
				return Main.m_WorldBossWindow.RES_StartWorldBoss(_SplitText[1], _Text);

			case "endworldboss":
				return Main.m_WorldBossWindow.RES_EndWorldBoss(_SplitText[1], _Text);

			case "reportreduceworldbosshp":
				return Main.m_WorldBossWindow.RES_reportreducehp(_SplitText[1], _Text);

			// usejewelheal is the last known tag; anything after it in the switch falls to
			// default.
			case "usejewelheal":
				return Main.m_StageWindowManager.RES_usejewelheal(_SplitText[1], _Text);
				
			
			// Unknown tags are logged and fall through to return 0, the same result as a malformed
			// header.
			default:
				{
					print(_SplitText[0]);
				}
				break;
		}
		
		return "0";
	}
	

	// Update is called once per frame
	void Update () 
	{
	
	}

    /// <summary>
    /// Sends a hack type string under select reporthack; the reply comes back through
    /// ParseDownloadData to RES_ReportHack.
    /// </summary>
    public IEnumerator REQ_ReportHack(string _HackType)
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "reporthack");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("HackType", _HackType);

        form.AddField("data", AES256.GetEncryptString(dic));
        
        www = new WWW(url, form);

        SentPacket();
        yield return www;
        ReceivePacket();

        string _Result = ParseDownloadData();

        if (_Result == "1")
        {
        }
        else
        {
        }
    }

	/// <summary>
	/// Status 0 and 2 show fixed error messages. Status 1 stops the analytics session and quits the
	/// application if the body has at least one row ending in &amp;; otherwise it does nothing.
	/// Application.Quit has no effect inside the Unity editor.
	/// </summary>
	public string RES_ReportHack(string _Result, string _text)
	{
		switch(_Result)
		{
			case "0":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "파라미터 오류");
			break;
			case "2":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "유저 테이블 가져오기 오류");
			break;
			case "1":
				{
					string[] _RowLine = _text.Split('&');
					string[][] _LineSplit = new string[_RowLine.Length][];
					
					for (int i = 0; i < _RowLine.Length; ++i)
					{
						_LineSplit[i] = _RowLine[i].Split('`');
					}
					
					for (int j = 0; j < _LineSplit.Length - 1; ++j)
					{
						int iSplitIndex = 0;
						
						// The analytics session is stopped before the quit request in each pass of
						// the loop.
						Main.m_googleAnalytics.StopSession();
						Application.Quit();
					}
				}
			break;
		}

		return _Result;
	}
}

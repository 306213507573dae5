/*
 * Shows the lobby background and its login status text. InitGUI runs once: it finds the panel and
 * label, then instantiates the "Title" resource under the panel. CloseWindow hides the panel and
 * destroys that title. OpenWindow only reactivates the panel and InitGUI will not run again, so
 * after a close the title is not recreated.
 */
using UnityEngine;
using System.Security.Cryptography;

public class LobbyBGWindow : MonoBehaviour
{
    GameObject m_MainPanel;

    UILabel m_LoginStateLabel;

    bool m_InitGUI = false;
    GameObject      m_pTitleObj = null;
    #region GUI 초기화
    public void InitGUI()
    {
        if (m_InitGUI == true)
            return;

        m_InitGUI = true;


        m_MainPanel = NGUI_IDManager.FindInID<Transform>(1400).gameObject;

        m_LoginStateLabel = NGUI_IDManager.FindInID<UILabel>(1401);
        
        LoadTitle();
    }

    void LoadTitle()
    {
        string _pFilePath = string.Format("Title");

        m_pTitleObj = (GameObject)Instantiate(Resources.Load(_pFilePath));

        if (m_pTitleObj != null)
        {
            Transform _pBossInfo = m_pTitleObj.transform;

            Transform _pParent = NGUI_IDManager.FindInID<Transform>(1400);

            // Reparenting keeps the world transform, so local position, rotation and scale are
            // reset right after.
            _pBossInfo.parent = _pParent;
            _pBossInfo.localPosition = new Vector3(0, 0, 0);
            _pBossInfo.localRotation = Quaternion.identity;
            _pBossInfo.localScale = new Vector3(101, 101, 1);
        }
    }

    /// <summary>
    /// The label is looked up in InitGUI, so this needs InitGUI to have run.
    /// </summary>
    public void SetLoadingText(string _Message)
    {
        m_LoginStateLabel.text = _Message;
    }
    #endregion 

    #region 윈도우
    public void OpenWindow()
    {
        m_MainPanel.SetActive(true);
    }
    #endregion

    #region 닫기
    public void CloseWindow()
    {
        // The null check covers a close before InitGUI has set the panel.
        if (m_MainPanel != null)
        {
            m_MainPanel.SetActive(false);

            Destroy(m_pTitleObj);
        }
    }
    #endregion
}

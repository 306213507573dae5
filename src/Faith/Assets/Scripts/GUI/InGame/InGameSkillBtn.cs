/*
 * Drives an in-game skill button through a per-frame state machine. Init sets the cooldown length
 * and enters RESTORE, where Update counts it down. RESTORECOMPLETE then shows the restore effect
 * and waits for that object to be deactivated before moving to ENABLE, where the collider accepts
 * clicks. ClickBtn sends an enabled button back to RESTORE. SetState only records the state and
 * raises m_OnceAction, so each state's entry work runs on the next Update.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class InGameSkillBtn : MonoBehaviour
{
    public UISpriteAnimation2 m_SkillRestoreEffectObj;
    public UISpriteAnimation2 m_SkillEnableEffectObj;
    public UISlider m_SkillRestoreGauge;
    public Collider m_BtnCollider;
    public UILabel m_LeftTimeLabel;

    public UISprite m_BossImageSprite;
    public UILabel m_BossCallPrice;

    public InGameSkillBtnState m_State;

    [HideInInspector]
    private InGameSkillType m_SkillType;

    public BossTable m_pBST;

    /// <summary>
    /// The full cooldown in seconds; m_RestoreLeftTime counts down from it each frame.
    /// </summary>
    private float m_RestoreTime = 1f;
    private float m_RestoreLeftTime = 1f;

    /// <summary>
    /// Raised by SetState so the first Update in a new state runs that state's entry block once.
    /// </summary>
    private bool m_OnceAction = true;
    /// <summary>
    /// When true, the cooldown becomes 999999 seconds after the first completion, so any later
    /// RESTORE practically never ends.
    /// </summary>
    private bool m_isOnce = false;

    private void SetBoss(BossTable _pBST)
    {
        m_pBST = _pBST;
        // The "00" format pads the index to two digits, so Bossindex 3 gives "ui_charimage_03".
        m_BossImageSprite.spriteName = string.Format("ui_charimage_{0:00}", m_pBST.Bossindex);
        // "N0" groups thousands with no decimals, so 12500 shows as "12,500" under a culture that
        // uses commas.
        m_BossCallPrice.text = string.Format("{0:N0}", m_pBST.m_CallPrice);
    }

	// Use this for initialization
	void Start () 
    {
	}

    public void Init(float _RestoreTime, InGameSkillType _SkillType, bool _Once = false)
    {
        m_SkillType = _SkillType;
        m_RestoreTime = _RestoreTime;
        m_isOnce = _Once;
        if(m_LeftTimeLabel != null)
            m_LeftTimeLabel.text = string.Empty;

        SetState(InGameSkillBtnState.RESTORE);
    }

    public void ClickBtn()
    {
        // MYUNIT clicks are ignored while the in-game gold total is below the boss call price,
        // whatever the state.
        if (m_SkillType == InGameSkillType.MYUNIT && Main.m_UserData.m_InGameTotalGoldController.GetValue() < m_pBST.m_CallPrice)
            return;

        if (m_State == InGameSkillBtnState.ENABLE)
        {
            SetState(InGameSkillBtnState.RESTORE);

            switch (m_SkillType)
            {
            case InGameSkillType.ICE:
            case InGameSkillType.FIREBALL:
                break;
            case InGameSkillType.MYUNIT:
                break;
            }

           
        }


    }

    public void SetState(InGameSkillBtnState _State)
    {
        m_State = _State;
        m_OnceAction = true;
    }

	// Update is called once per frame
	void Update () 
    {
        switch (m_State)
        {
            case InGameSkillBtnState.NONE:
                if (m_OnceAction == true)
                    m_OnceAction = false;

                break;

            case InGameSkillBtnState.RESTORE:
                if (m_OnceAction == true)
                {
                    m_OnceAction = false;
                    m_SkillEnableEffectObj.gameObject.SetActive(false);
                    m_BtnCollider.enabled = false;                 
                    // The countdown restarts at full length each time RESTORE is entered.
                    m_RestoreLeftTime = m_RestoreTime;
                }
                m_RestoreLeftTime -= Time.deltaTime;
                if (m_RestoreLeftTime <= 0f)
                {
                    // With m_RestoreTime 3 at 60 frames per second, this fires after about 180
                    // frames.
                    SetState(InGameSkillBtnState.RESTORECOMPLETE);
                }
                break;
                
            case InGameSkillBtnState.RESTORECOMPLETE:
                if (m_OnceAction == true)
                {
                    m_OnceAction = false;
                    m_SkillRestoreGauge.value = 0f;
                    m_SkillRestoreEffectObj.gameObject.SetActive(true);
                    if (m_isOnce == true)
                        m_RestoreTime = 999999f;

                    if (m_LeftTimeLabel != null)
                        m_LeftTimeLabel.text = string.Empty;
                }
                // The state holds until something deactivates the restore effect object; only then
                // does the enable effect appear.
                if (m_SkillRestoreEffectObj.gameObject.activeSelf == false)
                {
                    m_SkillEnableEffectObj.gameObject.SetActive(true);
                    SetState(InGameSkillBtnState.ENABLE);
                }
                break;

            case InGameSkillBtnState.ENABLE:
                if (m_OnceAction == true)
                {
                    m_OnceAction = false;
                    // The collider is enabled only here, so clicks register only in ENABLE.
                    m_BtnCollider.enabled = true;
                }
                break;
        }

	}
}

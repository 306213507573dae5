/*
 * Runs one pooled projectile from an attacker to a destination and then makes it deal damage
 * there. SetArrow resets the arrow through Enable and works out the start point, the destination
 * and the initial arc. It then picks Move, or Arrive when the skill speed is 0, and runs one step
 * at once. FixedUpdate is a state machine: Move steers toward the destination until within 10
 * units, and Arrive deals a hit every attack interval until the hit count is used up, then
 * disables the arrow. Every hit first rerolls the critical result and strength through
 * CriDamageCalculate, then applies life-steal through ProcessSuckBlood.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

public class Arrow : MonoBehaviour 
{
    /// <summary>
    /// Gates FixedUpdate; Enable sets it and Disable clears it.
    /// </summary>
    [HideInInspector]
    public bool m_Enable;

    public string m_ResourceName;
        
    private ArrowState m_ArrowState;
    /// <summary>
    /// Shared with the damage calls: CriDamageCalculate rewrites its m_isCritical and m_fAttackStr
    /// before each hit, so every AddDamage call sees that hit's values.
    /// </summary>
    private AttackData m_pAttackData;

    private Transform m_MyTransform;

    /// <summary>
    /// Vertical push added to the steering velocity; curved arrows start with 1.5 times the launch
    /// distance and it decays toward zero each step, giving an arc.
    /// </summary>
    private Vector3 m_UpForce;
    /// <summary>
    /// Position from the previous step, used to aim a curved arrow along its travel direction.
    /// </summary>
    private Vector3 m_vOldPos;

    /// <summary>
    /// Extra speed gained during Move, 70 units per second of flight.
    /// </summary>
    private float m_AddSpeed;
    private Vector3 m_TargetPos;
    /// <summary>
    /// Vertical aim offsets of half the HP-bar height, so the arrow flies from and to the middle of
    /// a unit rather than its base.
    /// </summary>
    private Vector3 m_TargetOffset;
    private Vector3 m_MyOffset;

    private Transform TargetObj;
    private Transform MasterObj;

    private bool m_isTargetisObj;

    /// <summary>
    /// Countdown to the next hit in Arrive; reset to 0 so the first Arrive step hits at once.
    /// </summary>
    private float m_fAttackLeftTime;
    /// <summary>
    /// Hits already dealt; also passed to AddDamage as the hit index.
    /// </summary>
    private int m_iCurAttackCnt;

    /// <summary>
    /// Set once all hits are dealt, so FixedUpdate stops while a fade-out tween finishes; cleared
    /// by Enable.
    /// </summary>
    private bool m_isDie;
    private bool m_MoveAttackOnce = true;
    private bool m_NearArrowTargetFix = true;
    private bool m_FirstActive = true;

    /// <summary>
    /// Units already hit while a piercing EnemyEnd arrow is in flight, so each takes path damage
    /// once per shot.
    /// </summary>
    private List<Heron> m_AlreadySendDamage = new List<Heron>();

    private AudioSource[] m_AudioSources;
    /// <summary>
    /// Last applied mute state, so Enable only changes the audio sources when the sound option
    /// differs.
    /// </summary>
    private bool m_isFXSoundOn = true;
    
    /// <summary>
    /// Set by SetState and cleared by the first step in the new state; Arrive uses it to snap to
    /// the destination exactly once.
    /// </summary>
    bool m_StateChangeActiveOnce = true;

    /// <summary>
    /// Mutes or unmutes every child audio source cached in Awake, so Awake must already have run.
    /// </summary>
    public void SetFXSoundOnOff(bool _isPlay)
    {
        for (int i = 0; i < m_AudioSources.Length; ++i)
        {
            m_AudioSources[i].mute = !_isPlay;
        }
    }

    /// <summary>
    /// Resets all per-shot state so a pooled arrow can be reused; setting right to Vector3.right
    /// clears any tilt left by an earlier curved flight.
    /// </summary>
    public void Enable()
    {
        m_Enable = true;
        m_MoveAttackOnce = true;
        m_AlreadySendDamage.Clear();

        m_ArrowState = ArrowState.None;
        m_MyTransform.right = Vector3.right;

        m_FirstActive = true;

        m_isTargetisObj = false;
        
        m_NearArrowTargetFix = true;

        m_AddSpeed = 0f;

        gameObject.SetActive(true);

        if (m_isFXSoundOn != Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.SoundFx))
        {
            SetFXSoundOnOff(Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.SoundFx));
            m_isFXSoundOn = Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.SoundFx);
        }

        m_fAttackLeftTime = 0f;
        m_iCurAttackCnt = 0;
        m_isDie = false;
    }

    /// <summary>
    /// The early return makes repeated calls harmless, for example a tween completing after the
    /// arrow was already disabled.
    /// </summary>
    public void Disable()
    {

        if (!m_Enable)
        {
            return;
        }

        m_Enable = false;
        m_AlreadySendDamage.Clear();


        gameObject.SetActive(false);
    }

    /// <summary>
    /// Caches the transform, gives every child particle renderer a high sorting order, including
    /// inactive ones, and sets every child audio source to 0.6 volume.
    /// </summary>
    void Awake()
    {
        m_MyTransform = transform;
        ParticleSystem [] PartSys = gameObject.GetComponentsInChildren<ParticleSystem>(true);

        for ( int i = 0; i < PartSys.Length; i++)
        {
            PartSys[i].GetComponent<Renderer>().sortingOrder = 32700;
        }

        m_AudioSources = gameObject.GetComponentsInChildren<AudioSource>(true);

        for (int AudioIndex = 0; AudioIndex < m_AudioSources.Length; AudioIndex++)
        {
            m_AudioSources[AudioIndex].volume = 0.6f;
        }
    }

    /// <summary>
    /// Needs m_MasterHeron and m_pSKT to be set; m_TargetHeron may be null and then gets a fixed
    /// 30-unit offset.
    /// </summary>
    public void SetArrow(AttackData _pAttackData)
    {
        Enable ();
        m_pAttackData = _pAttackData;

        if (m_pAttackData.m_TargetHeron == null)
        {
            m_TargetOffset = new Vector3(0f, 30f, 0f);

        }
        else
        {
            // For example, an HP-bar height of 80 aims 40 units above the target's position.
            m_TargetOffset = new Vector3(0f, m_pAttackData.m_TargetHeron.m_pCharInvenData.pCHT.m_HPBarHeight / 2f, 0f);
        }

        m_MyOffset = new Vector3(0f, m_pAttackData.m_MasterHeron.m_pCharInvenData.pCHT.m_HPBarHeight / 2f, 0f);


        // Center types lie 380 units from the current ally front line and EnemyEnd lies 660 units
        // from it, with the side flipped for non-ally attackers. For example, with the front line
        // at 100, an ally's EnemyCenter gives x = 480 and an enemy's gives x = -280.
        switch(m_pAttackData.m_pSKT.m_ArrivePosType)
        {
            case ArrowArrivePosType.Fixed:
                if ( _pAttackData.m_TargetHeron != null )
                {
                    m_TargetPos = _pAttackData.m_TargetHeron.transform.localPosition + m_TargetOffset;
                }         
                break;

            case ArrowArrivePosType.TargetPos:
                if ( _pAttackData.m_TargetHeron != null )
                {
                    m_TargetPos = _pAttackData.m_TargetHeron.transform.localPosition + m_TargetOffset;
                }
               
                break;
            case ArrowArrivePosType.AllyCenter:
                if (m_pAttackData.m_MasterHeron.m_isAlly == true)
                    m_TargetPos = new Vector3(-380f + Main.m_BattleManager.m_fCurAllyFrontLine, 0, 0);
                else
                    m_TargetPos = new Vector3(380f + Main.m_BattleManager.m_fCurAllyFrontLine, 0, 0);
                break;
            case ArrowArrivePosType.EnemyCenter:
                if (m_pAttackData.m_MasterHeron.m_isAlly == true)
                    m_TargetPos = new Vector3(380f + Main.m_BattleManager.m_fCurAllyFrontLine, 0, 0);
                else
                    m_TargetPos = new Vector3(-380f + Main.m_BattleManager.m_fCurAllyFrontLine, 0, 0);
                break;
          
            case ArrowArrivePosType.EnemyEnd:
                if (m_pAttackData.m_MasterHeron.m_isAlly == true)
                    m_TargetPos = new Vector3(660f + Main.m_BattleManager.m_fCurAllyFrontLine, 0, 0);
                else
                    m_TargetPos = new Vector3(-660f + Main.m_BattleManager.m_fCurAllyFrontLine, 0, 0);
                break;
        }

        
        m_MyTransform.localPosition = m_pAttackData.m_MasterHeron.transform.localPosition + m_MyOffset;
        m_MyTransform.localRotation = Quaternion.Euler(0, 0, 0);
        m_vOldPos = m_MyTransform.localPosition;

        // Distance from the launch point to the destination; at 400 units a curved arrow starts
        // with an upward push of 600.
        Vector3 CalcVec = m_TargetPos - (m_pAttackData.m_MasterHeron.transform.localPosition + m_MyOffset);

        if (m_pAttackData.m_pSKT.m_isCurved == 1)
            m_UpForce = new Vector3(0f, CalcVec.magnitude * 1.5f  , 0f);
        else
            m_UpForce = new Vector3(0f, 0f, 0f);


        if(m_pAttackData.m_pSKT.m_ArrowSpeed == 0)
        {
            SetState(ArrowState.Arrive);
        }
        else
        {
            SetState(ArrowState.Move);

        }

        // Runs the first step immediately, so a speed-0 arrow lands and can hit on the same call
        // as SetArrow.
        FixedUpdate();
    }
    
	 void SetState(ArrowState _ArrowState)
	 {
		m_StateChangeActiveOnce = true;
		m_ArrowState = _ArrowState;
	 }
	
    void FixedUpdate()
    {
        if (m_isDie == true)
            return;

        if (!m_Enable)
        {
            return;
        }

        switch (m_ArrowState)
        {


            case ArrowState.None:
                if (m_StateChangeActiveOnce == true)
				{	
				
					m_StateChangeActiveOnce = false;
					
				}
				break;
            case ArrowState.Move:
                {
                    if (m_StateChangeActiveOnce == true)
					{	
					
						m_StateChangeActiveOnce = false;						
					}
                    
                    // TargetPos arrows home in on the target's current position each step; Fixed
                    // arrows keep the point chosen at launch.
                    if (m_pAttackData.m_pSKT.m_ArrivePosType == ArrowArrivePosType.TargetPos)
                    {
                        if (m_pAttackData.m_TargetHeron != null)
                        {
                            m_TargetPos = m_pAttackData.m_TargetHeron.transform.localPosition + m_TargetOffset;
                        }
                    }
                    
                    m_AddSpeed = m_AddSpeed + (70f * Time.deltaTime);
                    Vector3 ToArrowArrive = m_TargetPos - m_MyTransform.localPosition;
                   
                    m_UpForce = Vector3.Lerp(m_UpForce, new Vector3(0f, 0f, 0f), 0.05f);

                    // Velocity is the direction times (700 + accumulated speed), plus the arc
                    // push, scaled by the elapsed time and the skill speed over 100. For example,
                    // at speed 100 with no extra speed and a 0.02 s step, the straight-line move
                    // is 14 units; at speed 200 it is 28.
                    Vector3 NewVec = (m_UpForce + ToArrowArrive.normalized * (700f + m_AddSpeed)) * Time.deltaTime * ((float)m_pAttackData.m_pSKT.m_ArrowSpeed /100f);
                    
                    m_MyTransform.localPosition = m_MyTransform.localPosition + NewVec;

                    // Curved arrows turn to face the direction they moved this step.
                    if (m_pAttackData.m_pSKT.m_isCurved == 1)
                        m_MyTransform.right = (m_MyTransform.localPosition - m_vOldPos).normalized;

                    m_vOldPos = m_MyTransform.localPosition;
                    float fMagnitude = (m_MyTransform.localPosition - m_TargetPos).magnitude;


                	if( ( m_MyTransform.localPosition - m_TargetPos ).magnitude < 10f)
                    {
                    	SetState(ArrowState.Arrive);
                    }
                    
                    
                    // EnemyEnd arrows pierce: each step damages units near the current position,
                    // each unit once per shot, with hit index 0, a fresh critical roll and
                    // life-steal.
                    if (m_pAttackData.m_pSKT.m_ArrivePosType == ArrowArrivePosType.EnemyEnd)
                    {
                        List<Heron> pTargetList = Main.m_BattleManager.GetArrowNearUnits(m_pAttackData, transform.localPosition);
                        for (int i = 0; i < pTargetList.Count; i++)
                        {
                            Heron AttackedHeron = m_AlreadySendDamage.Find(delegate(Heron rdm) { return rdm == pTargetList[i]; });
                            if (AttackedHeron == null)
                            {
                                CriDamageCalculate();
                                pTargetList[i].AddDamage(m_pAttackData, pTargetList[i], 0);
                                ProcessSuckBlood();

                                m_AlreadySendDamage.Add(pTargetList[i]);
                            }
                        }
                    }

                    break;
                }

            case ArrowState.Arrive:

                // On the first Arrive step the arrow drops to y = 0 at the destination; EnemyEnd
                // arrows end here without the timed hits.
                if (m_StateChangeActiveOnce == true)
                {
					
					m_StateChangeActiveOnce = false;

                    m_TargetPos.y = 0f;
                    m_MyTransform.localPosition = m_TargetPos;

                    if (m_pAttackData.m_pSKT.m_ArrivePosType == ArrowArrivePosType.EnemyEnd)
                    {
                        Disable();

                        return;
                    }
                }
                // Sticks to the target's position while the skill says to follow it and the target
                // still exists.
                if (m_pAttackData.m_pSKT.m_isArriveFollowTarget == 1)
                {
                    if (m_pAttackData.m_TargetHeron != null)
                    {
                        m_MyTransform.transform.localPosition = m_pAttackData.m_TargetHeron.transform.localPosition;
                    }
                }

                // Bonus hits from the five rune slots and the special weapon apply only to skills
                // with more than one base hit, and are recounted every step. For example, base 3
                // with a +2 rune gives 5 hits.
                int _addAttackCnt = 0;

                if (m_pAttackData.m_MasterHeron != null)
                {
                    for (int i = 0; i < 5; ++i)
                    {
                        RuneTable _runeTable = Main.m_GameTableManager.Find_RNT_Table((int)m_pAttackData.m_MasterHeron.m_pCharInvenData.m_RuneIndexes[i]);
                        if (_runeTable != null)
                        {
                            RuneBuffArrayType _runeType = (RuneBuffArrayType)_runeTable.RuneEffects;
                            switch (_runeType)
                            {
                                case RuneBuffArrayType.SkillAttackCountUp:
                                    if (m_pAttackData.m_pSKT.m_AttackCnt > 1)
                                    {
                                        _addAttackCnt += (int)((float)_runeTable.RuneEffectsValue);
                                    }
                                    break;
                            }
                        }
                    }
                }

                if (m_pAttackData.m_MasterHeron != null)
                {
                    SpecialWeaponTable _weaponTable = Main.m_GameTableManager.Find_SWT_Table((int)m_pAttackData.m_MasterHeron.m_pCharInvenData.m_SpecialWeaponIndex);
                    if (_weaponTable != null)
                    {
                        RuneBuffArrayType _eType = (RuneBuffArrayType)_weaponTable.m_WeaponEffect;
                        switch (_eType)
                        {
                            case RuneBuffArrayType.SkillAttackCountUp:
                                if (m_pAttackData.m_pSKT.m_AttackCnt > 1)
                                {
                                    _addAttackCnt += (int)(_weaponTable.m_WeaponEffectValue);
                                }
                                break;
                        }
                    }
                }

                m_fAttackLeftTime = m_fAttackLeftTime - Time.deltaTime;

                if (m_fAttackLeftTime <= 0f)
                {
                    m_fAttackLeftTime = m_pAttackData.m_pSKT.m_fAttackInterval;

                    List<Heron> pTargetList = new List<Heron>();

                    // Single-target skills hit m_TargetHeron; other skills hit the units the
                    // battle manager reports near the arrow.
                    if (m_pAttackData.m_pSKT.m_isMultiTarget == 0)
                    {
                        pTargetList.Add(m_pAttackData.m_TargetHeron);
                    }
                    else
                    {
                        pTargetList = Main.m_BattleManager.GetArrowNearUnits(m_pAttackData, transform.localPosition);
                    }

                    for (int i = 0; i < pTargetList.Count; i++)
                    {
                        if (pTargetList[i] != null)
                        {
                            CriDamageCalculate();

                            pTargetList[i].AddDamage(m_pAttackData, pTargetList[i], m_iCurAttackCnt);
                            ProcessSuckBlood();

                        }
                    }
                    m_iCurAttackCnt++;

                    // Single-hit skills fade out over one attack interval before Disable, and
                    // m_isDie stops further steps in the meantime; multi-hit skills disable at
                    // once.
                    if (m_iCurAttackCnt >= m_pAttackData.m_pSKT.m_AttackCnt + _addAttackCnt)
                    {
                        m_isDie = true;

                        if (m_pAttackData.m_pSKT.m_AttackCnt == 1)
                        {
                            LeanTween.value(gameObject, 1f, 0f, m_pAttackData.m_pSKT.m_fAttackInterval).setOnUpdate(
                                             (float _Update)            =>  {                                                    
                                                }).setEase(LeanTweenType.easeInSine)
                                                 .setOnComplete(() => {Disable(); return; });
                        }
                        else
                        {
                            Disable();
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// On stages other than LogBridge and PVP, applies to the attacker an attack whose strength is
    /// the suck percent of the base strength, using skill row 54. For example, a base of 1000 at 5
    /// percent gives 50. It uses the default strength, so critical and potion boosts are not
    /// included.
    /// </summary>
    void ProcessSuckBlood()
    {
        if (Main.m_Stage.m_StageType != StageType.LogBridge && Main.m_Stage.m_StageType != StageType.PVP)
        {
            if (m_pAttackData.m_MasterHeron != null)
            {
                float CurSuckPercent = (float)m_pAttackData.m_MasterHeron.m_CharStateValue.m_CurSuckPercent;

                if ( CurSuckPercent > 0f ) 
                {
                    AttackData _pReturnAttackData = new AttackData();
                    _pReturnAttackData.m_fDefalutAttackStr = (double)m_pAttackData.m_fDefalutAttackStr /100  * CurSuckPercent;
                    _pReturnAttackData.m_fAttackStr = _pReturnAttackData.m_fDefalutAttackStr;
                    _pReturnAttackData.m_fCriPercent = m_pAttackData.m_fCriPercent;
                    _pReturnAttackData.m_isCritical = false;
                    _pReturnAttackData.m_pSKT = Main.m_GameTableManager.Find_SKT_Table(54);
                    _pReturnAttackData.m_MasterHeron = m_pAttackData.m_MasterHeron;
                    _pReturnAttackData.m_TargetHeron = m_pAttackData.m_MasterHeron;
                    m_pAttackData.m_MasterHeron.AddDamage(_pReturnAttackData, m_pAttackData.m_MasterHeron, m_iCurAttackCnt);
                }
            }
        }
    }

    /// <summary>
    /// Starts again from the default strength each time so boosts don't pile up across hits, then
    /// rolls 0–100 against the critical percent. For group-0 allies, potion 122 adds 20% to
    /// strength and potion 123 raises the critical chance by a tenth of itself (30 becomes 33). On
    /// a critical, passive slots 0 and 1 add or remove their percent and the critical-damage
    /// multiplier follows. The artifact multiplier then applies to every hit. For example, 1000
    /// with potion 122 gives 1200; a +10% passive gives 1320, and a 1.5 multiplier gives 1980.
    /// </summary>
    void CriDamageCalculate()
    {
        float CriPer = UnityEngine.Random.Range(0f, 100f);
        m_pAttackData.m_isCritical = false;
        m_pAttackData.m_fAttackStr = m_pAttackData.m_fDefalutAttackStr;
        float fCriPer = m_pAttackData.m_fCriPercent;

        if (m_pAttackData.m_MasterHeron.m_isAlly == true)
        {
            if (m_pAttackData.m_MasterHeron.m_iGroup == 0)
            {
                if (Main.m_UsePotionWindow.GetPotionState(122) == true)
                {
                    m_pAttackData.m_fAttackStr = m_pAttackData.m_fAttackStr + (m_pAttackData.m_fAttackStr / 100f * 20f);
                }

                if (Main.m_UsePotionWindow.GetPotionState(123) == true)
                {
                    fCriPer = fCriPer + (fCriPer / 100f * 10f);
                }
            }
        }

        if (CriPer < fCriPer)
        {
            m_pAttackData.m_isCritical = true;

            float fCriMul = (float)m_pAttackData.m_MasterHeron.m_CharStateValue.m_fCurCriDamUp;
            PassiveTable _pPsvTable = Main.m_GameTableManager.Find_PSV_Table(m_pAttackData.m_MasterHeron.m_pCharInvenData.pCHT.m_PassiveIndex);
            for (int i = 0; i < 2; ++i)
            {
                if (_pPsvTable != null)
                {
                    switch (_pPsvTable.m_iPSVType[i])
                    {
                        case (int)PassiveArrayType.AddATKPercent:
                            m_pAttackData.m_fAttackStr += m_pAttackData.m_fAttackStr / 100f * (float)_pPsvTable.m_iPSVValue[i];
                            break;
                        case (int)PassiveArrayType.RedeceATKPercent:
                            m_pAttackData.m_fAttackStr -= m_pAttackData.m_fAttackStr / 100f * (float)_pPsvTable.m_iPSVValue[i];
                            break;
                    }
                }
            }

			m_pAttackData.m_fAttackStr = (double)m_pAttackData.m_fAttackStr * fCriMul;               
        }


        m_pAttackData.m_fAttackStr = (double)m_pAttackData.m_fAttackStr * Main.m_BattleManager.GetArtifactAttackDamageMultiple(m_pAttackData.m_MasterHeron);
    }
 }

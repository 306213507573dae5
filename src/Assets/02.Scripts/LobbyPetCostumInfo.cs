/*
 * Shows a pet's localized name and its 3D model inside a UI sorting controller, and runs a delayed
 * speech balloon. SetData, or UpdateWindow, which reapplies the stored pet, hides any balloon and
 * rebuilds the model. SetTalk arms the balloon, and Update counts down the delay, shows the
 * balloon, then hides it after its display time. CloseWindow clears the spawned model and stops
 * the controller.
 */
using UnityEngine;

public class LobbyPetCostumInfo : MonoBehaviour
{

  public UILabel m_NameLabel;
  public UISprite m_StarSprite;

  public InGUICharSortingController m_InGUICharSortingController;

  PetTable m_pPET;

  public GameObject TalkObj;
  public UISprite TalkBalloonSprite;
  public UILabel TalkLabel;

  /// <summary>
  /// Seconds the balloon stays visible once shown; SetTalk sets it to 2 and Update counts it down.
  /// </summary>
  public float TalkBoxShowLeftTime;

  /// <summary>
  /// Delay before the balloon appears; for example SetTalk("Hi", 3) shows it after 3 seconds, and
  /// Update hides it 2 seconds after that.
  /// </summary>
  float m_TalkStartLeftTime;

  [HideInInspector]
  public int m_TalkUse = 0;

  public void SetTalk(string _Message, float MessageShowLeftTime)
  {
    m_TalkUse++;
    m_TalkStartLeftTime = MessageShowLeftTime;


    TalkLabel.text = _Message;

    TalkBoxShowLeftTime = 2f;
  }

  // Use this for initialization
  void Start()
  {

  }

  public void CloseWindow()
  {
    NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
    m_InGUICharSortingController.Stop();
  }

  public void UpdateWindow()
  {
    SetData(m_pPET);
  }

  public void SetData(PetTable _pPET)
  {
    if(TalkObj != null)
    {
      TalkObj.SetActive(false);
      TalkBoxShowLeftTime = 0f;
    }

      m_pPET = _pPET;
    m_NameLabel.text = string.Format("{0}", m_pPET.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);

    // Removes the previous pet model so that only the new one sits under the controller.
    NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
  
   
      GameObject go = null;
      go = (GameObject)Instantiate(Resources.Load(m_pPET.m_PetModelName));
      Animator anim = go.GetComponentInChildren<Animator>();
      if (anim != null)
      {
        // With root motion off, the animation cannot move the model away from the controller's
        // origin.
        anim.applyRootMotion = false;
      }
      NGUITools.SetChildLayer(go.transform, LayerMask.NameToLayer("NGUI"));
      if (go != null)
      {

        Transform new_list = go.transform;
        new_list.parent = m_InGUICharSortingController.gameObject.transform;
        new_list.localPosition = Vector3.zero;
        new_list.localRotation = Quaternion.identity;
        new_list.localScale = Vector3.one;
        new_list.gameObject.layer = m_InGUICharSortingController.gameObject.layer;

      }
    
    // Init runs after the model is attached, so the controller picks up the new child.
    m_InGUICharSortingController.Init();
  }

  // Update is called once per frame
  void Update()
  {
    if(TalkObj != null)
    {
      m_TalkStartLeftTime -= Time.deltaTime;
      if(m_TalkStartLeftTime <= 0f)
      {
        if(TalkObj.activeSelf == false)
        {
          TalkObj.SetActive(true);
        }

        // If SetData left this at 0 after the delay had already run out, the zero still enters
        // here, so the balloon is shown and hidden again within one frame.
        if (TalkBoxShowLeftTime >= 0f)
        {
          TalkBoxShowLeftTime -= Time.deltaTime;

          if (TalkBoxShowLeftTime <= 0f)
          {
            TalkBoxShowLeftTime = 0f;
            // A huge delay keeps the balloon from reappearing until the next SetTalk resets it.
            m_TalkStartLeftTime = 9999999;

            if (TalkObj.activeSelf == true)
            {
              TalkObj.SetActive(false);
            }
          }
        }
      }
    }   
  }
}

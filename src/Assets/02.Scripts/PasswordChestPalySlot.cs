/*
 * Shows a password chest attempt: four number slots restored from a saved state string, the same
 * values passed to the play window's buttons, and an attempt count against that window's maximum.
 */
using UnityEngine;


public class PasswordChestPalySlot : MonoBehaviour
{
  [HideInInspector]
  public bool m_isUse = false;

  public UILabel m_CurMaxCntLabel;
  public PasswordChestPalySlotNumber[] m_PasswordChestPalySlotNumbers = new PasswordChestPalySlotNumber[4];

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {
  }

  /// <summary>
  /// _State must hold at least eight comma-separated integers; entry i pairs with entry i + 4, so
  /// "1,2,3,4,0,1,0,1" gives slot 0 the pair (1, 0), and any non-integer entry makes int.Parse
  /// throw.
  /// </summary>
  public void SetData(int iCnt, string _State)
  {
    string[] sT = _State.Split(',');

    for (int i = 0; i < 4; i++)
    {
      m_PasswordChestPalySlotNumbers[i].Init(int.Parse(sT[i]), int.Parse(sT[i + 4]));
      Main.m_PWChestPlayWindow.m_PasswardChestPlayingbtns[i].SetLastState(int.Parse(sT[i]), int.Parse(sT[i + 4]));
    }

    m_CurMaxCntLabel.text = string.Format("{0} / {1}", iCnt, Main.m_PWChestPlayWindow.m_MaxTryCnt);
  }
}

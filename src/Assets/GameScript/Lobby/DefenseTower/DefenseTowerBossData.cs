/*
 * Plain data holder pairing a win value with a dropped special weapon index.
 */
using UnityEngine;

public class DefenseTowerBossData  
{



    public int m_isWin; 
    public int m_DropSpecialWeaponIndex = 0;



}

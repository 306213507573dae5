/*
 * Shows the intro sprite that matches the saved language choice when the object starts.
 */
using UnityEngine;

public class IntroTextChangeLanguage : MonoBehaviour
{
    public SpriteRenderer pSP;
    public Sprite m_Sprite_Kor;
    public Sprite m_Sprite_Eng;
    public Sprite m_Sprite_Jap;

	// Use this for initialization
	void Start ()
    {
        // Index 0 picks the Korean sprite, 1 English and 2 Japanese; any other index leaves the
        // renderer's sprite as it was.
        if (Main.m_UserData.m_SelectedLanguageIndex == 0)
        {
            pSP.sprite = m_Sprite_Kor;
        }
        if (Main.m_UserData.m_SelectedLanguageIndex == 1)
        {
            pSP.sprite = m_Sprite_Eng;
        }
        if (Main.m_UserData.m_SelectedLanguageIndex == 2)
        {
            pSP.sprite = m_Sprite_Jap;
        }
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}

/*
 * Shows one daily reward: its icon and amount, plus a claimed stamp that appears for rewards
 * already taken and plays an animation for the reward just taken.
 */
using UnityEngine;

public class DayRewardSlot : MonoBehaviour
{
    public UISprite m_ItemImageSprite;
    public UILabel m_ItemNameLabel;
    public UISprite m_GetImageSprite;


    public void SetData(DayRewardTable _pDRT, int _iGetDayRewardArrayIndex) {
        // Type 0 shows a coin icon with a G suffix and type 1 a ruby icon; any other type leaves
        // icon and text unchanged.
        if (_pDRT.RewardType == 0)
        {
            m_ItemImageSprite.spriteName = "ui_shop_coin4";
            m_ItemNameLabel.text = string.Format("{0}G", _pDRT.RewardCnt);
        }
        if (_pDRT.RewardType == 1)
        {
            m_ItemImageSprite.spriteName = "ui_shop_ruby3";
            m_ItemNameLabel.text = string.Format("{0}", _pDRT.RewardCnt);
        }

        // Rewards with an index below the claimed index show the stamp at once; above it, the
        // stamp is left as it was.
        if (_pDRT.m_Index < _iGetDayRewardArrayIndex)
        {
            m_GetImageSprite.gameObject.SetActive(true);
        }

        if (_pDRT.m_Index == _iGetDayRewardArrayIndex)
        {
            // The stamp starts at double size and shrinks to normal over one second while fading
            // in. When the fade ends, it gets a short punch shake and a sound plays.
            m_GetImageSprite.gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
            m_GetImageSprite.gameObject.SetActive(true);

            LeanTween.scale(m_GetImageSprite.gameObject, new Vector3(1.0f, 1.0f, 1.0f), 1.0f).setEase(LeanTweenType.easeInQuint);

            LeanTween.value(gameObject, 0.0f, 1.0f, 1.0f)
                .setOnUpdate((float val) => { m_GetImageSprite.alpha = val; })
                .setEase(LeanTweenType.easeInQuint)
                .setOnComplete(() => { LeanTween.move(m_GetImageSprite.gameObject, new Vector2(0.01f, 0.01f), 0.15f).setEase(LeanTweenType.punch).setLoopClamp().setRepeat(1);
                Main.m_SFXManager.PlaySound("Sword4");
                });
        }
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

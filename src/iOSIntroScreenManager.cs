using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chooses intro artwork and layout from the screen's height-to-width ratio.
/// </summary>
public class iOSIntroScreenManager : MonoBehaviour
{
    public UnityEngine.UI.Image introImage;

    public Sprite[] iPhoneSprite;

    public Sprite[] iPadSprite;

    public Sprite[] iPhonexSprite;

    public Sprite[] introSprites;

    public Sprite[] ratio2IntroSprites;

    public Sprite[] tabletSprite;

    public GameObject tapToContinue;

    public GameObject progressBar;

    private void Awake()
    {
        float num = (float)Screen.height / (float)Screen.width;
        // A ratio of 2 or more, e.g. 2436/1125 ≈ 2.17, uses the tall artwork, sets isPhoneX and
        // scales the image to 0.724.
        if (num >= 2f)
        {
            RALVENIXGameConstants.isPhoneX = true;
            this.introImage.sprite = this.ratio2IntroSprites[UnityEngine.Random.Range(0, this.ratio2IntroSprites.Length)];
            this.introImage.transform.localScale = new Vector2(1f * 0.724f, 1f * 0.724f);
            this.introImage.SetNativeSize();
        }
        else
        {
            // The exact float comparison matches only a screen whose ratio is exactly 1.6, e.g.
            // 1280/800.
            if (DeviceSize.isPhone() || num == 1.6f)
            {
                this.introImage.sprite = this.introSprites[UnityEngine.Random.Range(0, this.introSprites.Length)];
                // The prompt and progress bar are moved only for phone artwork; the tablet branch
                // leaves them at their scene positions.
                this.tapToContinue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -569f);
                this.progressBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(2f, -549f);
            }
            else
            {
                this.introImage.sprite = this.tabletSprite[0];
            }
            this.introImage.SetNativeSize();
        }
    }
}

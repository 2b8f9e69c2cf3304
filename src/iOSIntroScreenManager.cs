/*
 * Picks the intro splash sprite in Awake from the screen's height-to-width ratio. Tall screens get
 * a random tall sprite, scaled down and flagged as phone X. Phones, or a ratio of exactly 1.6, get
 * a random standard sprite with the prompt and progress bar moved. Any other screen gets the first
 * tablet sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class iOSIntroScreenManager : MonoBehaviour
{
    public Image introImage;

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
        float ratio = (float)Screen.height / Screen.width;
        // For example, 2436 by 1125 gives about 2.17 and takes this branch.
        if (ratio >= 2f)
        {
            RALVENIXGameConstants.isPhoneX = true;
            // Integer Random.Range excludes its upper bound, so it can return any index from 0 to
            // Length minus 1.
            introImage.sprite = ratio2IntroSprites[UnityEngine.Random.Range(0, ratio2IntroSprites.Length)];
            introImage.transform.localScale = new Vector2(0.724f, 0.724f);
            introImage.SetNativeSize();
        }
        else
        {
            if (DeviceSize.isPhone() || ratio == 1.6f)
            {
                introImage.sprite = introSprites[UnityEngine.Random.Range(0, introSprites.Length)];
                tapToContinue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -569f);
                progressBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(2f, -549f);
            }
            else
            {
                introImage.sprite = tabletSprite[0];
            }
            introImage.SetNativeSize();
        }
    }
}

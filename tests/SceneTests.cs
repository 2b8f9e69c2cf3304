/*
 * Loads scenes at given screen sizes to check which intro artwork is chosen, and presses the
 * ByteBuffer sample scene's buttons in order.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests : GameTest
{
    [Theory]
    [InlineData(1125, 2436, 458f, "intro_ratio2", 0.724f, true, -420f)]
    [InlineData(800, 1280, 160f, "intro", 1f, false, -569f)]
    [InlineData(1536, 2048, 264f, "intro_tablet", 1f, false, -420f)]
    public void IntroPicksArtworkByScreenRatio(int width, int height, float dpi, string sprite, float scale, bool isPhoneX, float tapToContinueY)
    {
        // The height-to-width ratios are 2436/1125 ≈ 2.17 (intro_ratio2, scaled down and marked
        // isPhoneX), 1280/800 = 1.6 (intro) and 2048/1536 ≈ 1.33 (intro_tablet).
        Player.Load("Intro", width, height, dpi);

        Image image = GameObject.Find("IntroImage").GetComponent<Image>();
        Assert.Equal(sprite, image.sprite.name);
        // The image is expected at the sprite's own pixel size.
        Assert.Equal(new Vector2(image.sprite.rect.width, image.sprite.rect.height), image.size);
        Assert.Equal(scale, image.transform.localScale.x);
        Assert.Equal(isPhoneX, RALVENIXGameConstants.isPhoneX);
        Assert.Equal(tapToContinueY, GameObject.Find("TapToContinue").GetComponent<RectTransform>().anchoredPosition.y);
    }

    [Fact]
    public void ByteBufferButtonsMakeASpriteForEachSample()
    {
        ByteBuffer._isInited = false;
        // The flag is cleared and the private static buffer is nulled by reflection, so ByteBuffer
        // starts uninitialized even if an earlier test set it up.
        typeof(ByteBuffer).GetField("buffer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Player.Load("ByteBuffer");
        Player.Frame("Create Sprites");
        // Before the buffer is set up, Create Sprites is expected to report 0% usage.
        Assert.Contains("Buffer usage is now 0%", log.ToString());
        Player.Frame("Set Buffer size");
        Player.Frame("Init Buffer");
        Player.Frame("Create Sprites");

        Assert.Equal(100, ByteBuffer.Size);
        Assert.Contains("screen: blank_large 256x128, blank_small 64x32", log.ToString());
        // The small sample's bytes stay in the buffer, keyed by their full asset path.
        Assert.True(ByteBuffer.HasBytes(Application.dataPath + "/AssetPacks/ByteBuffer/Samples/blank_small.png"));
    }
}

/*
 * Turns the bytes that ByteBuffer.GetBytes gives for a file into a sprite over the whole texture
 * with a centred pivot, or gives null when there are no bytes; LoadImage replaces the 2x2 starting
 * size.
 */
using UnityEngine;

/// <summary>
/// Makes sprites from image bytes held in the ByteBuffer.
/// </summary>
public static class SpriteXT
{
    public static Sprite CreateSprite(string fileName, TextureFormat format, bool mipmap, TextureWrapMode wrapMode)
    {
        byte[] bytes = ByteBuffer.GetBytes(fileName, true);
        if (bytes == null)
            return null;

        Texture2D texture = new Texture2D(2, 2, format, mipmap);
        texture.wrapMode = wrapMode;
        texture.LoadImage(bytes);

        return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Icons by id (reward types, placeholders). The art is not shipped, so every id gets a blank
/// sprite named after it, made once and reused.
/// </summary>
public static class SpriteProvider
{
    static Dictionary<string, Sprite> spriteDict = new Dictionary<string, Sprite>();

    public static Sprite GetSprite(string id)
    {
        string key = id ?? string.Empty;
        Sprite sprite;
        if (!spriteDict.TryGetValue(key, out sprite) || sprite == null)
        {
            sprite = Sprite.Create(null, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            sprite.name = key;
            spriteDict[key] = sprite;
        }
        return sprite;
    }
}

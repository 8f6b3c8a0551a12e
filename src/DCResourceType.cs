/// <summary>
/// Unity asset class a DCResourceObject loads its path as.
/// </summary>
public enum DCResourceType
{
    GameObject,
    Sprite,
    Texture2D,
    Material,
    AudioClip
}

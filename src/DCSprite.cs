using UnityEngine;

/// <summary>
/// Holds a sprite that is filled in later, such as the player's icon once the game service has
/// loaded it.
/// </summary>
public class DCSprite
{
    private Sprite _val;

    public Sprite Val
    {
        get { return _val; }
        set { _val = value; }
    }
}

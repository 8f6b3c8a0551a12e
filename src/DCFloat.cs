using System;

/// <summary>
/// A float holder, the type of GameData's stick axes: the joystick writes Val and the ship
/// controller reads it each frame.
/// </summary>
[Serializable]
public class DCFloat
{
    [UnityEngine.SerializeField]
    private float _val;

    public DCFloat()
    {
    }

    public DCFloat(float val)
    {
        _val = val;
    }

    public float Val
    {
        get { return _val; }
        set { _val = value; }
    }
}

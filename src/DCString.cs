using System;

/// <summary>
/// A saved string that tells its listeners when it changes. Setting Val to a different value
/// raises OnValChange with the new value. Listeners are not saved.
/// </summary>
[Serializable]
public class DCString
{
    [UnityEngine.SerializeField]
    private string _val;

    [field: NonSerialized]
    public event Action<string> OnValChange;

    public DCString()
    {
    }

    public DCString(string val)
    {
        _val = val;
    }

    public string Val
    {
        get { return _val; }
        set
        {
            if (_val == value)
            {
                return;
            }
            _val = value;
            if (OnValChange != null)
            {
                OnValChange(_val);
            }
        }
    }
}

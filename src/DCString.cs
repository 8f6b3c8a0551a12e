using System;

/// <summary>
/// A saved string that tells its listeners when it changes. Adding a listener hands it the current
/// value at once; setting Val to a different value calls it again with the new value. Listeners
/// are not saved.
/// </summary>
[Serializable]
public class DCString
{
    [UnityEngine.SerializeField]
    private string _val;

    [NonSerialized]
    private Action<string> _listeners;

    public event Action<string> OnValChange
    {
        add { _listeners += value; value(_val); }
        remove { _listeners -= value; }
    }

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
            if (_listeners != null)
            {
                _listeners(_val);
            }
        }
    }
}

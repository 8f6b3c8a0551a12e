using System;

/// <summary>
/// A saved int that tells its listeners when it changes. Both events add to one list of listeners:
/// adding through OnValChange hands the listener the current value at once, adding through
/// OnValChangeNoAction does not, and either -= removes it. Setting Val to a different value calls
/// each listener once with the new value; setting the same value calls none. Listeners are not saved.
/// </summary>
[Serializable]
public class DCInt
{
    [UnityEngine.SerializeField]
    private int _val;

    [NonSerialized]
    private Action<int> _listeners;

    public event Action<int> OnValChange
    {
        add { _listeners += value; value(_val); }
        remove { _listeners -= value; }
    }

    public event Action<int> OnValChangeNoAction
    {
        add { _listeners += value; }
        remove { _listeners -= value; }
    }

    public DCInt()
    {
    }

    public DCInt(int val)
    {
        _val = val;
    }

    public int Val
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

using System;
using UnityEngine;

/// <summary>
/// A level with experience toward the next one. Raising Exp converts whole levels' worth of
/// experience into levels, so after `Exp += n` Level may be higher. A level counts as full at
/// GetMaxLevel() - 1: no experience turns into levels beyond it. Levels are zero-based.
/// </summary>
[Serializable]
public class LevelExp
{
    [SerializeField]
    private int _level;
    [SerializeField]
    private int _exp;

    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    public int Exp
    {
        get { return _exp; }
        set
        {
            _exp = value;
            // Example with the default curve: level 0 needs 100, so Exp 130 becomes level 1 with
            // 30 left.
            while (_level < GetMaxLevel() - 1 && _exp >= GetRequireExpForLevel(_level))
            {
                _exp -= GetRequireExpForLevel(_level);
                _level++;
            }
        }
    }

    public virtual int GetMaxLevel()
    {
        return 10;
    }

    /// <summary>
    /// Experience needed to go from targetLevel to the next level; -1 means the current level.
    /// </summary>
    public virtual int GetRequireExpForLevel(int targetLevel = -1)
    {
        if (targetLevel < 0)
            targetLevel = _level;
        return 100 + targetLevel * 50;
    }
}

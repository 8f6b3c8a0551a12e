using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A saved timer driven by TimerBuildRecord: one id, a queue of items (one option string each)
/// that finish one after another, each taking _buildDurarion seconds, and the callback named by
/// _callbackString. _buildStartTime is the OLE date the running item started; _buildEndRealTime
/// is when it ends in Time.realtimeSinceStartup units, only meaningful in the session that set it
/// (TimerBuildRecord.InitTimer rebuilds it after a load).
/// </summary>
[Serializable]
public class BuildRecordData
{
    public string _buildtemId;
    public double _buildStartTime;
    public float _buildDurarion;
    public float _buildEndRealTime;
    public string _callbackString;
    public List<string> _options;
    /// <summary>True once a reward ad has shortened this timer.</summary>
    public bool _isWatch;

    /// <summary>
    /// A timer starting now with one item.
    /// </summary>
    public BuildRecordData(string id, float duration, string callbackString, string options)
        : this(id, DateTime.Now, duration, callbackString, options)
    {
    }

    /// <summary>
    /// A timer that started at startTime with one item; a start in the past shortens what is left.
    /// </summary>
    public BuildRecordData(string id, DateTime startTime, float duration, string callbackString, string options)
    {
        _buildtemId = id;
        _buildStartTime = startTime.ToOADate();
        _buildDurarion = duration;
        _callbackString = callbackString;
        _options = new List<string>();
        _options.Add(options);
        _isWatch = false;
        float passed = (float)(DateTime.Now - startTime).TotalSeconds;
        _buildEndRealTime = Time.realtimeSinceStartup + duration - passed;
    }

    /// <summary>
    /// True when the running item is the last one queued.
    /// </summary>
    public bool IsOnlyOne()
    {
        return _options == null || _options.Count <= 1;
    }

    /// <summary>
    /// Queues one more item behind the running one.
    /// </summary>
    public void AppendItem(string options)
    {
        if (_options == null)
            _options = new List<string>();
        _options.Add(options);
    }

    /// <summary>
    /// Number of items queued, the running one included.
    /// </summary>
    public int GetBuildStackCount()
    {
        return _options == null ? 0 : _options.Count;
    }

    /// <summary>
    /// Takes the oldest item (the one that just finished) off the queue and returns its options;
    /// null when the queue is empty.
    /// </summary>
    public string PopItem()
    {
        if (_options == null || _options.Count == 0)
            return null;
        string item = _options[0];
        _options.RemoveAt(0);
        return item;
    }
}

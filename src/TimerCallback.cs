/*
 * Fires named one-shot callbacks once realtimeSinceStartup reaches a given absolute time. Awake
 * creates the shared static list, so the static methods rely on a TimerCallback having awoken
 * first. Update polls every updateInterval seconds and passes each due timer's name to its
 * callback. CancelTimer removes a timer without calling it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimerCallback : MonoBehaviour
{
    public static List<TimerEntity> timerList;
    private float nextUpdateTime;
    public float updateInterval = 0.1f;

    void Awake()
    {
        if (timerList == null)
        {
            timerList = new List<TimerEntity>();
        }
    }

    public static void CompleteTimer(string name)
    {
        int i = GetTimerIndex(name);
        if (i < 0)
        {
            return;
        }
        // The entry is removed before the callback runs, so during the callback the timer no longer
        // shows up in GetTimerIndex.
        TimerEntity entity = timerList[i];
        timerList.RemoveAt(i);
        entity.endCallback(entity.timerName);
    }

    public static void CancelTimer(string name)
    {
        int i = GetTimerIndex(name);
        if (i < 0)
        {
            return;
        }
        timerList.RemoveAt(i);
    }

    /// <summary>
    /// endRealTime is an absolute realtimeSinceStartup value, not a duration. A timer with the same
    /// name is replaced, so names added here stay unique.
    /// </summary>
    public static void AddTimer(string name, float endRealTime, Action<string> callback)
    {
        int i = GetTimerIndex(name);
        if (i >= 0)
        {
            timerList.RemoveAt(i);
        }

        TimerEntity entity = new TimerEntity();
        entity.endInRealTime = endRealTime;
        entity.timerName = name;
        entity.endCallback = callback;

        timerList.Add(entity);
    }

    /// <summary>
    /// Returns the last matching index, or -1 when none matches.
    /// </summary>
    public static int GetTimerIndex(string name)
    {
        for (int i = timerList.Count - 1; i >= 0; i--)
        {
            if (timerList[i].timerName == name)
            {
                return i;
            }
        }
        return -1;
    }

    void Update()
    {
        if (Time.realtimeSinceStartup >= nextUpdateTime)
        {
            nextUpdateTime = Time.realtimeSinceStartup + updateInterval;
            // The loop runs backwards so RemoveAt does not skip entries. Each entry is removed before
            // its callback runs, so a callback may add or remove timers.
            for (int i = timerList.Count - 1; i >= 0; i--)
            {
                if (Time.realtimeSinceStartup >= timerList[i].endInRealTime)
                {
                    TimerEntity entity = timerList[i];
                    timerList.RemoveAt(i);
                    entity.endCallback(entity.timerName);
                    // Clamps i when the callback shrank the list. With three timers, firing i = 2
                    // and a callback that removes the rest leaves Count 0, so i becomes 0 and the
                    // loop ends after i--.
                    i = Math.Min(i, timerList.Count);
                }
            }
        }
    }

    /// <summary>
    /// Being a struct, the copy taken before RemoveAt still holds the callback after the entry is
    /// gone.
    /// </summary>
    public struct TimerEntity
    {
        public string timerName;
        public float endInRealTime;
        public Action<string> endCallback;
    }
}

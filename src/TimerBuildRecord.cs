/*
 * Runs the timed records kept in the user data's build record list. InitTimer must run first: it
 * takes the list from UserData and reconciles each record against the wall clock, and until then
 * Update does nothing. Each record stores its start as an OLE date and its end as a
 * realtimeSinceStartup value. Update polls every updateInterval seconds and completes any record
 * whose end has passed. Completion drops a single-item record or restarts it with a full duration,
 * and then Callback dispatches on the record's callback string to DataClass.Instance.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class TimerBuildRecord : MonoBehaviour
{
    /// <summary>
    /// Once InitTimer runs this is the same list object as UserData.buildRecordList, so changes
    /// made here stay in the user data.
    /// </summary>
    public static List<BuildRecordData> timerList;

    private float nextUpdateTime;
    private static Dictionary<string, int> timerIndexCache;
    public float updateInterval = 0.1f;

    public static void CompleteTimer(string name)
    {
        int i = GetTimerIndex(name);
        if (i < 0)
        {
            return;
        }

        BuildRecordData buildRecord = timerList[i];
        if (buildRecord.IsOnlyOne())
        {
            timerList.RemoveAt(i);

        }
        else
        {
            // More items remain, so the record restarts from now with a full duration instead of
            // being removed.
            buildRecord._buildStartTime = DateTime.Now.ToOADate();
            buildRecord._buildEndRealTime = Time.realtimeSinceStartup + buildRecord._buildDurarion;
            buildRecord._isWatch = false;
        }
        Callback(buildRecord);
    }
    public static void CompleteTimer(BuildRecordData buildRecord)
    {
        if (buildRecord.IsOnlyOne())
        {
            timerList.Remove(buildRecord);
        }
        else
        {
            buildRecord._buildStartTime = DateTime.Now.ToOADate();
            buildRecord._buildEndRealTime = Time.realtimeSinceStartup + buildRecord._buildDurarion;
            buildRecord._isWatch = false;
        }
        Callback(buildRecord);
    }

    public static void ReduceTimer(BuildRecordData buildRecord, float time)
    {
        // Moves both the stored start and the real-time end earlier by the same number of seconds,
        // so the remaining time shrinks while the duration stays the same.
        buildRecord._buildStartTime = DateTime.FromOADate(buildRecord._buildStartTime).AddSeconds(-time).ToOADate();
        buildRecord._buildEndRealTime -= time;
        buildRecord._isWatch = true;

        // Every UITimeGauge in the scene is told to refresh, because the remaining time it shows
        // is now stale.
        var ts = FindObjectsOfType<UITimeGauge>();
        for (int i = 0; i < ts.Length; i++)
        {
            Debug.Log("name : " + ts[i].name);
            ts[i].OnChangeTime();
        }
    }

    public static void CancelTimer(string name)
    {
        int i = GetTimerIndex(name);
        if (i < 0)
        {
            return;
        }

        BuildRecordData buildRecord = timerList[i];
        if (buildRecord.IsOnlyOne())
        {
            timerList.RemoveAt(i);
        }
        else
        {
            // Drops the most recently added option and fires no callback; the running item keeps
            // its times.
            buildRecord._options.RemoveAt(buildRecord._options.Count - 1);
        }
    }

    public static void AddTimer(string name, float duration, string callbackString, string options = null)
    {
        int i = GetTimerIndex(name);
        // A record with this name already exists, so only options is appended; this call's
        // duration and callbackString are ignored.
        if (i >= 0)
        {
            timerList[i].AppendItem(options);
        }
        else
        {
            timerList.Add(new BuildRecordData(name, duration, callbackString, options));
        }
    }
    public static void AddTimer(string name, DateTime startTime, float duration, string callbackString, string options)
    {
        int i = GetTimerIndex(name);
        if (i >= 0)
        {
            timerList[i].AppendItem(options);
        }
        else
        {
            timerList.Add(new BuildRecordData(name, startTime, duration, callbackString, options));
        }
    }

    /// <summary>
    /// Searches from the end, so with duplicate names the last match wins; returns -1 when no
    /// record matches.
    /// </summary>
    public static int GetTimerIndex(string name)
    {
        for (int i = timerList.Count - 1; i >= 0; i--)
        {
            if (timerList[i]._buildtemId == name)
            {
                return i;
            }
        }
        return -1;
    }

    public static BuildRecordData GetTimerRecord(string name)
    {
        for (int i = timerList.Count - 1; i >= 0; i--)
        {
            if (timerList[i]._buildtemId == name)
            {
                return timerList[i];
            }
        }
        return null;
    }

    public static void InitTimer(UserData userData)
    {
        timerList = userData.buildRecordList;

        if (timerList == null)
        {
            return;
        }

        // Moves the last miningRes record to the front, and because the next loop runs backwards
        // it is reconciled last.
        for (int i = timerList.Count - 1; i >= 0; i--)
        {
            if(timerList[i]._buildtemId == "miningRes")
            {
                var temp = timerList[i];
                timerList.RemoveAt(i);
                timerList.Insert(0, temp);
                break;
            }
        }

        // Runs backwards because ConfirmOldTimeBuildRecord can remove the record being checked.
        for (int i = timerList.Count - 1; i >= 0; i--)
        {
            ConfirmOldTimeBuildRecord(timerList[i]);
        }
    }

    public static void ConfirmOldTimeBuildRecord(BuildRecordData buildRecord)
    {
        // With no options the loop below never runs, so the record's real-time end stays as
        // stored.
        int total = buildRecord._options == null ? 0 : buildRecord._options.Count;

        // This is negative when the start lies in the past; a start in the future is clamped to
        // now.
        double disSec = (DateTime.FromOADate(buildRecord._buildStartTime) - DateTime.Now).TotalSeconds;
        if (disSec > 0)
        {
            disSec = 0;
            buildRecord._buildStartTime = DateTime.Now.ToOADate();
        }

        // Example: a record started 100 s ago with a 60 s duration, checked at realtime 5, gives
        // endTime -35, which has already passed. One callback fires and endTime becomes 25, so the
        // second item ends at realtime 25 and the start is rewritten to 40 s ago.
        float endTime = Time.realtimeSinceStartup + (float)disSec + buildRecord._buildDurarion;
        float duration = buildRecord._buildDurarion;

        for (int i = 0; i < total; i++)
        {
            if (endTime > Time.realtimeSinceStartup)
            {
                buildRecord._buildEndRealTime = endTime;
                buildRecord._buildStartTime = DateTime.Now.AddSeconds(endTime - buildRecord._buildDurarion - Time.realtimeSinceStartup).ToOADate();
                break;
            }
            else
            {
                endTime += duration;
                // Once every item has elapsed the record leaves the list before its last callback
                // runs.
                if (i == total - 1)
                {
                    timerList.Remove(buildRecord);
                }
                Callback(buildRecord);
            }
        }
    }

    private void Update()
    {
        if (timerList == null)
        {
            return;
        }

        if (Time.realtimeSinceStartup >= nextUpdateTime)
        {
            nextUpdateTime = Time.realtimeSinceStartup + updateInterval;
            // Runs backwards because completing a single-item record removes it from the list.
            for (int i = timerList.Count - 1; i >= 0; i--)
            {
                if (Time.realtimeSinceStartup >= timerList[i]._buildEndRealTime)
                {
                    CompleteTimer(timerList[i]);
                }
            }
        }
    }

    public static void Callback(BuildRecordData buildRecord)
    {
        string tid = buildRecord._buildtemId;
        string callback = buildRecord._callbackString;
        // The id and callback string are read before PopItem, and options is whatever PopItem
        // returns; an unknown callback string does nothing.
        string options = buildRecord.PopItem();

        switch (callback)
        {
            case "BuildCompleteShip":
                DataClass.Instance.BuildCompleteShip(tid, options);
                break;
            case "BuildCompleteParts":
                DataClass.Instance.BuildCompleteParts(tid);
                break;
            case "LevelUpTech":
                DataClass.Instance.LevelUpTech(tid);
                break;
            case "UpgradeCompleteShip":
                DataClass.Instance.UpgradeCompleteShip(tid, options);
                break;
            case "RepairCompleteShip":
                DataClass.Instance.RepairCompleteShip(tid, 100);
                break;
            case "TrainingCompleteCrew":
                DataClass.Instance.CrewTrainingComplete(tid);
                break;
            case "MiningResComplete":
                DataClass.Instance.MiningResComplete(options);
                break;
            case "NewCrewIncoming":
                DataClass.Instance.NewCrewIncoming();
                break;
            case "AdBoostEnd":
                DataClass.Instance.userData.adRewardsViewCount.Val = 0;
                DataClass.Instance.OnAdBoostEnd.doAction();
                break;
            case "DayBoostEnd":
                // Both dates are cut to midnight, so a start at 23:50 and a now of 00:10 the next
                // day differ by one day and the day boost restarts. OnDayBoostEnd fires either
                // way. When more items remain, CompleteTimer resets the start to now before
                // calling here.
                DateTime now = DateTime.Now;
                now = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                DateTime prevDate = DateTime.FromOADate(buildRecord._buildStartTime);
                prevDate = new DateTime(prevDate.Year, prevDate.Month, prevDate.Day, 0, 0, 0);
                if ((now - prevDate).Days > 0)
                {
                    DataClass.Instance.userData.StartDayBoost();
                }
                DataClass.Instance.OnDayBoostEnd.doAction();
                break;
        }
    }
}

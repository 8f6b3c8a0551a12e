/*
 * Loads serialized data rows into static storage shared by every loader of the same T. Each
 * loader's Awake adds its items to ConstData<T>.dict and list, keyed by id, and raises
 * currentLoadCount. The primary loader counts the loaders of T in its own hierarchy, and once
 * currentLoadCount reaches that count LoadComplete sorts the list by id and sets isLoadComplete.
 * Non-primary loaders destroy themselves after loading, and any loader that awakes after
 * completion is destroyed without loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ConstData <T>
{
    /// <summary>
    /// Shared by every ConstData&lt;T&gt; of one T; created on the first load and not cleared here.
    /// </summary>
    public static Dictionary<string, T> dict;
    public static List <T> list;

    [Header ("------------------------------------------------------")]
    public string id;
}

public class ConstDataLoader<T>: MonoBehaviour where T: ConstData<T>{

    public bool            debugModel;     // Debug Log
    /// <summary>
    /// These statics live in a generic class, so each T has its own counter, flags and callback.
    /// </summary>
    public static int       childCount = 0;
    public static int       currentLoadCount;
    public static bool      isLoadComplete;
    public static Action    loadCompleteCallback;

    public bool             isPrimary = false;
    public List<T>          items;

    int                     cCount;

    void Awake()
    {
	if(isLoadComplete)
    { 
        Destroy(gameObject);
		return;
    }

    PrepareData();
    if(isPrimary)
    {
        loadCompleteCallback = LoadComplete;
        cCount = 0;                                                                 // Child + self Count
		// Counts this transform and every descendant that carries a loader of T.
		GetConstCount( this.transform );
		childCount = cCount;

        // Covers children that awoke before the primary: with 3 loaders where two children already
        // ran, PrepareData just made the count 3, so loading completes here.
        if (currentLoadCount >= childCount) LoadComplete();
    }
    else
    {
        // Before the primary has set the callback this does nothing; after that, the child whose
        // load reaches the count triggers completion.
        if (loadCompleteCallback != null && currentLoadCount >= childCount)
        {
            loadCompleteCallback();
        }

        Destroy(gameObject);
    }
        
    }

	void GetConstCount (Transform t)
	{
		ConstDataLoader<T> cData = t.GetComponent<ConstDataLoader<T>>();
		if(cData != null) cCount ++; 
		for (int i = 0; i < t.childCount; i ++)
			GetConstCount(t.GetChild(i));
	}

    public virtual void PrepareData()
    {
        if (ConstData<T>.dict == null)
        {
            ConstData<T>.dict = new Dictionary<string, T>();
            
        }

        if (ConstData<T>.list == null)
        {
            ConstData<T>.list = new List<T>();
        }

        for(int i = 0 ; i < items.Count ; i++)
        {
            // The first item with a given id wins, and later duplicates in this or another loader
            // are skipped. A null id makes ContainsKey throw.
            if (!ConstData<T>.dict.ContainsKey (items[i].id))
            {
                ConstData<T>.list.Add(items[i]);
                ConstData<T>.dict[items[i].id] = items[i];
            }
        }

        currentLoadCount++;
    }

    public virtual void LoadComplete()
    {
        if (ConstData<T>.list == null) ConstData<T>.list = new List<T>();
        // Rebuilds the list from the dictionary ordered by id, replacing the insertion order.
        if (ConstData<T>.dict != null) ConstData<T>.list = ConstData<T>.dict.OrderBy(kp => kp.Key).Select(kp => kp.Value).ToList();
        isLoadComplete = true;

        if (debugModel)
        {
            DCLog.Log(gameObject.name + " Load : " + ConstData<T>.list.Count);
            for (int i = 0 ; i < ConstData<T>.list.Count ; i++) DCLog.Log(" --> " + ConstData<T>.list[i].id);
        }

        Destroy(gameObject);
    }
}

/*
 * Holds the shared static asset cache keyed by Resources path, plus a tag index listing the paths
 * cached under each tag, so that groups can be dropped together. Every method that touches the two
 * dictionaries creates them lazily, except UnloadAllCache.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public static class DCResources {
    public static Dictionary<string, UnityEngine.Object> cache;
    public static Dictionary<string, List<string>> tagCache;

    /// <summary>
    /// Loads only on a cache miss, so a tag passed on a later call is ignored and a missing asset
    /// is cached as null; the cached object must be a T or the cast throws.
    /// </summary>
    public static T Load<T>(string path, string tag = null) where T:UnityEngine.Object {
        if (cache ==null) {
            cache = new Dictionary<string, UnityEngine.Object>();
        }

        if (tagCache==null) {
            tagCache = new Dictionary<string, List<string>>(); ;
        }
        if (!cache.ContainsKey(path)) {
            AddCache(path, Resources.Load<T>(path), tag);
        }
        return (T)cache[path];
    }
    public static void AddCache(string path, UnityEngine.Object obj, string tag = null) {
        if (cache == null) {
            cache = new Dictionary<string, UnityEngine.Object>();
        }

        if (tagCache == null) {
            tagCache = new Dictionary<string, List<string>>(); ;
        }
        // Overwrites any earlier object for the path; adding the same path twice under one tag
        // lists it twice.
        cache[path] = obj;
        if (!string.IsNullOrEmpty(tag)) {
            if (!tagCache.ContainsKey(tag)) {
                tagCache[tag] = new List<string>();
            }
            tagCache[tag].Add(path);
        }
    }
    /// <summary>
    /// Returns the cached object when there is one, otherwise loads without caching, so each miss
    /// loads again.
    /// </summary>
    public static T LoadTemporary<T>(string path) where T : UnityEngine.Object {
        if (cache == null) {
            cache = new Dictionary<string, UnityEngine.Object>();
        }

        if (tagCache == null) {
            tagCache = new Dictionary<string, List<string>>(); ;
        }
        if (!cache.ContainsKey(path)) {
            return Resources.Load<T>(path);
        }
        return (T)cache[path];
    }

    public static void Unload(string path, bool removeInTagSetToo = false) {
        if (cache == null) {
            cache = new Dictionary<string, UnityEngine.Object>();
        }

        if (tagCache == null) {
            tagCache = new Dictionary<string, List<string>>(); ;
        }
        if (cache.ContainsKey(path)) {
            cache.Remove(path);
        }
        if (removeInTagSetToo) {
            foreach (KeyValuePair<string, List<string>> pair in tagCache) {
                if (pair.Value!=null) {
                    // Walks backwards so that RemoveAt does not skip the entry after a removed
                    // one.
                    for (int i= pair.Value.Count - 1; i>=0; i--) {
                        if (pair.Value[i] == path) {
                            pair.Value.RemoveAt(i);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops each listed path from the cache, then empties the list but keeps the tag key; paths
    /// also listed under other tags stay listed there.
    /// </summary>
    public static void UnloadTagSet(string tag) {
        if (cache == null) {
            cache = new Dictionary<string, UnityEngine.Object>();
        }

        if (tagCache == null) {
            tagCache = new Dictionary<string, List<string>>(); ;
        }
        if (!tagCache.ContainsKey(tag) || tagCache[tag]==null) {
            return;
        }
        for (int i = 0; i < tagCache[tag].Count;i++) {
            if (cache.ContainsKey(tagCache[tag][i])) {
                cache.Remove(tagCache[tag][i]);
            }
        }
        tagCache[tag].Clear();
    }

    public static void UnloadAllCache() {
        cache.Clear();
        tagCache.Clear();
    }
}

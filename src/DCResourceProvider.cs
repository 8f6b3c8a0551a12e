/*
 * Keeps a static registry of named resource entries gathered from the inspector lists of all
 * providers, and offers static loading, preloading, unloading and instantiation by name. Each
 * Awake merges its list first; then the first primary provider becomes Instance and every other
 * provider is destroyed, though its entries stay registered. A name maps to an entry whose Load
 * either caches the asset under its tag through DCResources or, for temporary entries, reads it
 * without caching.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DCResourceProvider : MonoBehaviour {
    public static DCResourceProvider Instance;
    public bool isPrimary;
    public List<ResourceEntity> resourcesList;
    public static List<ResourceEntity> preparedList;
    public static Dictionary<string, ResourceEntity> preparedDict;

    [Serializable]
    public class ResourceEntity {
        public string name;
        public string assetPath;
        public string path;
        public DCResourceType type;
        public string tag;
        public bool isTemporary;

        public ResourceEntity() {

        }

        public UnityEngine.Object Load() {
            // Temporary entries return a cached object when one exists but never add to the cache.
            // AudioClip has no case in either switch, so this untyped Load returns null for it,
            // while Load<T> handles any type.
            if (isTemporary) {
                switch (type) {
                    case DCResourceType.GameObject:
                        return DCResources.LoadTemporary<GameObject>(path);
                    case DCResourceType.Sprite:
                        return DCResources.LoadTemporary<Sprite>(path);
                    case DCResourceType.Texture2D:
                        return DCResources.LoadTemporary<Texture2D>(path);
                    case DCResourceType.Material:
                        return DCResources.LoadTemporary<Material>(path);
                }
            }
            else {
                switch (type) {
                    case DCResourceType.GameObject:
                        return DCResources.Load<GameObject>(path, tag);
                    case DCResourceType.Sprite:
                        return DCResources.Load<Sprite>(path, tag);
                    case DCResourceType.Texture2D:
                        return DCResources.Load<Texture2D>(path, tag);
                    case DCResourceType.Material:
                        return DCResources.Load<Material>(path, tag);
                }
            }
            return null;
        }

        public T Load<T>() where T : UnityEngine.Object {
            if (isTemporary) {
                return DCResources.LoadTemporary<T>(path);
            }
            return DCResources.Load<T>(path, tag);
        }

        public void Unload() {
            // Tagged entries are also taken out of every tag list, so UnloadTagSet no longer sees
            // them.
            DCResources.Unload(path, !string.IsNullOrEmpty(tag));
        }
    }



	void Awake() {
        // Merging before the primary check means that even a provider which destroys itself
        // contributes its entries.
        PrepareData();
		if (Instance==null && isPrimary) {
			Instance = this;
		}
		else {
			Destroy(gameObject);
		}
	}

    public void PrepareData() {
        if (preparedDict == null) {
            preparedDict = new Dictionary<string, ResourceEntity>();
        }
        if (preparedList == null) {
            preparedList = new List<ResourceEntity>();
        }
        for (int i = 0 ; i < resourcesList.Count; i++) {
            // The first entry registered under a name wins; later duplicates, from this list or
            // another provider's, are skipped and are not added to preparedList either.
            if (!preparedDict.ContainsKey(resourcesList[i].name)) {
                preparedList.Add(resourcesList[i]);
                preparedDict[resourcesList[i].name] = resourcesList[i];
            }
        }
    }

    public static void UnloadTagSet(string tag) {
        DCResources.UnloadTagSet(tag);
    }

    public static void Unload(string name) {
        if (!preparedDict.ContainsKey(name)) {
            return;
        }
        preparedDict[name].Unload();
    }

    /// <summary>
    /// Unknown names return null.
    /// </summary>
    public static UnityEngine.Object Load(string name) {
        if (!preparedDict.ContainsKey(name)) {
            return null;
        }
        return preparedDict[name].Load();
    }

    public static T Load<T>(string name) where T:UnityEngine.Object {
        if (!preparedDict.ContainsKey(name)) {
            return null;
        }
        return preparedDict[name].Load<T>();
    }

    /// <summary>
    /// Loads every entry whose tag equals the given one exactly, so non-temporary entries end up
    /// cached and temporary ones are read and dropped; an empty tag loads nothing.
    /// </summary>
    public static void PreloadResources(string tag) {
        if (string.IsNullOrEmpty(tag)) {
            return;
        }
        for (int i = 0 ; i < preparedList.Count; i++) {
            if (!string.IsNullOrEmpty(preparedList[i].tag) && preparedList[i].tag == tag) {
                preparedList[i].Load();
            }
        }
    }
    /// <summary>
    /// The overloads that take a name resolve the prefab through the registry, and those that take
    /// a string parent use the object carrying that tag; all of them end in the two GameObject
    /// overloads below.
    /// </summary>
    public static GameObject InstancePrefab(string oType, GameObject parentObject = null) {
        return InstancePrefab(Load<GameObject>(oType),parentObject);
    }
    public static GameObject InstancePrefab(string oType, Vector3 pos, Quaternion rot, GameObject parentObject = null) {
        return InstancePrefab(Load<GameObject>(oType),pos,rot,parentObject);
    }
    public static GameObject InstancePrefab(string oType, string parentObject) {
        return InstancePrefab(Load<GameObject>(oType), GameObject.FindGameObjectWithTag(parentObject));
    }
    public static GameObject InstancePrefab(string oType, Vector3 pos, Quaternion rot, string parentObject) {
        return InstancePrefab(Load<GameObject>(oType), pos, rot, GameObject.FindGameObjectWithTag(parentObject));
    }
    public static GameObject InstancePrefab(GameObject obj, string parentObject) {
        return InstancePrefab(obj, GameObject.FindGameObjectWithTag(parentObject));
    }
    public static GameObject InstancePrefab(GameObject obj,Vector3 pos, Quaternion rot, string parentObject) {
        return InstancePrefab(obj, pos, rot, GameObject.FindGameObjectWithTag(parentObject));
    }
    /// <summary>
    /// A null prefab gives null. SetParent keeps world position and rotation, so the instance keeps
    /// its placement when it is parented.
    /// </summary>
    public static GameObject InstancePrefab(GameObject obj, GameObject parentObject = null) {
        if (obj!=null) {
            GameObject p = Instantiate(obj);
            if (parentObject!=null) {
                p.transform.SetParent(parentObject.transform);
            }
            return p;
        }
        return null;
    }
    public static GameObject InstancePrefab(GameObject obj , Vector3 pos, Quaternion rot, GameObject parentObject = null) {
        if (obj != null) {
            GameObject p = Instantiate(obj,pos,rot);
            if (parentObject != null) {
                p.transform.SetParent(parentObject.transform);
            }
            return p;
        }
        return null;
    }
}

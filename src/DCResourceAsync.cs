/*
 * Queues resource loads and runs them one at a time on a coroutine owned by a single persistent
 * object, feeding the results into the shared DCResources cache. Static LoadAsync answers at once
 * from the cache or appends an entry. The loop takes the head entry, loads it asynchronously
 * unless it is already cached, calls its callback, caches the asset with its tag, and removes the
 * entry. CancelLoad only flags entries, and a flagged entry that gets loaded skips its callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
	
public class DCResourceAsync : MonoBehaviour {
    public static bool isAlreadyLoaded = false;

	void Awake () {
        // The static flag lets the first instance survive scene loads and run the loop; any later
        // instance destroys itself, so only one loop runs.
        if (!isAlreadyLoaded) {
            DontDestroyOnLoad(gameObject);
            StartCoroutine(LoadResource());
            isAlreadyLoaded = true;
        }
        else {
            Destroy(gameObject);
        }
    }

    [Serializable]
    public class ResourceAsyncEntity {
        public string _path;
        public string _tag;
        public Type _type;

        public ResourceRequest _request;
        public Action<string, UnityEngine.Object> _callback;

        /// <summary>
        /// Set by CancelLoad; the asset is still loaded and cached, and only the callback is
        /// suppressed.
        /// </summary>
        public bool _isCanceled;

        public ResourceAsyncEntity(string path, string tag, Type type, Action<string, UnityEngine.Object> callback) {
            _path = path;
            _tag = tag;
            _type = type;
            _callback = callback;
            _isCanceled = false;
        }

        public ResourceRequest LoadAsync() {
            // These five types get a typed request; any other type is loaded by its Type.
            switch (_type.Name) {
                case "GameObject":
                    _request = Resources.LoadAsync<GameObject>(_path);
                    break;
                case "Sprite":
                    _request = Resources.LoadAsync<Sprite>(_path);
                    break;
                case "Texture2D":
                    _request = Resources.LoadAsync<Texture2D>(_path);
                    break;
                case "Material":
                    _request = Resources.LoadAsync<Material>(_path);
                    break;
                case "AudioClip":
                    _request = Resources.LoadAsync<AudioClip>(_path);
                    break;
                default:
                    _request = Resources.LoadAsync(_path, _type);
                    break;
            }
            return _request;
        }

        public void Callback() {
            if (_isCanceled) {
                Debug.Log("isCanceled "+ _path);
            }
            if (_callback != null && !_isCanceled) {
                // _request.asset is null when nothing exists at the path.
                _callback(_path,_request.asset);
            }
        }
    }

    public static List<ResourceAsyncEntity> asyncList;
    public static ResourceAsyncEntity currentLoading = null;

    IEnumerator LoadResource() {
        if (asyncList==null) {
            asyncList = new List<ResourceAsyncEntity>();
        }

        if (DCResources.cache==null) {
            DCResources.cache = new Dictionary<string, UnityEngine.Object>();
        }

        while (true) {
            if (asyncList.Count > 0) {
                currentLoading = asyncList[0];
                // If two requests for one path are queued, the first loads and caches the asset,
                // and the second takes the else branch and gets the cached object without a new
                // load.
                if (DCResources.cache == null || !DCResources.cache.ContainsKey(currentLoading._path)) {
                    currentLoading.LoadAsync();
                    // Polls once per frame until Unity finishes the request, so entries never load
                    // in parallel.
                    while (!currentLoading._request.isDone) {
                        yield return 0;
                    }
                    currentLoading.Callback();
                    DCResources.AddCache(currentLoading._path,currentLoading._request.asset, currentLoading._tag);
                }
                else {
                    if (currentLoading._callback!=null) {
                        currentLoading._callback(currentLoading._path, DCResources.cache[currentLoading._path]);
                    }
                }
                asyncList.Remove(currentLoading);
                currentLoading = null;
            }
            // Waits a frame after each entry before looking at the queue again.
            yield return null;
        }
    }

    /// <summary>
    /// A cached path calls back synchronously before this returns, while others call back later
    /// from the loop. DCResources.cache must already exist here; the loop creates it when it
    /// starts. The tag is recorded only when the loop loads the asset.
    /// </summary>
    public static void LoadAsync<T>(string path, Action<string, UnityEngine.Object> callback, string tag = null) where T : UnityEngine.Object {
        if (DCResources.cache.ContainsKey(path)) {
            if (callback!=null) {
                callback(path, DCResources.cache[path]);
            }
            return;
        }
        if (asyncList==null) {
            asyncList = new List<ResourceAsyncEntity>();
        }
        ResourceAsyncEntity entity = new ResourceAsyncEntity(path, tag, typeof(T), callback);
        asyncList.Add(entity);
    }

    public static void CancelLoad(string path) {
        // Flags every queued entry with the path, including the one loading now, since it stays in
        // the list until it finishes.
        for (int i = 0 ; i < asyncList.Count; i++) {
            if (asyncList[i]._path == path) {
                asyncList[i]._isCanceled = true;
            }
        }
    }
}

/*
 * A serializable description of one resource, its kind and its Resources path, with helpers that
 * route loading, async loading, cancelling and unloading to DCResources and DCResourceAsync.
 */
using System;
using UnityEngine;

[Serializable]
public class DCResourceObject {
    public DCResourceType type;
    public string assetPath;
    public string path;

    public DCResourceObject() {
        
    }

    /// <summary>
    /// Loads through the shared cache, where the tag is recorded only on the first load of the
    /// path; enum values outside the five cases return null.
    /// </summary>
    public UnityEngine.Object Load(string tag = null) {
        switch (type) {
            case DCResourceType.GameObject:
                return DCResources.Load<GameObject>(path,tag);
            case DCResourceType.Sprite:
                return DCResources.Load<Sprite>(path, tag);
            case DCResourceType.Texture2D:
                return DCResources.Load<Texture2D>(path, tag);
            case DCResourceType.Material:
                return DCResources.Load<Material>(path, tag);
            case DCResourceType.AudioClip:
                return DCResources.Load<AudioClip>(path, tag);
        }
        return null;
    }

    /// <summary>
    /// Ignores the type field, so a path already cached as another type fails the cast in
    /// DCResources.Load.
    /// </summary>
    public T Load<T>(string tag = null) where T : UnityEngine.Object {
        return DCResources.Load<T>(path, tag);
    }

    /// <summary>
    /// Values outside the five cases queue nothing, so the callback is never called.
    /// </summary>
    public void LoadAsync(Action<string, UnityEngine.Object> callback, string tag = null) {
        switch (type) {
            case DCResourceType.GameObject:
                DCResourceAsync.LoadAsync<GameObject>(path, callback, tag);
                break;
            case DCResourceType.Sprite:
                DCResourceAsync.LoadAsync<Sprite>(path, callback, tag);
                break;
            case DCResourceType.Texture2D:
                DCResourceAsync.LoadAsync<Texture2D>(path, callback, tag);
                break;
            case DCResourceType.Material:
                DCResourceAsync.LoadAsync<Material>(path, callback, tag);
                break;
            case DCResourceType.AudioClip:
                DCResourceAsync.LoadAsync<AudioClip>(path, callback, tag);
                break;
        }
    }

    public void CancelLoad() {
        DCResourceAsync.CancelLoad(path);
    }

    /// <summary>
    /// Passing true also removes the path from every tag list, so a later UnloadTagSet no longer
    /// touches it.
    /// </summary>
    public void Unload(bool removeInTagSetToo = false) {
        DCResources.Unload(path, removeInTagSetToo);
    }
}

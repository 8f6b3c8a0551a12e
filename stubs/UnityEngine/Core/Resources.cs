// Stand-in for UnityEngine.Resources: serves StandIn.Engine.ResourcesRoot (src/Resources as copied to the output).
// "<path>.prefab" (JSON, format in StandIn/PrefabLoader.cs) loads as an asset GameObject, "<path>.asset" (JSON) as a ScriptableObject,
// any other file as a TextAsset; art types with no file answer a blank placeholder. Assets are cached per path.
using System;
using StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => ResourceStore.Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => ResourceStore.Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance) => ResourceStore.Load(path, systemTypeInstance);

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var req = new ResourceRequest();
            req.m_Asset = ResourceStore.Load(path, type);
            return req;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        public static void UnloadAsset(Object assetToUnload) { }
    }
}

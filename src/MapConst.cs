using UnityEngine.SceneManagement;

/// <summary>
/// A battle map: the scene to load and how many obstacles of each kind are laid out on it.
/// </summary>
[System.Serializable]
public class MapConst : ConstData<MapConst>
{
    /// <summary>
    /// The Unity scene a map is played in.
    /// </summary>
    [System.Serializable]
    public class SceneInfo
    {
        public string sceneName;

        public void LoadScene()
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    public SceneInfo sceneInfo;
    public int fortressNum;
    public int supportFortressNum;
    public int blockNum;
    public int nebulaNum;
}

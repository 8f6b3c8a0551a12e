using System.Collections.Generic;

/// <summary>
/// One ship family's upgrade tree. buildTreeList[0] is the root ship; the other nodes are reached
/// by upgrading along nextIndex/branchIndex.
/// </summary>
[System.Serializable]
public class BuildTreeConst : ConstData<BuildTreeConst>
{
    /// <summary>
    /// Ship id to the id of the tree that holds it, filled by BuildTreeConstLoader.
    /// </summary>
    public static Dictionary<string, string> buildRootDict;

    public string buildName;
    /// <summary>
    /// Layout of the tree panel: 0 all slots, 1 three in line then two branches, 2 three in line.
    /// </summary>
    public int buildType;
    public List<BuildTreeEntity> buildTreeList;

    public BuildTreeEntity GetEntity(string shipId)
    {
        int index = GetIndex(shipId);
        return index < 0 ? null : buildTreeList[index];
    }

    /// <summary>
    /// The tree node of a ship, or null when the ship is in no tree.
    /// </summary>
    public static BuildTreeEntity GetBuildEntity(string shipId)
    {
        BuildTreeConst tree = GetTree(shipId);
        return tree == null ? null : tree.GetEntity(shipId);
    }

    /// <summary>
    /// Number of upgrades from the root to the ship: 0 for a root ship and for ships in no tree.
    /// </summary>
    public static int GetBuildLevel(string shipId)
    {
        BuildTreeConst tree = GetTree(shipId);
        if (tree == null)
            return 0;
        int level = 0;
        int index = tree.GetIndex(shipId);
        // Each node has one parent, so walking back reaches the root in at most Count steps.
        while (index > 0 && level < tree.buildTreeList.Count)
        {
            index = tree.GetParentIndex(index);
            level++;
        }
        return level;
    }

    /// <summary>
    /// The ship this one is upgraded from, or an empty string for a root ship or a ship in no tree.
    /// </summary>
    public static string GetPrevShipId(string shipId)
    {
        BuildTreeConst tree = GetTree(shipId);
        if (tree == null)
            return string.Empty;
        int parent = tree.GetParentIndex(tree.GetIndex(shipId));
        return parent < 0 ? string.Empty : tree.buildTreeList[parent].myId;
    }

    static BuildTreeConst GetTree(string shipId)
    {
        string treeId;
        BuildTreeConst tree;
        if (shipId == null || buildRootDict == null || !buildRootDict.TryGetValue(shipId, out treeId))
            return null;
        if (ConstData<BuildTreeConst>.dict == null || !ConstData<BuildTreeConst>.dict.TryGetValue(treeId, out tree))
            return null;
        return tree;
    }

    int GetIndex(string shipId)
    {
        if (buildTreeList == null)
            return -1;
        for (int i = 0; i < buildTreeList.Count; i++)
        {
            if (buildTreeList[i].myId == shipId)
                return i;
        }
        return -1;
    }

    int GetParentIndex(int index)
    {
        if (index <= 0)
            return -1;
        for (int i = 0; i < buildTreeList.Count; i++)
        {
            BuildTreeEntity e = buildTreeList[i];
            if (e.nextIndex > 0 && e.nextIndex == index)
                return i;
            if (e.nextIndex == 0 && e.branchIndex != null && e.branchIndex.Contains(index))
                return i;
        }
        return -1;
    }
}

using System.Collections.Generic;

/// <summary>
/// One node of a build tree: a ship id and the indexes (in the tree's buildTreeList) of what it
/// upgrades into. A positive nextIndex is a single successor; nextIndex 0 with two or more
/// branchIndex entries splits into branches; a negative nextIndex with no branches ends the tree.
/// </summary>
[System.Serializable]
public class BuildTreeEntity
{
    public string myId;
    public int nextIndex = -1;
    public List<int> branchIndex;
}

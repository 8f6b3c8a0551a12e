using System.Collections.Generic;

/// <summary>
/// Loads the build trees and maps every ship id in them to its tree id (BuildTreeConst.buildRootDict).
/// </summary>
public class BuildTreeConstLoader : ConstDataLoader<BuildTreeConst>
{
    public override void LoadComplete()
    {
        if (BuildTreeConst.buildRootDict == null)
            BuildTreeConst.buildRootDict = new Dictionary<string, string>();

        if (ConstData<BuildTreeConst>.dict != null)
        {
            foreach (KeyValuePair<string, BuildTreeConst> pair in ConstData<BuildTreeConst>.dict)
            {
                if (pair.Value.buildTreeList == null)
                    continue;
                for (int i = 0; i < pair.Value.buildTreeList.Count; i++)
                    BuildTreeConst.buildRootDict[pair.Value.buildTreeList[i].myId] = pair.Key;
            }
        }

        base.LoadComplete();
    }
}

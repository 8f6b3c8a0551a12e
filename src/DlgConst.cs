using System.Collections.Generic;

/// <summary>
/// A scripted dialogue, shown line by line by UISceneDlg.
/// </summary>
[System.Serializable]
public class DlgConst : ConstData<DlgConst>
{
    public List<DlgEntity> dlgList;
}

/*
 * Shows the ship entries of the build tree picked by UIShipCategory.buildId and keeps the tree
 * panel in step with the page of a drag-rotate control. The static lastPage map remembers the page
 * for each build id across enables. Every page change from dragControl passes through
 * ChangeTreeTab.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShipBuild : MonoBehaviour
{
    public static Dictionary<string, int> lastPage;

    public UIShipBuildEntity[] shipEntity;
    public DragToObjectRotSnap dragControl;
    public UIShipBuildTree buildTree;

    public string _buildId;

    void OnEnable()
    {
        _buildId = UIShipCategory.buildId;
        dragControl.OnPageChange.OnAction += ChangeTreeTab;
        UpdateUI();
    }

    void OnDisable()
    {
        dragControl.OnPageChange.OnAction -= ChangeTreeTab;
    }

    public void ButtonAct_returnToCategory()
    {
        UISub.Instance.StateChangeShipBuild(0);
    }

    void UpdateUI()
    {
        if (string.IsNullOrEmpty(_buildId))
            return;
        // One entity per tree entry is shown; spare entities are hidden.
        BuildTreeConst treeConst = ConstData<BuildTreeConst>.dict[_buildId];
        for (int i = 0; i < shipEntity.Length; i++)
        {
            if (i < treeConst.buildTreeList.Count)
            {
                shipEntity[i].gameObject.SetActive(true);
                shipEntity[i].Init(treeConst.buildTreeList[i].myId);
            }
            else
            {
                shipEntity[i].gameObject.SetActive(false);
            }
        }

        // The lower rotation limit widens by 45 per entry: with 3 entries, -20 - 2*45 - 5 = -115.
        dragControl.minAngle = -20 - (treeConst.buildTreeList.Count - 1) * 45 - 5;
        if (lastPage == null)
            lastPage = new Dictionary<string, int>();
        if (!lastPage.ContainsKey(_buildId))
        {
            dragControl.MoveToPage(0, false);
            lastPage[_buildId] = 0;
        }
        else
        {
            dragControl.MoveToPage(lastPage[_buildId], false);
        }
        // After either branch lastPage holds this id, so the lookup cannot miss.
        ChangeTreeTab(lastPage[_buildId]);
    }

    void ChangeTreeTab(int num)
    {
        BuildTreeConst treeConst = ConstData<BuildTreeConst>.dict[_buildId];
        // Out-of-range pages are ignored, leaving lastPage and the tree panel unchanged.
        if (num < 0 || num >= treeConst.buildTreeList.Count)
            return;
        if (lastPage == null)
            lastPage = new Dictionary<string, int>();
        lastPage[_buildId] = num;
        buildTree.SelectSlot(num);
        buildTree.UpdateUI(_buildId);
    }

    public void ChangePage(int num)
    {
        dragControl.MoveToPage(num, true);
    }
}

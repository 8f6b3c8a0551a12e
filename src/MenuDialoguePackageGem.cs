/*
 * Shows a gem reward amount with N0 grouping. Any button press destroys the menu and then runs the
 * callback stored by Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuDialoguePackageGem : MonoBehaviour
{
    public Text gemText;
    private System.Action _callback;   //닫기버튼.

    public void Init(RewardData rewardData, System.Action callback)
    {
        _callback = callback;

        gemText.text = string.Format("x{0:N0}", rewardData.rewardNum);
    }

    public void ButtonActSelect(int num)
    {
        MenuProvider.Instance.DestroyMenu(transform);
        
        if (_callback != null)
        {
            _callback();
        }
    }
}

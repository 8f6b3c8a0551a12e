/*
 * Shows the mineral and gas amounts from a reward. Its button destroys the menu and then runs the
 * callback stored by Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuDialoguePackageMine : MonoBehaviour
{
    public TextMesh mineralMineText;
    public TextMesh gasMineText;
    private System.Action _callback;   //닫기버튼.

    public void Init(RewardData rewardData, System.Action callback)
    {
        _callback = callback;

        for (int i=0; i<rewardData.rewardIDs.Length;++i)
        {
            // Each reward ID is read as "kind,amount", so "gas,1500" sets gasMineText to "1,500".
            // Kinds other than gas and mineral are skipped, and int.Parse throws if the amount is
            // not an integer.
            string[] id = rewardData.rewardIDs[i].Split(',');
            switch (id[0])
            {
                case "gas":
                    gasMineText.text = int.Parse(id[1]).ToString("n0");
                    break;
                case "mineral":
                    mineralMineText.text = int.Parse(id[1]).ToString("n0");
                    break;
            }
        }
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

/*
 * When enabled, shows the player's current level plus one. Its button sends CONTINUE onward.
 */
using UnityEngine;

public class UILevelUp : MonoBehaviour 
{
    public TextMesh levelText;

    void OnEnable()
    {
        levelText.text = (DataClass.Instance.userData.playerLevel.Level + 1).ToString();
    }

    public void ButtonAct_Next()
    {

        FsmGameResult.currentFsm.SendEvent("CONTINUE");
        
    }
}

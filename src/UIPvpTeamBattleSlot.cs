/*
 * Keeps a score label in step with the team-battle score through its change event while enabled,
 * and skips this before the game starts.
 */
using UnityEngine;

public class UIPvpTeamBattleSlot : MonoBehaviour 
{
    public TextMesh scoreText;
	
    void OnEnable () 
    {
        if (!StartFlag.isStart)
        {
            return;
        }

        DataClass.Instance.userData.pvpTeamBattleScore.OnValChange += UpdateScore;
        
	}
	
	void OnDisable () 
    {
        if (!StartFlag.isStart)
        {
            return;
        }

        DataClass.Instance.userData.pvpTeamBattleScore.OnValChange -= UpdateScore;
        
	}

    void UpdateScore(int score)
    {
        // N0 groups digits by the current culture, so 12345 shows as 12,345 in en-US, followed by
        // a smaller PTS.
        scoreText.text = string.Format("{0:N0} <size=26>PTS</size>", score);
    }

}

/*
 * Player level rules: experience per level from a 39% geometric curve, plus supply and ship caps
 * that rise with level.
 */
using UnityEngine;

[System.Serializable]
public class PlayerLevelExp : DCLevelExp  {
	#region PlayerLevelExp implementation

	public override int GetMaxLevel ()
	{
		return 999;
	}

	public virtual int GetPsuedoMaxLevel ()
	{
		return 29;
	}

	public override int GetRequireExpForLevel (int targetLevel = -1)
	{
		if (targetLevel < 0)
			targetLevel = this.Level;

		// 45레벨 이상은 고정으로 하자
		if (targetLevel > 45)
			targetLevel = 45;

		float baseEXP = 100;
		float ratePercent = 39;

		// The difference of the two cumulative sums reduces to 100 × 1.39^level, e.g. level 1
		// gives 139, and level 2 rounds 193.21 to 193.
		float ptlNode = baseEXP * 100 / ratePercent * (Mathf.Pow(1f + ratePercent / 100f, targetLevel) - 1);
		float ctlNode = baseEXP * 100 / ratePercent * (Mathf.Pow(1f + ratePercent / 100f, targetLevel + 1) - 1);

		return Mathf.RoundToInt( ctlNode - ptlNode );
		}
	#endregion

	public int GetSupplyLimitsForLevel(int level = -1) {
		if (level < 0)
			level = this.Level;

		const float MIN = 10;
		// Grows linearly from 10 at level 0 to 200 at level 29, e.g. level 10 gives 190/29*10+10 ≈
		// 75.5, rounded to 76.
		return Mathf.RoundToInt( (200f - MIN) / GetPsuedoMaxLevel() * level + MIN);
	}

	public int GetShipLimitsForLevel(int level = -1) {
		if (level < 0)
			level = this.Level;

		int add = 0;
		if (level <= 3) {
			add = 0;
		}else if (level <= 8) {
			add = 1;
		}else if (level <= 18) {
			add = 2;
		}else if (level <= 28) {
			add = 3;
		}else {
			add = 4;
		}
		return 3 + add;
	}
}

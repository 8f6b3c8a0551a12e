/*
 * On entering, copies the inspector flag into the global GameData setting, then finishes
 * immediately.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("LANVOMEX")]
	public class PMReturnToGamePause : FsmStateAction
	{
		public bool enableReturnToGamePause;


		public override void OnEnter()
		{
			GameData.enableReturnToGamePause = enableReturnToGamePause;
		
			Finish();
		}
	}
}

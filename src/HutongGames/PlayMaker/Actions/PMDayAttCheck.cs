/*
 * Runs the day-count check on the shared user data once on entering, then finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("LANVOMEX")]
    public class PMDayAttCheck : FsmStateAction
    {
        public override void OnEnter()
        {
			DataClass.Instance.userData.CheckDayCount ();

			Finish();
	    }
    }
}

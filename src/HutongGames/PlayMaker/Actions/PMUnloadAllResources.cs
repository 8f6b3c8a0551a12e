/*
 * On entering, clears the DCResources cache, starts Unity's unload of unreferenced assets, then
 * finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("LANVOMEX")]
	public class PMUnloadAllResources : FsmStateAction
	{
		void MenuAction()
		{
			DCResources.UnloadAllCache();
			Resources.UnloadUnusedAssets();
		}
		
		public override void OnEnter()
		{
			MenuAction();
			
			Finish();
		}
	}
}

/*
 * On entering, unloads each named DCResources tag set, starts Unity's unload of unreferenced
 * assets, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("LANVOMEX")]
	public class PMUnloadResources : FsmStateAction
	{
		public FsmString[] tagNames;
		
		#region Public Methods
		public override void Reset()
		{
			tagNames = new FsmString[1];
		}
		void MenuAction()
		{
			for (int i = 0; i < tagNames.Length; i++)
			{
				// Empty names are skipped rather than passed to UnloadTagSet.
				if (string.IsNullOrEmpty(tagNames[i].Value))
					continue;
				
				DCResources.UnloadTagSet(tagNames[i].Value);
			}
			
			Resources.UnloadUnusedAssets();
		}
		
		public override void OnEnter()
		{
			MenuAction();
				
			Finish();
		}
		#endregion
	}
}

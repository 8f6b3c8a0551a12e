/*
 * Two PlayMaker actions that change camera behaviour when a state is entered and then finish at
 * once. One picks an effect by enum: it toggles touch pan and zoom, or asks InGameCamControl to
 * zoom. The other sets touch control from a bool.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("LANVOMEX")]
	public class PMCamAnimControl : FsmStateAction
	{

		// 카메라 줌인아웃을 통한 촌극연출이 필요할 때 제어를 위한 action
		public enum ActionType {
			ActiveTouchCamControl,
			DeactiveTouchCamControl,
			ZoomIntoMyFleet,
			ZoomIntoLastDestroyShip
		}
		


		public ActionType actionType;

		public override void OnEnter()
		{
			switch (actionType) {
				case ActionType.ActiveTouchCamControl :
					CamPanAndZoom.camTouchControlEnable = true;
					break;
				case ActionType.DeactiveTouchCamControl :
					CamPanAndZoom.camTouchControlEnable = false;
					break;
				case ActionType.ZoomIntoMyFleet:
					// Zoom requests are skipped when no InGameCamControl instance exists.
					if (InGameCamControl.Instance != null) {
						InGameCamControl.Instance.ZoomIntoMyFleet();
					}
				break;
				case ActionType.ZoomIntoLastDestroyShip :
					if (InGameCamControl.Instance != null) {
						InGameCamControl.Instance.ZoomIntoLastDestroyShip();
					}
				break;
			}
			Finish();
		}
	}

	[ActionCategory("LANVOMEX")]
	public class PMCamTouchControlActive : FsmStateAction
	{
		// 카메라 터치 스크롤 및 줌 활성화

		public bool activeFlag;

		public override void OnEnter()
		{


			CamPanAndZoom.camTouchControlEnable = activeFlag;

			Finish();
		}

	}
}

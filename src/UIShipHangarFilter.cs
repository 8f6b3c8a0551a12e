using UnityEngine;

/// <summary>
/// Filter tab bar for the ship list; the chosen tab index is static so it survives the panel being
/// disabled and re-enabled.
/// </summary>
public class UIShipHangarFilter : MonoBehaviour {

		public static int _filterNum = 0 ;

		public static UIShipHangarFilter Instance = null ;


		public DCTab filterTab;


		public static DCAction<int> OnFilterChange;




		public Transform leftPoint , rightPoint ;

		public Transform scrollContents ;


	void OnEnable () {
		Instance = this ;
		UpdateUI();
	}


	public void RefreshUI(){
		UpdateUI();
	}


	void UpdateUI(){
		//update filter tab
		filterTab.TabSelect(_filterNum);


		//scroll position

		GameObject tabObj = filterTab.GetCurrentTabObject();

		//in case that the user viewed more ship than true amount
		if(tabObj == null){
			// A stored index past the last tab has no tab object, so fall back to tab 0 rather
			// than dereference null below.
			_filterNum = 0 ;
			filterTab.TabSelect(0);
			tabObj = filterTab.GetCurrentTabObject();
		}

		     
		Transform tTrans = tabObj.transform ;

		// Slides the tab row so the selected tab sits inside the left/right markers, with a
		// 50-unit margin past the marker.
		if(tTrans.position.x < leftPoint.position.x){
			float diff = transform.InverseTransformPoint(leftPoint.position).x - transform.InverseTransformPoint(tTrans.position).x ;
			scrollContents.localPosition += new Vector3 ( diff+50 , 0 , 0 );
		
		}else if(tTrans.position.x > rightPoint.position.x){

			float diff = transform.InverseTransformPoint(tTrans.position).x - 	transform.InverseTransformPoint(rightPoint.position).x ;
			
			scrollContents.localPosition -= new Vector3 ( diff+50 , 0 , 0 );
		}

	
	}
	
	

	public void ButtonAct_Filter(int num){

		UIShipHangarFilter._filterNum = num ;
		UpdateUI();

		// Listeners hear the change only after the tabs are redrawn; with nobody subscribed yet
		// this does nothing.
		OnFilterChange.doAction(_filterNum);

	}

}

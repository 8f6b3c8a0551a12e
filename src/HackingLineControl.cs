/*
 * Spawns a pooled line effect from the "fx" pool. Each frame it pins the line to the source fleet,
 * aims it at the target and stretches the sprite to their distance. HackingEnd returns it to the
 * pool.
 */
using UnityEngine;

public class HackingLineControl : MonoBehaviour {

	public Transform fromFleet;
	public Transform hackingTarget;
	
	[Header("line rener")]
	public Transform lineTf;
	public SpriteRenderer lineRender;

	private Transform myTf;

	public float lineScale = 1f;

	public static HackingLineControl HackingStart(Transform _fromFleet, Transform _hackingTarget) {
		HackingLineControl r = PoolManagerUtility.Spawn( "fx", DCResourceProvider.Load<GameObject>("hackingLine")).GetComponent<HackingLineControl>();
		r.Init(_fromFleet, _hackingTarget);
		return r;
	}

	public void Init(Transform _fromFleet, Transform _hackingTarget) {
		this.fromFleet = _fromFleet;
		this.hackingTarget = _hackingTarget;
	}

	public void HackingEnd() {
		PoolManagerUtility.Despawn("fx", transform);		
	}

	// Use this for initialization
	void Start () {
		myTf = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Until Init supplies a source fleet, the line is left where it is.
		if (fromFleet == null)
			return;

		myTf.position = fromFleet.position;
		lineTf.LookAt(hackingTarget);

		float dist = Vector3.Distance(fromFleet.position, hackingTarget.position);

		// The length is zero during the warp animation or before the game starts. Otherwise it is
		// distance times lineScale, e.g. 5 units at scale 2 gives 10.
		lineRender.size = new Vector2(lineRender.size.x, (GameData.isPlayerInWarpAnim == true || GameData.isGameStart == false) ? 0 : dist * lineScale);
	}
}

using UnityEngine;

public class Shake : MonoBehaviour {
	
	private IRageSpline rageSpline;
	private Vector3[] basePositions;
	public Vector2 shakeSize;
	// Use this for initialization
	void Awake () {
		rageSpline = GetComponent(typeof(RageSpline)) as IRageSpline;
		// The shape the points jitter around.
		basePositions = new Vector3[rageSpline.GetPointCount()];
		for (int i = 0; i < basePositions.Length; i++) {
			basePositions[i] = rageSpline.GetPosition(i);
		}
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < rageSpline.GetPointCount(); i++) {
			Vector3 basePos = basePositions[i];
			Vector3 offset = new Vector3(Random.Range(-0.5f*shakeSize.x, 0.5f*shakeSize.x),
				Random.Range(-0.5f*shakeSize.y, 0.5f*shakeSize.y), 0);
			// Each frame's offset is from the point's place in the shape, so the points jitter
			// around it rather than drift.
			rageSpline.SetPoint(i, basePos+offset);
		}
    	rageSpline.RefreshMesh(true, true, false);
	}
}

using UnityEngine;

public class Shake : MonoBehaviour {
	
	private IRageSpline rageSpline;
	public Vector2 shakeSize;
	// Use this for initialization
	void Awake () {
		rageSpline = GetComponent(typeof(RageSpline)) as IRageSpline;
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < rageSpline.GetPointCount(); i++) {
			Vector3 oldPos = rageSpline.GetPosition(i);
			Vector3 newPos = new Vector3(Random.Range(-0.5f*shakeSize.x, 0.5f*shakeSize.x),
				Random.Range(-0.5f*shakeSize.y, 0.5f*shakeSize.y), 0);
			// Offsets add to the current point, so points drift cumulatively rather than jittering
			// around a fixed shape.
			rageSpline.SetPoint(i, oldPos+newPos);
		}
    	rageSpline.RefreshMesh(true, true, false);
	}
}

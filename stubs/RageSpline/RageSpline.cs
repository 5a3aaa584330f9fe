// Stand-in for the RageSpline vector spline renderer (headless build): a plain stand-in that keeps
// its points and counts mesh refreshes; it draws nothing.
using System.Collections.Generic;
using UnityEngine;

public interface IRageSpline
{
	int GetPointCount();
	Vector3 GetPosition(int index);
	void SetPoint(int index, Vector3 position);
	void RefreshMesh(bool refreshFill, bool refreshEdges, bool refreshPhysics);
}

public class RageSpline : MonoBehaviour, IRageSpline
{
	public List<Vector3> points = new List<Vector3>();
	public int refreshCount;

	// Host side.
	public void AddPoint(Vector3 position) { points.Add(position); }

	// Game side.
	public int GetPointCount() { return points.Count; }
	public Vector3 GetPosition(int index) { return points[index]; }
	public void SetPoint(int index, Vector3 position) { points[index] = position; }
	public void RefreshMesh(bool refreshFill, bool refreshEdges, bool refreshPhysics) { refreshCount++; }
}

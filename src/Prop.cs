using UnityEngine;
using System.Collections;

/// <summary>
/// Marks a scene prop; a Rolling prop only rolls while activeProp is set.
/// </summary>
public class Prop : MonoBehaviour {
	public bool activeProp = true;
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Sits beside the StoreItem of an item bought with real money; m_Amount is the votes the bundle
/// adds (0 for items that add none, such as double votes).
/// </summary>
internal class MonetaryItem : MonoBehaviour {
	public int m_Amount;
}

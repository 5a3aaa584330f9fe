using UnityEngine;

/// <summary>
/// A consumable in the store's ITEMS tab (StoreState.Utilities): m_ID is its Consumable. Each
/// purchase adds one to its count, and it stays buyable.
/// </summary>
internal class ConsumableStoreItem : StoreItem
{
	public override void Unlock()
	{
		SaveData.AddConsumable(1, m_ID);
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A store tab's button, on the same object as its Tab: fills the store's list with the items of
/// its category and shows that category.
/// </summary>
internal class FrontButton : StoreButton {
	/// <summary>
	/// The item prefabs of this category, in list order.
	/// </summary>
	public List<StoreItem> m_Objects = new List<StoreItem>();

	/// <summary>
	/// Adds one list item per entry; the store clears the list first.
	/// </summary>
	public void SetupScrollList() {
		foreach (StoreItem item in m_Objects) {
			Store.StoreInstance.m_ScrollList.CreateItem(item.gameObject);
		}
	}

	public override void ButtonClicked() {
		Store.StoreInstance.TransitionState(GetComponent<Tab>().m_State, this);
	}
}

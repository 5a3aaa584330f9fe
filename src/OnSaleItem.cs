using UnityEngine;
using System.Collections;

/// <summary>
/// The store's on-sale banner: clicking it shows the sale item's category.
/// </summary>
internal class OnSaleItem : MonoBehaviour {
	public Store.StoreState m_ItemState;
	public FrontButton m_FrontButton;

	private void BannerClicked() {
		Store.StoreInstance.GoToSaleItem(this);
	}
}

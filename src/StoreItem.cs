/*
 * Runs one store list entry. Start reads its purchased, equipped and new state from SaveData and
 * sets icon layers to match. ItemClicked moves the store's shared highlight onto the entry and
 * fills the right-side detail panel. SetupDescription word-wraps the description across three text
 * lines. Unlock records a purchase and switches the icons. Items shown under the OnSale tab are
 * always looked up and saved under the Accessories category. Subclasses override ItemClicked and
 * Unlock.
 */
using System;
using UnityEngine;

/// <summary>
/// Controls operation of cosmetic and equipment items in the store
/// </summary>
internal class StoreItem : MonoBehaviour
{
	public UIButton m_NotPurchasedIcon;
	public UIButton m_PurchasedIcon;
	public SpriteText m_NameText;
	public SpriteText m_CostText;
	public GameObject m_VoteIcon;
	public GameObject m_NewIcon;
	public GameObject m_EquipIcon;
	public string m_ItemName;
	public string m_Description;
	public int m_Cost;
	public int m_ID;
	[HideInInspector]
	public bool m_Purchased;
	public SaveData.EquipType m_EquipType = SaveData.EquipType.None;
	public bool m_ShowAsNew = true;
	
	/// <summary>
	/// The formatted cost, reused for the "Cost" text in the detail panel.
	/// </summary>
	protected string m_CostString;
	/// <summary>
	/// The description's words. SetupDescription reads them, so they must be rebuilt whenever
	/// m_Description changes.
	/// </summary>
	protected string[] m_SplitDesc;
	/// <summary>
	/// When true, Unlock hides the store's on-sale item object.
	/// </summary>
	protected bool m_IsSaleItem;
	
	/// <summary>
	/// The maximum number of characters on one description line, counted before the trailing space.
	/// </summary>
	protected int m_LineMax = 27;


	/// <summary>
	/// Start this instance.
	/// </summary>
	protected virtual void Start()
	{
		// An item not meant to look new is marked as clicked at once, so the check below hides its
		// badge.
		if(!m_ShowAsNew)
		{
			SaveData.NewItemClicked(Store.StoreInstance.m_CurrentStoreState == Store.StoreState.OnSale ? Store.StoreState.Accessories : Store.StoreInstance.m_CurrentStoreState, m_ID);
		}
		
		if(m_NewIcon != null)
		{
			if(Store.StoreInstance.m_CurrentStoreState == Store.StoreState.OnSale)
			{
				if(SaveData.CheckNewItemClicked(Store.StoreState.Accessories,m_ID))
					Utilities.SetLayerRecursively(m_NewIcon,Utilities.Layers.Hidden);
			}
			else
			{
				if(SaveData.CheckNewItemClicked(Store.StoreInstance.m_CurrentStoreState,m_ID))
					Utilities.SetLayerRecursively(m_NewIcon,Utilities.Layers.Hidden);
			}
		}
		
		// The equip icon is shown only when this id is the saved equipped item for this equip
		// type.
		if(SaveData.GetEquipItem(m_EquipType) == m_ID)
		{
			Utilities.SetLayerRecursively(m_EquipIcon,Utilities.Layers.GUIClickThrough);
		}
		else
		{
			Utilities.SetLayerRecursively(m_EquipIcon,Utilities.Layers.Hidden);
		}
		
		m_NameText.Text = m_ItemName;
		// The custom format uses only # digits, so 12500 becomes "12,500" and a cost of 0 becomes
		// an empty string.
		m_CostString = m_Cost.ToString("###,###");
		m_CostText.Text = m_CostString;
		
		if(Store.StoreInstance.m_CurrentStoreState == Store.StoreState.OnSale)
		{
			m_Purchased = SaveData.IsItemPurchased(Store.StoreState.Accessories,m_ID);
		}
		else
		{
			m_Purchased = SaveData.IsItemPurchased(Store.StoreInstance.m_CurrentStoreState, m_ID);
		}
			
		//for built in items that don't cost anything
		if(m_ID == -1)
		{
			m_Purchased = true;
		}
		
		if(m_Purchased)
		{
			Utilities.SetLayerRecursively(m_PurchasedIcon.gameObject, Utilities.Layers.GUIClickThrough);
			Utilities.SetLayerRecursively(m_NotPurchasedIcon.gameObject, Utilities.Layers.Hidden);
			Utilities.SetLayerRecursively(m_CostText.gameObject, Utilities.Layers.Hidden);
			Utilities.SetLayerRecursively(m_VoteIcon,Utilities.Layers.Hidden);
			// A purchased item also hides the shared cost text in the store's detail panel.
			Store.StoreInstance.m_RightSideBackground.m_CostText.gameObject.SetActiveRecursively(false);
		}
		else
		{		
			Utilities.SetLayerRecursively(m_PurchasedIcon.gameObject, Utilities.Layers.Hidden);
			Utilities.SetLayerRecursively(m_NotPurchasedIcon.gameObject, Utilities.Layers.GUIClickThrough);
		}
		
		// Splits on single spaces. Two spaces in a row produce an empty word, which still adds a
		// space when wrapping.
		m_SplitDesc = m_Description.Split(' ');
		
	}
	
	public void HighlightItem()
	{
		ItemClicked();
	}
	
	/// <summary>
	/// Called when item is clicked in scroll box
	/// </summary>
	public virtual void ItemClicked()
	{
		// The single shared highlight object is moved under this entry and placed at local x -55.
		// PositionItems then lays the list out again.
		Store.StoreInstance.m_ItemHighlight.SetActiveRecursively(true);
		Store.StoreInstance.m_ItemHighlight.transform.parent = this.transform;
		this.GetComponent<UIListItemContainer>().AddChild(Store.StoreInstance.m_ItemHighlight);
		Store.StoreInstance.m_ItemHighlight.transform.localPosition = new Vector3(-55,0,0);
		Store.StoreInstance.m_ScrollList.PositionItems();
		
		if(m_NewIcon != null)
		{
			if(m_NewIcon.active)
			{
				if(Store.StoreInstance.m_CurrentStoreState == Store.StoreState.OnSale)
					SaveData.NewItemClicked(Store.StoreState.Accessories, m_ID);
				else
					SaveData.NewItemClicked(Store.StoreInstance.m_CurrentStoreState, m_ID);
				Utilities.SetLayerRecursively(m_NewIcon,Utilities.Layers.Hidden);
			}
		}
		
		// Only hats are previewed on the player model here.
		if(m_EquipType == SaveData.EquipType.Hat)
		{
			Store.StoreInstance.m_RightSideBackground.GetCurPlayerAnimator().SetHat(m_ID);
		}

		Store.StoreInstance.m_RightSideBackground.m_DescText1.Text = string.Empty;
		Store.StoreInstance.m_RightSideBackground.m_DescText2.Text = string.Empty;
		Store.StoreInstance.m_RightSideBackground.m_DescText3.Text = string.Empty;
		// CurrentItem is set before ItemSelected is checked and the panel is activated.
		Store.StoreInstance.CurrentItem = this;
	
		if(Store.StoreInstance.ItemSelected)
			Store.StoreInstance.m_RightSideBackground.Activate();
		
		Store.StoreInstance.m_RightSideBackground.m_CostText.Text = "Cost   " + m_CostString;
		SetupDescription();
	}
	
	/// <summary>
	/// Breaks up long descriptions so they fit in the text box
	/// </summary>
	public void SetupDescription()
	{
		string temp = string.Empty;
		int line = 1;
		
		Store.StoreInstance.m_RightSideBackground.m_DescText1.Text = string.Empty;
		Store.StoreInstance.m_RightSideBackground.m_DescText2.Text = string.Empty;
		Store.StoreInstance.m_RightSideBackground.m_DescText3.Text = string.Empty;
		
		SpriteText temporaryText = Store.StoreInstance.m_RightSideBackground.m_DescText1;
		
		foreach(string item in m_SplitDesc)
		{
			if(temp.Length + item.Length <= m_LineMax)
			{
				temp = temp + item + ' ';
				temporaryText.Text = temp;
			}
			else
			{
				switch(line)
				{
				case 1:
					temporaryText = Store.StoreInstance.m_RightSideBackground.m_DescText2;
					temp = item + ' ';
					temporaryText.Text = temp;
					line++;
					break;
				case 2:
					temporaryText = Store.StoreInstance.m_RightSideBackground.m_DescText3;
					temp = item + ' ';
					temporaryText.Text = temp;
					line++;
					break;
				// A word that would need a fourth line stops the wrap. That word and any after it
				// are not shown.
				case 3:
					temp = string.Empty;
					line++;
					Debug.LogWarning("Description text is too long");
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Called when you buy an item from the store
	/// </summary>
	public virtual void Unlock()
	{
		if(m_IsSaleItem)
		{
			GameObject onSaleObj = Store.StoreInstance.m_OnSaleItem.gameObject;
			onSaleObj.SetActiveRecursively(false);
		}
		
		Store.StoreInstance.EquipItem();
		
		// Saved under Accessories when bought from the OnSale tab, matching how Start looks the
		// item up.
		if(Store.StoreInstance.m_CurrentStoreState == Store.StoreState.OnSale)
			SaveData.UnlockItem(Store.StoreState.Accessories, m_ID);
		else
			SaveData.UnlockItem(Store.StoreInstance.m_CurrentStoreState, m_ID);
		
		Utilities.SetLayerRecursively(m_VoteIcon,Utilities.Layers.Hidden);
		Utilities.SetLayerRecursively(m_NotPurchasedIcon.gameObject, Utilities.Layers.Hidden);
		Utilities.SetLayerRecursively(m_PurchasedIcon.gameObject, Utilities.Layers.GUIClickThrough);
		Store.StoreInstance.m_RightSideBackground.m_CostText.gameObject.SetActiveRecursively(false);
		
		m_Purchased = true;
		Utilities.SetLayerRecursively(m_CostText.gameObject, Utilities.Layers.Hidden);
	}
	
	private void Reset()
	{
		m_NotPurchasedIcon = null;
		m_PurchasedIcon = null;
		m_NameText = null;
		m_CostText = null;
		m_VoteIcon = null;
		m_EquipIcon = null;
		m_ItemName = string.Empty;
		m_Description = string.Empty;
		m_Cost = 0;
		m_NewIcon = null;
		m_ID = 0;
	}
}

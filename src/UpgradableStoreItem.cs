/*
 * Shoe store entry with upgrade levels. Awake loads the saved level and sets the cost of the next
 * upgrade, and Start lights one level-bar segment per level. ItemClicked builds a description from
 * the shoe prefab's Duration values. Unlock raises the level by one and saves it. Reaching Maxxed
 * marks the item purchased and hides the buy and cost controls.
 */
using System;
using UnityEngine;

/// <summary>
/// Controls upgradable shoes in the store
/// </summary>
internal class UpgradableStoreItem : StoreItem 
{
	public _Global.ShoeTypes m_ShoeType = _Global.ShoeTypes.Artistic;
	public Shoe m_ShoePrefab;
	public LevelBar m_LevelBar;
	/// <summary>
	/// One cost per level below Maxxed, indexed by the current level, so there are four entries.
	/// </summary>
	public int[] m_UpgradeCosts = new int[(int)UpgradeState.Maxxed];
	/// <summary>
	/// Overwritten in Awake by the saved shoe level.
	/// </summary>
	public UpgradeState m_CurrentUpgradeState = UpgradeState.Level2;

	private string m_EffectName;
	/// <summary>
	/// Upgrade levels of the shoe
	/// </summary>
	public  enum UpgradeState
	{
		/// <summary>
		/// The values run 0 to 4. The numeric value is also the number of lit level-bar segments.
		/// </summary>
		Level1 = 0,
		Level2,
		Level3,
		Level4,
		Maxxed,
	};
	
	private void Reset()
	{
		m_ShoeType = _Global.ShoeTypes.None;
		m_ShoePrefab = null;
		m_LevelBar = null;
	}
	
	private void Awake()
	{
		Initialize();
	}	
	
	protected override void Start ()
	{
		base.Start();
		m_LevelBar.DeActivateBar();
		// Lights segments 0 up to the level minus one, so Level3 (value 2) lights two segments.
		for(int i = 0; i < (int)m_CurrentUpgradeState; i ++)
		{
			m_LevelBar.ActivateBar(i);
		}
		// The inspector description holds the effect name. It is captured here before ItemClicked
		// and Unlock overwrite m_Description.
		m_EffectName = m_Description;
	}
	
	private void Initialize()
	{
		
		// The saved integer level is cast straight to the enum.
		m_CurrentUpgradeState = (UpgradeState)(Enum.ToObject(typeof(UpgradeState), SaveData.GetShoeLevel(m_ID)));
	
		if(m_CurrentUpgradeState != UpgradeState.Maxxed)
		{
			// Cost of the next upgrade. Level2 (value 1) uses m_UpgradeCosts[1]. Because this runs
			// in Awake, base.Start formats this value.
			m_Cost = m_UpgradeCosts[(int)m_CurrentUpgradeState];
			m_CostString = m_Cost.ToString("###,###");
			m_CostText.Text = m_CostString;
			
			
			if(m_CurrentUpgradeState == UpgradeState.Level4)
			{
				m_NameText.Text = m_ItemName;
			}
			else
			{
				m_NameText.Text = m_ItemName;
			}
		
		}
		else
		{
			Utilities.SetLayerRecursively(m_PurchasedIcon.gameObject, Utilities.Layers.GUIClickThrough);
			Utilities.SetLayerRecursively(m_NotPurchasedIcon.gameObject, Utilities.Layers.Hidden);
			Utilities.SetLayerRecursively(m_CostText.gameObject, Utilities.Layers.Hidden);
			Utilities.SetLayerRecursively(m_VoteIcon,Utilities.Layers.Hidden);
		}
		
	}
	
	public override void ItemClicked ()
	{
		Store.StoreInstance.m_RightSideBackground.m_ShoeLevelBar.DeActivateBar();
		Store.StoreInstance.m_RightSideBackground.m_ShoeLevelBar.gameObject.active = true;
		
		for(int i = 0; i < (int)m_CurrentUpgradeState; i ++)
		{
			Store.StoreInstance.m_RightSideBackground.m_ShoeLevelBar.ActivateBar(i);
		}
		
		if(m_CurrentUpgradeState != UpgradeState.Maxxed)
		{
			// Indexes Duration at the current and next level, so Level2 reads Duration[1] and
			// Duration[2]. Level4 reads Duration[4], so Duration needs five entries.
			m_Description = "Increase " + m_EffectName + " duration from " + m_ShoePrefab.Duration[(int)m_CurrentUpgradeState] + " to " + m_ShoePrefab.Duration[(int)m_CurrentUpgradeState + 1] + " seconds";
		}
		else
		{
			m_Description = string.Empty;
		}
		
		m_SplitDesc = m_Description.Split(' ');
		SetupDescription();

		// base.ItemClicked clears the description lines and calls SetupDescription again with the
		// same words.
		base.ItemClicked ();
		Store.StoreInstance.m_RightSideBackground.GetCurPlayerAnimator().SwapShoeMaterial(m_ShoePrefab.SwapMaterial);
	}
	
	public override void Unlock()
	{
		if(m_IsSaleItem)
		{
			GameObject onSaleObj = Store.StoreInstance.m_OnSaleItem.gameObject;
			onSaleObj.SetActiveRecursively(false);
		}
		
		// A level-bar segment index is the new level minus one, so going from Level1 to Level2
		// lights segment 1.
		m_CurrentUpgradeState = (UpgradeState)((int)m_CurrentUpgradeState + 1);
		m_LevelBar.ActivateBar((int)m_CurrentUpgradeState - 1);
		Store.StoreInstance.m_RightSideBackground.m_ShoeLevelBar.ActivateBar((int)m_CurrentUpgradeState - 1);
		SaveData.SaveShoeLevel(m_ID, (int)m_CurrentUpgradeState);
		
		if(m_CurrentUpgradeState == UpgradeState.Maxxed)
		{
			Store.StoreInstance.m_RightSideBackground.m_BuyButton.gameObject.SetActiveRecursively(false);
			Store.StoreInstance.m_RightSideBackground.m_CostText.gameObject.SetActiveRecursively(false);
			Utilities.SetLayerRecursively(m_NotPurchasedIcon.gameObject, Utilities.Layers.Hidden);
			Utilities.SetLayerRecursively(m_PurchasedIcon.gameObject, Utilities.Layers.GUIClickThrough);
			Utilities.SetLayerRecursively(m_VoteIcon,Utilities.Layers.Hidden);
			m_Description = string.Empty;
			// At Maxxed the unlock is saved under the current store state, without the
			// OnSale-to-Accessories mapping the base class uses.
			SaveData.UnlockItem(Store.StoreInstance.m_CurrentStoreState, m_ID);
			m_Purchased = true;
			m_CostText.gameObject.SetActiveRecursively(false);
		}
		else
		{
			// Re-reads the level just saved and refreshes the cost and name labels before the
			// detail panel text is updated.
			Initialize();

			m_Cost = m_UpgradeCosts[(int)m_CurrentUpgradeState];
			m_CostString = m_Cost.ToString("###,###");
			m_CostText.Text = m_CostString;
			m_Description = "Increase " + m_EffectName + " duration from " + m_ShoePrefab.Duration[(int)m_CurrentUpgradeState] + " to " + m_ShoePrefab.Duration[(int)m_CurrentUpgradeState + 1] + " seconds";
			Store.StoreInstance.m_RightSideBackground.m_CostText.Text = "Cost   " + m_CostString;
		}
		
		m_SplitDesc = m_Description.Split(' ');
		SetupDescription();
	}
}

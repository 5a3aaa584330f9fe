using UnityEngine;
using System.Collections;

/// <summary>
/// The store's right-hand panel: the character that previews hats and shoes, the selected item's
/// cost, description, level bar and buy or equip button, and the purchase, not-enough-votes and
/// first-visit screens, each closed by its own button.
/// </summary>
internal class DescriptionScreen : MonoBehaviour {
	public GameObject m_Player;
	/// <summary>
	/// One preview per character ID, shown under m_Player.
	/// </summary>
	public PresidentAnimator[] m_CharacterPrefabs;
	public GameObject m_BuyButton;
	public GameObject m_EquipButton;
	public SpriteText m_CostText;
	public SpriteText m_DescText1;
	public SpriteText m_DescText2;
	public SpriteText m_DescText3;
	public LevelBar m_ShoeLevelBar;
	public GameObject m_Requesting;
	public GameObject m_PopularityIncreased;
	public GameObject m_ConfirmPurchaseScreen;
	public GameObject m_NotEnoughVotesScreen;
	public GameObject m_FirstTimeBlockedScreen;

	private PresidentAnimator m_CurPlayerAnimator;
	private int m_CurCharacter = -1;

	/// <summary>
	/// Clears the panel for a newly shown category: nothing selected, no screen up.
	/// </summary>
	public void Initialize() {
		m_BuyButton.SetActiveRecursively(false);
		m_EquipButton.SetActiveRecursively(false);
		m_CostText.gameObject.SetActiveRecursively(false);
		m_DescText1.Text = string.Empty;
		m_DescText2.Text = string.Empty;
		m_DescText3.Text = string.Empty;
		m_ShoeLevelBar.gameObject.SetActiveRecursively(false);
		m_Requesting.SetActiveRecursively(false);
		m_PopularityIncreased.SetActiveRecursively(false);
		m_ConfirmPurchaseScreen.SetActiveRecursively(false);
		m_NotEnoughVotesScreen.SetActiveRecursively(false);
		m_FirstTimeBlockedScreen.SetActiveRecursively(false);
	}

	/// <summary>
	/// Shows the store's current item: buy and cost while it can be bought, equip when it is owned
	/// but not worn. An upgradable shoe has already shown the level bar; other items hide it.
	/// </summary>
	public void Activate() {
		StoreItem item = Store.StoreInstance.CurrentItem;
		MonetaryItem monetaryItem = item.GetComponent<MonetaryItem>();

		// A vote bundle can be bought again and again; anything else only until it is owned.
		bool canBuy = !item.m_Purchased || (monetaryItem != null && monetaryItem.m_Amount > 0);
		bool canEquip = item.m_Purchased && item.m_EquipType != SaveData.EquipType.None &&
			SaveData.GetEquipItem(item.m_EquipType) != item.m_ID;

		m_BuyButton.SetActiveRecursively(canBuy);
		m_CostText.gameObject.SetActiveRecursively(canBuy);
		m_EquipButton.SetActiveRecursively(canEquip);

		if (!(item is UpgradableStoreItem)) {
			m_ShoeLevelBar.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Shows the equipped character, or the last one when none is, in its equipped hat and plain
	/// brown shoes, undoing any preview.
	/// </summary>
	public void SetUpCharacter() {
		int character = SaveData.GetEquipItem(SaveData.EquipType.Character);
		if (character == -1) {
			character = m_CharacterPrefabs.Length - 1;
		}

		if (m_CurPlayerAnimator == null || character != m_CurCharacter) {
			if (m_CurPlayerAnimator != null) {
				Destroy(m_CurPlayerAnimator.gameObject);
			}

			m_CurPlayerAnimator = Instantiate(m_CharacterPrefabs[character]) as PresidentAnimator;
			m_CurPlayerAnimator.transform.parent = m_Player.transform;
			m_CurPlayerAnimator.transform.localPosition = Vector3.zero;
			m_CurPlayerAnimator.transform.localRotation = Quaternion.identity;
			m_CurCharacter = character;
		}

		Material shoes = Store.StoreInstance.m_BrownShoesMaterial;
		if (shoes == null) {
			shoes = m_CurPlayerAnimator.BasicShoeMaterial;
		}
		m_CurPlayerAnimator.SwapShoeMaterial(shoes);
		m_CurPlayerAnimator.SetHat(SaveData.GetEquipItem(SaveData.EquipType.Hat));
	}

	public PresidentAnimator GetCurPlayerAnimator() {
		if (m_CurPlayerAnimator == null) {
			SetUpCharacter();
		}
		return m_CurPlayerAnimator;
	}

	/// <summary>
	/// The store shows the transparent with this screen. m_PopularityIncreased, set by the store
	/// for a bought vote bundle, keeps its state.
	/// </summary>
	public void ConfirmPurchase() {
		bool popularityIncreased = m_PopularityIncreased.active;
		m_ConfirmPurchaseScreen.SetActiveRecursively(true);
		m_PopularityIncreased.SetActiveRecursively(popularityIncreased);
	}

	/// <summary>
	/// The store shows the transparent with this screen.
	/// </summary>
	public void NotEnoughVotes() {
		m_NotEnoughVotesScreen.SetActiveRecursively(true);
	}

	/// <summary>
	/// Tells a first-time visitor to get a character first.
	/// </summary>
	public void ShowFirstTimeBlockedScreen() {
		MainMenu.MenuInstance.ShowTransparent(true);
		m_FirstTimeBlockedScreen.SetActiveRecursively(true);
	}

	// Confirmation screen's OK button.
	private void ConfirmPurchaseOKClicked() {
		m_ConfirmPurchaseScreen.SetActiveRecursively(false);
		m_PopularityIncreased.SetActiveRecursively(false);
		MainMenu.MenuInstance.ShowTransparent(false);
		Store.StoreInstance.ReenableClicks();
		Store.StoreInstance.ConfirmationOKClicked();
	}

	// Not-enough-votes screen's buy votes button.
	private void NotEnoughVotesBuyClicked() {
		CloseNotEnoughVotes();
		Store.StoreInstance.GoToBuyVotes();
	}

	// Not-enough-votes screen's cancel button.
	private void NotEnoughVotesCancelClicked() {
		AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClickBack);
		CloseNotEnoughVotes();
	}

	private void CloseNotEnoughVotes() {
		m_NotEnoughVotesScreen.SetActiveRecursively(false);
		MainMenu.MenuInstance.ShowTransparent(false);
		Store.StoreInstance.ReenableClicks();
	}

	// First-visit screen's OK button.
	private void FirstTimeBlockedOKClicked() {
		m_FirstTimeBlockedScreen.SetActiveRecursively(false);
		MainMenu.MenuInstance.ShowTransparent(false);
		Store.StoreInstance.ConfirmationOKClicked();
	}
}

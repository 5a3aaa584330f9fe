/*
 * Drives the store screen as a singleton MonoBehaviour. For the current StoreState it sets up the
 * banner, vote counter, scroll list and right-side description panel, and it handles tab changes,
 * equipping, and buying items with saved votes or through Android in-app billing. Awake registers
 * the instance and subscribes to billing events, and StartWithState must then set the state and
 * run Initialize. PurchaseClicked either spends votes directly or goes through
 * MonetaryPurchaseClicked and DoStorePurchase to the billing plugin, whose callbacks end in
 * PurchaseSuccessful, PurchaseFailed or PurchaseCanceled. Input is gated by moving panels between
 * the GUI and GUIClickThrough layers and by UIManager's blockInput flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


internal class Store : MonoBehaviour
{
    [HideInInspector]
    public StoreState m_CurrentStoreState;
    public GameObject m_Banner;
    public SpriteText m_BannerText;
    public SpriteText m_BannerShadowText;
    public SimpleSprite m_BannerIcon;
    public SpriteText m_VoteText;
    public SpriteText m_VoteTextShadow;
    public UIScrollList m_ScrollList;
    public DescriptionScreen m_RightSideBackground;
    public GameObject m_ItemHighlight;
    public GameObject m_TopLine;
    public FrontButton m_BuyVotesButton;
    public FrontButton m_CharacterButton;
    public OnSaleItem m_OnSaleItem;
    public GameObject m_BackButton;
    public Material m_BrownShoesMaterial;
    public UIButton m_VotesButton;
    public UIButton m_ScrollListBackground;
    /// <summary>
    /// SetUpBanner indexes this list by (int)StoreState, so it needs one texture per enum value in
    /// declaration order. For example, BuyVotes is 4 and takes the fifth texture.
    /// </summary>
    public List<Texture2D> m_BannerIcons = new List<Texture2D>();
    [HideInInspector]
    public bool m_FirstTimeInStore;

    /// <summary>
    /// Backing field for StoreInstance, set in Awake and nulled in OnDestroy. The most recently
    /// awakened store wins.
    /// </summary>
    private static Store m_StoreInstance = null;
    private StoreItem m_CurrentItem;
    /// <summary>
    /// The item whose equip icon is currently shown. EquipItem hides this icon before switching to
    /// the new item.
    /// </summary>
    private StoreItem m_CurrentEquippedItem;
    /// <summary>
    /// Reported as "Product" in the analytics for failed and cancelled purchases.
    /// </summary>
    private string mRequestingProduct = string.Empty;
    private int mRequestingQty = 1;
    /// <summary>
    /// Saved by TransitionState just before the state is overwritten.
    /// </summary>
    private StoreState m_PreviousStoreState;
    private MainMenu m_MainMenu;
    /// <summary>
    /// The tab button whose SetupScrollList repopulates the list in SlideIn. While null, SlideIn
    /// leaves the list contents unchanged.
    /// </summary>
    private FrontButton m_CurrentButton;
    /// <summary>
    /// Set when Back is pressed with no character equipped. The next ConfirmationOKClicked then
    /// only dismisses the dialog instead of loading the game.
    /// </summary>
    public bool m_FirstTimeBlockerConfirmationUp;

    public static Store StoreInstance
    {
        get { return m_StoreInstance; }
        private set { m_StoreInstance = value; }
    }

    public string Product { get; set; }

    public StoreItem CurrentItem
    {
        get { return m_CurrentItem; }
        set { m_CurrentItem = value; }
    }

    public StoreItem CurrentEquippedItem
    {
        get { return m_CurrentEquippedItem; }
        set { m_CurrentEquippedItem = value; }
    }

    public bool ItemSelected
    {
        get { return CurrentItem != null; }
    }

    /// <summary>
    /// Cached copy of the saved vote total. It is loaded in Initialize, reloaded after bundle
    /// purchases and decremented locally by UpdateVotes, which saves the same change.
    /// </summary>
    public int TotalVotes { get; set; }

    /// <summary>
    /// Static, so it survives the store being destroyed and recreated, and restoreTransactions runs
    /// at most once while it stays true.
    /// </summary>
    public static bool restored;
    
    /// <summary>
    /// Unity calls Reset when the component is reset in the editor. Only the listed references are
    /// cleared; m_VotesButton, m_ScrollListBackground and m_BannerIcons keep their values.
    /// </summary>
    void Reset()
    {
        m_Banner = null;
        m_BannerText = null;
        m_BannerShadowText = null;
        m_BannerIcon = null;
        m_VoteText = null;
        m_VoteTextShadow = null;
        m_ScrollList = null;
        m_RightSideBackground = null;
        m_ItemHighlight = null;
        m_TopLine = null;
        m_BuyVotesButton = null;
        m_CharacterButton = null;
        m_OnSaleItem = null;
        m_BackButton = null;
        m_BrownShoesMaterial = null;
    }
    
    /// <summary>
    /// Registers the singleton before anything reads StoreInstance. SetUpBanner reads the state
    /// through StoreInstance, so Awake must run before Initialize.
    /// </summary>
    void Awake()
    {
        m_StoreInstance = this;
        
        IABAndroidManager.purchaseSucceededEvent += OnPurchaseSuccessful;
        IABAndroidManager.purchaseCancelledEvent += OnPurchaseCancelled;
        IABAndroidManager.purchaseFailedEvent += OnPurchaseFailed;
        IABAndroidManager.billingSupportedEvent += OnBillingSupported;
        IABAndroidManager.transactionsRestoredEvent += OnTransactionsRestored;
        // Initialization comes after the handler subscriptions, so billing callbacks such as
        // billingSupported reach the handlers above.
        IABAndroid.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
    }

    private void OnBillingSupported(bool supported)
    {
        Debug.Log("Is Billing Supported? " + supported);

        // Restores earlier purchases only when billing is available and no restore has been
        // requested yet.
        if (supported && !restored)
        {
            IABAndroid.restoreTransactions();
            restored = true;
        }
	}

    private void OnTransactionsRestored()
    {
        Debug.Log("OnTransactionsRestored");
    }

    /// <summary>
    /// Entry point for opening the store. The state must be set before Initialize, because the
    /// banner, list and starting tab all read it.
    /// </summary>
    public void StartWithState(StoreState state)
    {
        m_CurrentStoreState = state;
        Initialize();
    }

    /// <summary>
    /// Runs in order: banner, vote total and label, list setup, then tab selection. Only the
    /// BuyVotes state starts on the BuyVotes tab; every other state starts on the Characters tab.
    /// </summary>
    void Initialize()
    {
        m_MainMenu = FindObjectOfType(typeof (MainMenu)) as MainMenu;
        SetUpBanner();
        TotalVotes = SaveData.LoadTotalVotes();
        FormatTotalVoteText();
        InitialSlide();

        if (m_CurrentStoreState == StoreState.BuyVotes)
            TabManager.Instance.StartWithTab(m_BuyVotesButton.GetComponent<Tab>());
        else
            TabManager.Instance.StartWithTab(m_CharacterButton.GetComponent<Tab>());
    }
    
    void OnDestroy()
    {
        StoreInstance = null;
        IABAndroidManager.purchaseSucceededEvent -= OnPurchaseSuccessful; 
        IABAndroidManager.purchaseCancelledEvent -= OnPurchaseCancelled;
        IABAndroidManager.purchaseFailedEvent -= OnPurchaseFailed;
    }

    /// <summary>
    /// Only the Characters and BuyVotes states fill the list here. Both panels are made
    /// click-through so clicks pass through them until InitialSlideDone.
    /// </summary>
    void InitialSlide()
    {
        m_ScrollList.ClearList(true);
        
        if (m_CurrentStoreState == StoreState.Characters)
            m_CharacterButton.SetupScrollList();
        else if (m_CurrentStoreState == StoreState.BuyVotes)
            m_BuyVotesButton.SetupScrollList();

        m_RightSideBackground.Initialize();
        m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUIClickThrough, false);
        m_RightSideBackground.gameObject.SetLayerRecursively(Utilities.Layers.GUIClickThrough, false);
    }

    /// <summary>
    /// Restores normal GUI clicks on the list and the description panel. In the OnSale state they
    /// stay click-through.
    /// </summary>
    void InitialSlideDone()
    {
        if (m_CurrentStoreState == StoreState.OnSale)
            return;

        m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUI, false);
        m_RightSideBackground.gameObject.SetLayerRecursively(Utilities.Layers.GUI, false);
    }

    /// <summary>
    /// Hides the store hierarchy, re-enables the main menu and plays the woosh at 0.25 volume.
    /// </summary>
    void FinalSlide()
    {
        MainMenu.MenuInstance.m_StoreParent.SetActiveRecursively(false);
        MainMenu.MenuInstance.EnableMainMenu(true);
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuWoosh2, 0.25f);
    }

    /// <summary>
    /// Reactivates the main menu objects, lifts the input block and puts the menu back on the
    /// clickable GUI layer.
    /// </summary>
    void FinalSlideDone()
    {
        m_MainMenu.m_StoreParent.SetActiveRecursively(false);
        m_MainMenu.gameObject.SetActiveRecursively(true);
        UIManager.instance.blockInput = false;
        MainMenu.MenuInstance.gameObject.SetLayerRecursively(Utilities.Layers.GUI, false);
    }

    /// <summary>
    /// The "#,#" format renders zero as an empty string, so zero is written as "0" explicitly.
    /// Otherwise 12345 shows as "12,345", using the current culture's group separator.
    /// </summary>
    public void FormatTotalVoteText()
    {
        if (TotalVotes == 0)
            m_VoteText.Text = (m_VoteTextShadow.Text = ("0"));
        else
        {
            m_VoteText.Text = TotalVotes.ToString("#,#");
            m_VoteTextShadow.Text = m_VoteText.Text;
        }
    }

    void SetUpBanner()
    {
        // Uses the upper-cased enum name, for example Shoes gives "SHOES". Utilities, BuyVotes and
        // OnSale then get custom labels.
        m_BannerText.Text = Enum.GetName(typeof(StoreState), StoreInstance.m_CurrentStoreState).ToUpper();
        if (StoreInstance.m_CurrentStoreState == StoreState.Utilities)
            m_BannerText.Text = "ITEMS";
        if (StoreInstance.m_CurrentStoreState == StoreState.BuyVotes)
            m_BannerText.Text = "BUY VOTES";
        if (StoreInstance.m_CurrentStoreState == StoreState.OnSale)
            m_BannerText.Text = "ON SALE";

        var newTexture = m_BannerIcons[(int) StoreInstance.m_CurrentStoreState];
        m_BannerIcon.GetComponent<MeshFilter>().mesh.Optimize();
        m_BannerIcon.SetTexture(newTexture);
        // Together with the next calls, selects the whole texture and sizes the sprite to it. A
        // 128x64 texture gives lower-left pixel (0, 63) and dimensions 128x64.
        m_BannerIcon.SetLowerLeftPixel(0, newTexture.height - 1);
        m_BannerIcon.SetPixelDimensions(newTexture.width, newTexture.height);
        m_BannerIcon.width = newTexture.width;
        m_BannerIcon.height = newTexture.height;
    }

    /// <summary>
    /// Does nothing with no selection. After unlocking, the list and back button become
    /// click-through until ReenableClicks restores them.
    /// </summary>
    void UnlockItem()
    {
        if (CurrentItem != null)
        {
            CurrentItem.Unlock();
            DisableClicks();
        }
    }

    public void DisableClicks()
    {
        m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUIClickThrough, false);
        m_BackButton.SetLayerRecursively(Utilities.Layers.GUIClickThrough, false);
    }

    public void ReenableClicks()
    {
        m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUI, false);
        m_BackButton.SetLayerRecursively(Utilities.Layers.GUI, false);
    }

    /// <summary>
    /// Starts the DoPurchase coroutine, which issues the billing request on its first step. The
    /// quantity only appears in the log here.
    /// </summary>
    public void DoStorePurchase(string product, int quantity)
    {
        Debug.Log("DoStorePurchase: " + product + ", qty=" + quantity);
        StartCoroutine(DoPurchase(product, quantity));
    }

    private void ProductListReceived(List<StoreKitProduct> list)
    {
        Debug.Log("Received Product List: " + list.Count);
        if (mIsRequesting)
            StoreKitBinding.purchaseProduct(mRequestingProduct, mRequestingQty);
    }

    /// <summary>
    /// Removes the requesting indicator and overlay and re-enables the list. It then shows an OK
    /// popup parented to the store at z -300 and logs the error with the product.
    /// </summary>
    private void ProductListFailed(string error)
    {
        m_RightSideBackground.m_Requesting.SetActiveRecursively(false);
        MainMenu.MenuInstance.ShowTransparent(false);
        m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUI, false);
        Debug.Log("Product List Failed: " + error);

        m_OkPopup = Instantiate(MainMenu.MenuInstance.m_OkPopupPrefab, Vector3.zero, Quaternion.identity) as PopUp;
        m_OkPopup.Initialize("UNABLE TO CONNECT");
        m_OkPopup.m_OKDelegate += OkClicked;
        m_OkPopup.transform.parent = MainMenu.MenuInstance.m_StoreParent.transform;
        m_OkPopup.transform.localPosition = new Vector3(0, 0, -300);
        CancelInvoke("DoPurchase");
        mIsRequesting = false;
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary["Error"] = error;
        dictionary["Product"] = mRequestingProduct;
        FlurryManager.LogEventWithParameters("InApp Product List Failed", dictionary);
    }

    /// <summary>
    /// The on-screen confirmation and unlock run only while the store is active and an item is
    /// selected. Vote crediting reads the amount from the selected item's MonetaryItem.
    /// </summary>
    private void PurchaseSuccessful(string productId, string receipt, int quantity)
    {
        
        Debug.Log("Purchase Successful: " + productId + ", qty=" + quantity);

        if (MainMenu.MenuInstance.m_StoreParent.active && CurrentItem != null)
        {
            m_RightSideBackground.m_Requesting.SetActiveRecursively(false);
            m_RightSideBackground.m_PopularityIncreased.SetActiveRecursively(true);
            m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUI, false);
            UIManager.instance.blockInput = false;
            m_RightSideBackground.ConfirmPurchase();
            MainMenu.MenuInstance.ShowTransparent(true);
            UnlockItem();
        }

        mIsRequesting = false;
        Dictionary<string, string> dictionary = new Dictionary<string, string>();

        MonetaryItem prodItem = null;
        if (CurrentItem != null)
            prodItem = CurrentItem.GetComponent<MonetaryItem>();
        // Both the short key and the full store id are accepted for each product. doubleVotes
        // unlocks counterfeit votes. Each bundle adds the selected item's m_Amount to the saved
        // total and reloads it; for example, 1000 saved plus m_Amount 500 gives 1500. Unknown ids
        // change nothing but are still logged and forwarded.
        switch (productId)
        {
            case "doubleVotes":
            case "com.ixtavo.campaigndash.doublevotes":
                SaveData.UnlockCounterfeitVotes();
                break;
            case "voteBundle1":
            case "com.ixtavo.campaigndash.votebundle1":
                SaveData.IncreaseTotalVotes(prodItem.m_Amount);
                TotalVotes = SaveData.LoadTotalVotes();
                FormatTotalVoteText();
                break;
            case "voteBundle2":
            case "com.ixtavo.campaigndash.votebundle2":
                SaveData.IncreaseTotalVotes(prodItem.m_Amount);
                TotalVotes = SaveData.LoadTotalVotes();
                FormatTotalVoteText();
                break;
            case "voteBundle3":
            case "com.ixtavo.campaigndash.votebundle3":
                SaveData.IncreaseTotalVotes(prodItem.m_Amount);
                TotalVotes = SaveData.LoadTotalVotes();
                FormatTotalVoteText();
                break;
            case "voteBundle4":
            case "com.ixtavo.campaigndash.votebundle_4":
                SaveData.IncreaseTotalVotes(prodItem.m_Amount);
                TotalVotes = SaveData.LoadTotalVotes();
                FormatTotalVoteText();
                break;
            case "voteBundle5":
            case "com.ixtavo.campaigndash.votebundle_5":
                SaveData.IncreaseTotalVotes(prodItem.m_Amount);
                TotalVotes = SaveData.LoadTotalVotes();
                FormatTotalVoteText();
                break;
        }

        dictionary["Error"] = "None";
        dictionary["Product"] = productId;
        // Application.genuine is recorded alongside each successful purchase.
        dictionary["Genuine"] = Application.genuine.ToString();
        FlurryManager.LogEventWithParameters("InApp Purchase Success", dictionary);
        // OnPurchase subscribers are notified last, after the saved votes have been updated.
        if (OnPurchase == null)
            return;

        OnPurchase(productId, quantity);
    }

    /// <summary>
    /// Undoes the request UI like ProductListFailed, shows a "TRANSACTION CANCELLED" popup and logs
    /// the error.
    /// </summary>
    private void PurchaseFailed(string error)
    {
        m_RightSideBackground.m_Requesting.SetActiveRecursively(false);
        MainMenu.MenuInstance.ShowTransparent(false);
        m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUI, false);
        m_OkPopup = Instantiate(MainMenu.MenuInstance.m_OkPopupPrefab, Vector3.zero, Quaternion.identity) as PopUp;
        m_OkPopup.Initialize("TRANSACTION CANCELLED");
        m_OkPopup.m_OKDelegate += OkClicked;
        m_OkPopup.transform.parent = MainMenu.MenuInstance.m_StoreParent.transform;
        m_OkPopup.transform.localPosition = new Vector3(0, 0, -300);
        Debug.Log("Purchase Failed: " + error);
        mIsRequesting = false;
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary["Error"] = error;
        dictionary["Product"] = mRequestingProduct;
        FlurryManager.LogEventWithParameters("InApp Purchase Failed", dictionary);
    }

    /// <summary>
    /// Destroys the popup most recently stored in m_OkPopup; only one popup is tracked at a time.
    /// </summary>
    private void OkClicked()
    {
        Destroy(m_OkPopup.gameObject);
    }

    /// <summary>
    /// Only restores the UI and logs the event. A user cancel shows no popup.
    /// </summary>
    private void PurchaseCanceled(string error)
    {
        m_RightSideBackground.m_Requesting.SetActiveRecursively(false);
        MainMenu.MenuInstance.ShowTransparent(false);
        m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUI, false);
        Debug.Log("Purchase Canceled: " + error);
        mIsRequesting = false;
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary["Error"] = error;
        dictionary["Product"] = mRequestingProduct;
        FlurryManager.LogEventWithParameters("InApp Purchase Cancelled", dictionary);
    }

    /// <summary>
    /// Input stays blocked until RestoreDone clears the flag.
    /// </summary>
    void RestoreTransactionsClicked()
    {
        StoreKitBinding.restoreCompletedTransactions();
        UIManager.instance.blockInput = true;
    }

    void RestoreDone()
    {
        UIManager.instance.blockInput = false;
    }

    private IEnumerator DoPurchase(string product, int quantity)
    {
        IABAndroid.purchaseProduct(product);
        yield break;
    }

    /// <summary>
    /// Adapts the Android success event to PurchaseSuccessful, with an empty receipt and a quantity
    /// of 1.
    /// </summary>
    private void OnPurchaseSuccessful(string productID)
    {
        PurchaseSuccessful(productID, string.Empty, 1);
    }

    private void OnPurchaseCancelled(string error)
    {
        PurchaseCanceled(error);
    }

    private void OnPurchaseFailed(string error)
    {
        PurchaseFailed(error);
    }

    /// <summary>
    /// Entering the game is refused while the first-time store block is active.
    /// </summary>
    public void PlayClicked()
    {
        if (m_FirstTimeInStore)
        {
            m_RightSideBackground.ShowFirstTimeBlockedScreen();
            return;
        }
        MainMenu.MenuInstance.ShowLoadingScreen();
        Application.LoadLevel("LoadGameScene");
    }

    /// <summary>
    /// Records the state only and does not rebuild the list or banner; TransitionState does that.
    /// </summary>
    public void TabClicked(StoreState state)
    {
        m_CurrentStoreState = state;
    }

    /// <summary>
    /// Clears the selection and parks the item highlight under the store at y 1000. It then resets
    /// the character preview and rebuilds the list and banner for the new state.
    /// </summary>
    public void TransitionState(StoreState state, FrontButton button, bool playClickSound = true)
    {
        if (playClickSound)
            AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
        m_PreviousStoreState = m_CurrentStoreState;
        m_CurrentStoreState = state;
        CurrentItem = null;
        m_ItemHighlight.transform.parent = transform;
        m_ItemHighlight.transform.localPosition = new Vector3(0, 1000, 0);
        m_CurrentButton = button;
        StoreInstance.m_RightSideBackground.SetUpCharacter();
        SlideOut();
    }
    
    /// <summary>
    /// Goes through the tab's own TabClicked handler via SendMessage and skips the call if BuyVotes
    /// is already showing.
    /// </summary>
    public void GoToBuyVotes()
    {
        if (m_CurrentStoreState == StoreState.BuyVotes)
            return;

        m_BuyVotesButton.SendMessage("TabClicked");
    }

    public void GoToSaleItem(OnSaleItem item)
    {
        item.m_FrontButton.SendMessage("TabClicked");
    }

    /// <summary>
    /// GetEquipItem returning -1 means no character is equipped, and in that case leaving is
    /// blocked behind the first-time screen. Otherwise the preview player's y is reset to 0 and the
    /// store slides out.
    /// </summary>
    void BackClicked()
    {
        TabManager.Instance.ResetTabs();
        m_RightSideBackground.SetUpCharacter();
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClickBack);
        if (SaveData.GetEquipItem(SaveData.EquipType.Character) == -1)
        {
            FlurryManager.LogEvent("BackPressedWhileStoreLockedForFirstTime");
            m_FirstTimeBlockerConfirmationUp = true;
            m_RightSideBackground.ShowFirstTimeBlockedScreen();
        }
        else
        {
            StoreInstance.m_RightSideBackground.m_Player.transform.position =
                new Vector3(StoreInstance.m_RightSideBackground.m_Player.transform.position.x,
                    0, StoreInstance.m_RightSideBackground.m_Player.transform.position.z);
            FinalSlide();
        }
    }

    /// <summary>
    /// Loads the game only in first-time mode, when this dialog did not come from a blocked Back
    /// press and a character is equipped. The blocker flag is always cleared afterwards.
    /// </summary>
    public void ConfirmationOKClicked()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);

        if (m_FirstTimeInStore && !m_FirstTimeBlockerConfirmationUp && SaveData.GetEquipItem(SaveData.EquipType.Character) != -1)
        {
            m_FirstTimeInStore = false;
            m_MainMenu.ShowLoadingScreen();
            Application.LoadLevel("LoadGameScene");
        }

        m_FirstTimeBlockerConfirmationUp = false;
    }

    void EquipClicked()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick);
        EquipItem();
    }

    /// <summary>
    /// Needs CurrentItem to be set. Finds the list item holding the saved id for the same equip
    /// type, hides its icon, saves and shows the new item, then hides the buy and equip buttons.
    /// </summary>
    public void EquipItem()
    {
        var newItemType = SaveData.EquipType.Character;
        var oldItemId = -1;

        StoreItem newItem = StoreInstance.CurrentItem;

        newItemType = newItem.m_EquipType;
        oldItemId = SaveData.GetEquipItem(newItemType);

        // Find old item from id
        var items = m_ScrollList.GetComponentsInChildren<StoreItem>();
        foreach (StoreItem item in items)
        {
            if (item.m_ID == oldItemId)
                CurrentEquippedItem = item;
        }

        if (CurrentEquippedItem != null)
            CurrentEquippedItem.m_EquipIcon.SetLayerRecursively(Utilities.Layers.Hidden);

        CurrentEquippedItem = newItem;
        SaveData.EquipItem(newItem.m_EquipType, newItem.m_ID);
        newItem.m_EquipIcon.SetLayerRecursively(Utilities.Layers.GUI);
        m_RightSideBackground.m_BuyButton.SetActiveRecursively(false);
        m_RightSideBackground.m_EquipButton.SetActiveRecursively(false);
    }

    void StoreItemClicked()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.LightClick);
    }

    /// <summary>
    /// Calls SlideIn directly, so a state transition is immediate.
    /// </summary>
    void SlideOut()
    {
        SlideIn();
    }

    /// <summary>
    /// Rebuilds the list only when a tab button is known. The banner and description panel are
    /// always refreshed, and input is then re-enabled by SlideInDone.
    /// </summary>
    void SlideIn()
    {
        if (m_CurrentButton != null)
        {
            m_ScrollList.ClearList(true);
            m_CurrentButton.SetupScrollList();
        }

        SetUpBanner();

        m_RightSideBackground.Initialize();
        m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUIClickThrough, false);
        m_RightSideBackground.gameObject.SetLayerRecursively(Utilities.Layers.GUIClickThrough, false);
        SlideInDone();
    }

    void SlideInDone()
    {
        UIManager.instance.blockInput = false;
        m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUI, false);
        m_RightSideBackground.gameObject.SetLayerRecursively(Utilities.Layers.GUI, false);
    }

    /// <summary>
    /// The list is made click-through first. Monetary items go to billing; vote items need m_Cost
    /// no greater than TotalVotes. With cost 300 and 250 votes, the not-enough-votes panel shows;
    /// with exactly 300 votes, the purchase succeeds.
    /// </summary>
    public void PurchaseClicked()
    {
        m_ScrollList.gameObject.SetLayerRecursively(Utilities.Layers.GUIClickThrough, false);
        var prodItem = CurrentItem.GetComponent<MonetaryItem>();
        if (prodItem != null)
            MonetaryPurchaseClicked();
        else if (CurrentItem.m_Cost <= TotalVotes)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("type", "" + CurrentItem.m_EquipType);
            parameters.Add("id", "" + CurrentItem.m_ID);
            parameters.Add("item", "" + CurrentItem.m_ItemName);
            parameters.Add("cost", "" + CurrentItem.m_Cost);
            parameters.Add("votesOnHand", "" + TotalVotes);
            FlurryManager.LogEventWithParameters("ItemPurchased", parameters);

            UpdateVotes(CurrentItem.m_Cost);
            m_RightSideBackground.ConfirmPurchase();
            MainMenu.MenuInstance.ShowTransparent(true);
            UnlockItem();
            // Called after the unlock, so the selected item refreshes in its unlocked state.
            CurrentItem.ItemClicked();
            AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.Buy);
        }
        else
        {
            m_RightSideBackground.NotEnoughVotes();
            MainMenu.MenuInstance.ShowTransparent(true);
            FlurryManager.LogEvent("ItemNotEnoughVotes");
        }
    }

    /// <summary>
    /// Maps m_ID 0-5 to a short key and then to the full store id. Any other id passes an empty
    /// string. The requesting indicator stays visible until a billing callback hides it.
    /// </summary>
    private void MonetaryPurchaseClicked()
    {
        Debug.Log("Buying product: " + Product);
        var prodKey = string.Empty;
        if (CurrentItem.m_ID == 0)
            prodKey = "doubleVotes";
        else if (CurrentItem.m_ID == 1)
            prodKey = "voteBundle1";
        else if (CurrentItem.m_ID == 2)
            prodKey = "voteBundle2";
        else if (CurrentItem.m_ID == 3)
            prodKey = "voteBundle3";
        else if (CurrentItem.m_ID == 4)
            prodKey = "voteBundle4";
        else if (CurrentItem.m_ID == 5)
            prodKey = "voteBundle5";
        
        switch (prodKey)
        {
            case "doubleVotes":
                prodKey = "com.ixtavo.campaigndash.doublevotes";
                break;
            case "voteBundle1":
                prodKey = "com.ixtavo.campaigndash.votebundle1";
                break;
            case "voteBundle2":
                prodKey = "com.ixtavo.campaigndash.votebundle2";
                break;
            case "voteBundle3":
                prodKey = "com.ixtavo.campaigndash.votebundle3";
                break;
            case "voteBundle4":
                prodKey = "com.ixtavo.campaigndash.votebundle_4";
                break;
            case "voteBundle5":
                prodKey = "com.ixtavo.campaigndash.votebundle_5";
                break;
        }
        
        MainMenu.MenuInstance.ShowTransparent(true);
        m_RightSideBackground.m_Requesting.SetActiveRecursively(true);
        DoStorePurchase(prodKey, 1);
    }

    /// <summary>
    /// Deducts CurrentItem.m_Cost from the cached total, refreshes the label and saves the change
    /// as a negative increase. For example, 1000 votes with cost 300 leaves 700 both on screen and
    /// in saved data.
    /// </summary>
    void UpdateVotes(int amount)
    {
        TotalVotes -= CurrentItem.m_Cost;
        FormatTotalVoteText();
        SaveData.IncreaseTotalVotes(-CurrentItem.m_Cost);
    }

    #region nested type: StoreState

    /// <summary>
    /// The member order matters, because SetUpBanner uses the numeric value as an index into
    /// m_BannerIcons.
    /// </summary>
    public enum StoreState
    {
        Characters,
        Shoes,
        Themes,
        Accessories,
        BuyVotes,
        Utilities,
        OnSale,
    }

    #endregion

    public delegate void OnPurchaseDelegate(string product, int quantity);

    /// <summary>
    /// Invoked at the end of PurchaseSuccessful with the product id and quantity; it may be left
    /// null.
    /// </summary>
    public OnPurchaseDelegate OnPurchase;

    /// <summary>
    /// Every billing result handler sets this back to false.
    /// </summary>
    private bool mIsRequesting;
    private PopUp m_OkPopup;
}

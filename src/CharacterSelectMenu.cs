/*
 * Drives a scrolling character picker: each frame Update converts the list's scroll position into
 * a snapped index, and when that index changes it enlarges the snapped item, shows the play button
 * only for owned characters and refreshes the description. ShowMenu(true) wires button handlers by
 * purchase state, scrolls to the equipped character and plays the intro tweens, while
 * ShowMenu(false) plays the matching exit tweens. Taps go through OnCharacterSelected, which
 * either scrolls to the tapped item or, when it is already snapped, equips and loads the game or
 * opens the store. SaveData supplies ownership and the equipped character, and the store supplies
 * the character text.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSelectMenu : MonoBehaviour 
{
    public UIButton CharacterSelectBackground;
    public UIScrollList CharacterSelectList;
    public List<GameObject> Lights;
    public MainMenu MainMenuObject;
    public SpriteText CharacterDescriptionText;
    public GameObject m_PlayButton;

    /// <summary>
    /// Index of the item nearest the scroll position, recomputed every frame in Update and also set
    /// by ShowMenu.
    /// </summary>
    private int _currentSnappedPlayer;
    /// <summary>
    /// Starts at -1 in Start so the first Update always counts as a change and runs the refresh.
    /// </summary>
    private int _prevSnappedPlayer;
    /// <summary>
    /// Set by ShowMenu(true) and cleared two seconds later by FinishedAnimating, and OnBackClicked
    /// does nothing while it is set.
    /// </summary>
    private bool _isAnimating = false;

    private void Start()
    {
        _prevSnappedPlayer = -1;
    }

    private void Update()
    {
        // Maps the scroll position onto item slots, for example 0.5 with 8 items gives 4.
        _currentSnappedPlayer = (int)(CharacterSelectList.ScrollPosition * CharacterSelectList.prefabItems.Length);
        // A position of 1.0 with 8 items gives 8, so the clamp pulls it back to the last index, 7.
        _currentSnappedPlayer = Mathf.Clamp(_currentSnappedPlayer, 0, CharacterSelectList.prefabItems.Length - 1);
        
        // The refresh work runs only on the frame the snapped item changes, not on every frame.
        if(_currentSnappedPlayer != _prevSnappedPlayer)
        {
            for(int i = 0; i < CharacterSelectList.prefabItems.Length; i++)
            {
              if (i != _currentSnappedPlayer)
              {
                 // Non-snapped items snap back to normal size at once with a zero duration, while
                 // the snapped one grows to 1.2 over half a second.
                 iTween.ScaleTo(CharacterSelectList.GetItem(i).gameObject, new Vector3(1.0f, 1.0f, 1), 0.0f);
              }
              else
              {
                 iTween.ScaleTo(CharacterSelectList.GetItem(i).gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f);
              }
            }
            _prevSnappedPlayer = _currentSnappedPlayer;
            AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.LightClick, 0.0f);
            
            // Uses the snapped index as the character ID for the ownership check, so the play
            // button is hidden for characters that are not owned.
            if(!SaveData.IsItemPurchased(Store.StoreState.Characters, _currentSnappedPlayer))
            {
                m_PlayButton.SetActiveRecursively(false);
            }
            else
            {
                m_PlayButton.SetActiveRecursively(true);
            }
            
            UpdateCharacterDescription();
        }
    }

    public void ShowMenu(bool show)
    {
        // Filled for each list button from its parent's name before the ownership checks below.
        int charID = 0; //int to store character ID

        if(show)
        {
            _isAnimating = true;
            Invoke("FinishedAnimating", 2.0f);
            AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuWoosh1, 0.0f);
            CharacterSelectList.SetValueChangedDelegate(OnCharacterSnapped);
            
            // Each list item holds a "Bust - Purchased" and a "Bust - Not Purchased" button. Only
            // the one that matches the current ownership gets the select handler and layer 8, and
            // the other goes to layer 10. Passing true includes inactive children.
            foreach(UIListButton lButton in CharacterSelectList.GetComponentsInChildren<UIListButton>(true))
            {
               //get character id
               string pName = lButton.transform.parent.name;
               charID = GetCharIDFromParentName(pName);
               
               if(lButton.name.Equals("Bust - Purchased")&&  SaveData.IsItemPurchased(Store.StoreState.Characters, charID))
               {
                  lButton.SetValueChangedDelegate(OnCharacterSelected);
                  lButton.gameObject.layer = 8;
               }
               else if(lButton.name.Equals("Bust - Not Purchased") && !SaveData.IsItemPurchased(Store.StoreState.Characters, charID))
               {
                  lButton.SetValueChangedDelegate(OnCharacterSelected);
                  lButton.gameObject.layer = 8;
               }
               else
               {
                  lButton.gameObject.layer = 10;
               }
            } 
            
            // A value of -1 from SaveData means nothing is equipped, so the list falls back to the
            // first item.
            _currentSnappedPlayer = SaveData.GetEquipItem(SaveData.EquipType.Character);
            if(_currentSnappedPlayer == -1)
            {
                _currentSnappedPlayer = 0;
            }
            CharacterSelectList.ScrollToItem(_currentSnappedPlayer, 1.0f);
            UpdateCharacterDescription();
            // Enlarges the item the list reports as snapped, matching the 1.2 scale that Update
            // gives the snapped item.
            iTween.ScaleTo(CharacterSelectList.SnappedItem.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f);

            // Showing plays the "MoveUp" tweens on the background and the list and "LightOn" on
            // every light, and hiding plays "MoveDown" and "LightOff" on the same objects.
            foreach(iTweenEvent iTEvent in CharacterSelectBackground.GetComponents<iTweenEvent>())
            {
                if(iTEvent.tweenName.Equals("MoveUp"))
                {
                    iTEvent.Play();
                }
            }

            foreach(iTweenEvent iTEvent in CharacterSelectList.GetComponents<iTweenEvent>())
            {
                if(iTEvent.tweenName.Equals("MoveUp"))
                {
                    iTEvent.Play();
                }
            }

            foreach(GameObject light in Lights)
            {
                foreach(iTweenEvent iTEvent in light.GetComponents<iTweenEvent>())
                {
                    if(iTEvent.tweenName.Equals("LightOn"))
                    {
                        iTEvent.Play();
                    }
                }
            }
        }
        else //hide
        {
            foreach(iTweenEvent iTEvent in CharacterSelectBackground.GetComponents<iTweenEvent>())
            {
                if(iTEvent.tweenName.Equals("MoveDown"))
                {
                    iTEvent.Play();
                }
            }

            foreach(iTweenEvent iTEvent in CharacterSelectList.GetComponents<iTweenEvent>())
            {
                if(iTEvent.tweenName.Equals("MoveDown"))
                {
                    iTEvent.Play();
                }
            }

            foreach(GameObject light in Lights)
            {
                foreach(iTweenEvent iTEvent in light.GetComponents<iTweenEvent>())
                {
                    if(iTEvent.tweenName.Equals("LightOff"))
                    {
                        iTEvent.Play();
                    }
                }
            }
        }
    }

    // The main menu's candidates button.
    private void OnCandidatesClicked()
    {
        MainMenuObject.EnableMainMenu(false);
        ShowMenu(true);
    }

    /// <summary>
    /// Called by name through Invoke from ShowMenu two seconds after showing, which lets the back
    /// button work again.
    /// </summary>
    public void FinishedAnimating()
    {
        _isAnimating = false;
    }

    /// <summary>
    /// A tap on an item that is not yet snapped only scrolls to it. A tap on the snapped item
    /// either equips that character and loads "LoadGameScene" or, for an unowned character, opens
    /// the store.
    /// </summary>
    public void OnCharacterSelected(IUIObject obj)
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);

        UIListButton button = (UIListButton)obj;
        UIListItemContainer container = button.transform.parent.GetComponent<UIListItemContainer>();

        if(container.Index == CharacterSelectList.SnappedItem.Index)
        {           
            if(button.name.Equals("Bust - Purchased"))
            {
               // Derives the ID from the parent object's name rather than from the list index.
               SaveData.EquipItem(SaveData.EquipType.Character, GetCharIDFromParentName(button.transform.parent.name));
               MainMenuObject.ShowLoadingScreen();
               Application.LoadLevel("LoadGameScene");
            }
            else
            {
               GoToStore();
            }
        }
        else
        {
            CharacterSelectList.ScrollToItem(container, 1.0f);
        }
    }

    /// <summary>
    /// Ignored during the two-second intro so the exit tweens do not start over the entry tweens.
    /// </summary>
    public void OnBackClicked()
    {
        if(_isAnimating)
        {
            return;
        }
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClickBack, 0.0f);
        ShowMenu(false);
        MainMenu.MenuInstance.EnableMainMenu(true);
    }

    public void OnCharacterSnapped(IUIObject obj)
    {

    }

    public void BuyMoreCandidatesPressed()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0.0f);
        GoToStore();
    }

    /// <summary>
    /// Hides this menu, activates the store objects and opens the store on its character section.
    /// </summary>
    private void GoToStore()
    {
        ShowMenu(false);
        MainMenuObject.m_StoreParent.SetActiveRecursively(true);
        Store.StoreInstance.StartWithState(Store.StoreState.Characters);
    }

    private void PlayPressed()
    {
        // Equips the snapped item's list index directly as the character ID.
        SaveData.EquipItem(SaveData.EquipType.Character, CharacterSelectList.SnappedItem.Index);
        MainMenuObject.ShowLoadingScreen();
        Application.LoadLevel("LoadGameScene");
    }
    
    /// <summary>
    /// Looks up the store entry at the snapped index. An owned character shows its description, and
    /// an unowned one shows its item name with a prompt to buy it.
    /// </summary>
    private void UpdateCharacterDescription()
    {
        if(SaveData.IsItemPurchased(Store.StoreState.Characters, _currentSnappedPlayer))
        {
           CharacterDescriptionText.Text = Store.StoreInstance.m_CharacterButton.m_Objects[_currentSnappedPlayer].m_Description;
        }
        else
        {
           string itemName = Store.StoreInstance.m_CharacterButton.m_Objects[_currentSnappedPlayer].m_ItemName;
           CharacterDescriptionText.Text = itemName + " not unlocked.  Go to the store to purchase!";
        }
        
    }
    
    /// <summary>
    /// Maps the instantiated "(Clone)" object names to character IDs 0 to 7, and any name not
    /// listed returns 0.
    /// </summary>
    private int GetCharIDFromParentName(string parentName)
    {
        int charID = 0;
        if(parentName.Equals("CharacterSelect - Obama(Clone)"))
        {
            charID = 0;
        }
        else if(parentName.Equals("CharacterSelect - Gingrich(Clone)"))
        {
            charID = 1;
        }
        else if(parentName.Equals("CharacterSelect - Paul(Clone)"))
        {
            charID = 2;
        }
        else if(parentName.Equals("CharacterSelect - Romney(Clone)"))
        {
            charID = 3;
        }
        else if(parentName.Equals("CharacterSelect - Santorum(Clone)"))
        {
            charID = 4;
        }
        else if(parentName.Equals("CharacterSelect - Zombie Washington(Clone)"))
        {
            charID = 5;
        }
        else if(parentName.Equals("CharacterSelect - Franken Lincoln(Clone)"))
        {
            charID = 6;
        }
        else if(parentName.Equals("CharacterSelect - Hillary Clinton(Clone)"))
        {
          charID = 7;
        }
      return charID;
    }
}

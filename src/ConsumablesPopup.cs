/*
 * Runs the consumables popup that slides in at the start of a run and again when the player dies.
 * ShowAtStart and ShowAtDeath first call UpdateConsumables, which rebuilds counts, visibility and
 * enabled states from SaveData and clears every selection. They then play a slide-in tween on
 * PopupMover, and HideMenu plays the slide-out tween and restores time. Item presses go through
 * HandleConsumableSelected, which clears rival items and then toggles the pressed one through
 * SelectConsumable. Selections live in m_ConsumablesSelected, indexed by the Consumable value, and
 * each per-item UI list is indexed the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumablesPopup : MonoBehaviour
{
    /// <summary>
    /// Object whose iTweenEvent components named MoveUp, MoveDown1 and MoveDown3 slide the popup
    /// out and in.
    /// </summary>
    public GameObject PopupMover;

    /// <summary>
    /// The five per-item lists are parallel: entry i belongs to the consumable whose Consumable
    /// value is i. UpdateConsumables walks ConsumableCountTexts.Count entries, so the other four
    /// lists must be at least that long.
    /// </summary>
    public List<UIButton> ConsumableImages;
    public List<SpriteText> ConsumableCountTexts;
    public List<UIButton> ConsumableStarBackgrounds;
    public List<SpriteText> ConsumableDescriptionTexts;
    public List<UIButton> ConsumableSelectedChecks;

    /// <summary>
    /// Selection flag for each consumable, indexed by (int)Consumable. Awake sizes it to 7,
    /// matching the seven ConsumableNPressed handlers, so ConsumableCountTexts must not hold more
    /// than 7 entries.
    /// </summary>
    public bool[] m_ConsumablesSelected;

    /// <summary>
    /// Action buttons and their labels, as parallel lists: index 0 is shown only at start, and
    /// indices 1 and 2 only at death.
    /// </summary>
    public List<UIButton> Buttons;
    public List<SpriteText> ButtonsText;

    /// <summary>
    /// Set in Awake, so the most recently awoken popup becomes Instance.
    /// </summary>
    private static ConsumablesPopup m_Instance;
    public static ConsumablesPopup Instance
    {
        get
        {
            return m_Instance;
        }
    }

    void Awake()
    {
        m_Instance = this;
        m_Showing = false;
        m_ConsumablesSelected = new bool[7];
        for (int i = 0; i < m_ConsumablesSelected.Length; ++i)
        {
            m_ConsumablesSelected[i] = false;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Closes the popup. If the player is dead and Revive is not yet ticked, Revive is selected
    /// first, so whenever the player is dead this close leaves Revive on.
    /// </summary>
    public void GoPressed()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0f);
        if (PresidentPlayer.Instance.IsDead && !m_ConsumablesSelected[(int)Consumable.Revive])
        {
            HandleConsumableSelected(Consumable.Revive);
        }

        HideMenu();
    }

    public void UsePressed()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0f);
        // Like Go, Revive is only toggled when it is not already on, so a ticked Revive stays on.
        if (PresidentPlayer.Instance.IsDead && !m_ConsumablesSelected[(int)Consumable.Revive])
        {
            HandleConsumableSelected(Consumable.Revive);
        }
        HideMenu();
    }

    /// <summary>
    /// Closes without touching selections, so a Revive left unticked stays off.
    /// </summary>
    public void DontUsePressed()
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuClick, 0f);
        HideMenu();
    }

    /// <summary>
    /// The ConsumableNPressed handlers bind buttons to fixed Consumable values; all selection work
    /// happens in HandleConsumableSelected.
    /// </summary>
    public void Consumable1Pressed()
    {
        HandleConsumableSelected(Consumable.HeadStart);
    }

    public void Consumable2Pressed()
    {
        HandleConsumableSelected(Consumable.SuperHeadStart);
    }

    public void Consumable3Pressed()
    {
        HandleConsumableSelected(Consumable.StartMagnet);
    }

    public void Consumable4Pressed()
    {
        HandleConsumableSelected(Consumable.StartTripleShield);
    }

    public void Consumable5Pressed()
    {
        HandleConsumableSelected(Consumable.StartDoubleJump);
    }

    public void Consumable6Pressed()
    {
        HandleConsumableSelected(Consumable.StartDoubleVote);
    }
    public void Consumable7Pressed()
    {
        HandleConsumableSelected(Consumable.Revive);
    }

    /// <summary>
    /// Sets time back to normal after ShowAtStart froze it, and plays only the tween named MoveUp
    /// on PopupMover. The flags in m_ConsumablesSelected are left as they are.
    /// </summary>
    public void HideMenu()
    {
        UnityEngine.Time.timeScale = 1.0f;
        iTweenEvent[] iEvents = PopupMover.GetComponents<iTweenEvent>();
        foreach (iTweenEvent iEvent in iEvents)
        {
            if (iEvent.tweenName.Equals("MoveUp"))
            {
                iEvent.Play();
            }
        }

        m_Showing = false;
    }

    /// <summary>
    /// Refreshes the rows for the start case, then sets timeScale to 0 so the game stays frozen
    /// until HideMenu sets it back to 1.
    /// </summary>
    public void ShowAtStart()
    {
        UpdateConsumables(false);

        UnityEngine.Time.timeScale = 0.0f;
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuWoosh1, 0f);
        iTweenEvent[] iEvents = PopupMover.GetComponents<iTweenEvent>();
        foreach (iTweenEvent iEvent in iEvents)
        {
            if (iEvent.tweenName.Equals("MoveDown3"))
            {
                iEvent.Play();
            }
        }

        m_Showing = true;
    }
    /// <summary>
    /// Death case: only Revive and the two death buttons are shown, and timeScale is left
    /// unchanged.
    /// </summary>
    public void ShowAtDeath()
    {
        UpdateConsumables(true);

        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.MenuWoosh1, 0f);
        iTweenEvent[] iEvents = PopupMover.GetComponents<iTweenEvent>();
        foreach (iTweenEvent iEvent in iEvents)
        {
            if (iEvent.tweenName.Equals("MoveDown1"))
            {
                iEvent.Play();
            }
        }

        m_Showing = true;
    }

    private bool m_Showing;
    public bool Showing
    {
        get
        {
            return m_Showing;
        }
    }

    /// <summary>
    /// Rebuilds every item row for one case. For each index it reads the owned count and writes it
    /// as text. It then decides whether the item can be picked (owned, and valid for this case),
    /// shows or hides the row, sets the star background and the button's enabled state, and clears
    /// the check mark and the selection flag. Example: 2 magnets at start give text "2", a visible
    /// row, the star on and the button NORMAL; 0 owned gives "0", the star off and DISABLED.
    /// </summary>
    private void UpdateConsumables(bool atDeath)
    {
        for (int i = 0; i < ConsumableCountTexts.Count; ++i)
        {
            int numConsumables = SaveData.GetNumConsumables((Consumable)i);

            // A nonzero count is appended to the cleared text, so 3 shows "3" and a negative count
            // shows with its minus sign. Zero is written as "0" explicitly.
            ConsumableCountTexts[i].Text = string.Empty;
            if (numConsumables != 0)
            {
                ConsumableCountTexts[i].Text += numConsumables;
            }
            else
            {
                ConsumableCountTexts[i].Text = "0";
            }

            bool hasConsumable = numConsumables > 0;

            // Revive is only usable at death, and only Revive is usable there.
            if (!atDeath && i == (int)Consumable.Revive)
            {
                hasConsumable = false;
            }
            else if (atDeath && i != (int)Consumable.Revive)
            {
                hasConsumable = false;
            }

            // Only Revive is visible at death; Revive is hidden at start.
            if (atDeath && i != (int)Consumable.Revive)
            {
                ConsumableImages[i].gameObject.SetActiveRecursively(false);
                ConsumableCountTexts[i].gameObject.SetActiveRecursively(false);
                ConsumableStarBackgrounds[i].gameObject.SetActiveRecursively(false);
                ConsumableDescriptionTexts[i].gameObject.SetActiveRecursively(false);
            }
            else if (!atDeath && i == (int)Consumable.Revive)
            {
                ConsumableImages[i].gameObject.SetActiveRecursively(false);
                ConsumableCountTexts[i].gameObject.SetActiveRecursively(false);
                ConsumableStarBackgrounds[i].gameObject.SetActiveRecursively(false);
                ConsumableDescriptionTexts[i].gameObject.SetActiveRecursively(false);
            }
            else
            {
                ConsumableImages[i].gameObject.SetActiveRecursively(true);
                ConsumableCountTexts[i].gameObject.SetActiveRecursively(true);
                if (hasConsumable)
                {
                    ConsumableStarBackgrounds[i].gameObject.SetActiveRecursively(true);
                }
                ConsumableDescriptionTexts[i].gameObject.SetActiveRecursively(true);
            }

            // This line sets the star's final state for every row, hidden ones included, after the
            // visibility block above.
            ConsumableStarBackgrounds[i].gameObject.SetActiveRecursively(hasConsumable);
            if (!hasConsumable)
            {
                ConsumableImages[i].SetState((int)UIButton.CONTROL_STATE.DISABLED);
            }
            else
            {
                ConsumableImages[i].SetState((int)UIButton.CONTROL_STATE.NORMAL);
            }

            // Each showing starts with nothing selected, so no selection carries over from an
            // earlier showing.
            ConsumableSelectedChecks[i].gameObject.SetActiveRecursively(false);
            m_ConsumablesSelected[i] = false;
        }

        if (atDeath)
        {
            Buttons[0].gameObject.SetActiveRecursively(false);
            Buttons[1].gameObject.SetActiveRecursively(true);
            Buttons[2].gameObject.SetActiveRecursively(true);

            ButtonsText[0].gameObject.SetActiveRecursively(false);
            ButtonsText[1].gameObject.SetActiveRecursively(true);
            ButtonsText[2].gameObject.SetActiveRecursively(true);
        }
        else
        {
            Buttons[0].gameObject.SetActiveRecursively(true);
            Buttons[1].gameObject.SetActiveRecursively(false);
            Buttons[2].gameObject.SetActiveRecursively(false);

            ButtonsText[0].gameObject.SetActiveRecursively(true);
            ButtonsText[1].gameObject.SetActiveRecursively(false);
            ButtonsText[2].gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Toggles one item. Only when turning an item on does it first clear its rivals. The four
    /// start power-ups (magnet, triple shield, double jump, double vote) exclude one another,
    /// HeadStart and SuperHeadStart exclude each other, and Revive has no rival. Example: with
    /// Magnet on, pressing DoubleVote clears Magnet and turns DoubleVote on. Pressing DoubleVote
    /// again turns it off and clears nothing.
    /// </summary>
    private void HandleConsumableSelected(Consumable index)
    {
        AudioManager.AudioManagerInstance.PlaySFX(AudioManager.SoundEffect.LightClick, 0f);

        if (!m_ConsumablesSelected[(int)index])
        {
            // Reset all other power ups and checkmarks if turning one on.
            switch (index)
            {
                case Consumable.StartDoubleVote:
                    SelectConsumable(Consumable.StartMagnet, false);
                    SelectConsumable(Consumable.StartTripleShield, false);
                    SelectConsumable(Consumable.StartDoubleJump, false);
                    break;
                case Consumable.StartMagnet:
                    SelectConsumable(Consumable.StartDoubleVote, false);
                    SelectConsumable(Consumable.StartTripleShield, false);
                    SelectConsumable(Consumable.StartDoubleJump, false);
                    break;
                case Consumable.StartTripleShield:
                    SelectConsumable(Consumable.StartDoubleVote, false);
                    SelectConsumable(Consumable.StartMagnet, false);
                    SelectConsumable(Consumable.StartDoubleJump, false);
                    break;
                case Consumable.StartDoubleJump:
                    SelectConsumable(Consumable.StartDoubleVote, false);
                    SelectConsumable(Consumable.StartMagnet, false);
                    SelectConsumable(Consumable.StartTripleShield, false);
                    break;
                case Consumable.HeadStart:
                    SelectConsumable(Consumable.SuperHeadStart, false);
                    break;
                case Consumable.SuperHeadStart:
                    SelectConsumable(Consumable.HeadStart, false);
                    break;
                case Consumable.Revive:
                    break;
                default:
                    UnityEngine.Debug.LogWarning("Warning: Unknown consumable selected.");
                    break;
            }
        }

        SelectConsumable(index, !m_ConsumablesSelected[(int)index]);
    }

    /// <summary>
    /// Sets one item's flag and check mark, and updates its count text to preview use. A selected
    /// item shows one fewer than owned, so 3 owned shows "2"; a deselected item shows the full
    /// count again. The saved count is not changed here.
    /// </summary>
    private void SelectConsumable(Consumable index, bool selectOn)
    {
        int numConsumables = SaveData.GetNumConsumables(index);
        if (selectOn)
        {
            ConsumableCountTexts[(int)index].Text = string.Empty + (numConsumables - 1);
            ConsumableSelectedChecks[(int)index].gameObject.SetActiveRecursively(true);
        }
        else
        {
            ConsumableCountTexts[(int)index].Text = string.Empty + numConsumables;
            ConsumableSelectedChecks[(int)index].gameObject.SetActiveRecursively(false);
        }
        m_ConsumablesSelected[(int)index] = selectOn;
    }
}

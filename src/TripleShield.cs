/*
 * A shoe pickup that sets the triple-shield modifier for the duration at the shoe's upgrade level.
 * It registers a static cancel callback that clears the player's extra shoes.
 */
using UnityEngine;

class TripleShield : Shoe
{
    protected override void Start()
    {
        // Outside the intro, a pickup for the modifier already running, or one spawned while the
        // player is stopped, is destroyed before base Start runs.
        if (!PickupInIntro)
        {
            if (PlayerModifiers.ModifiersInstance.GetCurrentModifier() == PlayerModifiers.Modifiers.TripleShield ||
                !PresidentPlayer.Instance.enabled)
            {
                Destroy(gameObject);
                return;
            }
        }
        base.Start();
    }
    
    protected override void OnPickup()
    {
        // The modifier is set before base.OnPickup. The cancel delegate lets the modifier system
        // drop the extra shoes.
        m_PlayerModifiers.SetCurrentModifier(PlayerModifiers.Modifiers.TripleShield,
                                             Duration[CurUpgradeLevel],
                                             new CancelModifierDelegate(CancelModifier));
        PresidentPlayer.Instance.OnPickupShoe(PlayerModifiers.Modifiers.TripleShield);
        base.OnPickup();
    }

    /// <summary>
    /// Static, so the callback does not depend on this pickup, which is destroyed during OnPickup.
    /// </summary>
    static void CancelModifier()
    {
        PresidentPlayer.Instance.NumExtraShoes = 0;
    }
}

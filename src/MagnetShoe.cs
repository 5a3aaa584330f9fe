/*
 * A shoe pickup that sets the magnet modifier and turns on the player's magnet collider. It also
 * registers a static cancel callback that turns that collider off again.
 */
using UnityEngine;

public class MagnetShoe : Shoe
{
    protected override void Start()
    {
        if (!PickupInIntro)
        {
            // Outside the intro, a pickup for the modifier already running, or one spawned while
            // the player is stopped, is destroyed before base Start runs.
            if (PlayerModifiers.ModifiersInstance.GetCurrentModifier() == PlayerModifiers.Modifiers.Magnet ||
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
        // The modifier and the magnet are set before base.OnPickup, and the duration comes from
        // Duration at the saved upgrade level.
        m_PlayerModifiers.SetCurrentModifier(PlayerModifiers.Modifiers.Magnet,
                                             Duration[CurUpgradeLevel],
                                             new CancelModifierDelegate(CancelModifier));
        PresidentPlayer.Instance.MagnetCollider.TurnOnMagnet();
        PresidentPlayer.Instance.OnPickupShoe(PlayerModifiers.Modifiers.Magnet);
        base.OnPickup();
    }

    /// <summary>
    /// Static, so the callback needs no live pickup; this object is destroyed during OnPickup.
    /// </summary>
    static void CancelModifier()
    {
        PresidentPlayer.Instance.MagnetCollider.TurnOffMagnet();
    }
}

/*
 * A shoe pickup that sets the double-jump modifier for the duration at the shoe's upgrade level,
 * then leaves the shared shoe handling to the base classes.
 */
using UnityEngine;

public class DoubleJumpShoe : Shoe
{
    protected override void Start()
    {
        // Outside the intro, a pickup for the modifier already running, or one spawned while the
        // player is stopped, is destroyed before base Start, so it never joins the spawned-shoe
        // list.
        if (!PickupInIntro)
        {
            if (PlayerModifiers.ModifiersInstance.GetCurrentModifier() == PlayerModifiers.Modifiers.DoubleJump ||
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
        m_PlayerModifiers.SetCurrentModifier(PlayerModifiers.Modifiers.DoubleJump,
                                             Duration[CurUpgradeLevel],
                                             null);
        PresidentPlayer.Instance.OnPickupShoe(PlayerModifiers.Modifiers.DoubleJump);
        base.OnPickup();
    }
}

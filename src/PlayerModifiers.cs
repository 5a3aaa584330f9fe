/*
 * Tracks the player's single active shoe modifier and its countdown. Setting a modifier first
 * clears the previous one, running its cancel callback. It then records the new one, reports it to
 * missions and notifications, and marks the player as having shoes. Update counts down, warns in
 * the last second and clears at zero.
 */
using UnityEngine;

public delegate void CancelModifierDelegate();

public class PlayerModifiers : MonoBehaviour
{
    public enum Modifiers
    {
        None,
        Boost,
        DoubleVotes,
        TripleShield,
        Ghost,
        Slow,
        Magnet,
        DoubleJump
    }

    private Modifiers m_CurrentModifier = Modifiers.None;
    private float m_CurrentTimer = 0.0f;

    private CancelModifierDelegate _cancelModifier;

    private static PlayerModifiers _modifiersInstance;
    public static PlayerModifiers ModifiersInstance
    {
        get { return _modifiersInstance; }
    }

    public Modifiers GetCurrentModifier()
    {
        return m_CurrentModifier;
    }

    /// <summary>
    /// A duration of 0 or less never starts the countdown, so that modifier lasts until another
    /// call clears it.
    /// </summary>
    public void SetCurrentModifier(Modifiers modifier, float duration, CancelModifierDelegate cancelModifier)
    {
        ClearCurrentModifier();

        m_CurrentModifier = modifier;

        _cancelModifier = cancelModifier;

        MissionTracker.CollectedShoe(modifier);

        PresidentPlayer.Instance.HasShoes = true;

        m_CurrentTimer = duration;

        NotificationManager.Instance.PlayNotification(modifier);
    }

    public void ClearCurrentModifier()
    {
        // The fields are reset before the callback runs, so the callback sees Modifiers.None.
        m_CurrentModifier = Modifiers.None;
        m_CurrentTimer = 0.0f;

        if (_cancelModifier != null)
        {
            // The cancel delegate runs once: a later clear finds none.
            _cancelModifier.Invoke();
            _cancelModifier = null;
        }
    }

    void Start()
    {
        _modifiersInstance = this;
    }

    void Update()
    {
        if (m_CurrentTimer > 0.0f)
        {
            m_CurrentTimer -= Time.deltaTime;
            // In the final second this runs every frame; ShoeWarn returns early while the warning
            // clip is still playing.
            if (m_CurrentTimer <= 1.0f)
            {
                ShoeWarn();
            }

            if (m_CurrentTimer <= 0.0f)
            {
                ClearCurrentModifier();
            }
        }
    }

    private void ShoeWarn()
    {
        Animation anim = PresidentPlayer.Instance.Animator.animation;
        if (anim["shoeWarn"].enabled)
        {
            return;
        }

        // The clip is placed on layer 1, above the base layer, and blended at full weight with no
        // fade.
        anim["shoeWarn"].layer = 1;
        anim.Blend("shoeWarn", 1.0f, 0.0f);
    }
}

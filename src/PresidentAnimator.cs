/*
 * Drives the president model's animation from a state enum. Setting CurrentAnimState picks a
 * crossfade time and swaps the body material, and Update crossfades each frame to the clip named
 * after the state. A shoe material swap triggers a "shoePop" clip blended on top for its length;
 * while no blend is active, shoe renderers are held at scale (2, 2, 1). Hats are taken from a
 * MaterialCollection by index.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animation))]
public class PresidentAnimator : MonoBehaviour
{
    public Material		CharNormalMaterial;
    public Material		CharJumpMaterial;
    public Material		CharFallMaterial;
    public MeshRenderer[]	CharSwapRenderers;

    public MeshRenderer[]	ShoeRenderers;

    public MeshRenderer		HatRenderer;
    public MaterialCollection	HatMaterials;

    public Material		BasicShoeMaterial;
    public Material		NoShoeMaterial;

    [HideInInspector]
    public AnimationState	RunAnimationState;

    public enum CharAnimState
    {
        run,
        idleFall,
        idleCrash,
        death,
        jumpUp,
        jumpDown,
        hangFromEagle,
    }
    private CharAnimState _backingAnimState;

    private string		_blendState;

    private float		_crossFadeTime;

    void Start()
    {
        // The state of the default clip is exposed through RunAnimationState.
        RunAnimationState = animation[animation.clip.name];

        _blendState = string.Empty;
    }

    public CharAnimState CurrentAnimState
    {
        get { return _backingAnimState; }

        set
        {
            // Crossfade lengths in seconds per target state; jumpUp snaps with 0.
            switch (value)
            {
                case CharAnimState.run:
                case CharAnimState.idleCrash:
                    _crossFadeTime = 0.05f;
                    break;

                case CharAnimState.idleFall:
                    _crossFadeTime = 0.25f;
                    break;
                case CharAnimState.death:
                case CharAnimState.jumpDown:
                case CharAnimState.hangFromEagle:
                    _crossFadeTime = 0.1f;
                    break;
                case CharAnimState.jumpUp:
                    _crossFadeTime = 0.0f;
                    break;
            }

            // Landing from jumpDown straight into run also snaps, overriding the 0.05 set above.
            if (_backingAnimState == CharAnimState.jumpDown &&
                value == CharAnimState.run)
            {
                _crossFadeTime = 0.0f;
            }

            Material newMaterial;
            switch (value)
            {
                case CharAnimState.run:
                    newMaterial = CharNormalMaterial;
                    break;

                case CharAnimState.idleFall:
                case CharAnimState.idleCrash:
                case CharAnimState.death:
                    newMaterial = CharFallMaterial;
                    break;

                case CharAnimState.jumpUp:
                case CharAnimState.jumpDown:
                case CharAnimState.hangFromEagle:
                    newMaterial = CharJumpMaterial;
                    break;

                // Every enum value is handled above, so null is only reached for a value outside
                // the enum.
                default:
                    newMaterial = null;
                    break;
            }
            foreach (MeshRenderer r in CharSwapRenderers)
            {
                r.sharedMaterial = newMaterial;
            }

            // Setting the same state again still reassigns the fade time and materials.
            _backingAnimState = value;
        }
    }

    void Update()
    {
        // Clip names must match the enum names exactly; for example, hangFromEagle plays the clip
        // "hangFromEagle".
        animation.CrossFade(CurrentAnimState.ToString(), _crossFadeTime);

        if (_blendState != string.Empty)
        {
            animation.Blend(_blendState);
        }
        else
        {
            foreach (Renderer r in ShoeRenderers)
            {
                r.transform.localScale = new Vector3(2, 2, 1);
            }
        }
    }

    public void SwapShoeMaterial(Material newMaterial)
    {
        foreach (MeshRenderer r in ShoeRenderers)
        {
            r.sharedMaterial = newMaterial;
        }

        // Coroutines cannot start on an inactive object, so in that case the pop is skipped but
        // the material still changes.
        if (gameObject.active)
        {
            StartCoroutine(ShoePop());
        }
    }

    public Material GetShoeMaterial()
    {
        // SwapShoeMaterial gives every shoe renderer the same material, so the first one stands
        // for all.
        return ShoeRenderers[0].sharedMaterial;
    }

    IEnumerator ShoePop()
    {
        _blendState = "shoePop";
        // The blend is held for the clip's length, then cleared so Update goes back to resetting
        // shoe scale.
        yield return new WaitForSeconds(animation[_blendState].length);

        _blendState = string.Empty;
    }

    public void SetHat(int hatIndex)
    {
        // -1, meaning no hat equipped, maps to the last material; with 5 materials it uses index
        // 4.
        if (hatIndex == -1)
        {
            hatIndex = HatMaterials.Materials.Length - 1;
        }

        HatRenderer.sharedMaterial = HatMaterials.Materials[hatIndex];
    }
}

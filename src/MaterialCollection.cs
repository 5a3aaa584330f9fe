/*
 * An asset holding an ordered material list, indexed by PresidentAnimator for hats.
 */
using UnityEngine;

public class MaterialCollection : ScriptableObject
{
    public Material[] Materials;
}

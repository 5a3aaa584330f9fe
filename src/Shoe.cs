using UnityEngine;
using System.Collections.Generic;




public class Shoe : Pickup
{
    public float[] Duration;
    public int CurUpgradeLevel = 0;
    public int ShoeID;

    public bool PickupInIntro { get; set; }

    public Material SwapMaterial;    // Color swap material for player
    public ParticleSystem FootParticles;     // Particles to make when shoes equipped
    public Material DropMaterial;    // Material shoes are when they fall off player



    // Static so particles continue to fade out after a shoe is picked up again
    public static List<ParticleSystem> ActiveShoeParticles;

    public static float LastPickupTime;
    static List<Shoe> _spawnedShoes;

    protected override void Start()
    {
        //stop more shoes from spawning within this amount of time after picking up a shoe
        if(Time.time - LastPickupTime < 20)
        {
            Destroy(gameObject);
            return;
        }

        //keep track of spawned shoes to kill later
        if (_spawnedShoes == null) _spawnedShoes = new List<Shoe>();
        _spawnedShoes.Add(this);

        base.Start();

        CurUpgradeLevel = SaveData.GetShoeLevel(ShoeID);
        // Negative saved levels are clamped to zero so they index Duration safely.
        if (CurUpgradeLevel < 0) CurUpgradeLevel = 0;
    }

    protected override void OnPickup()
    {
        //if player is not running and not in intro, ignore the pickup
        if (!PresidentPlayer.Instance.enabled && !PickupInIntro) return;

        base.OnPickup();
        PresidentPlayer.Instance.Animator.SwapShoeMaterial(SwapMaterial);                       // Change player shoe material
        PresidentPlayer.Instance.ShoeDropMaterial = DropMaterial;                               // Save shoe toss material
        LastPickupTime = Time.time;

        //destroy all other shoe pickups
        foreach(Shoe shoe in _spawnedShoes)
        {
            if(shoe != null) Destroy(shoe.gameObject);
        }
        // Clearing after destroying keeps the list free of destroyed shoes.
        _spawnedShoes.Clear();
    }
}

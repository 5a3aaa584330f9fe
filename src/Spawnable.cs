/*
 * Tags spawned objects with a type that SpawnGroup uses as the key for its reuse pool.
 */
using UnityEngine;

public class Spawnable : MonoBehaviour
{
    public enum SpawnType
    {
        /// <summary>
        /// None is the default. Objects left as None are destroyed on cleanup instead of being
        /// pooled.
        /// </summary>
        None = 0,
        Vote,
        Picketer,
        Paparazzi,
        Bell,
        Tree1,
        Tree2,
        ShoeDVote,
        ShoeDJump,
        ShoeTShield,
        ShoeMagnet,
        Ram,
        BuildingVent,
        BuildingTop,
        BuildingFraming
    };

    public SpawnType Type = SpawnType.None;
}

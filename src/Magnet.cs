/*
 * Adds nothing to Pickup, so it acts as a plain pickup with particles and sound.
 */
using UnityEngine;

class Magnet : Pickup
{
    
}

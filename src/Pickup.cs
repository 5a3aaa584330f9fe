/*
 * Base behaviour for pickups on player contact. Shoes first replace the shared foot particles on
 * both of the player's shoes. Each pickup particle system is then placed on the player or at the
 * pickup and set to destroy itself after its duration. The pickup sound plays, and the pickup
 * object is destroyed.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    public ParticleSystem[] PickupParticles;
    public bool ParentToPlayer;
    public Vector3 ParticleOffset;
    public AudioManager.SoundEffect PickupSound;


    protected PlayerModifiers m_PlayerModifiers;

    protected virtual void Start()
    {
        // Subclasses that destroy themselves before calling base Start never set this field.
        m_PlayerModifiers = PlayerModifiers.ModifiersInstance;
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "Player")
        {
            OnPickup();
        }
    }

    protected virtual void OnPickup()
    {
        if (this is Shoe)
        {
            Shoe shoe = this as Shoe;
     
            // The list is created on the first shoe pickup; later pickups destroy the foot
            // particles of the previous shoe first.
            if (Shoe.ActiveShoeParticles == null) Shoe.ActiveShoeParticles = new System.Collections.Generic.List<ParticleSystem>();
            else
            {
                foreach(ParticleSystem shoeSys in Shoe.ActiveShoeParticles)
                {
                    Destroy(shoeSys.gameObject);
                }
                Shoe.ActiveShoeParticles.Clear();
            }

            if (shoe.FootParticles != null)
			{
                ParticleSystem pSys1 = Instantiate(shoe.FootParticles) as ParticleSystem;
                // The particle copies are parented to the player's shoe bones, one unit along each
                // bone's local z.
                pSys1.transform.parent = PresidentPlayer.Instance.Animator.transform.FindChild("body/b_shoe");
                pSys1.transform.localPosition = new Vector3(0, 0, 1);

                ParticleSystem pSys2 = Instantiate(shoe.FootParticles) as ParticleSystem;
                pSys2.transform.parent = PresidentPlayer.Instance.Animator.transform.FindChild("body/f_shoe");
                pSys2.transform.localPosition = new Vector3(0, 0, 1);

                Shoe.ActiveShoeParticles.Add(pSys1);
                Shoe.ActiveShoeParticles.Add(pSys2);

                pSys1.Play();
                pSys2.Play();
            }
		}


        if (PickupParticles != null)
        {
            foreach (ParticleSystem pSys in PickupParticles)
            {
                ParticleSystem p = pSys;
                // An inactive particle system is treated as a template and copied; an active one,
                // already in the scene, is moved and used directly.
                if (!p.gameObject.active) p = Instantiate(p) as ParticleSystem;

                if (ParentToPlayer)
                {
                    p.transform.parent = PresidentPlayer.Instance.transform;
                    p.transform.localPosition = ParticleOffset;
                }
                else
                {
                    // Unparenting lets particles that were children of the pickup outlive the
                    // Destroy at the end of this method.
                    p.transform.parent = null;
                    p.transform.position = transform.position;
                }

                // The system removes itself one second after its duration.
                Destroy(p.gameObject, p.duration + 1);
                p.Play();
            }
        }

        AudioManager.AudioManagerInstance.PlaySFX(PickupSound);

        Destroy(gameObject);
    }
}

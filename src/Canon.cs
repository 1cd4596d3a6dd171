/*
 * A cannon that launches the player. Interacting while the fuse burns locks the player into the
 * barrel with physics off. Fire, called by the fuse, throws a loaded player upward and restores
 * physics, and always plays the firing animation, sound and effects.
 */
using UnityEngine;

public class Canon : MonoBehaviour
{
    public CanonFuse canonFuse;
    public GameObject canonFireFX;
    public GameObject poofFX;
    public Transform tip;
    public Animator animator;
    public AudioSource audioSourceFire;

    public bool loaded = false;

    public void OnInteractionEnter(Interactable interactable)
    {
        // The cannon is interactable only while the fuse burns, so the player can climb in only
        // during the countdown.
        interactable.interactable = canonFuse.on;
    }

    public void OnInteractionStart(Interactable interactable)
    {
        if(canonFuse.on)
        {            
            PlacePlayer();
        }

        interactable.InteractionEnd();
    }

    public void PlacePlayer()
    {
        Player player = Game.Instance.player;

        CapsuleCollider capsule = player.GetComponent<CapsuleCollider>();

        // Frozen controls, no gravity, a kinematic body and a disabled collider pin the player at
        // the cannon until Fire undoes each one.
        player.controller.freeze = true;
        player.transform.position = transform.position;
        player.transform.rotation = transform.rotation;
        player.controller.rb.useGravity = false;
        player.controller.rb.isKinematic = true;
        capsule.enabled = false;

        loaded = true;
    }

    public void Fire()
    {
        if(loaded)
        {
            Player player = Game.Instance.player;

            CapsuleCollider capsule = player.GetComponent<CapsuleCollider>();

            // The player's up axis matches the cannon's because the rotation was copied. The
            // player moves 2 units along it and is then pushed along it with a force of 1000.
            player.transform.position += player.transform.up * 2f;
            player.controller.freeze = false;
            player.controller.rb.useGravity = true;
            player.controller.rb.isKinematic = false;
            capsule.enabled = true;

            player.controller.rb.AddForce(player.transform.up * 1000f);

            loaded = false;

            Game.Instance.CreateCaption("Weeeee!!", player.transform.position, 2f);

            Game.Instance.SetAchievement("ROCKETMAN");
        }

        // The animation, sound and effects play even when the cannon is empty.
        animator.SetTrigger("Fire");
        audioSourceFire.Play();

        Instantiate(canonFireFX, tip.transform.position, tip.transform.rotation);
        Instantiate(poofFX, tip.transform.position, tip.transform.rotation);
    }
}

/*
 * Turns the physics fork's collisions into events for the fork logic: a pallet entering or
 * leaving, stop-movement signals and damaged loads. When a pallet is entered it becomes
 * currentPalletController, and this class subscribes to that pallet's ground and furniture events,
 * relaying them as OnDamagedLoad and OnStopMovement. Hits on anything else go through
 * CheckMultiTagGO. That method records tagged objects in colliderList, so their exit later sends a
 * stop with a zero normal. Collision sounds go through the injected audio service, which keeps one
 * playing event handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services.Audio;
using UnityEngine;
using Zenject;

public class ForkPalletController : MonoBehaviour
{
    [Inject]
    VehicleDynamics.IVehicleService vehicleService;

    /// <summary>
    /// Pallet whose ground and furniture events are relayed; leaving it does not clear this field,
    /// it only detaches the no-hit handler.
    /// </summary>
    PalletController currentPalletController;

    /// <summary>
    /// Tagged objects the fork struck, added by CheckMultiTagGO. An exit of one fires
    /// OnStopMovement with a zero normal and drops one entry, so an object added twice stays listed
    /// after a single exit.
    /// </summary>
    List<GameObject> colliderList = new List<GameObject>();

    public event Action<GameObject> OnPalletIn;
    public event Action OnPalletOut;
    public event Action<GameObject, Vector3> OnStopMovement;
    public event Action OnDamagedLoad;

    [Inject]
    protected IGlobalAudioService globalAudioService;

    /// <summary>
    /// Handle of the sound last started by PlayCollision, stopped before the next one starts.
    /// </summary>
    PlayingAudioId collisionEvent;


    void OnCollisionExit(Collision collision)
    {
        // Exit searches the hit object and its parents for a pallet, and OnPalletOut fires for any
        // pallet, not only the current one.
        PalletController palletController = collision.gameObject.GetComponentInParent<PalletController>();

        if (palletController != null)
        {
            if (OnPalletOut != null) OnPalletOut();

            if (palletController == currentPalletController)
                currentPalletController.OnPalletNoHitOnGroundOrFurniture -= HandleOnPalletNoHitOnGroundOrFurniture;
        }
        else if (colliderList.Contains(collision.gameObject))
        {   
            // A zero normal clears both lift stop flags in ForkBase.HandleOnStopMovement.
            if(OnStopMovement != null) OnStopMovement(collision.gameObject, Vector3.zero);
            colliderList.Remove(collision.gameObject);
        }
    }

    /// <summary>
    /// A pallet contact replaces currentPalletController; a hit on something that is not a pallet
    /// keeps it.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        Debug.Log($"Colision {collision.gameObject.name}");

        Vector3 collisionNormal = Vector3.zero;

        PalletController palletController = collision.collider.GetComponent<PalletController>();

        if (palletController != null)
        {
            currentPalletController = palletController;
            if (OnPalletIn != null) OnPalletIn(currentPalletController.gameObject);

            // Removed first, so repeated contact with the same pallet keeps one handler of each.
            currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;
            currentPalletController.OnPalletNoHitOnGroundOrFurniture -= HandleOnPalletNoHitOnGroundOrFurniture;
            currentPalletController.OnPalletHitOnGroundOrFurniture += HandleOnPalletHitOnGroundOrFurniture;
            currentPalletController.OnPalletNoHitOnGroundOrFurniture += HandleOnPalletNoHitOnGroundOrFurniture;
        }
        else
        {
            // True only when the object or its parent has a Furniture, Ground, Box or Can tag, the
            // collision has a contact, and the parent has a MultiTag. For example, a tagged child
            // under an untagged parent is recorded in colliderList yet raises no OnDamagedLoad.
            var check = CheckMultiTagGO(collision, ref collisionNormal);

            if (check)
                if (OnDamagedLoad != null)
                    OnDamagedLoad();
        }
    }

    void PlayCollision(MultiTag mt)
    {
        string material = "Concrete";

        if (ObjectUtil.IsNotNull(collisionEvent))
        {
            globalAudioService.StopEvent(collisionEvent);
            collisionEvent = null;
        }

        if (ObjectUtil.IsNotNull(mt))
        {
            // Later checks win, so an object tagged both Concrete and Box plays Box; a missing
            // MultiTag or one with none of these tags keeps Concrete.
            if (mt.Tags.Contains(Tags.Concrete))
                material = "Concrete";
            if (mt.Tags.Contains(Tags.Container))
                material = "Container";
            if (mt.Tags.Contains(Tags.Shelving))
                material = "Shelving";
            if (mt.Tags.Contains(Tags.Can))
                material = "Can";
            if (mt.Tags.Contains(Tags.Box))
                material = "Box";
        }

        globalAudioService.SetSwitch("Collision_Material", material, gameObject);
        collisionEvent = globalAudioService.PlayEvent(AudioConstants.Event.Collision.Name, gameObject);
    }

    /// <summary>
    /// The pallet leaving ground or furniture is sent as a stop with a zero normal, lifting any
    /// lift block.
    /// </summary>
    void HandleOnPalletNoHitOnGroundOrFurniture(Collision collision)
    {
        if (OnStopMovement != null)
            OnStopMovement(collision.gameObject, Vector3.zero);
    }

    /// <summary>
    /// Detaches itself, so damage is reported once until the fork touches the pallet again and
    /// OnCollisionEnter resubscribes it.
    /// </summary>
    void HandleOnPalletHitOnGroundOrFurniture(Collision collision)
    {
        if (ObjectUtil.IsNotNull(currentPalletController))
            if (currentPalletController.OnPalletHitOnGroundOrFurniture != null)
                currentPalletController.OnPalletHitOnGroundOrFurniture -= HandleOnPalletHitOnGroundOrFurniture;

        if (OnDamagedLoad != null)
            OnDamagedLoad();
    }


    /// <summary>
    /// Waits two physics steps, then sends the first contact's normal; ForkBase blocks lowering
    /// when it points up and raising when it points down.
    /// </summary>
    IEnumerator DelayedStopMovement(Collision collision)
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        if (OnStopMovement != null)
            OnStopMovement(collision.gameObject, collision.contacts[0].normal);
    }

    /// <summary>
    /// Looks for a MultiTag on the hit object first, then on its parent, and reads contact[0] only.
    /// A collider with no parent is never a tagged parent's.
    /// </summary>
    bool CheckMultiTagGO(Collision collision, ref Vector3 collisionNormal)
    {
        bool successful = false, lastCollision = false;
        MultiTag mt = collision.gameObject.GetComponent<MultiTag>();

        if (mt == null && collision.transform.parent != null)
        {
            mt = collision.transform.parent.GetComponent<MultiTag>();
        }

        if (collision.transform.parent != null && collision.transform.parent.GetComponent<MultiTag>() != null)
        {
            lastCollision = true;
        }

        if (mt != null)
        {

            if (MultiTagUtils.HasTag(mt.gameObject, Tags.Furniture) || MultiTagUtils.HasTag(mt.gameObject, Tags.Ground) || MultiTagUtils.HasTag(mt.gameObject, Tags.Box) || MultiTagUtils.HasTag(mt.gameObject, Tags.Can))
            {
                // successful is set in the increment, so the body runs for the first contact only;
                // with no contacts it stays false and nothing is added.
                for (int i = 0; i < collision.contacts.Length && !successful; successful = true, ++i)
                {
                    var cont = collision.contacts[i];
                    var sep = cont.separation;

                    collisionNormal = cont.normal.normalized;

                    colliderList.Add(collision.gameObject);
                }
            }
        }

        return successful && lastCollision;
    }
}

using System;
using UnityEngine;

/// <summary>
/// Sends ground and furniture contacts to the fork controller. It checks nothing when no handler is
/// attached.
/// </summary>
public class PalletController : MonoBehaviour
{
    public Action<Collision> OnPalletHitOnGroundOrFurniture;


    public Action<Collision> OnPalletNoHitOnGroundOrFurniture;


    void OnCollisionEnter(Collision collision)
    {
        if (OnPalletHitOnGroundOrFurniture == null)
            return;

        // Entry and exit both look up the tag through parents, so a tag held on a parent reports
        // a hit and its matching exit.
        MultiTag mt = collision.gameObject.GetComponentInParent<MultiTag>();

        if (mt != null)
        {
            if (MultiTagUtils.HasTag(mt.gameObject, Tags.Furniture) || MultiTagUtils.HasTag(mt.gameObject, Tags.Ground))
            {
                OnPalletHitOnGroundOrFurniture(collision);
            }
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (OnPalletNoHitOnGroundOrFurniture == null)
            return;

        MultiTag mt = collision.gameObject.GetComponentInParent<MultiTag>();

        if (mt != null)
        {
            if (MultiTagUtils.HasTag(mt.gameObject, Tags.Furniture) || MultiTagUtils.HasTag(mt.gameObject, Tags.Ground))
            {
                OnPalletNoHitOnGroundOrFurniture(collision);
            }
        }
    }
}

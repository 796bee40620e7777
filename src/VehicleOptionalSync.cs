/*
 * Mirrors whether each optional game object on a vehicle is active from the authority to the other
 * clients. NetStart sizes one flat flag list covering every object of every descriptor. NetUpdate
 * fills it from each object's activeInHierarchy and sends it through CmdBroadcastStatus, and the
 * server relays it with RpcSetStatus. Receivers walk the same descriptor order to apply the flags,
 * so the descriptors and their object lists must match on every machine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class VehicleOptionalSync : NetAuthorityBehaviour 
{
    [System.Serializable]
    public struct OptionalSync
    {
        [SerializeField]
        public OptionalGameObjectsDescriptor descriptor;

        public OptionalSync(OptionalGameObjectsDescriptor descriptor)
        {
            this.descriptor = descriptor;
        }
    }

    /// <summary>
    /// Filled by AddBehaviourToGameObject with one entry per OptionalGameObjectsDescriptor on this
    /// object, in GetComponents order.
    /// </summary>
    public List<OptionalSync> descriptorsToSync = new List<OptionalSync>(); 

    private List<bool> currentStatus;

    protected override void NetStart()
    {
        currentStatus = new List<bool>();
        foreach (OptionalSync oSync in descriptorsToSync)
        {
            for(int i=0; i<oSync.descriptor.optionalGameObjects.Count; ++i)
            {
                currentStatus.Add(false);
            }
        }
    }

    protected override void NetUpdate()
    {
        // The list is null until NetStart has run, so updates before then send nothing.
        if (ObjectUtil.IsNull(currentStatus))
        {
            return;
        }
        
        // One index runs across all descriptors: with two descriptors of 2 and 3 objects, the
        // flags sit at 0–1 and 2–4. Object counts must stay as they were in NetStart.
        int i = 0;
        foreach (OptionalSync oSync in descriptorsToSync)
        {
            foreach (GameObject go in oSync.descriptor.optionalGameObjects)
            {
                currentStatus[i++] = go.activeInHierarchy;
            }
        }

        CmdBroadcastStatus(currentStatus.ToArray());
    }

    [Command(channel = 2)]
    void CmdBroadcastStatus(bool[] status)
    {
        RpcSetStatus(status);
    }

    [ClientRpc(channel = 2)]
    void RpcSetStatus(bool[] status)
    {
        // The authority's own objects are the source of the flags, so it does not overwrite them
        // with the echo.
        if (hasAuthority)
        {
            return;
        }

        int i = 0;
        foreach (OptionalSync oSync in descriptorsToSync)
        {
            foreach (GameObject go in oSync.descriptor.optionalGameObjects)
            {
                go.SetActive(status[i++]);
            }
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<OptionalGameObjectsDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        OptionalGameObjectsDescriptor[] descriptor = GetComponents<OptionalGameObjectsDescriptor>();
        foreach (OptionalGameObjectsDescriptor d in descriptor)
        {
            descriptorsToSync.Add(new OptionalSync(d));
        }
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}

/*
 * Navigation that stays idle in FixedUpdate until Initialize runs. Initialize caches references,
 * appends the instance ID to the object's name, fetches lanes from the scene manager if none are
 * set and sets the occupation length.
 */
using UnityEngine;

internal class SMKTrafficNavigator : TSNavigation
{
    private bool _initialized;

    protected override void FixedUpdate()
    {
        if (!_initialized) return;
        base.FixedUpdate();
    }

    public void Initialize()
    {
        myTransform = transform;
        carControllerAI = GetComponent<TSTrafficAI>();
        myID = GetInstanceID();
        myTransform.name += "-(" + myID + ")";
        if (lanes == null) lanes = (FindObjectOfType(typeof(TSMainManager)) as TSMainManager).lanes;
        SetCarOccupationLength();
        _initialized = true;
    }

    private void OnDestroy()
    {
        lanes = null;
    }
}

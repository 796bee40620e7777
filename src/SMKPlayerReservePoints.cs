/*
 * Sets up point reservation like the base class, but runs the unreserve coroutine through an
 * injected coroutine service. It also skips reserving points while the player finder is farther
 * than its margin from its current point.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;

public class SMKPlayerReservePoints : TSPlayerReservePoints
{
    [Inject]
    private ICoroutineService _coroutineService;

    protected override void Start()
    {
        manager = FindObjectOfType<TSMainManager>();
        ID = GetInstanceID();
        carBody = GetComponent<Rigidbody>();
        myTransform = transform;
        c = 0.1f * -Physics.gravity.y;
        w = new WaitForSeconds(unReservePointTimeInterval);
        _coroutineService.StartCoroutine(this, UnReservePoints());
        // If this object has no rigidbody, the one on a parent is used.
        if (carBody == null) carBody = GetComponentInParent<Rigidbody>();
    }

    protected override void ReservePoints()
    {
        // CurrentDistanceToPoint holds a squared distance, so DistanceMargin is compared against a
        // squared value.
        if (playerFinder.CurrentDistanceToPoint > playerFinder.DistanceMargin) return;
        base.ReservePoints();
    }
}

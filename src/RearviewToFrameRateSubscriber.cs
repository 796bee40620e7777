/*
 * Subscribes this object's camera to the frame rate service once the rearview service, the frame
 * rate service and the parent RearviewDescriptor are all ready. The min and max FPS come from the
 * rearview configuration whose id matches the descriptor's.
 */
using TellaDor.Services;

using UnityEngine;

using Zenject;



public class RearviewToFrameRateSubscriber : MonoBehaviour {



    [Inject]

    private IRearviewService rearviewService;



    [Inject]

    private IFrameRateService frameRateService;



    private bool rearview;

    private bool framerate;

    private RearviewDescriptor rwDescriptor;



    [Inject]

    private void PrepareToSubscribe() {

        rearviewService.OnServiceReady += CheckIfCanSubscribe;

        frameRateService.OnServiceReady += CheckIfCanSubscribe;

    }



    private void CheckIfCanSubscribe(IService service) {

        // The flags only ever become true, so it does not matter which service reports ready
        // first.
        rearview = service.ServiceName == rearviewService.ServiceName || rearview;

        framerate = service.ServiceName == frameRateService.ServiceName || framerate;

        if (rearview && framerate)

            Subscribe();

    }



    private void Subscribe() {

        rwDescriptor = this.GetComponentInParent<RearviewDescriptor>();

        rwDescriptor.OnReady += ApplyRearview;

        if (rwDescriptor.IsReady)

            ApplyRearview();

    }



    private void ApplyRearview() {

        // Unhooks first, which covers both the event path and the direct call from Subscribe.
        rwDescriptor.OnReady -= ApplyRearview;

        string id = rwDescriptor.IdConfig;

        foreach (var r in rearviewService.GetConfigurations().SetsRearviews) {

            if (r.ConfigurationId == id)

                frameRateService.SubscribeCamera(GetComponent<Camera>(), r.MinFpsRequired, r.MaxFpsRequired, rwDescriptor.rearviewRenderer);

        }

    }

}

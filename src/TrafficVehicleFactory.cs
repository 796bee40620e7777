/*
 * Builds a traffic vehicle from a piece collection in two asynchronous stages. Create keeps the
 * caller's callback and asks the collection to load its pieces. Once all pieces are loaded,
 * OnVehicleLoaded instantiates root, physics and graphics and parents the last two under the root
 * with reset local transforms. It then either wires the physics and graphics descriptors into the
 * car components or, for the Pedestrian id, asks the graphics descriptor for a random pedestrian.
 * Both routes end by passing a root object to the stored callback.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using VehicleFactory;
using Zenject;

public class TrafficVehicleFactory : BaseTrafficVehicleFactory
{
    private ISpawnService _spawnService;
    /// <summary>
    /// Only the latest Create's callback is kept; a second Create before the first vehicle finishes
    /// loading replaces it for both.
    /// </summary>
    private Action<GameObject> _onVehicleCreatedAction;
    
    public TrafficVehicleFactory(ISpawnService spawnService, DiContainer container) : base(container)
    {
        _spawnService = spawnService;
    }

    public void Create(TrafficVehiclePieceCollection vehiclePieceCollection, Action<GameObject> onvehiclecreatedAction)
    {
        _onVehicleCreatedAction = onvehiclecreatedAction;
        vehiclePieceCollection.Setup(_spawnService, OnVehicleLoaded);
    }

    private void ResolveDescriptors(GameObject root, GameObject physics, GameObject graphics)
    {
        JALTALORTrafficSimpleCar trafficCar = root.GetComponent<JALTALORTrafficSimpleCar>();
        SMKTrafficAI smkAI = root.GetComponent<SMKTrafficAI>();
        SMKTrafficVehiclePhysicsDescriptor pd = physics.GetComponent<SMKTrafficVehiclePhysicsDescriptor>();
        SMKTrafficVehicleGraphicsDescriptor gd = graphics.GetComponent<SMKTrafficVehicleGraphicsDescriptor>();

        trafficCar.GraphicsDescriptor = gd;
        trafficCar.PhysicsDescriptor = pd;

        // The lights list is rebuilt from the graphics descriptor, so afterwards it holds at most
        // its one dip light.
        trafficCar.DipLights.LightsComponents.Clear();

        if (gd.DipLight != null)
        {
            trafficCar.DipLights.LightsComponents.Add(gd.DipLight);
        }

        // Wheels are copied by index into the car's and AI's existing collections, which must be
        // at least as long as the descriptor's lists.
        for (int index = 0; index < pd.FrontWheels.Count; index++)
        {
            trafficCar.FrontWheels[index] = pd.FrontWheels[index];
            smkAI.frontWheels[index] = pd.FrontWheels[index].transform;
        }

        for (int i = 0; i < pd.BackWheels.Count; i++)
        {
            trafficCar.BackWheels[i] = pd.BackWheels[i];
        }

        var visualWheels = physics.GetComponentsInChildren<Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts.JALTALORTrafficSimpleCar_Wheel>();

        foreach (var visualWheel in visualWheels)
        {
            // Each physics wheel finds its visual wheel by its own name under the graphics
            // object's first child; a name with no match leaves Find with null and throws here.
            visualWheel.VisualWheelTransform = graphics.transform.GetChild(0).Find(visualWheel.gameObject.name).transform;
        }

        OnVehicleCreatedCallback(root);
        
    }

    private void ResolvePedestriansDescriptors(GameObject root, GameObject physics, GameObject graphics)
    {
        var gd = graphics.GetComponent<SMKTrafficPedestrianGraphicsDescriptor>();
        if (gd != null)
        {
            gd.CreateRandomPedestrian(OnPedestrianEndSpawn);
        }
    }

    private void OnPedestrianEndSpawn(GameObject pedestrian)
    {
        // The callback receives the top of the pedestrian's hierarchy, not the pedestrian object
        // itself.
        OnVehicleCreatedCallback(pedestrian.transform.root.gameObject);
    }        

    private void OnVehicleLoaded(TrafficVehiclePieceCollection vehicle)
    {
        // The loaded collection goes into the inherited vehicle field before the Instantiate
        // calls.
        this.vehicle = vehicle;

        GameObject root = InstantiateRoot();
        GameObject physics = InstantiatePhysics();
        GameObject graphics = InstantiateGraphics();

        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(root.transform, physics.transform);
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(root.transform, graphics.transform);

        if (vehicle.Id != TrafficVehicleInfo.Id.Pedestrian)
        {
            ResolveDescriptors(root, physics, graphics);
        }
        else
        {
            ResolvePedestriansDescriptors(root, physics, graphics);
        }
    }

    private void OnVehicleCreatedCallback(GameObject root)
    {
        if (_onVehicleCreatedAction == null) return;
        
        _onVehicleCreatedAction(root);
    }
}

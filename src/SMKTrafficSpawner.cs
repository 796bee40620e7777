/*
 * Places a supplied list of vehicle objects on random lane points, reserving the points each car
 * covers, on top of the base traffic spawner. Awake forces initializeOnStart off, so AddCarsStart
 * takes its own placement path and InstantiateVehicle goes through the Zenject container when one
 * is set. InitializeMe must receive the vehicle list before AddCarsStart runs, because that path
 * sizes every per-car array from it. A car whose chosen point fails any check is still registered,
 * but disabled and parked at unusedCarsPosition. The AddCarAtPositionWithRotation overloads place
 * single cars by hand, and OnDestroy empties the spawner's arrays and takes the manager's lane
 * graph apart.
 */
using System;
using System.Collections.Generic;
using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using UnityEngine;
using Zenject;

public class SMKTrafficSpawner : TSTrafficSpawner
{
    [SerializeField]
    private List<AIVehicleProportion> _vehiclesIds;

    /// <summary>
    /// Pairs a traffic vehicle id with a whole-number share from 0 to 100; ValidateProportions only
    /// warns when the shares do not add up to 100.
    /// </summary>
    [Serializable]
    public class AIVehicleProportion
    {
        public VehicleFactory.TrafficVehicleInfo.Id Id;

        [Tooltip("La suma de las proporciones no debe superar 100")]
        [Range(0, 100)]
        public int Proportion;
    }

    private DiContainer _container;
    /// <summary>
    /// Scene objects handed in through InitializeMe; AddCarsStart activates, initializes and
    /// positions these objects directly rather than instantiating from them, and sizes every
    /// per-car array from their Count.
    /// </summary>
    private List<GameObject> _vehiclestoSpawn;

    [SerializeField]
    private GameObject _crashPrefab;

    [SerializeField]
    private GameObject _brokenCarPrefab;

    [SerializeField]
    private List<GameObject> _crossingEntities;

    [SerializeField]
    private List<GameObject> _emergencyCars;

    /// <summary>
    /// When set, InstantiateVehicle creates prefabs through this container instead of the base
    /// path.
    /// </summary>
    public DiContainer Container
    {
        get => _container;
        set => _container = value;
    }

    public List<AIVehicleProportion> VehiclesIds => _vehiclesIds;

    public GameObject CrashPrefab {
        get => _crashPrefab; 
        set => _crashPrefab = value; 
    }

    public GameObject BrokenCarPrefab
    {
        get => _brokenCarPrefab;
        set => _brokenCarPrefab = value;
    }

    public List<GameObject> CrossingEntities {
        get => _crossingEntities; 
        set => _crossingEntities = value; 
    }

    public List<GameObject> EmergencyCars
    {
        get => _emergencyCars;
        set => _emergencyCars = value;
    }

    protected override void OnEnable(){
        close = false;
        base.OnEnable();
    }

    private void OnDestroy()
    {
        trafficCars = null;
        trafficCarsTransform = null;
        trafficCarsFarIndexes = null;
        trafficCarsPositions = null;
        trafficVolumes = null;
        
        // Each Clear here expects a non-null list; a null one would throw and stop the rest of
        // this cleanup.
        _vehiclesIds.Clear();
        _vehiclesIds = null;

        // Clear empties the manager's list in place, so any other object holding the same list
        // also sees it empty.
        manager.vehicleTypePresets.Clear();
        manager.vehicleTypePresets = null;

        _crossingEntities.Clear();
        _crossingEntities = null;
        
        _emergencyCars.Clear();
        _emergencyCars = null;
        
        // Walks every lane and point, nulling connectors, each cross-connector entry, the point
        // array and the middle-point list, and only then the lane slot itself.
        for (int i = 0; i < manager.lanes.Length; i++)
        {
            manager.lanes[i].connectors = null;

            for (int j = 0; j < manager.lanes[i].points.Length; j++)
            {
                for (int k = 0; k < manager.lanes[i].points[j].otherConnectorsPoints.Length; k++)
                {
                    manager.lanes[i].points[j].otherConnectorsPoints[k] = null;
                }

                manager.lanes[i].points[j].otherConnectorsPoints = null;
            }

            manager.lanes[i].points = null;

            manager.lanes[i].middlePoints.Clear();
            manager.lanes[i].middlePoints = null;

            manager.lanes[i] = null;
        }

        manager.lanes = null;
    }
    
    /// <summary>
    /// Stores the vehicles to place, warns on bad proportions and runs the base initialization. It
    /// then removes trafficCarsParent with DestroyImmediate, which destroys it and its children
    /// within this call rather than at the end of the frame.
    /// </summary>
    public void InitializeMe(List<GameObject> vehiclestospawn) {
        _vehiclestoSpawn = vehiclestospawn;
        ValidateProportions();
        base.InitializeMe();
        DestroyImmediate(trafficCarsParent.gameObject);
    }

    /// <summary>
    /// Places the car at the provided position with the provided rotation and initializes it
    /// </summary>
    public void AddCarAtPositionWithRotation(SMKTrafficAI car, Vector3 position, Quaternion rotation) {
        // Only moves the car and initializes its components; it neither registers the car in
        // trafficCars nor sets up its route, unlike the overload below.
        car.transform.position = position;
        car.transform.rotation = rotation;
        GameObject go = car.gameObject;
        InitializeVehicle(ref go);
    }
    
    /// <summary>
    /// Places a car on a given lane point and rebuilds its navigator state as a fresh start there;
    /// laneindex and pointindex must be valid indexes into manager.lanes and that lane's points,
    /// because both are read directly.
    /// </summary>
    public void AddCarAtPositionWithRotation(SMKTrafficAI car, Vector3 position, Quaternion rotation, int laneindex, int pointindex) {
        car.transform.position = position;
        car.transform.rotation = rotation;
        GameObject go = car.gameObject;
        TSTrafficAI trafficAI = car;
        SMKTrafficNavigator tsPathFinder_2_0_0 = go.GetComponent<SMKTrafficNavigator>();
        // The object is active only while InitializeVehicle runs and is left inactive afterwards.
        go.SetActive(true);
        InitializeVehicle(ref go);
        go.SetActive(false);
        
        tsPathFinder_2_0_0.lanes = manager.lanes;
            
        // The current, on-car and steering cursors all start on pointindex, with no connector
        // selected and no previous connector.
        tsPathFinder_2_0_0.currentWaypoint = pointindex;
        tsPathFinder_2_0_0.currentLane = laneindex;
        tsPathFinder_2_0_0.currentWaypointOnCar = pointindex;
        tsPathFinder_2_0_0.previousWaypointSteer = pointindex;
        tsPathFinder_2_0_0.waypoints = manager.lanes[laneindex].points;
        tsPathFinder_2_0_0.wasTravelingOnConnector = false;
        tsPathFinder_2_0_0.travelingOnConector = false;
        tsPathFinder_2_0_0.lastLane = tsPathFinder_2_0_0.currentLane;
        tsPathFinder_2_0_0.lastWaypoints = tsPathFinder_2_0_0.waypoints;
        tsPathFinder_2_0_0.lastLaneIndex = laneindex;
            
        tsPathFinder_2_0_0.RelativeWaypointPosition = Vector3.zero;
        tsPathFinder_2_0_0.RelativeWaypointPositionOnCar = Vector3.zero;
        tsPathFinder_2_0_0.relativeWPosMagnitude = 0;
        tsPathFinder_2_0_0.selectedConnector = 0;
        tsPathFinder_2_0_0.lastSelectedConnector = null;
        tsPathFinder_2_0_0.starting = true;
        tsPathFinder_2_0_0.currentMaxSpeed = manager.lanes[laneindex].maxSpeed;
            
        tsPathFinder_2_0_0.AddNextTrackToPath();
        // Occupation is a whole percentage of the lane's total distance: a car length of 6 on a
        // lane of 200 adds Round(6 / 200 * 100) = 3.
        tsPathFinder_2_0_0.lanes[tsPathFinder_2_0_0.currentLane].totalOcupation +=
            Mathf.Round(tsPathFinder_2_0_0.CarOcupationLenght /
                        tsPathFinder_2_0_0.lanes[tsPathFinder_2_0_0.currentLane].totalDistance * 100);
        tsPathFinder_2_0_0.AddOcupiedLane(tsPathFinder_2_0_0.currentLane);
        tsPathFinder_2_0_0.GetLaneMaxSpeed();

        trafficAI.previousWaypointCurve = pointindex;
        trafficAI.nextPathIndex = 0;
        trafficAI.segDistance = 0;
        // lastWaypoints was set to the lane's points above, so pointindex also indexes the point
        // used as the curve start.
        trafficAI.currenPoint = tsPathFinder_2_0_0.lastWaypoints[trafficAI.previousWaypointCurve];
        trafficAI.currentConnector = null;
        trafficAI.lane = 0;
        trafficAI.brakeSpeeds.Clear();
        trafficAI.Enable(true);
    }
    
    /// <summary>
    /// With a container and initializeOnStart off, prefabs go through Zenject's InstantiatePrefab,
    /// which injects dependencies into the new object; otherwise the base spawner instantiates
    /// them.
    /// </summary>
    public override GameObject InstantiateVehicle(GameObject gameObject)
    {
        if (_container != null && !initializeOnStart)
        {
            return _container.InstantiatePrefab(gameObject);
        }

        return base.InstantiateVehicle(gameObject);
    }
    
    /// <summary>
    /// Initializes car physics, then the navigator, then the AI, then every wheel found in the
    /// car's children; any of the three root components may be missing and is then skipped.
    /// </summary>
    protected override void InitializeVehicle(ref GameObject car) {
        SMKTrafficAI tm = car.GetComponent<SMKTrafficAI>();
        SMKTrafficNavigator tn = car.GetComponent<SMKTrafficNavigator>();
        JALTALORTrafficSimpleCar tc = car.GetComponent<JALTALORTrafficSimpleCar>();
        JALTALORTrafficSimpleCar_Wheel[] wheels = car.GetComponentsInChildren<JALTALORTrafficSimpleCar_Wheel>();

        if (tc != null) {
            tc.Initialize();
        }

        if (tn != null) {
            tn.Initialize();
        }

        if (tm != null) {
            tm.Initialize();
        }

        for (int i = 0; i < wheels.Length; i++) {
            wheels[i].Initialize();
        }
    }
   
    /// <summary>
    /// After the base removal, clears the car's player list and stop flags, parks it at
    /// unusedCarsPosition and raises OnFarRange if it has a handler; carIndex must be a valid slot
    /// in trafficCars.
    /// </summary>
    protected override void RemoveCar(int carIndex) {
        base.RemoveCar(carIndex);

        trafficCars[carIndex].players.Clear();
        trafficCars[carIndex].fullStop = false;
        trafficCars[carIndex].ForcedRespawn = false;
        trafficCarsTransform[carIndex].position = unusedCarsPosition;

        if (trafficCars[carIndex].OnFarRange != null) {
            trafficCars[carIndex].OnFarRange();
        }
    }

    protected override void Update()
    {
        base.Update();
    }
    
    /// <summary>
    /// Runs RemoveCar on every slot, including cars that were parked from the start.
    /// </summary>
    public void RemoveAllCars() {
        for (int i = 0; i < trafficCars.Length; i++) {
            RemoveCar(i);
        }
    }
    
    /// <summary>
    /// With initializeOnStart set, the base placement runs unchanged; otherwise each supplied
    /// vehicle gets a random lane point and is either placed there with its points reserved or
    /// registered and parked.
    /// </summary>
    protected override void AddCarsStart() {
        if (initializeOnStart)
        {
            base.AddCarsStart();
            return;
        }
        
        // totalAmountOfCars is raised to at least amount and never lowered here.
        if (totalAmountOfCars < amount) {
            totalAmountOfCars = amount;
        }

        // Squared distance bounds: maxDistance 100 and offset 10 give 12100 and 8100.
        maxDistanceSQRMax = (maxDistance + offset) * (maxDistance + offset);
        maxDistanceSQRMin = (maxDistance - offset) * (maxDistance - offset);
        trafficVolumes = FindObjectsOfType(typeof(TSTrafficVolume)) as TSTrafficVolume[];

        int eventTriggerCount = 0;

        if (weHaveEventTriggers) {
            eventTriggerCount = eventTriggers.Length;
        }

        int eventTriggerCounter = 0;
        bool allPointsMatchConnector = false;
        GameObject go = null;
        int randomConnector = 0;
        int randomPoint = 0;
        int randomLane = 0;
        Bounds bun = new Bounds();
        float minimumSpaceFromPointToStart = 0;
        int volumeCounter = 0;
        
        // The arrays are sized by the supplied list, not by amount, so every supplied vehicle gets
        // a slot even when it is never placed.
        trafficCars = new TSTrafficAI[_vehiclestoSpawn.Count];
        trafficCarsTransform = new Transform[_vehiclestoSpawn.Count];
        trafficCarsFarIndexes = new bool[_vehiclestoSpawn.Count];
        trafficCarsPositions = new Vector3[_vehiclestoSpawn.Count];

        for (int i = 0; i < _vehiclestoSpawn.Count; i++)
        {
            go = _vehiclestoSpawn[i];
            // Active only long enough to initialize its components and measure its bounds with
            // CarSize.
            go.SetActive(true);
            InitializeVehicle(ref go);
            bun = CarSize(go);
            go.SetActive(false);

            randomLane = UnityEngine.Random.Range(0, manager.lanes.Length - 1);
            // The clearance is this car's own length.
            minimumSpaceFromPointToStart = bun.size.z + 3;

            randomPoint = UnityEngine.Random.Range(0, manager.lanes[randomLane].points.Length-1);

            // Re-rolls lane and point until the point index is below the lane's point count minus
            // the clearance; with 40 points and a clearance of 4.5 + 3 = 7.5, the index must be
            // under 32.5.
            while (randomPoint >= manager.lanes[randomLane].points.Length - minimumSpaceFromPointToStart)
            {
                randomLane = UnityEngine.Random.Range(0, manager.lanes.Length - 1);
                randomPoint = UnityEngine.Random.Range(0, manager.lanes[randomLane].points.Length - 1);
            }
            
            SMKTrafficAI tm = go.GetComponent<SMKTrafficAI>();
            SMKTrafficNavigator tn = go.GetComponent<SMKTrafficNavigator>();
            JALTALORTrafficSimpleCar tc = go.GetComponent<JALTALORTrafficSimpleCar>();


            tn.lanes = manager.lanes;

            float spaceBeetween = 0;

            // With a point before it, the running gap starts as the previous point's distance to
            // the next minus this point's; at index 0 it starts at zero.
            if (randomPoint > 0)
            {
                spaceBeetween = manager.lanes[randomLane].points[randomPoint - 1].distanceToNextPoint -
                                manager.lanes[randomLane].points[randomPoint].distanceToNextPoint;
            }

            // A point within initialNotSpawningRadius of the spawner's own position is not used.
            bool spawn = !((myPosition -
                            (manager.lanes[randomLane].points[randomPoint].point + globalPointOffset))
                            .magnitude < initialNotSpawningRadius);

            // Only the first amount vehicles in the list may be placed; the rest are always
            // parked.
            if (i >= amount)
            {
                spawn = false;
            }
            
            // Besides accepting or rejecting the point, CheckTrafficVolume sets currentVolume,
            // which is compared with -1 before it is used as an index into trafficVolumes.
            if(!CheckTrafficVolume(out currentVolume, manager.lanes[randomLane].points[randomPoint].point + globalPointOffset))
            {
                spawn = false;
            }

            // The vehicle type's enum value becomes a single flag bit that is tested against the
            // lane's allowed-types mask; a type value of 2 gives bit 4, and a zero result means
            // the lane does not take this vehicle.
            if (((TSLaneInfo.VehicleType)(1 << (int)tm.myVehicleType) &
                 manager.lanes[randomLane].vehicleType) <= 0) {
                spawn = false;
            }

            int pointsNeededToSpawn = 0;

            // Counts the consecutive points the car needs, adding distances until the gap reaches
            // 1.5 times the clearance: with a clearance of 6 and points 2 apart from a zero start,
            // five points bring it to 10, which passes 9. Running past the lane's last point, or
            // finding the lane's occupation above its density as a percentage, cancels the spawn.
            while ((spaceBeetween < minimumSpaceFromPointToStart + minimumSpaceFromPointToStart / 2)) {
                spaceBeetween += manager.lanes[randomLane].points[randomPoint + pointsNeededToSpawn].distanceToNextPoint;
                pointsNeededToSpawn++;

                if (randomPoint + pointsNeededToSpawn > manager.lanes[randomLane].points.Length - 1 ||
                    manager.lanes[randomLane].totalOcupation >
                    Mathf.Round(manager.lanes[randomLane].trafficDensity * 100)) {
                    spawn = false;
                    break;
                }
            }

            // Any of those points already reserved, with a non-zero reservationID, blocks the
            // spawn.
            for (int spawningPoint = 0; spawningPoint < pointsNeededToSpawn; spawningPoint++) {
                if (spawn && manager.lanes[randomLane].points[randomPoint + spawningPoint].reservationID != 0) {
                    spawn = false;
                }
            }

            TSTrafficAI tmAI = tm;

            if (spawn) {
                if(currentVolume != -1){
                    // The car is added to the list of cars in the traffic volume it spawned in.
                    trafficVolumes[currentVolume].carsOnThisSection.Add(tm);
                }
                
                    // Each covered point is reserved with the navigator's instance ID and the car,
                    // and is queued on the navigator as a reservation on this lane with connector
                    // -1.
                    for (int spawningPoint = 0; spawningPoint < pointsNeededToSpawn; spawningPoint++) {
                        manager.lanes[randomLane].points[randomPoint + spawningPoint]
                            .reservationID = (tn.GetInstanceID());
                        manager.lanes[randomLane].points[randomPoint + spawningPoint].carwhoReserved = tm;

                        TSNavigation.TSReservedPoints rp = new TSNavigation.TSReservedPoints();
                        rp.point = randomPoint + spawningPoint;
                        rp.lane = randomLane;
                        rp.connector = -1;
                        tn.reservedPoints.Enqueue(rp);
                    }


                // The car faces from the middle covered point toward the one after it; with five
                // covered points these are offsets 2 and 3 from randomPoint.
                Quaternion rotation = Quaternion.LookRotation(manager.lanes[randomLane]
                                                                  .points[randomPoint + pointsNeededToSpawn / 2 + 1]
                                                                  .point + globalPointOffset -
                                                              (
                                                                  manager.lanes[randomLane]
                                                                      .points[
                                                                          randomPoint + pointsNeededToSpawn / 2]
                                                                      .point + globalPointOffset));

                // It sits on that middle point, raised by respawnAltitude.
                go.transform.position = manager.lanes[randomLane]
                                            .points[randomPoint + pointsNeededToSpawn / 2].point +
                                               globalPointOffset + Vector3.up * respawnAltitude;
                go.transform.rotation = rotation;

                AddTrafficCar(ref tmAI);
                trafficCarsPositions[i] = tm.transform.position;
                
                tn.lanes = manager.lanes;
                
                tn.wasTravelingOnConnector = false;
                tn.travelingOnConector = false;
                tn.lastLane = tn.currentLane;

                tn.RelativeWaypointPosition = Vector3.zero;
                tn.RelativeWaypointPositionOnCar = Vector3.zero;
                tn.relativeWPosMagnitude = 0;
                tn.selectedConnector = 0;
                tn.lastSelectedConnector = null;
                tn.starting = true;

                // currentWaypoint is the last covered point, while the on-car and steering cursors
                // stay on the first; with randomPoint 10 and five points these are 14 and 10.
                tn.currentWaypoint = randomPoint + pointsNeededToSpawn - 1;
                tn.currentLane = randomLane;
                tn.currentWaypointOnCar = randomPoint;
                tn.previousWaypointSteer = randomPoint;
                tn.waypoints = manager.lanes[randomLane].points;
                tn.lastWaypoints = tn.waypoints;
                tn.lastLaneIndex = randomLane;
                tn.lastConnectorIndex = -1;

                tn.currentMaxSpeed = manager.lanes[randomLane].maxSpeed;

                tm.nextPathIndex = 0;
                tm.segDistance = 0;
                tm.currentConnector = null;
                tm.lane = 0;
                tm.brakeSpeeds.Clear();

                tm.carDepth = bun.size.z;
                tm.carWidth = bun.size.x;
                tm.carHeight = bun.size.y;

                // One past the last covered point, 15 in that example; the counting loop's bound
                // keeps this index inside the lane.
                tm.previousWaypointCurve = randomPoint + pointsNeededToSpawn;
                tm.currenPoint = tn.lastWaypoints[tm.previousWaypointCurve];

                tn.AddNextTrackToPath();
                allPointsMatchConnector = false;
                tm.Enable(true);
                tm.fullStop = false;
                tn.GetLaneMaxSpeed();

                // The occupation length is set before it is added to the lane as a whole
                // percentage of the lane's total distance.
                tn.SetCarOccupationLength();
                tn.lanes[tn.currentLane].totalOcupation += Mathf.Round(tn.CarOcupationLenght / tn.lanes[tn.currentLane].totalDistance * 100);
                tn.AddOcupiedLane(tn.currentLane);
                trafficCarsFarIndexes[i] = false;

                
                // Event triggers are handed out by the vehicle's position in the list, since the
                // counter advances for placed and parked cars alike.
                AssignCarToEvenTrigger(tm, eventTriggerCounter);


            }
            else {
                // A vehicle that cannot be placed is still registered, sized and disabled, then
                // parked at unusedCarsPosition and counted as far.
                tn.lanes = manager.lanes;
                AddTrafficCar(ref tmAI);
                trafficCarsPositions[i] = tm.transform.position;

                tm.carDepth = bun.size.z;
                tm.carWidth = bun.size.x;
                tm.carHeight = bun.size.y;

                tn.SetCarOccupationLength();
                tm.Enable(false);
                tm.transform.position = unusedCarsPosition;
                trafficCarsFarIndexes[i] = true;
                _totalFarCars++;
                allPointsMatchConnector = false;
            }

            eventTriggerCounter++;
        }

        // Runs once every vehicle has a slot in the arrays.
        Initialize();
    }

    /// <summary>
    /// initializeOnStart is forced off before base.Awake, so the custom AddCarsStart path and
    /// container instantiation are the ones in effect.
    /// </summary>
    protected override void Awake()
    {
        initializeOnStart = false;
        base.Awake();
    }

    /// <summary>
    /// Avisa si la suma de las proporciones de los vehículos AI no es 100
    /// </summary>
    private void ValidateProportions()
    {
        // Only warns: shares of 60 and 30 sum to 90 and log the warning, but spawning still goes
        // on.
        int totalProportion = 0;

        for (int i = 0; i < _vehiclesIds.Count; i++)
        {
            totalProportion += _vehiclesIds[i].Proportion;
        }

        if (totalProportion != 100)
            Debug.logger.LogWarning("TrafficSpawner","AI vehicles total proportion must be 100");

    }

}

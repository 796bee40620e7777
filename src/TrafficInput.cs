/*
 * Maps panel buttons to traffic actions: clearing traffic, spawning obstacles and crossing
 * entities, filling bus stops, setting traffic intensity and choosing the obstacle distance. The
 * current obstacle distance is kept here and turned into a difficulty at each spawn. A distance
 * change is also sent to the server as PI_SPAWNDISTANCE, which Init registers for broadcast to the
 * other stations.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using System;
using System.Collections.Generic;
using Zenject;

public class TrafficInput : BasicPIInputProxy
{
	[Inject]
	private ITrafficService trafficService;

	[Inject]
	private INetworkMessageService netService;

	/// <summary>
	/// The keys are exactly the three distances SetObstacleDistance is called with here, so a
	/// lookup by obstacleDistance always finds an entry.
	/// </summary>
	private Dictionary<float, TDifficulty> distancesToDifficulty;

	private Action trafficAccident;

	private Action trafficBrokenCar;

	private Action trafficEmcyCar;

	private Action trafficPedestrian0;

	private Action trafficAnimal;

	private Action trafficDog;

	private Action trafficHorse;

	private Action trafficCow;

	private Action trafficPig;

	private Action trafficBicycle;

	private Action trafficTwister;

	private Action trafficBusStopWithTravelers;

	private Action trafficIntensityNone;

	private Action trafficIntensityLow;

	private Action trafficIntensityMid;

	private Action trafficIntensityHigh;

	private Action trafficObstacleDifficult;

	private Action trafficObstacleEasy;

	private Action trafficObstacleImmediate;

	/// <summary>
	/// Starts at 50, which maps to Medium, so spawns made before any distance button is pressed use
	/// Medium difficulty.
	/// </summary>
	private float obstacleDistance = 50f;

	protected override void Init()
	{
		trafficAccident = delegate
		{
			// The difficulty is read when the button fires, not when the delegate is built, so a
			// later distance change takes effect.
			trafficService.SpawnAccidentByDifficulty(Difficulty(obstacleDistance));
		};
		trafficBrokenCar = delegate
		{
			trafficService.SpawnBrokenCarByDifficulty(Difficulty(obstacleDistance));
		};
		trafficEmcyCar = delegate
		{
			// The emergency vehicle takes the raw distance instead of a difficulty.
			trafficService.SpawnVehicleByDistance(TVehicleType.emergency, obstacleDistance);
		};
		trafficPedestrian0 = delegate
		{
			trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.pedestrian, Difficulty(obstacleDistance));
		};
		trafficAnimal = delegate
		{
			trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.animal, Difficulty(obstacleDistance));
		};
		trafficDog = delegate
		{
			trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.dog, Difficulty(obstacleDistance));
		};
		trafficHorse = delegate
		{
			trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.horse, Difficulty(obstacleDistance));
		};
		trafficCow = delegate
		{
			trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.cow, Difficulty(obstacleDistance));
		};
		trafficPig = delegate
		{
			trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.pig, Difficulty(obstacleDistance));
		};
		trafficBicycle = delegate
		{
			trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.bicycle, Difficulty(obstacleDistance));
		};
		trafficTwister = delegate
		{
			trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.tornado, Difficulty(obstacleDistance));
		};
		trafficIntensityNone = delegate
		{
			// Traffic intensity is a fraction from 0 to 1, set here in rough thirds.
			trafficService.TrafficIntensity = 0f;
		};
		trafficIntensityLow = delegate
		{
			trafficService.TrafficIntensity = 0.33f;
		};
		trafficIntensityMid = delegate
		{
			trafficService.TrafficIntensity = 0.66f;
		};
		trafficIntensityHigh = delegate
		{
			trafficService.TrafficIntensity = 1f;
		};
		// The names do not follow ascending distance: difficult is 50 (Medium), easy is 100 (Easy)
		// and immediate is 30 (Hard).
		trafficObstacleDifficult = delegate
		{
			SetObstacleDistance(50f);
		};
		trafficObstacleEasy = delegate
		{
			SetObstacleDistance(100f);
		};
		trafficObstacleImmediate = delegate
		{
			SetObstacleDistance(30f);
		};
		netService.RegisterServerBroadcastOthers<CrossingSpawnDistanceNetMessage>(NetMessageType.PI_SPAWNDISTANCE);
		// The table must be filled before any spawn button fires. Difficulty indexes it with no
		// fallback, so a distance missing from it would throw KeyNotFoundException.
		InitDistancesToDifficulty();
	}

	private void InitDistancesToDifficulty()
	{
		distancesToDifficulty = new Dictionary<float, TDifficulty>();
		distancesToDifficulty.Add(30f, TDifficulty.Hard);
		distancesToDifficulty.Add(50f, TDifficulty.Medium);
		distancesToDifficulty.Add(100f, TDifficulty.Easy);
	}

	private TDifficulty Difficulty(float distance)
	{
		return distancesToDifficulty[distance];
	}

	protected override bool IsReady()
	{
		return trafficService.IsServiceReady;
	}

	/// <summary>
	/// Ids are polled in this order each frame the traffic service is ready. Distance buttons are
	/// checked last, so pressing a distance button and a spawn button in the same frame spawns with
	/// the old distance.
	/// </summary>
	protected override void Tick()
	{
		CheckInputAndDo(26, delegate
		{
			trafficService.ClearTraffic();
		});
		CheckInputAndDo(251, delegate
		{
			trafficService.ClearCrossingEntities();
		});
		CheckInputAndDo(184, trafficAccident);
		CheckInputAndDo(185, trafficBrokenCar);
		CheckInputAndDo(27, trafficEmcyCar);
		CheckInputAndDo(188, trafficPedestrian0);
		CheckInputAndDo(190, trafficAnimal);
		CheckInputAndDo(207, trafficDog);
		CheckInputAndDo(208, trafficHorse);
		CheckInputAndDo(210, trafficCow);
		CheckInputAndDo(211, trafficPig);
		CheckInputAndDo(186, trafficBicycle);
		CheckInputAndDo(193, trafficTwister);
		CheckInputAndDo(183, delegate
		{
			trafficService.FillAllBusStops();
		});
		CheckInputAndDo(196, trafficIntensityNone);
		CheckInputAndDo(199, trafficIntensityLow);
		CheckInputAndDo(198, trafficIntensityMid);
		CheckInputAndDo(197, trafficIntensityHigh);
		CheckInputAndDo(216, trafficObstacleDifficult);
		CheckInputAndDo(218, trafficObstacleEasy);
		CheckInputAndDo(217, trafficObstacleImmediate);
	}

	private void SetObstacleDistance(float _obstacleDistance)
	{
		// The new distance is stored locally before it is sent, so this station's next spawn uses
		// it regardless of the network.
		obstacleDistance = _obstacleDistance;
		netService.ClientSendMessageToServer(NetMessageType.PI_SPAWNDISTANCE, new CrossingSpawnDistanceNetMessage(obstacleDistance));
	}
}

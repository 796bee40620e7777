/*
 * Tests the vehicle catalogue (VehicleDatabaseService and the user data held by its
 * DataModelManager) and the user vehicle that the vehicle, spawn and minimap installers build in a
 * scene. InstallDatabase and InstallVehicle add installers to an inactive SceneContext and then
 * activate it, so Zenject installs them in one pass. StartScene then initialises the scene
 * services in order, running frames until each becomes ready. SimulatedTruckWithTrailer takes the
 * longer path through boot, login and scene load. Drive and AddSpawnZone supply physics motion and
 * spawn points, and OtherStation records the vehicle messages a second networked station receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDatabase;
using VehicleDatabase.DataModel;
using VehicleDynamics;
using VehicleFactory;
using Xunit;
using Zenject;
using static Simulator.Tests.GuiServiceTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The vehicle catalogue and the user vehicle as their installers bind them.
    /// </summary>
    [Collection("Unity")]
    public class VehicleTests
    {
        #region Vehicle catalogue

        /// <summary>
        /// A scene context with the vehicle database installer, its service from the data folder's
        /// prefab.
        /// </summary>
        private static DiContainer InstallDatabase()
        {
            // Reset first, because earlier tests leave objects and services behind.
            UnityPlayer.Reset();
            Application.dataPath = DataPath();
            var contextObject = new GameObject("SceneContext");
            // The object stays inactive while its SceneContext and installer are added, so the
            // context runs only once it is activated with Installers set.
            contextObject.SetActive(false);
            var context = contextObject.AddComponent<SceneContext>();
            var installer = contextObject.AddComponent<VehicleDatabaseInstaller>();
            // The database service is taken from the VehicleDatabase prefab in Resources, which
            // reads its catalogue from the data folder set above.
            installer.settings = new VehicleDatabaseInstaller.Settings
            {
                databaseService = Resources.Load<GameObject>("VehicleDatabase").GetComponent<VehicleDatabaseService>()
            };
            context.Installers = new MonoInstaller[] { installer };
            contextObject.SetActive(true);
            return context.Container;
        }

        private static UserData Data(IVehicleDatabaseService database)
        {
            // The editable catalogue is read straight off the service's DataModelManager
            // component, which needs the concrete VehicleDatabaseService.
            return ((VehicleDatabaseService)database).GetComponent<DataModelManager>().userData;
        }

        [Fact]
        public void TheDatabaseServiceLoadsTheCatalogueAndAnEditedValueReadsBack()
        {
            DiContainer container = InstallDatabase();
            var database = container.Resolve<IVehicleDatabaseService>();
            // The database service must be one instance under both IVehicleDatabaseService and
            // IGlobalService.
            Assert.Same(database, container.Resolve<IGlobalService>());

            // Nothing is readable before GlobalInitialization; IsServiceReady afterwards shows the
            // catalogue was loaded.
            database.GlobalInitialization();

            Assert.True(database.IsServiceReady);
            UserVehicleHelper truck = database.GetByMenuKey(MenuKey.Truck_with_Trailer);
            Assert.Equal(AllVehiclesId.Truck, truck.MotorVehicle.Id);
            Assert.Equal(new[] { AllVehiclesId.Cargo_Trailer }, truck.Trailers.Select(t => t.Id));
            // Lookups by menu key and by user vehicle id return the same helper object.
            Assert.Same(truck, database.GetById(UserVehicleId.Truck_with_Trailer));
            Assert.True(database.GetByMenuKey(MenuKey.Urban_Bus).IsBus());
            Assert.False(truck.IsBus());

            UserData data = Data(database);
            // A new float variable is written on the truck's set-up and read back through a new
            // lookup by menu key.
            VariableDefinition payload = data.variables.Create(VariableDefinition.VariableType.Float);
            truck.UserVehicle.values.Write(payload, 12.5f);
            Assert.Equal(12.5f, database.GetByMenuKey(MenuKey.Truck_with_Trailer).UserVehicle.values.ReadFloat(payload));
        }

        [Fact]
        public void TheCatalogueLeavesOutASetUpWhoseKeyIsNoMenuKeyButItsKeyStillReadsById()
        {
            var database = InstallDatabase().Resolve<IVehicleDatabaseService>();
            // A set-up created before initialisation gets the default key "UserVehicle0", which is
            // not a menu key.
            UserVehicle prototype = Data(database).userVehicles.Create();

            database.GlobalInitialization();

            Assert.Equal("UserVehicle0", prototype.key);
            // GetById gives null and the count stays at 9, so the catalogue left this set-up out,
            // yet GetMenuKeyFromId still finds its key.
            Assert.Null(database.GetById(prototype.id));
            Assert.Equal(9, database.UserVehicles.Count);
            Assert.Equal("UserVehicle0", database.GetMenuKeyFromId(prototype.id));
        }

        [Fact]
        public void ADuplicateComesRightAfterItsSourceWithAFreeIdANewNameAndValuesOfItsOwn()
        {
            var database = InstallDatabase().Resolve<IVehicleDatabaseService>();
            UserData data = Data(database);
            VariableDefinition isBus = data.variables.GetById(VariableId.IsBus);

            // Duplicate(0) copies the first set-up. After that the list holds 10 set-ups, so index
            // 10 is past its end and the call returns false.
            Assert.True(data.userVehicles.Duplicate(0));
            Assert.False(data.userVehicles.Duplicate(10));

            UserVehicle copy = data.userVehicles[1];
            // The copy sits at index 1, right after its source, and takes id 2, the smallest id
            // not yet in use; the other ids keep their order.
            Assert.Equal(new[] { 1, 2, 3, 19, 23, 17, 22, 21, 20, 5 }, data.userVehicles.GetIds());
            // The name gets a 0 suffix, while the key and the trailer list are copied from the
            // source.
            Assert.Equal("Truck with trailer0", copy.name);
            Assert.Equal(MenuKey.Truck_with_Trailer, copy.key);
            Assert.Equal(new[] { AllVehiclesId.Cargo_Trailer }, copy.trailersId);
            // Writing IsBus on the copy leaves the source without it, so the two do not share
            // their values.
            copy.values.Write(isBus);
            Assert.False(data.userVehicles[0].values.Exists(isBus));

            // A second duplicate of the same source, its name and that name with 0 both taken.
            Assert.True(data.userVehicles.Duplicate(0));
            // With "Truck with trailer" and "Truck with trailer0" both taken, the next free suffix
            // is 1. The newer copy again lands at index 1.
            Assert.Equal("Truck with trailer1", data.userVehicles[1].name);
        }

        [Fact]
        public void RemovingAVehicleMovesTheSetUpsThatUsedItAndRemovingAVariableDropsItsValues()
        {
            var database = InstallDatabase().Resolve<IVehicleDatabaseService>();
            UserData data = Data(database);

            // Removing the cargo trailer empties the truck set-up's trailer list. Removing the
            // truck motor vehicle moves that set-up onto Urban_Bus. Removing IsBus drops its
            // values from every set-up.
            data.RemoveTrailer(AllVehiclesId.Cargo_Trailer);
            data.RemoveMotorVehicle(AllVehiclesId.Truck);
            data.RemoveVariable(VariableId.IsBus);

            UserVehicle truck = data.userVehicles.GetByMenuKey(MenuKey.Truck_with_Trailer);
            Assert.Empty(truck.trailersId);
            Assert.Equal(AllVehiclesId.Urban_Bus, truck.motorVehicleId);
            Assert.False(data.userVehicles.GetByMenuKey(MenuKey.Urban_Bus).values.Exists(VariableId.IsBus));
        }

        [Fact]
        public void AValueIsReadAndWrittenOnlyAsItsVariablesTypeAndAChangeOfTypeResetsIt()
        {
            var database = InstallDatabase().Resolve<IVehicleDatabaseService>();
            UserData data = Data(database);
            // The truck motor vehicle's values, together with a new Int variable that has no value
            // yet.
            VariableValues values = data.motorVehicles.GetById(AllVehiclesId.Truck).values;
            VariableDefinition axles = data.variables.Create(VariableDefinition.VariableType.Int);

            // Reading an unset value throws, and so do writing or reading it as any type but its
            // own.
            Assert.Throws<VehicleDatabaseException>(() => values.ReadInt(axles));
            values.Write(axles, 3);
            Assert.Throws<VehicleDatabaseException>(() => values.Write(axles, 2.5f));
            Assert.Throws<VehicleDatabaseException>(() => values.ReadString(axles));
            Assert.Equal(3, values.ReadInt(axles));

            // Changing the variable to Float resets the stored 3, so the float then reads as 0.
            data.ChangeVariableType(axles.id, VariableDefinition.VariableType.Float);

            Assert.Equal(0f, values.ReadFloat(axles));
        }

        #endregion

        #region User vehicle

        /// <summary>
        /// A scene context with the vehicle installers for an exercise with the given vehicle type
        /// and spawn point (put into the context service's parameters), below the global services
        /// as the start binds them (those given, else made and started up to the network's).
        /// </summary>
        internal static DiContainer InstallVehicle(string vehicleType, string spawnPoint, DiContainer project = null)
        {
            // These two parameters name the vehicle to build and the spawn point to put it at.
            var exerciseParameters = new Dictionary<string, string>
            {
                { ExerciseParamKeys.PARAM_VEHICLE_TYPE, vehicleType },
                { ExerciseParamKeys.PARAM_SPAWN_POINT, spawnPoint }
            };
            if (project == null)
            {
                // The station hosts its session on a free port of its own.
                project = ProjectServices.Make();
                // The prefab's port is changed before the network service starts, so the session
                // opens on that free port.
                Resources.Load<GameObject>("NetworkManager").GetComponent<SimNetworkManager>().networkPort = TestPorts.FreeTcpPort();
                ProjectServices.StartUpTo(project, typeof(INetworkService));
            }
            VehicleSystemsTests.ReleaseCabin();
            // The vehicle type and spawn point are validated into the context service's
            // parameters, where the scene's services find them.
            project.Resolve<IContextService>().ValidateParameters(exerciseParameters);
            // No product's scene order: the services' instance counts start empty, whatever a test before left.
            SMKMonoInstaller.Configuration = null;
            var contextObject = new GameObject("SceneContext");
            contextObject.SetActive(false);
            var context = contextObject.AddComponent<SceneContext>();
            var installers = new List<MonoInstaller>();
            // StartInstaller's bind callback adds a ServiceHelper singleton to the scene
            // container.
            var serviceHelper = contextObject.AddComponent<SceneTests.StartInstaller>();
            serviceHelper.bind = c => c.Bind<ServiceHelper>().AsSingle();
            installers.Add(serviceHelper);
            var vehicleInstaller = contextObject.AddComponent<VehicleInstaller>();
            // The vehicle installer builds the user vehicle from the UserVehicleManager prefab in
            // Resources.
            vehicleInstaller.vehicleSettings = new VehicleInstaller.Settings
            {
                userVehicleManagerPrefab = Resources.Load<GameObject>("UserVehicleManager")
            };
            // The vehicle's minimap item is injected with the scene's minimap.
            installers.AddRange(new MonoInstaller[] { vehicleInstaller, contextObject.AddComponent<SpawnInstaller>(),
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("MinimapInstaller")).GetComponent<MinimapInstaller>() });
            // Installers run in this order: the service helper, the vehicle, the spawn points, the
            // minimap.
            context.Installers = installers.ToArray();
            // Activating the object runs the installers and fills context.Container.
            contextObject.SetActive(true);
            BundleCheck.BeginBehind(context.Container);
            return context.Container;
        }

        /// <summary>
        /// The other station: its server's handlers write down the vehicle messages it gets.
        /// </summary>
        public static class OtherStation
        {
            public static void ListenForVehicles()
            {
                // Runs on the other station and resolves that station's own message service.
                var messages = NetworkSyncTests.NetStation.Station.Resolve<INetworkMessageService>();
                messages.RegisterServerMessageHandler(NetMessageType.VEHICLE_INFO, msg =>
                {
                    var info = msg.ReadMessage<MotorVehicleInitNetMessage>();
                    // Appends "VEHICLE_INFO <menu key> <instance id>;" to the shared Received
                    // text, the form the network test searches for.
                    NetworkSyncTests.NetStation.Received += "VEHICLE_INFO " + info.MenuKey + " " + info.InstanceId + ";";
                });
                // A transform sync is recorded by its name only; the network test waits for this
                // one.
                messages.RegisterServerMessageHandler(NetMessageType.VEHICLE_TRANSFORM_SYNCS, msg => NetworkSyncTests.NetStation.Received += "VEHICLE_TRANSFORM_SYNCS;");
            }
        }

        /// <summary>
        /// A zone of spawn points with the given index over a ground collider; its point stands 5 m
        /// above the ground, facing east, and snaps to any layer but the user vehicle's.
        /// </summary>
        internal static SpawnPointDescriptor AddSpawnZone(int index, Vector3 position)
        {
            // A 50 × 2 × 50 box centred 1 m below the position, so its top face lies exactly at
            // the position's height.
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.transform.position = position + Vector3.down;
            ground.size = new Vector3(50f, 2f, 50f);
            var zone = new GameObject("SpawnZone" + index).AddComponent<SpawnZoneDescriptor>();
            zone.spawnPointIndex = index;
            var point = new GameObject("SpawnPoint").AddComponent<SpawnPointDescriptor>();
            point.transform.SetParent(zone.transform, false);
            // The point starts 5 m up. The tests expect the vehicle exactly at the position
            // afterwards, so the spawn brings it down onto the ground's top face.
            point.transform.position = position + 5f * Vector3.up;
            // A turn of 90° about the vertical axis points forward (+z) along +x, which is east.
            point.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            // Every layer but P_UserVehicle, so the vehicle is never snapped onto itself.
            point.layers = ~(1 << LayerMask.NameToLayer("P_UserVehicle"));
            return point;
        }

        /// <summary>
        /// The physics package's part on a vehicle's physics piece: each physics step it moves the
        /// body (while not kinematic) by its velocity.
        /// </summary>
        internal class Drive : MonoBehaviour
        {
            /// <summary>The vehicle's body, set going at speed metres a second along its heading.</summary>
            internal static Rigidbody Body(IUserVehicle vehicle, float speed)
            {
                // Adds Drive to the physics object of the concrete BaseUserVehicle and starts that
                // object's Rigidbody along its forward axis.
                Rigidbody body = ((BaseUserVehicle)vehicle).Physics.AddComponent<Drive>().GetComponent<Rigidbody>();
                body.velocity = body.transform.forward * speed;
                return body;
            }

            private void FixedUpdate()
            {
                Rigidbody body = GetComponent<Rigidbody>();
                // A kinematic body is left where it is. Otherwise it moves by velocity ×
                // fixedDeltaTime each step; for example 20 m/s over a 0.02 s step is 0.4 m.
                if (!body.isKinematic)
                    body.MovePosition(transform.position + body.velocity * Time.fixedDeltaTime);
            }
        }

        /// <summary>
        /// The scene services in their order, each once the one before is ready: the parser, the
        /// factory (frames run until its pieces are loaded), the vehicle service and the spawn
        /// points; frames run until the vehicle is ready.
        /// </summary>
        internal static IVehicleService StartScene(DiContainer container)
        {
            // The catalogue comes first: the failure test shows the parser fails when the vehicle
            // type is not in it.
            container.Resolve<IVehicleDatabaseService>().GlobalInitialization();
            container.Resolve<IVehicleConfigurationParserService>().InitializeInScene(null);
            var factory = container.Resolve<IVehicleFactoryService>();
            factory.InitializeInScene(null);
            // Up to 10 frames for the factory to load its pieces, ending early once it is ready.
            // StartScene asserts nothing, so callers check readiness themselves.
            for (int frame = 0; frame < 10 && !factory.IsServiceReady; frame++)
            {
                UnityPlayer.Frame();
            }
            var vehicleService = container.Resolve<IVehicleService>();
            // The vehicle service, then the spawn points; the vehicle becomes ready over the
            // following frames.
            vehicleService.InitializeInScene(null);
            container.Resolve<ISpawnPointService>().InitializeInScene(null);
            for (int frame = 0; frame < 10 && !vehicleService.IsServiceReady; frame++)
            {
                UnityPlayer.Frame();
            }
            return vehicleService;
        }

        /// <summary>
        /// The simulation after the boot with the truck and its trailer, for an exercise at the
        /// spawn point given; the scenery holds a second zone of spawn points at (100, 0, 50). Returns
        /// once the spawn points sent the ready vehicle to the exercise's point.
        /// </summary>
        private static IVehicleService SimulatedTruckWithTrailer(string spawnPoint, out SpawnPointDescriptor secondZone)
        {
            // A full boot, then a login with the truck-with-trailer menu key and the chosen spawn
            // point.
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, MenuKey.Truck_with_Trailer, spawnPoint);
            SpawnPointDescriptor zone = null;
            DiContainer scene = BootedSimulation.Load(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                // The scenery callback adds zone 2 at (100, 0, 50) next to the usual objects. The
                // captured variable carries it out to the out parameter.
                zone = AddSpawnZone(2, new Vector3(100f, 0f, 50f));
            });
            Assert.True(BootedSimulation.Loaded);
            secondZone = zone;
            var vehicleService = scene.Resolve<IVehicleService>();
            // Spawning can still be running after the load, so up to 10 frames let it finish.
            for (int frame = 0; frame < 10 && vehicleService.IsSpawning; frame++)
            {
                UnityPlayer.Frame();
            }
            return vehicleService;
        }

        [Fact]
        public void TheUserVehicleIsBuiltByTheFactoryReachesReadyAndSpawnsAtTheExercisesSpawnPoint()
        {
            // Spawn point "2" is the zone added at (100, 0, 50).
            IVehicleService vehicleService = SimulatedTruckWithTrailer("2", out SpawnPointDescriptor spawnPoint);

            Assert.True(vehicleService.IsServiceReady);
            Assert.IsType<UserVehicleMotor>(vehicleService.MainVehicle);
            Assert.IsType<VehicleDynamics.MotorVehicle>(vehicleService.MainVehicle.Dynamics);
            Assert.Equal(AllVehiclesId.Cargo_Trailer, vehicleService.Trailers.Single().Id);
            Assert.True(vehicleService.Trailers.Single().IsReady);
            Assert.Equal(MenuKey.Truck_with_Trailer, vehicleService.StaticInfo.MenuKey);

            // Once ready, the spawn points sent it to the exercise's point.
            Transform truck = ((Component)vehicleService.MainVehicle).transform;
            // Exactly the zone's ground point: the point stands 5 m above, and the box's top face
            // is at y = 0.
            Assert.Equal(new Vector3(100f, 0f, 50f), truck.position);
            Assert.Equal(spawnPoint.CalculatedSpawnRotation, truck.rotation);
            Vector3 rearJoint = truck.Find("RearJoint").position;
            Vector3 frontJoint = ((Component)vehicleService.LastVehicle).transform.Find("FrontJoint").position;
            // The truck's RearJoint and the trailer's FrontJoint meet within 1 mm, so the trailer
            // is hitched.
            Assert.True(Vector3.Distance(rearJoint, frontJoint) < 1e-3f);
            // A lookup by a child transform returns the trailer that owns that child.
            Assert.Same(vehicleService.LastVehicle, vehicleService.GetUserVehicleWithChild(((Component)vehicleService.LastVehicle).transform.Find("FrontJoint")));
        }

        [Fact]
        public void OnceReadyTheVehicleServiceTellsTheOtherStationsItsMotorVehicleAndItsSet()
        {
            // The other machine hosts the session, this station is its client.
            NetworkSyncTests.OtherMachine host = NetworkSyncTests.HostAndClient();
            // ListenForVehicles runs on the host, so its handlers are registered before this
            // station's vehicle exists.
            host.Run(typeof(OtherStation), nameof(OtherStation.ListenForVehicles));
            // The scene is installed under the client station's container, so the vehicle service
            // talks to the connected session.
            DiContainer container = InstallVehicle(MenuKey.Toyota_8FG, "1", NetworkSyncTests.NetStation.Station);
            var handedOn = new List<IVehicleService>();
            // Records every IVehicleService published on the event hub.
            container.Resolve<TellaDor.ZMS.IEventHUB>().Subscribe<IVehicleService>(handedOn.Add);

            IVehicleService vehicleService = StartScene(container);

            // The vehicle service published itself exactly once, on becoming ready.
            Assert.Same(vehicleService, Assert.Single(handedOn));
            NetworkInstanceId netId = vehicleService.MainVehicle.GetComponentInVehicle<NetworkIdentity>().netId;
            // Runs until the host has received a transform sync. The ?? covers a Received that is
            // still null before any message arrives.
            NetworkSyncTests.RunUntil(host, () => ((string)host.Field(nameof(NetworkSyncTests.NetStation.Received)) ?? "").Contains("VEHICLE_TRANSFORM_SYNCS"));
            // The init message carries the menu key and the vehicle's network id.
            Assert.Contains("VEHICLE_INFO " + MenuKey.Toyota_8FG + " " + netId + ";", (string)host.Field(nameof(NetworkSyncTests.NetStation.Received)));
        }

        [Fact]
        public void TheVehicleInstallerBindsOneVehicleServiceParserAndFactoryUnderBothContracts()
        {
            DiContainer container = InstallVehicle(MenuKey.Truck_with_Trailer, "1");

            // Resolving List<ISceneService> gathers every binding made under that contract.
            List<ISceneService> sceneServices = container.Resolve<List<ISceneService>>();

            // The vehicle's three, the spawn installer's two and the minimap.
            Assert.Equal(6, sceneServices.Count);
            Assert.Contains(container.Resolve<ISpawnPointService>(), sceneServices);
            Assert.Contains(container.Resolve<IVehicleService>(), sceneServices);
            Assert.Contains(container.Resolve<IVehicleConfigurationParserService>(), sceneServices);
            Assert.Contains(container.Resolve<IVehicleFactoryService>(), sceneServices);
            // There is only one VehicleService object, although it is bound under more than one
            // contract.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<VehicleService>());
            // The database is in the global service list, and only one instance exists in the
            // scene.
            Assert.Contains(container.Resolve<IVehicleDatabaseService>(), container.Resolve<List<IGlobalService>>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<VehicleDatabaseService>());
        }

        [Fact]
        public void AVehicleTypeTheCatalogueHasNotFailsTheParserAndASetUpWithoutPiecesFailsTheFactory()
        {
            // Each entry records the failed service, its group and its code; the reason is not
            // compared.
            var failures = new List<(IService, int, int)>();
            // A vehicle type that the catalogue does not list.
            DiContainer container = InstallVehicle("NO_SUCH_VEHICLE", "1");
            container.Resolve<IVehicleDatabaseService>().GlobalInitialization();
            var parser = container.Resolve<IVehicleConfigurationParserService>();
            parser.OnServiceFailed += (service, group, code, reason) => failures.Add((service, group, code));
            parser.InitializeInScene(null);

            // A minibus set-up on a motor vehicle of its own, of which the catalogue has no pieces.
            container = InstallVehicle(MenuKey.Minibus, "1");
            var database = container.Resolve<IVehicleDatabaseService>();
            UserData data = Data(database);
            // Created before GlobalInitialization and given a real menu key, so unlike a set-up
            // left with the default key it enters the catalogue.
            UserVehicle minibus = data.userVehicles.Create();
            minibus.key = MenuKey.Minibus;
            // Its motor vehicle is newly created and has no pieces for the factory to build from.
            minibus.motorVehicleId = data.motorVehicles.Create().id;
            database.GlobalInitialization();
            container.Resolve<IVehicleConfigurationParserService>().InitializeInScene(null);
            var factory = container.Resolve<IVehicleFactoryService>();
            factory.OnServiceFailed += (service, group, code, reason) => failures.Add((service, group, code));
            factory.InitializeInScene(null);

            Assert.False(parser.IsServiceReady);
            Assert.False(factory.IsServiceReady);
            // Both failures report database not found in the vehicle factory group, the parser's
            // first, and neither service becomes ready.
            Assert.Equal(new[] { ((IService)parser, ErrorCodes.GROUP_VEHICLE_FACTORY, ErrorCodes.CODE_VEHICLEFACTORY_DATABASE_NOT_FOUND),
                ((IService)factory, ErrorCodes.GROUP_VEHICLE_FACTORY, ErrorCodes.CODE_VEHICLEFACTORY_DATABASE_NOT_FOUND) }, failures);
        }

        [Fact]
        public void ASpawnPointSkipsThePointsThatForbidTheVehicleAndAnUnknownIndexLeavesTheVehicleWhereItIs()
        {
            DiContainer container = InstallVehicle(MenuKey.Toyota_8FG, "1");
            // Zone 3 at (0, 0, 200), whose own point forbids Toyota_8FG. A second point at (10, 0,
            // 200) in the same zone keeps its default settings.
            SpawnPointDescriptor forbidden = AddSpawnZone(3, new Vector3(0f, 0f, 200f));
            forbidden.vehicles.Add(new SpawnPointDescriptor.VehicleIsSpawnable(MenuKey.Toyota_8FG, false));
            var allowed = new GameObject("SpawnPoint").AddComponent<SpawnPointDescriptor>();
            allowed.transform.SetParent(forbidden.transform.parent, false);
            allowed.transform.position = new Vector3(10f, 0f, 200f);
            IVehicleService vehicleService = StartScene(container);
            var spawnPoints = container.Resolve<ISpawnPointService>();
            Transform forklift = ((Component)vehicleService.MainVehicle).transform;

            // SpawnAt(3) passes over the forbidding point and chooses the allowed one.
            spawnPoints.SpawnAt(3);
            for (int frame = 0; frame < 10 && vehicleService.IsSpawning; frame++)
            {
                UnityPlayer.Frame();
            }
            // No zone has index 7, so no spawn starts and the forklift stays at (10, 0, 200).
            spawnPoints.SpawnAt(7);

            Assert.Same(allowed, spawnPoints.CurrentSpawnPoint);
            Assert.False(vehicleService.IsSpawning);
            Assert.Equal(new Vector3(10f, 0f, 200f), forklift.position);
        }

        [Fact]
        public void ARespawnStopsTheVehicleAndGivesEachBodyBackTheKinematicStateItHad()
        {
            IVehicleService vehicleService = SimulatedTruckWithTrailer("1", out _);
            var truck = (BaseUserVehicle)vehicleService.MainVehicle;
            Rigidbody truckBody = truck.Physics.GetComponent<Rigidbody>();
            Rigidbody trailerBody = vehicleService.LastVehicle.GetComponentInVehicle<Rigidbody>();
            // The trailer's body is held kinematic before the drive; the respawn must keep it that
            // way.
            trailerBody.isKinematic = true;
            // The physics drives the truck's body off: its model follows; the trailer, its body held, stays.
            Transform trailerModel = ((BaseUserVehicle)vehicleService.LastVehicle).Model3D.transform;
            Vector3 trailerAt = trailerModel.position;
            // 20 m/s along the truck's heading, for the 30 frames that follow.
            Drive.Body(truck, 20f);
            UnityPlayer.Run(30);
            // The truck's model follows its body, while the held trailer's model stays where it
            // was.
            Assert.Equal(truckBody.transform.position, truck.Model3D.transform.position);
            Assert.Equal(trailerAt, trailerModel.position);

            // The respawn must stop the vehicle at (5, 0, 5). The checks then show physics back
            // on, the truck's body non-kinematic as before, the trailer's still kinematic, and the
            // velocity set to zero.
            vehicleService.Spawn(new Vector3(5f, 0f, 5f), Quaternion.identity);
            for (int frame = 0; frame < 10 && vehicleService.IsSpawning; frame++)
            {
                UnityPlayer.Frame();
            }
            Assert.False(vehicleService.IsSpawning);
            Assert.True(truck.PhysicsEnabled);
            Assert.Equal(new Vector3(5f, 0f, 5f), truck.transform.position);
            Assert.False(truckBody.isKinematic);
            Assert.True(trailerBody.isKinematic);
            Assert.Equal(Vector3.zero, truckBody.velocity);
        }

        #endregion

        #region Vehicle descriptors

        [Fact]
        public void ADescriptorWithoutARequiredReferenceFailsItsCheckNamingTheField()
        {
            UnityPlayer.Reset();
            // A JointDescriptor whose jointPosition has never been assigned.
            var joint = new GameObject("Hitch").AddComponent<JointDescriptor>();

            Assert.False(joint.ValidateDescriptor());
            // The message has the form "Type in Object: \n - Type.field is null", one line for
            // each missing reference.
            Assert.Equal("JointDescriptor in Hitch: \n - JointDescriptor.jointPosition is null", joint.ValidateMsg);

            // Any transform satisfies the check.
            joint.jointPosition = joint.transform;
            Assert.True(joint.ValidateDescriptor());
        }

        #endregion
    }
}

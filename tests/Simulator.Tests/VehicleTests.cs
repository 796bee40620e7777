using System;
using System.IO;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using VehicleDatabase;
using VehicleDatabase.DataModel;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The vehicle catalogue (J8) and the user vehicle (J9) as their installers bind them.
    /// </summary>
    [Collection("Unity")]
    public class VehicleTests
    {
        #region Vehicle catalogue (J8)

        /// <summary>
        /// A scene context with the vehicle database installer, its service from the data folder's
        /// prefab.
        /// </summary>
        private static DiContainer InstallDatabase()
        {
            UnityPlayer.Reset();
            Application.dataPath = DataPath();
            var contextObject = new GameObject("SceneContext");
            contextObject.SetActive(false);
            var context = contextObject.AddComponent<SceneContext>();
            var installer = contextObject.AddComponent<VehicleDatabaseInstaller>();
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
            return ((VehicleDatabaseService)database).GetComponent<DataModelManager>().userData;
        }

        [Fact]
        public void TheDatabaseServiceLoadsTheCatalogueAndAnEditedValueReadsBack()
        {
            DiContainer container = InstallDatabase();
            var database = container.Resolve<IVehicleDatabaseService>();
            Assert.Same(database, container.Resolve<IGlobalService>());

            database.GlobalInitialization();

            Assert.True(database.IsServiceReady);
            UserVehicleHelper truck = database.GetByMenuKey(MenuKey.Truck_with_Trailer);
            Assert.Equal(AllVehiclesId.Truck, truck.MotorVehicle.Id);
            Assert.Equal(new[] { AllVehiclesId.Cargo_Trailer }, truck.Trailers.Select(t => t.Id));
            Assert.Same(truck, database.GetById(UserVehicleId.Truck_with_Trailer));
            Assert.True(database.GetByMenuKey(MenuKey.Urban_Bus).IsBus());
            Assert.False(truck.IsBus());

            UserData data = Data(database);
            VariableDefinition payload = data.variables.Create(VariableDefinition.VariableType.Float);
            truck.UserVehicle.values.Write(payload, 12.5f);
            Assert.Equal(12.5f, database.GetByMenuKey(MenuKey.Truck_with_Trailer).UserVehicle.values.ReadFloat(payload));
        }

        #endregion

        private static string DataPath()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Simulator.sln")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "data");
        }
    }
}

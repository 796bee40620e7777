/*
 * These xUnit tests load product configurations from the project's data folder in several ways: by
 * product key, with no key, and by product and country. They also round-trip a parameter database
 * through a temporary folder and bind a product file's interface definition into a DiContainer.
 * xUnit builds a fresh instance for each test. The constructor resets UnityPlayer, points the
 * static Application.dataPath at the folder BootScene.FindDataPath returns, and makes a unique
 * temp folder, which Dispose deletes. The Unity collection keeps these tests from running in
 * parallel with others in it that touch the same static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The bindings test names this interface and the class below by assembly-qualified name in its
    /// XML, so renaming either or moving them to another namespace or assembly breaks that test.
    /// </summary>
    public interface IBoundByProductFile
    {
    }

    public class BoundByProductFile : IBoundByProductFile
    {
    }

    /// <summary>
    /// The product configuration read from data/: the product given at start merged with its root
    /// and country files, the encrypted data bases, and the product file's container bindings.
    /// </summary>
    [Collection("Unity")]
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so every test instance gets its own
        /// folder.
        /// </summary>
        private readonly string tempDir = Path.Combine(Path.GetTempPath(), "simulator-config-" + Guid.NewGuid().ToString("N"));

        public ConfigurationTests()
        {
            UnityPlayer.Reset();
            Application.dataPath = BootScene.FindDataPath();
            Directory.CreateDirectory(tempDir);
        }

        public void Dispose()
        {
            // Recursive delete is needed because the tests leave files inside; a non-recursive
            // delete throws on a non-empty folder.
            Directory.Delete(tempDir, true);
        }

        [Fact]
        public void TheProductGivenAtStartMergesOverItsRootUnderItsCountryAndServesTheDataBases()
        {
            IConfiguration configuration = new ConfigurationFromFile("ST");

            Assert.Equal("ST", configuration.ProductModel.ProductKey);
            Assert.Equal("SimulatorFSM", configuration.ProductModel.ProductSimulatorFsmPrefabName);
            Assert.Equal("ES", configuration.Country);
            // The FR test below expects the same product without the /es suffix, so this value
            // comes from the ES country file.
            Assert.Equal("http://localhost:8080/socrates/es", configuration.ProductModel.ProductSocratesURL);

            Assert.Equal("LoginFSM", configuration.GetStrValue("Configuration_DefaultLoginFSM"));
            // The first entry of ProductExercises keys the template looked up here, so this check
            // depends on the order of the product's exercise list.
            Assert.Equal("Cityland", configuration.ExerciseTemplatesDB[configuration.ProductExercises[0]].Parameters.Single(p => p.key == "SCENARIO").value);
            Assert.Equal("scene_dirttrack", configuration.SimulationParametersDB.GetParamByID("SCENARIO").Values.First(v => v.Value == "DirtTrack").Title);
            // 32.ToString("000") gives "032", the zero-padded id whose description is
            // infraction_032_description.
            Assert.Equal("infraction_032_description", configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_INFRACTIONS")).GetDescriptionById(32.ToString("000")));
            Assert.Equal("127.0.0.1", configuration.FoscamConfigurationDB.GetParamByID("SIM-0001").Ip);
        }

        [Fact]
        public void WithoutACountryFileTheProductMergedOverItsRootStands()
        {
            // FR is given as the country, and the root-merged URL with no country suffix is what
            // the assertions expect.
            ProductModelFromFile model = ProductModelFromFile.Load("ST", "FR");

            Assert.Equal("ST", model.ProductKey);
            Assert.Equal("http://localhost:8080/socrates", model.ProductSocratesURL);
        }

        [Fact]
        public void AnInstructorProductOverridesTheRootAndBecomesTheConfiguredProductModel()
        {
            IConfiguration configuration = new ConfigurationFromFile("STPI");

            Assert.True(configuration.ProductModel.IsPI);
            Assert.Equal("PISimulatorFSM", configuration.ProductModel.ProductSimulatorFsmPrefabName);
            Assert.Equal("PILoginFSM", configuration.ProductModel.ProductLoginFsmPrefabName);
            // The key reports the product given at start, STPI, not the root it was merged over.
            Assert.Equal("STPI", configuration.GetStrValue("Configuration_ProductModel"));
            Assert.Equal("NONE", configuration.GetStrValue("Product_InstVehicle_Billboard"));
        }

        [Fact]
        public void WithoutAGivenProductTheConfiguredOneIsLoadedAndAnUnknownValueThrows()
        {
            // With no product given, the configured one is expected to be ST.
            IConfiguration configuration = new ConfigurationFromFile();

            Assert.Equal("ST", configuration.ProductModel.ProductKey);
            // An undefined key throws rather than giving null or an empty string.
            Assert.Throws<SMKException>(() => configuration.GetStrValue("Configuration_Undefined"));
        }

        [Fact]
        public void AParameterDataBaseSavedOutsideTheEditorIsEncryptedAndLoadsBack()
        {
            string path = Path.Combine(tempDir, "productparamdb.xml");
            ParamDB db = new ParamDB();
            db.Parameters = new[]
            {
                new ExerciseParam("VEHICLE_TYPE", "RIGID_TRUCK", "param_vehicle_type", "param_vehicle_type_description")
                {
                    Values = new[] { new ExerciseParamValue { Title = "vehicle_rigid_truck", Value = "RIGID_TRUCK" } }
                }
            };

            ParamDB.SaveConfigFile(db, path);

            // The raw bytes read as UTF-8 must not contain the parameter id, so the file is not
            // saved as readable text.
            Assert.DoesNotContain("VEHICLE_TYPE", Encoding.UTF8.GetString(File.ReadAllBytes(path)));
            // Loading back must restore the value, the description and each value's title.
            ExerciseParam loaded = ParamDB.LoadConfigFile(path).GetParamByID("VEHICLE_TYPE");
            Assert.Equal("RIGID_TRUCK", loaded.value);
            Assert.Equal("param_vehicle_type_description", loaded.Description);
            Assert.Equal("vehicle_rigid_truck", loaded.Values.Single(v => v.Value == "RIGID_TRUCK").Title);
        }

        [Fact]
        public void AProductFilesInterfaceBindingResolvesToItsImplementation()
        {
            string path = Path.Combine(tempDir, "product_bindings.xml");
            File.WriteAllText(path,
                "<product><bindings><InterfaceToSingleBindingDefinition"
                + " interfaceType=\"Simulator.Tests.IBoundByProductFile, Simulator.Tests\""
                + " implementationType=\"Simulator.Tests.BoundByProductFile, Simulator.Tests\" /></bindings></product>");
            // The container starts empty, so only the binding read from the file can satisfy the
            // Resolve call below.
            DiContainer container = new DiContainer();

            // Each definition read from the file binds itself into the container before anything
            // is resolved.
            foreach (IBindingDefinition binding in ProductConfiguration.Load(path).bindings)
            {
                binding.Bind(container);
            }

            Assert.IsType<BoundByProductFile>(container.Resolve<IBoundByProductFile>());
        }
    }
}

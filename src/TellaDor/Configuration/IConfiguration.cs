using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.ParameterDB;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// The member names are used as shown; any code that matches billboard names as text must use
    /// the same spelling.
    /// </summary>
    public enum InstructorBillboard
    {
        NONE, ST, SC, SENAT
    }

    /// <summary>
    /// Transmission type instructor vehicle automatic or manual iguals to productparamdb.xml File
    /// </summary>
    public enum TransmissionType
    {
        /// <summary>
        /// The numbers must match the values in productparamdb.xml, so renumbering breaks how the
        /// saved transmission is read.
        /// </summary>
        AUTOMATIC = 0,
        MANUAL = 1
    }

    /// <summary>
    /// Interface para la gestión centralizada de la configuración y apuntes de los parámetros
    /// del sistema. Define en modo genérico los métodos de acceso a cada uno de los valores,
    /// a través de las diferentes fuentes de datos (ficheros de configuración, valores por defecto,
    /// parámetros leídos o mandados por la consola, config de la última ejecución...). Concentra
    /// las diferencias entre el laboratorio, la realización de apuntes, y la explotación del sistema.
    /// Todos los demás componentes deberían comunicarse con este para obtener un determinado valor
    /// de configuración, consiguiendo así una total independencia de la procedencia de los datos.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Valores numéricos por defecto. Se utilizan en el GetNumValue cuando nos e ha indicado
        /// el valor por defeco
        /// </summary>
        void InitializeDefaultValues();
        
        /// <summary>
        /// Timeout used for popups that set no close time of their own.
        /// </summary>
        float ClosePopupDefaultTimeout { get; }

        /// <summary>
        /// Getter de la producto actual. El producto está totalmente definido y caracterizado en
        /// la interface, abstrayéndose de la configuración real existente en el fichero de configuración o en cualquier otra
        /// fuente de datos
        /// </summary>
        IProductModel ProductModel { get; }

        /// <summary>
        /// Getter de la configuración HW específica para el producto actual. Al igual que con ProductModel,
        /// consigue encapsular o abstraerse de la forma que este diponible para los otros módulos.
        /// </summary>
        IHardwareConfiguration HardwareConfiguration { get; }

        /// <summary>
        /// Getter del base de datos de parámetros leídos/mandados desde ficheros
        /// </summary>
        ParamDB SimulationParametersDB { get; }

        /// <summary>
        /// Gettes del base de datos de parámetros originales, desde ficheros, sin las redefiniciones
        /// hechas por las consolas
        /// </summary>
        ParamDB OriginalSimParametersDB { get; }

        /// <summary>
        /// Getter del base de datos de configs para las camaras FOSCAM
        /// </summary>
        FoscamConfigDB FoscamConfigurationDB { get; }

        /// <summary>
        /// Getter del base de datos de configuracions got
        /// </summary>
        ConfigurationParamDB ConfigurationParametersDB { get; }

        /// <summary>
        /// Getter del base de datos de resultados
        /// </summary>
        ResultDB ResultsParametersDB { get; }

        /// <summary>
        /// Mapeado de vehiculos especiales disponibles para el Producto
        /// </summary>
        string[] ProductVehicles { get; }

        /// <summary>
        /// Mapeado de Escenas disponibles para el Producto
        /// </summary>
        string[] ProductScenes { get; }

        /// <summary>
        /// Mapeado de Ejercicios disponibles para el Producto
        /// </summary>
        string[] ProductExercises { get; }
        /// <summary>
        /// Getter del base de datos de plantillas de ejercicio
        /// </summary>
        Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB { get; }

        /// <summary>
        /// Network mode the configuration selects for this run.
        /// </summary>
        NETWORK_MODE NetworkMode { get; }


        /// <summary>
        /// Getter del texto para el idioma de la configuración
        /// </summary>
        string Language { get; }

        /// <summary>
        /// Getter del texto para el país de la configuración
        /// </summary>
        string Country { get; }

        /// <summary>
        /// Access to the parameter contained in the ConfigurationParamDB corresponding to the 
        /// configuration parameters
        /// </summary>
        /// <returns>The paramter value as a string</returns>
        string GetStrValue(string key);

        /// <summary>
        /// Access to the parameter contained in the ConfigurationParamDB correslponding to the 
        /// configuration parameters
        /// </summary>
        /// <returns>The parameter value as a float</returns>
        float GetFloatValue(string key);

        /// <summary>
        /// Access to the parameter contained in the ConfigurationParamDB correslponding to the 
        /// configuration parameters
        /// </summary>
        /// <returns>The parameter value as a int</returns>
        int GetIntValue(string key);

        /// <summary>
        /// Redefine the value for the confiugution parameter in the ConfigurationParamDB
        /// configuration parameters
        /// </summary>
        /// <param name="key">The parameter key</param>
        /// <param name="val">The new parameter value</param>
        void SetStrValue(string key, string val);

        /// <summary>
        /// Redefine the value for the confiugution parameter in the ConfigurationParamDB
        /// configuration parameters
        /// </summary>
        /// <param name="key">The parameter key</param>
        /// <param name="val">The new parameter value</param>
        void SetFloatValue(string key, float val);

        /// <summary>
        /// Redefine the value for the confiugution parameter in the ConfigurationParamDB
        /// configuration parameters
        /// </summary>
        /// <param name="key">The parameter key</param>
        /// <param name="val">The new parameter value</param>
        void SetIntValue(string key, int val);

        /// <summary>
        /// Lee los parámetros de la configuración
        /// </summary>
        string[] GetStrDomain(string key);

        /// <summary>
        /// Get the software Type
        /// </summary>
        /// <returns>int</returns>
        int GetSoftwareType();

        /// <summary>
        /// Getter/Setter for the flag indicating that another similar instance of the siulator is running
        /// </summary>
        bool IsOtherSimulatorInstanceRunning { get; set; }

        /// <summary>
        /// Process names that may run alongside the simulator; replacing the array replaces the
        /// whole list.
        /// </summary>
        string[] validProcesses { get; set; }



        /// <summary>
        /// Instructor settings kept apart from the product model.
        /// </summary>
        IConfigInstructor ConfigurationInstructor { get; }
    }


    /// <summary>
    /// Read-only description of the product in use; every value is fixed once the configuration is
    /// loaded.
    /// </summary>
    public interface IProductModel
    {
        int ProductId { get; }
        string ProductKey { get; }

        /// <summary>
        /// Raw product parameters by key; the typed properties below give named access to the
        /// common ones.
        /// </summary>
        Dictionary<string, Param> ProductParameters { get; }

        /// <summary>
        /// Nombre del prefab del FSM que debe usarse para arrancar la simulación
        /// </summary>
        string ProductSimulatorFsmPrefabName { get; }

        /// <summary>
        /// Nombre del prefab del FSM que debe usarse para el login
        /// </summary>
        string ProductLoginFsmPrefabName { get; }

        /// <summary>
        /// Nombre del fichero PNG que contiene el logotido del producto en pantalla
        /// </summary>
        string ProductLogoFileName { get; }

        /// <summary>
        /// Nombre del fichero con imagen de fondo de la pantalla de login, static screens y pantalla inicial
        /// </summary>
        string ProductSpriteFileName { get; }

        /// <summary>
        /// Nombre del fichero con ACCESORIOS
        /// </summary>
        string ProductIconFileName { get; }

        /// <summary>
        /// Nombre del fichero XML de menú principal a cargar para el producto
        /// </summary>
        string ProductMenuFilePath { get; }

        /// <summary>
        /// Nombre del fichero XML de infracciones para el producto
        /// </summary>
        string InfractionsFileName { get; }

        /// <summary>
        /// Url del programa Updater
        /// </summary>
        string UpdaterPath { get; }

        /// <summary>
        /// Url del programa ProConection_Manager
        /// </summary>
        string ConnectionManagerPath { get; }

        /// <summary>
        /// Nombre del programa ProConection_Manager
        /// </summary>
        string ConnectionManagerName { get; }

        /// <summary>
        /// Prefix added to locution file names for this product.
        /// </summary>
        string LocutionPrefix { get; }

        /// <summary>
        /// Prefix added to atlas names for this product.
        /// </summary>
        string AtlasPrefix { get; }

        /// <summary>
        /// Prefix for the classroom atlas names.
        /// </summary>
        string AtlasAulaPrefix { get; }

        /// <summary>
        /// Flag indicando si el producto desea mostrar imágenes del estudiante
        /// mientras se está ejecutando la simulación (si hay webcam disponible)
        /// </summary>
        bool TakeStudentPicture { get; }

        /// <summary>
        /// Flag indicando que se debe cerrar la aplicación si no hay sesiones disponibles
        /// </summary>
        bool ExitIfNoSessionScheduled { get; }

        /// <summary>
        /// Flag indicando si la salida del último ejercicio para utilizar una sesión
        /// debe devolvernos siempre al menú principal y dejarnos a la espera de recibir
        /// una nueva sesión
        /// </summary>
        bool ReturnToMainMenuWhenEnd { get; }

        /// <summary>
        /// Flag indicando que se debe mostrar una advertencia, a través de la HUD, de que
        /// no tenemos demos disponibles
        /// </summary>
        bool NotifyNoMoreDemosAllowed { get; }

        /// <summary>
        /// Flag que indica que se debe mostrar, a través de locuciones o de la HUD, las infracciones
        /// ocurridas en una sesión
        /// </summary>
        bool ShowInfractionDescriptions { get; }

        /// <summary>
        /// Flag que indica que se debe rechazar a los estudiantes que no estan matriculados a la sesion de examen.
        /// </summary>
        bool RejectUnsubscribedStudents { get; }

        /// <summary>
        /// Flag que indica que se debe habilitar la Webcam en caso de que esta este disponible.
        /// True: Habilita la Webcam y "Took photo" en el proceso de login
        /// False: Deshabilita la Webcam y "Documentos"[Opción deshabilitada?] & "Took photo"[Auto-capture en el proceso de login]
        /// </summary>
        bool EnableWebcam { get; }
        
        /// <summary>
        /// Type of Student Profile
        /// </summary>
        IStudent StudentProfileType { get; }

        /// <summary>
        /// Type of Instructor Profile
        /// </summary>
        IInstructor InstructorProfileType { get; }

        /// <summary>
        /// The next three flags decide whether the transmission, load and load type are shown.
        /// </summary>
        bool ShowTransmissionType { get; }

        bool ShowLoad { get; }

        bool ShowLoadType { get; }

        /// <summary>
        /// Messages shown when a session starts and ends.
        /// </summary>
        string[] WelcomeMessages { get; }

        string[] GoodbyeMessages { get; }

        /// <summary>
        /// Configuration keys exposed for this product.
        /// </summary>
        string[] ConfigurationParams { get; }

        /// <summary>
        /// Exercises, countries and languages offered in the selectors.
        /// </summary>
        string[] AvailableExercises { get; }

        string[] AvailableCountries { get; }

        string[] AvailableLanguages { get; }

        /// <summary>
        /// Número de dígitos válidos para los CPF
        /// </summary>
        int CPFDigits { get; }

        /// <summary>
        /// Prefab started for a free exercise.
        /// </summary>
        string FreeExercisePrefabName { get; }

        /// <summary>
        /// When true, the demo runs the exercise given by DemoExercisePrefabName.
        /// </summary>
        bool RunExerciseForDemo { get; }

        /// <summary>
        /// FSM asociado al ejercicio para demo
        /// </summary>
        string DemoExercisePrefabName { get; }

        /// <summary>
        /// Datos extra de configuracion exportados a Instructor
        /// </summary>
        int DemoBlockID { get; }

        /// <summary>
        /// Block and exercise ids used together to find the demo exercise.
        /// </summary>
        int DemoExerciseID { get; }

        /// <summary>
        /// Full and short calibration blocks; they are separate ids.
        /// </summary>
        int CalibrationBlock { get; }

        int ShortCalibrationBlock { get; }

        /// <summary>
        /// True if product is a PI
        /// </summary>
        bool IsPI { get; }

        /// <summary>
        /// Nombre del prefab que corresponde en el instructor vehicle
        /// </summary>
        string ProductInstructorVehicle { get; }

        /// <summary>
        /// Nombre del transmission type en el instructor vehicle
        /// </summary>
        string ProductInstVehicleTransmission { get; }

        /// <summary>
        /// Nombre del billboard que debe mostrarse al final de la sesión
        /// </summary>
        string ProductInstVehicleBillboard { get; }

        /// <summary>
        /// Si el sistema permitirá la desconexión automática por tiempo
        /// en ocioso durante el ejercicio
        /// </summary>
        bool ProductDisconnectionByTime { get; }

        /// <summary>
        /// Si el sistema permitirá la desconexión automática al pulsar cancel
        /// en diversos momentos antes, durante o después del ejercicio
        /// </summary>
        bool ProductDisconnectionByCancel { get; }

        /// <summary>
        /// Si tras finalizar una sesión el sistema debe relanzar el Executable,
        /// para limpiar y reinicializar los valores del simulador, o si no debe
        /// relanzarse
        /// </summary>
        bool ProductRestartAfterSession { get; }

        /// <summary>
        /// Tiempo de timeout antes de realizar una desconexión por inactividad
        /// en modo ocioso
        /// </summary>
        float ProductTimeout { get; }

        /// <summary>
        /// Tiempo en segundos para salir durante el login
        /// </summary>
        float ProductLogoutTime { get; }
        
        /// <summary>
        /// Tiempo en segundos para salir durante resultados
        /// </summary>
        float ProductResultsTime { get; }

        /// <summary>
        /// Url a la que hay que enviar los resultados del ejercicio
        /// </summary>
        string ProductSocratesURL { get; }

        /// <summary>
        /// Types initialised in list order; order matters when a later type depends on an earlier
        /// one.
        /// </summary>
        List<System.Type> ReplaySceneInitializationOrder { get; }

        /// <summary>
        /// Same rule as the replay list, for network scenes.
        /// </summary>
        List<System.Type> NetworkSceneInitializationOrder { get; }

        /// <summary>
        /// Products order of initialization in exercisescene
        /// </summary>
        List<System.Type> SceneInitializationOrder { get; }

        /// <summary>
        /// Controller types are given as System.Type so they can be created when the scene starts.
        /// </summary>
        System.Type BabelController { get; }

        /// <summary>
        /// Input player name used to look up this product's input.
        /// </summary>
        string InputPlayerName { get; }

        /// <summary>
        /// Type of controller that drives the motion platform.
        /// </summary>
        System.Type PlatformController { get; }

        /// <summary>
        /// True when the scenery has a surface that can deform.
        /// </summary>
        bool HasDeformableSurface { get; }

        /// <summary>
        /// Filter for the enabled values in the statistics set
        /// </summary>
        string ProductStatisticsFilter { get; }

        /// <summary>
        /// Names of the screen and HUD layouts, with separate entries for VR.
        /// </summary>
        string ScreenConfigurations { get; }

        string ScreenConfigurationsVR { get;  }

        string HudPositionConfiguration { get; }

        string HudPositionConfigurationVR { get; }

        /// <summary>
        /// Audio bank loaded for this product.
        /// </summary>
        string Audiobank { get; }
    }
}

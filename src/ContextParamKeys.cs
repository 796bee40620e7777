/// <summary>
/// Contiene los nombres de los parametros de contexto
/// </summary>
public class ContextParamKeys
{
    #region Params

    /// <summary>
    /// Tipo de autenticacion
    /// </summary>
    public const string PARAM_AUTHENTICATION_TYPE = "Authentication_Type";

    /// <summary>
    /// Configuracion del ejercicio actual
    /// </summary>
    public const string PARAM_EXERCISE_CONFIGURATION = "Exercise_Configuration";

    /// <summary>
    /// Hardware ID Simulador
    /// </summary>
    public const string PARAM_SIM_HWID = "Simulator_HWID";

    /// <summary>
    /// Serial Number del Simulador
    /// </summary>
    public const string PARAM_SIM_SERIAL_NUMBER = "Simulator_Serial_Number";

    /// <summary>
    /// IP del Simulador
    /// </summary>
    public const string PARAM_SIM_IP = "Simulator_IP";

    /// <summary>
    /// SessionID Socrates
    /// </summary>
    public const string PARAM_SOCRATES_SESSIONID = "SessionID";

    /// <summary>
    /// Session status
    /// </summary>
    public const string PARAM_SESSION_STATUS = "Session_Status";

    /// <summary>
    /// Resultados en XML del ejercicio
    /// </summary>
    public const string PARAM_EXERCISE_RESULTS = "ExerciseResults";

    /// <summary>
    /// Inicio del test
    /// </summary>
    public const string PARAM_BEGIN_SESSION_TIME = "SessionBeginTime";

    /// <summary>
    /// Fin del test
    /// </summary>
    public const string PARAM_END_SESSION_TIME = "SessionEndTime";

    /// <summary>
    /// Archivo binnario con la repeticion de la sesion
    /// </summary>
    public const string PARAM_REPLAY_FILE = "ReplayFilePath";

    /// <summary>
    /// Archivo XML con los datos de telemetria del test
    /// </summary>
    public const string PARAM_TELEMETRY_FILE = "TelemetryFilePath";

	/// <summary>
    /// Serial Number del Simulador remoto (para los conductores)
    /// </summary>
    public const string PARAM_REMOTE_SERIAL_NUMBER = "Remote_Serial_Number";

    /// <summary>
    /// IP del Simulador remoto (para los conductores)
    /// </summary>
    public const string PARAM_REMOTE_IP = "Remote_IP";

    #endregion Params

    /// <summary>
    /// Values 5, 6 and 7 equal 1, 2 and 3 plus 4, so NO_AUTH_INS combines with each base mode.
    /// </summary>
    public enum AuthenticationType
    {
        BIOMETRY = 1,
        ID = 2,
        BIOMETRY_AND_ID = 3,
        NO_AUTH_INS = 4,
        BIOMETRY_NO_AUTH_INS = 5,
        ID_NO_AUTH_INS = 6,
        BIOMETRY_AND_ID_NO_AUTH_INS = 7
    }
}

/// <summary>
/// Holds the string keys under which product settings are stored in the parameter dictionaries
/// loaded from product XML files. Each constant's value is the exact key text, and
/// ProductModelFromFile indexes its dictionary with these values, so a value here must match the
/// entry name in the configuration file. Because the fields are const, their values are compiled
/// into the code that uses them. Changing a value changes which file entry is read, not just a
/// name.
/// </summary>
public sealed class ProductParamKeys
{
  /// <summary>
  /// ProductModelFromFile parses this value as an int for ProductId. It also compares the text to
  /// "3" in IsPI, which chooses the PI screen and HUD defaults.
  /// </summary>
  public const string PRODUCT_ID                                = "Product_Id";
  public const string PRODUCT_KEY                               = "Product_Key";


  /// <summary>
  /// Prefab names are read as raw strings and returned unchanged.
  /// </summary>
  public const string PRODUCT_SIMULATOR_FSM_PREFAB_NAME         = "Product_SimulatorFsmPrefabName";
  public const string PRODUCT_LOGIN_FSM_PREFAB_NAME             = "Product_LoginFsmPrefabName";

  /// <summary>
  /// File names, paths and prefixes are returned as stored, with no path joining or checks.
  /// </summary>
  public const string PRODUCT_LOGO_FILENAME                     = "Product_LogoFileName";
  public const string PRODUCT_SPRITE_FILENAME                   = "Product_SpriteFileName";
  public const string PRODUCT_ICON_FILENAME                     = "Product_IconFileName";
  public const string PRODUCT_MENU_FILEPATH                     = "Product_MenuFilePath";

  public const string PRODUCT_INSTRUCTOR_VEHICLE                = "Product_InstructorVehicle";
  public const string PRODUCT_INSTVEHICLE_TRANSMISSION          = "Product_InstVehicle_Transmission";
  public const string PRODUCT_INSTVEHICLE_BILLBOARD             = "Product_InstVehicle_Billboard";

  public const string PRODUCT_INFRACTIONS_FILENAME              = "Product_InfractionsFileName";
  public const string PRODUCT_UPDATER_PATH                      = "Product_UpdaterPath";
  public const string PRODUCT_CONNECTION_MANAGER_PATH           = "Product_ConnectionManagerPath";
  public const string PRODUCT_CONNECTION_MANAGER_NAME           = "Product_ConnectionManagerName";
  public const string PRODUCT_LOCUTION_PREFIX                   = "Product_LocutionPrefix";
  public const string PRODUCT_ATLAS_PREFIX                      = "Product_AtlasPrefix";
  public const string PRODUCT_ATLAS_AULA_PREFIX                 = "Product_AtlasAulaPrefix";

  /// <summary>
  /// These flags are read with bool.Parse, so the file must hold true or false in any letter case,
  /// or the getter throws.
  /// </summary>
  public const string PRODUCT_TAKE_STUDENT_PICTURE              = "Product_TakeStudentPicture";
  public const string PRODUCT_EXIT_IF_NOSESSION_SCHEDULED       = "Product_ExitIfNoSessionScheduled";

  public const string PRODUCT_RETURN_TO_MAINMENU_WHEN_END = "Product_ReturnToMainMenuWhenEnd";
  public const string PRODUCT_NOTIFY_NOMORE_DEMOS_ALLOWED       = "Product_NotifyNoMoreDemosAllowed";
  public const string PRODUCT_SHOW_INFRACTION_DESCRIPTIONS      = "Product_ShowInfractionDescriptions";
  public const string PRODUCT_REJECT_UNSUBSCRIBED_STUDENTS      = "Product_RejectUnsubscribedStudents";
  public const string PRODUCT_ENABLE_WEBCAM                     = "Product_EnableWebcam";
    public const string PRODUCT_STUDENT_TYPE = "Product_StudentProfileType";
    public const string PRODUCT_INSTRUCTOR_TYPE = "Product_InstructorProfileType";
	public const string PRODUCT_SHOW_TRANSMISSION_TYPE            = "Product_ShowTransmissionType";
	public const string PRODUCT_SHOW_LOAD                         = "Product_ShowLoad";
	public const string PRODUCT_SHOW_LOAD_TYPE                    = "Product_ShowLoadType";

    /// <summary>
    /// These entries are multi-valued: the model returns their values array rather than the single
    /// value.
    /// </summary>
    public const string PRODUCT_WELCOME_MESSAGES                  = "Product_WelcomeMessages";
	public const string PRODUCT_GOODBYE_MESSAGES                  = "Product_GoodbyeMessages";

	/// <summary>
	/// Prefab names again, followed by the demo and calibration ids and block numbers, which are
	/// parsed with int.Parse on every read.
	/// </summary>
	public const string PRODUCT_FREE_EXERCISE_PREFABNAME          = "Product_FreeExercisePrefabName";
	public const string PRODUCT_RUN_EXERCISE_FOR_DEMO             = "Product_RunExerciseForDemo";
	public const string PRODUCT_DEMO_EXERCISE_PREFABNAME          = "Product_DemoExercisePrefabName";
	public const string PRODUCT_DEMO_BLOCK_ID                     = "Product_DemoBlockID";
	public const string PRODUCT_DEMO_EXERCISE_ID                  = "Product_DemoExerciseID";
	public const string PRODUCT_CALIBRATION_BLOCK                 = "Product_CalibrationBlock";
	public const string PRODUCT_SHORT_CALIBRATION_BLOCK           = "Product_ShortCalibrationBlock";

    /// <summary>
    /// The disconnection and restart entries are parsed as bool. Timeout, logout time and results
    /// time are parsed as float with the invariant culture, so a value like "1.5" is read the same
    /// on any machine.
    /// </summary>
    public const string PRODUCT_DISCONNECTION_BYTIME              = "Product_DisconnectionByTime";
    public const string PRODUCT_DISCONNECTION_BYCANCEL            = "Product_DisconnectionByCancel";
	public const string PRODUCT_TIMEOUT                           = "Product_Timeout";
	public const string PRODUCT_LOGOUT_TIME                       = "Product_LogoutTime";
	public const string PRODUCT_RESTART_AFTER_SESSION             = "Product_RestartAfterSession";
	public const string PRODUCT_RESULTSTIME                       = "Product_ResultsTime";

	public const string PRODUCT_CPFDIGITS                         = "Product_CPFDigits";
	/// <summary>
	/// The configuration params and available exercises entries are both read as string arrays.
	/// </summary>
	public const string PRODUCT_CONFIGURATION_PARAMS              = "Product_ConfigurationParams";
    public const string PRODUCT_AVAILABLE_EXERCISES               = "Product_AvailableExercises";

    /// <summary>
    /// Audiobank is optional; the model returns null when it is absent.
    /// </summary>
    public const string PRODUCT_AUDIOBANK                         = "Product_Audiobank";

    public const string PRODUCT_SOCRATES_URL                      = "Product_SocratesURL";
    /// <summary>
    /// Each initialization list holds type names that are resolved one by one with Type.GetType,
    /// keeping the file's order.
    /// </summary>
    public const string PRODUCT_REPLAY_INITIALIZATION_LIST        = "Product_ReplayInitializationList";
    public const string PRODUCT_NETWORK_INITIALIZATION_LIST       = "Product_NetworkInitializationList";
    public const string PRODUCT_SCENE_INITIALIZATION_LIST         = "Product_SceneInitializationList";
    /// <summary>
    /// These are optional. When absent, the model uses built-in fallbacks: a default controller
    /// type, "Default" as the player name, a default platform type, false, and an empty string.
    /// </summary>
    public const string PRODUCT_BABEL_CONTROLLER                  = "Product_BabelController";
    public const string PRODUCT_INPUT_PLAYER_NAME                 = "Product_Input_PlayerName";   
    public const string PRODUCT_PLATFORM_CONTROLLER               = "Product_Platform_Controller";
    public const string PRODUCT_HAS_DEFORMABLE_SURFACE            = "Product_Has_DeformableSurface";   
    public const string PRODUCT_STATISTICS_FILTER                 = "Product_Statistics_Filter";
    /// <summary>
    /// Screen and HUD layouts are optional; each VR key falls back to its non-VR value when
    /// missing.
    /// </summary>
    public const string PRODUCT_SCREENS_CONFIGURATION             = "Product_Screens_Configuration";
    public const string PRODUCT_HUD_POSITIONS_CONFIGURATION       = "Product_Hud_Position_Configuration";
    public const string PRODUCT_SCREENS_CONFIGURATION_VR          = "Product_Screens_Configuration_VR";
    public const string PRODUCT_HUD_POSITIONS_CONFIGURATION_VR    = "Product_Hud_Position_Configuration_VR";

}

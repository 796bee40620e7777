/// <summary>
/// Describes the aquaplaning environment modifier as data. The constructor tags each instance with
/// TModifiers.AQUAPLANNING, and the overrides return a fixed folder path, event id and localization
/// key, with NONE as the default intensity. A serialized wet-ground intensity, limited to 0–1 in
/// the Inspector, is read-only. The logics reference and the list of modifiers needed can be
/// replaced through their properties.
/// </summary>
public class AquaplaningModifier : TellaDor.Services.EnvironmentService.ModifierEnvironment
{
    #region Fields

    [UnityEngine.SerializeField]
    [UnityEngine.Tooltip("Intensidad de suelo mojado de 0 a 1")]
    [UnityEngine.Range(0.0f, 1.0f)]
    private float _wetAssetIntensity;

    [UnityEngine.SerializeField]
    protected TellaDor.Services.Infraction.LogicsModifier _logicsProperty;
    /// <summary>
    /// Starts as an empty list, not null. ModifiersNeeded returns this same list, so callers that
    /// add to it change this modifier, and its setter can swap in any other list.
    /// </summary>
    [UnityEngine.SerializeField]
    protected System.Collections.Generic.List<TellaDor.Services.EnvironmentService.ModifierEnvironment> _modifiersNeeded = new System.Collections.Generic.List<TellaDor.Services.EnvironmentService.ModifierEnvironment>();

    #endregion Fields

    #region Constructors

    public AquaplaningModifier()
    {
        // Stores the type in the inherited field that ModifierType returns, so ModifierType
        // reports AQUAPLANNING for every instance built through this constructor.
        _modifierType = TellaDor.Services.TModifiers.AQUAPLANNING;
    }

    #endregion Constructors

    #region Properties

    public override TellaDor.Services.TModifiers ModifierType
    {
        get
        {
            return _modifierType;
        }
    }

    public override TellaDor.Services.TIntensity DefaultIntensity
    {
        get
        {
            return TellaDor.Services.TIntensity.NONE;
        }
    }

    public float WetAssetIntensity
    {
        get
        {
            return _wetAssetIntensity;
        }
    }

    public override string Folder
    {
        get
        {
            return TellaDor.Services.EnvironmentService.ModifierPaths.Aquaplaning;
        }
    }

    public override int EventID
    {
        get
        {
            return 25;
        }
    }
    public override string LocalizationKey
    {
        get
        {
            return "menu_aquaplaning";
        }
    }

    public TellaDor.Services.Infraction.LogicsModifier LogicsProperty
    {
        get
        {
            return _logicsProperty;
        }
        set
        {
            _logicsProperty = value;
        }
    }

    public System.Collections.Generic.List<TellaDor.Services.EnvironmentService.ModifierEnvironment> ModifiersNeeded
    {
        get
        {
            return _modifiersNeeded;
        }
        set
        {
            _modifiersNeeded = value;
        }
    }

    #endregion Properties
}

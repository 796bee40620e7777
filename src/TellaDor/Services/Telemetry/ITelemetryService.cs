namespace TellaDor.Services.Telemetry {
public interface ITelemetryService : ISceneService {
	/// <summary>
	/// When the id may be absent, use TryGetValue below. Its out value is 0 then, which looks the
	/// same as a real 0.
	/// </summary>
	float GetValue(TelemetryId id);

	//An alternative method
	bool TryGetValue(TelemetryId id, out float value);//The "out float" contains the value or 0 if the property does not exist
}
}

namespace TellaDor.Vehicles {
  /// <summary>
  /// The root of the motor vehicle, the part the trailers hang behind. Its root prefab also holds
  /// the vehicle's dynamics, sensors and breakdowns (see MotorVehicleRootValidator).
  /// </summary>
  public class UserVehicleMotor : BaseUserVehicle {
  }
}

/// <summary>
/// Entity tags, TrafficVehicle at zero through Box at twenty-five; declaration order sets each
/// value, so inserting one shifts all later ones.
/// </summary>
public enum Tags
{
    TrafficVehicle,
    Animal,
    Pedestrian,
    Wall,
    Cone,
    Bike,
    Emergency,
    VehicleStoppedOnRoad,
    ParkedVehicle,
    ExpansionJoint,
    SnowPlow,
    MineOperator,
    MineCrusher,
    DumperBucket,
    PowerLine,
    StopTrigger,
    DynamicSceneElement,
    ParticleSystemsParent,
    SceneInjectable,
    Furniture,
    Ground,
    Concrete,
    Container,
    Shelving,
    Can,
    Box
}

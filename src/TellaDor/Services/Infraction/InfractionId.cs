namespace TellaDor.Services.Infraction {
	/// <summary>
	/// Each member is a fixed numeric code, not a position. Numbers are skipped, and declaration
	/// order does not follow value (SpeedLimit 93 is declared after TooSlow 96). A new infraction
	/// needs an unused number, and changing an existing value changes the code that every use of
	/// the member stores or compares.
	/// </summary>
	public enum InfractionId {
        /// <summary>
        /// The leading zero has no effect in C#: this is plain 1, not an octal literal.
        /// </summary>
        WrongGearShift = 01,
		SecurityBelt = 03,
        Stalled = 06,//siempre es parado del motor
        Wiper = 15,//limpia parabrisas
        HandBrake = 17, //la 17 es por mal tirar del freno de mano.
        /*La 20 y la 22 son por saltarse o hacerlo mal la parada en una parada del bus (sobre todo la 20 por saltarte la parada)*/
        SkipBusStop = 20,  
        BusPark = 22,
        PassengerBusError = 25,
        OpenDoor = 26, 
        Clutch = 31,   
        Collision = 32, //32 es la colision con “casi cualquier cosa” a no ser que sea un peaton, animal, bici u objetos que fijes en la escena (farolas, quitamiedos, imagenes poligonadas, señalización, semáforos etc)
        TrafficVehicleCollision = 33, //33 solo salta cuando  coge algún coche de los q van automáticos. Es igual a la 32.
        AnimalCollision = 36,//las 36, 37, 38 son para animal, peaton y bici estrictamente.
        PedestrianCollision = 37,
        BikeCollision = 38,
        DrivingLaneReserved = 40,
        DrivingInOppositeDirection = 45,
        BadRetarder = 47, OpenTrailer = 48, BusBadPosition = 49, FifthWheelError = 50, BreakDown = 52,
        PourSnowDown = 53,
        DrivingOnSnowWithoutShovel = 54,

        LaneChange = 55,
        HittingExpansionJoints = 56,
        RemoveSnowWithoutEmergencyLights = 57,
        SpreadSaltWithoutEmergencyLights = 58, ExcessSpeedRemovingSnow = 59, PourSnowToAdjacentLanes = 60, PourSnowOnVehicles = 61, FreeAcceleration = 62, GearShiftAcceleration = 63, IgnitionWithKickstand = 65,
        DrivingWithoutSnowWithShovel = 66,
        PriorityNoRespectedInPedestrianCrossing = 83,
        PriorityNoRespected = 84, 
	/*96 es por llevar la velocidad muy baja (que no puedes para nada  todo largo de la calle)*/
        TooSlow = 96,
        /*93 es por pasarte de velocidad generica*/
        SpeedLimit = 93,
		Offroad = 133,
		ConeCollision = 135,
		LightsInfractionBadSituation = 139,
        LightsInfractionMandatorySituation = 202,
		ToRunARedLight = 305,
		InstructorCollision = 317,
        ToRunAStop = 350,
		ObstructionToEmergencyVehicles = 354,
		SettedSpeedLimit = 355,
		NeutralGearDriving = 356,
		OperatorsSecurityDistance = 357,
		Overturn = 358,
		WrongApproachToCrusher = 359,
		UnloadWhileMoving = 360,
		OperatorCollision = 361,
		DumperBucketCollision = 362,
		PowerLineCollisionInfraction = 363,
		NotUseRetarderDownhill = 364,
		DrivingWithBucketRaised = 365,
		ParkWithBucketRaised = 366,
        ToRunAStopWithTrigger = 367,//se activa en vez de la 350 cuando resulta  que hay trigger por delante)
		DrivingWithForkRaised = 368,
		DamagedFurniture = 369,
		DamagedLoad = 370,
        /// <summary>
        /// Random and None have no explicit value, so they become 371 and 372 after DamagedLoad. An
        /// infraction later given 371 or 372 would compare equal to them.
        /// </summary>
        Random,
        None
	}
}

namespace TellaDor.HUD
{
    /// <summary>
    /// Tipos de carga del vehículo
    /// </summary>
    public enum LoadTypeId
    {
        /// <summary>
        /// Vehicle load types; keep the numbers, since they are stored values.
        /// </summary>
        LIVING_SOLID = 0,
        PASSENGERS = 1,
        DIVISIBLE_SOLID = 2,
        INDIVISIBLE_SOLID = 3,
        DANGEROUS_LIQUID = 4,
        LIQUID = 5
    }
}

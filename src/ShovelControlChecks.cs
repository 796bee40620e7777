/// <summary>
/// Shovel control checks; END, valued ten, equals the count of checks before it.
/// </summary>
public enum ShovelControlChecks
{
    Elevar_brazo,
    Bajar_brazo,
    Abrir_cuchara,
    Cerrar_cuchara,
    Acelerar,
    Frenar,
    Freno_parking,
    Marcha_alante,
    Marcha_atras,
    Marcha_neutra,
    END
}

/*
 * Anti-roll bar linking two wheels. Each physics step it applies the compression difference times
 * Coefficient to the first wheel and the negative of that force to the second.
 */
using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using UnityEngine;

public class SMKTrafficAntiRollBar : SMKBehaviour
{
    [SerializeField] private JALTALORTrafficSimpleCar_Wheel _wheel1;
    [SerializeField] private JALTALORTrafficSimpleCar_Wheel _wheel2;
    public float Coefficient = 6000;

    public SMKTrafficAntiRollBar(JALTALORTrafficSimpleCar_Wheel wheel1, JALTALORTrafficSimpleCar_Wheel wheel2, float coefficient)
    {
        _wheel1 = wheel1;
        _wheel2 = wheel2;
        Coefficient = coefficient;
    }

    public JALTALORTrafficSimpleCar_Wheel Wheel2
    {
        get => _wheel2;
        set => _wheel2 = value;
    }

    public JALTALORTrafficSimpleCar_Wheel Wheel1
    {
        get => _wheel1;
        set => _wheel1 = value;
    }

    private void FixedUpdate()
    {
        // For example, compressions of 0.3 and 0.1 with a coefficient of 6000 give 1200 on wheel 1
        // and -1200 on wheel 2.
        var antiRollForce = (_wheel1.Compression - _wheel2.Compression) * Coefficient;
        _wheel1.AntiRollBarForce = antiRollForce;
        _wheel2.AntiRollBarForce = -antiRollForce;
    }

    public override void SMKOnDisable()
    {
    }
}

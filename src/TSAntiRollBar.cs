/*
 * Each physics step, the difference in wheel compression times the coefficient is applied to one
 * wheel and its negation to the other.
 */
using UnityEngine;

public class TSAntiRollBar : MonoBehaviour
{
    public TSSimpleCar_Wheel wheel1;
    public TSSimpleCar_Wheel wheel2;
    public float coefficient = 6000f;

    void FixedUpdate()
    {
        float antiForce = (wheel1.compression - wheel2.compression) * coefficient;
        wheel1.AntiRollBarForce = antiForce;
        wheel2.AntiRollBarForce = -antiForce;
    }
}

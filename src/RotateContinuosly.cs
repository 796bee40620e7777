using UnityEngine;

public class RotateContinuosly : MonoBehaviour
{
    /// <summary>
    /// For example, 10 gives 60 degrees per second about the local Y axis. Negative values reverse
    /// the spin.
    /// </summary>
    public float rotationsPerMinute;

    // Update is called once per frame
    void Update ()
    {
        // The coefficient here is 6 = 360(degrees) / 60(seconds)
        transform.Rotate (0, 6 * rotationsPerMinute * Time.deltaTime, 0);
    }
}

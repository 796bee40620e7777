/*
 * Keeps a running mean without storing the elements; Mean is 0 before the first Add.
 */
using UnityEngine;

public class TinyMean
{
    float mean;
    int count;

    public TinyMean()
    {
        mean = 0.0f;
        count = 0;
    }

    public int Count { get { return count; } }
    public float Mean { get { return mean; } }

    public void Add(float newElement)
    {
        ++count;
        // Turns the old mean back into a sum and divides again: adding 2 gives a mean of 2, then
        // adding 4 gives (2 + 4) / 2 = 3.
        mean = (mean * (count - 1) + newElement) / count;
    }
}

// Stand-in for the iTS traffic TSTrafficVolume: a box (the object's position and scale) limiting how
// many traffic cars are spawned inside it; keeps the cars placed there.
using System.Collections.Generic;
using UnityEngine;

public class TSTrafficVolume : MonoBehaviour
{
    public int maxAmountOfCars = int.MaxValue;
    public List<TSTrafficAI> carsOnThisSection = new List<TSTrafficAI>();

    /// <summary>The box is the object's position with its scale as size.</summary>
    public bool Contains(Vector3 position) => new Bounds(transform.position, transform.lossyScale).Contains(position);

    public bool HasRoom => carsOnThisSection.Count < maxAmountOfCars;
}

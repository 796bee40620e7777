using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives an object several tags at once, where Unity's own tag allows one.
/// </summary>
public class MultiTag : MonoBehaviour
{
    public List<Tags> Tags = new List<Tags>();
}

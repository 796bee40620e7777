/*
 * Pairs a vegetation cell with a collider count and a list of collider GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AwesomeTechnologies.Colliders
{
    public class VegetationCellCollider
    {
        public VegetationCell VegetationCell;
        public int ColliderCount;

        public List<GameObject> ColliderList = new List<GameObject>();
    }
}

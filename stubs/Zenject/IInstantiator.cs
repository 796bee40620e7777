// Stand-in for Zenject 5's IInstantiator: what makes new objects with their dependencies injected.
// DiContainer implements it.
using UnityEngine;

namespace Zenject
{
    public interface IInstantiator
    {
        GameObject InstantiatePrefab(Object prefab);
    }
}

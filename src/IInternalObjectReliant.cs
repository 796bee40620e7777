/*
 * Contract for objects that fetch an internal object through one parameterless call.
 */
using UnityEngine;


public interface IInternalObjectReliant {
    void GetInternalObject();
}

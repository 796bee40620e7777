/*
 * Size contract: an overall size vector with width, length and height, local center, front and
 * back points, and the world center and corners.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IVehicleSizeQuery
    {
        Vector3 Size { get; }

        Vector3 LocalCenter { get; }

        Vector3 LocalFrontPosition { get;  }

        Vector3 LocalBackPosition { get; }

        float Width { get; }

        float Length { get; }

        float Height { get; }

        Vector3 GetCenter();

        Vector3[] GetWorldCorners();
    }
}

/*
 * Serializable set of three vehicle pieces, root, physics and 3D model, tied to a vehicle id.
 * Setup registers the pieces, copies them into a pending list and starts each load. OnPieceLoaded
 * strikes each finished piece off and calls the stored callback once the pending list is empty,
 * and Dispose releases every registered piece.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using VehicleFactory;

[Serializable]
public class TrafficVehiclePieceCollection : GlobalPieceCollection
{
    [SerializeField] private TrafficVehicleInfo.Id _id;
    [SerializeField] protected VehiclePiece _rootPrefab;
    [SerializeField] protected VehiclePiece _physicsPrefab;
    [SerializeField] protected VehiclePiece _model3DPrefab;

    public TrafficVehicleInfo.Id Id
    {
        get { return _id; }
    }

    public VehiclePiece RootPrefab
    {
        get { return _rootPrefab; }
    }

    public VehiclePiece PhysicsPrefab
    {
        get { return _physicsPrefab; }
    }

    public VehiclePiece Model3DPrefab
    {
        get { return _model3DPrefab; }
    }

    private Action<TrafficVehiclePieceCollection> onVehicleLoaded;

    public void Setup(ISpawnService spawnService, Action<TrafficVehiclePieceCollection> onVehicleLoaded)
    {
        RegisterAllPieces();

        // A separate copy, so removals leave allPieces intact for Dispose.
        remainingPiecesToBeLoaded = new System.Collections.Generic.List<VehiclePiece>(allPieces);

        this.onVehicleLoaded = onVehicleLoaded;

        foreach (var vehiclePart in allPieces)
        {
            vehiclePart.SetSpawnServiceAndLoad(spawnService, OnPieceLoaded);
        }
    }

    private void OnPieceLoaded(VehiclePiece piece)
    {
        // A repeated or unknown notification removes nothing but still re-runs the completion
        // check, so the callback fires again if the list is already empty.
        if (remainingPiecesToBeLoaded.Contains(piece))
        {
            remainingPiecesToBeLoaded.Remove(piece);
        }
        if (remainingPiecesToBeLoaded.Count <= 0 && onVehicleLoaded.IsNotNull())
        {
            onVehicleLoaded(this);
        }
    }

    protected override void RegisterAllPieces()
    {
        allPieces = new System.Collections.Generic.List<VehiclePiece>();
        allPieces.Add(_rootPrefab);
        allPieces.Add(_physicsPrefab);
        allPieces.Add(_model3DPrefab);
    }

    public void Dispose()
    {
        // Before any Setup call allPieces may still be null, and then nothing is disposed.
        if (allPieces == null) return;
        foreach (var piece in allPieces)
        {
            piece.Dispose();
        }
    }
}

using System;
using System.Collections.Generic;

namespace VehicleFactory
{
    /// <summary>
    /// The pieces of one vehicle. RegisterAllPieces fills allPieces; the subclasses load them and
    /// count the ones still loading in remainingPiecesToBeLoaded.
    /// </summary>
    [Serializable]
    public abstract class GlobalPieceCollection
    {
        protected List<VehiclePiece> allPieces;

        protected List<VehiclePiece> remainingPiecesToBeLoaded;

        protected abstract void RegisterAllPieces();
    }
}

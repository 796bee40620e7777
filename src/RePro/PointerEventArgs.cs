/*
 * Serializable pointer event data carrying the controller index, flags, distance and target, plus
 * a handler delegate that receives it with its sender.
 */
using System;
using UnityEngine;

namespace RePro
{
    [Serializable]
    public struct PointerEventArgs
    {
        public uint controllerIndex;
        public uint flags;
        public float distance;
        public Transform target;
    }

    public delegate void PointerEventHandler( object sender, PointerEventArgs e );
}

/*
 * Records the object's recent positions each frame and draws them as a gizmo trail of spheres and
 * connecting lines. Update appends to a queue capped at trackerCount and drops the oldest entries
 * first. Draw walks the queue from oldest to newest, so later points get higher fade values. Mode
 * decides whether positions are recorded and which gizmo callback draws them; Background records
 * without drawing. In Self space, positions are stored as local values and drawn through the
 * parent's matrix.
 */
using System.Collections.Generic;
using UnityEngine;

public class PositionTracker : MonoBehaviour
{
    public enum Mode
    {
        Disabled, Background, Selected, Always
    }

    public Mode mode = Mode.Always;

    public Space space;

    [Header("Spheres")]
    public bool drawSphere = true;
    public Color sphereColor = Color.red;
    [Range(0.001f, 1f)] public float sphereSize = 0.05f;
    public bool sphereFadeOff;

    [Header("Line")]
    public bool drawLine = true;
    public Color lineColor = Color.cyan;
    public bool lineFadeOff = true;

    public int trackerCount = 300;
    Queue<Vector3> positionQueue;

    private void Awake()
    {
        // The queue exists only after Awake, so gizmo drawing before that finds it null.
        positionQueue = new Queue<Vector3>(trackerCount);
    }

    void Update()
    {
        if (mode == Mode.Disabled) { return; }

        var position = space == Space.World
            ? transform.position
            : transform.localPosition;

        positionQueue.Enqueue(position);
        // A loop rather than a single dequeue also trims the backlog when trackerCount is lowered
        // at runtime.
        while (positionQueue.Count > trackerCount)
        {
            positionQueue.Dequeue();
        }
    }

    void OnDrawGizmos()
    {
        if (mode == Mode.Always) { Draw(); }
    }

    void OnDrawGizmosSelected()
    {
        if (mode == Mode.Selected) { Draw(); }
    }

    void Draw()
    {
        if (positionQueue == null) { return; }

        if (space == Space.Self && transform.parent != null)
        {
            // Local positions are relative to the parent, so drawing through its local-to-world
            // matrix puts them in the right place in the scene.
            Gizmos.matrix = transform.parent.localToWorldMatrix;
        }

        var count = 0;
        var beforePosition = Vector3.zero;
        foreach (var pos in positionQueue)
        {
            // This is a fraction of the cap, not of the current count: with trackerCount 300, the
            // 150th stored point gets 0.5, and the newest point in a full queue gets just under 1.
            var percentage = count / (float)trackerCount;
            DrawSpheres(percentage, pos);
            DrawLines(count, percentage, pos, beforePosition);
            beforePosition = pos;
            ++count;
        }

        // Restores the default matrix so later gizmos are not drawn in the parent's space.
        Gizmos.matrix = Matrix4x4.identity;
    }

    private void DrawSpheres(float percentage, Vector3 pos)
    {
        if (drawSphere)
        {
            var color = sphereColor;
            var size = sphereSize;

            if (sphereFadeOff)
            {
                // Fading scales both the radius and the alpha, so the oldest points shrink toward
                // nothing.
                size = percentage * sphereSize;
                color.a = percentage;
            }

            Gizmos.color = color;
            Gizmos.DrawWireSphere(pos, size);
        }
    }

    private void DrawLines(int count, float percentage, Vector3 pos, Vector3 beforePosition)
    {
        // The first entry has no predecessor, and beforePosition is only a zero placeholder there;
        // segments are drawn from the third stored point onward.
        if (drawLine && count > 1)
        {
            var color = lineColor;
            if (lineFadeOff)
            {
                color.a = percentage;
            }

            Gizmos.color = color;
            Gizmos.DrawLine(pos, beforePosition);
        }
    }

    [ContextMenu("Clear")]
    private void Clear()
    {
        if (positionQueue != null) { positionQueue.Clear(); }
    }

    void OnValidate()
    {
        // Keeps the cap at 1 or more.
        trackerCount = Mathf.Max(trackerCount, 1);

        if (mode == Mode.Disabled) { Clear(); }
    }
}

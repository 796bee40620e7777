/*
 * Applies a fluid drag force to a Rigidbody on every physics step, scaled by the area of the
 * body's outline as seen along the flow. FixedUpdate runs Calculate, which reads the velocity and
 * the density-dependent force from the shared DragForceManager and casts a ray upwind to test for
 * occlusion. When there is no flow or something occludes the body, it calls ResetValues and stops.
 * Otherwise the nested ProjectedArea projects the subclass's vertices onto a plane facing the flow
 * and builds their convex hull, giving the area and centroid that CalculateForce and
 * CalculateAngleOfAttack use. Init and a manager must both be set before the first physics step.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;

public abstract class BaseDragForce : MonoBehaviour, IDragForce {
	#region public: properties
	public Vector3         DragCoefficient      => asimetricDragCoefficient;
	/// <summary>
	/// Without a manager these properties read as no flow: zero velocities and a gust modifier of
	/// 1.
	/// </summary>
	public Vector3         DragMainVelocity     => dragForceManager != null ? dragForceManager.mainVelocity : Vector3.zero;
	public float           DragGustModifier     => dragForceManager != null ? dragForceManager.GustModifier :     1;
	public Vector3         DragFinalVelocity    => dragForceManager != null ? dragForceManager.FinalVelocity :    Vector3.zero;
	#endregion public: properties

	#region public: fields
	[SerializeField]
	[FormerlySerializedAs("windObstaclesLayers")]
	protected LayerMask    occluderLayers;
	[SerializeField]
	[FormerlySerializedAs("obstacleDistance")]
	protected float        occluderDistance;
	
	/// <summary>
	/// Calculate dereferences this on every physics step, so it must be set, in the Inspector or by
	/// SetDragForceManager, before FixedUpdate first runs.
	/// </summary>
	public DragForceManager dragForceManager;
	#endregion public: fields

	#region private: fields
	protected	Rigidbody rb;
	protected	Vector3   center;
	protected	Vector3[] vertices;
	protected	Vector3   fluidDirection;
	private	ProjectedArea projectedArea;
	#endregion private: fields

	public Vector3 Force              { get; private set; }
	public Vector3 LocalVelocity      { get; private set; }
	public Vector3 LocalForce         { get; private set; }
	public float   ForceMagnitude     { get; private set; }
	public float   Area               { get; private set; }
	public Vector3 WorldCentroid      { get; private set; }
	public Vector3 AngleOfAttack      { get; private set; }
	public bool    HasOcclusion       { get; private set; }

	/// <summary>
	/// Scales only the force handed to the Rigidbody; Force and ForceMagnitude keep the unscaled
	/// value. Init sets it to 1.
	/// </summary>
	public float CorrectionFactor { get; protected set; }

	protected abstract Vector3[] GetVertices();
	protected abstract Vector3   GetCenter();

	#region Unity: methods
	/// <summary>
	/// Subclasses call this before physics steps start, since Calculate and OnDrawGizmos rely on
	/// projectedArea existing.
	/// </summary>
	protected virtual void Init() {
		projectedArea = new ProjectedArea();

		CorrectionFactor = 1;
	}

	public void SetRigidbody(Rigidbody r) {
		rb = r;
	}
	public virtual void SetDragForceManager(DragForceManager manager) {
		this.dragForceManager = manager;
	}

	private void FixedUpdate() {
		Calculate();
	}

	private void Calculate() {
		// With no flow the outputs are zeroed and no force is added this step.
		if(!dragForceManager.HasVelocity) {
			ResetValues();
			return;
		}

		center         = GetCenter();
		fluidDirection = dragForceManager.Direction;
		LocalVelocity  = rb.transform.InverseTransformVector(dragForceManager.FinalVelocity);

		// An occluder found upwind shields the body: outputs are zeroed and no force is added this
		// step.
		HasOcclusion   = CalculateOcclusion();
		if(HasOcclusion) {
			ResetValues();
			return;
		}
		
		// Order matters: CalculateForce scales by the Area computed here, and
		// CalculateAngleOfAttack reads the rotation that ProjectedArea stored.
		CalculateArea();
		CalculateForce();
		CalculateAngleOfAttack();
	}

	[SerializeField]
	protected Vector3 asimetricDragCoefficient = Vector3.one;

	private void CalculateArea() {
		vertices = GetVertices();
		// Calculate Projected 2D hull
		projectedArea.Update(fluidDirection, rb.transform.up, vertices, center);
		// Project and save 2D points
		Area           = projectedArea.area;
		// The centroid lies on the 2D projection plane at z = 0, so projectionMatrix places it in
		// world space on the plane through center perpendicular to the flow.
		WorldCentroid  = projectedArea.projectionMatrix.MultiplyPoint3x4(projectedArea.centroid);
	}

	/// <summary>
	/// The manager's force is taken into the body's local axes so that each axis can get its own
	/// coefficient, then turned back into world space. Example: local (60,0,0), coefficient
	/// (0.5,1,1) and Area 2 give (30,0,0), then (60,0,0).
	/// </summary>
	protected virtual void CalculateForce() {
		// Just local worldForce
		LocalForce  = rb.transform.InverseTransformVector(dragForceManager.ForceFluidDependent);

		// Asymetric coefficients
		LocalForce = Vector3.Scale(LocalForce, asimetricDragCoefficient);

		LocalForce *= Area;

		Force           = rb.transform.TransformVector(LocalForce);
		ForceMagnitude  = Force.magnitude;

		rb.AddForceAtPosition(Force * CorrectionFactor, center, ForceMode.Force);
	}

	private void CalculateAngleOfAttack() {
		// Composes the flow-facing rotation with the body's rotation and stores the Euler angles
		// of the result as they are.
		Quaternion normalProject = projectedArea.rotation * rb.transform.rotation;
		AngleOfAttack = normalProject.eulerAngles;
	}

	protected virtual bool CalculateOcclusion() {
		// The ray starts at center and runs against the flow, upwind, for occluderDistance on
		// occluderLayers; any hit counts as occlusion.
		return Physics.Raycast(center, -fluidDirection, occluderDistance, occluderLayers);
	}

	/// <summary>
	/// Projects a set of world points onto a plane perpendicular to a direction and measures the
	/// outline through its convex hull, area and centroid. The buffers are allocated once and
	/// reused on every step.
	/// </summary>
	private class ProjectedArea {
		public Vector2[]       projectedPoints;
		public List<Vector2>   hull;
		private List<Vector2>  distinctProjectedPoints;
		private const int      CORNER_COUNT = 8;

		public float     area;
		public Vector2 centroid;
		public float   minZ;
		public Quaternion rotation;
		public Matrix4x4 projectionMatrix;
		private Matrix4x4 toLocalMatrix;

		public ProjectedArea() {
			projectedPoints = new Vector2[CORNER_COUNT];
			hull            = new List<Vector2>(CORNER_COUNT);
			distinctProjectedPoints = new List<Vector2>(CORNER_COUNT);
			area           = 0;
		}

		/// <summary>
		/// The frame must be built first because CalculateProjectedLocalPoints uses its inverse;
		/// the hull, area and centroid then come from the deduplicated points.
		/// </summary>
		public void Update(Vector3 direction, Vector3 up, IList<Vector3> vertices, Vector3 center) {
			CalculateProjectedMatrixWithDirection(direction, up, center);
			CalculateProjectedLocalPoints(vertices);
			
			PolygonUtils.ConvexHull(distinctProjectedPoints, hull);
			area           = PolygonUtils.AreaOfSortedPolygon(hull);
			centroid       = PolygonUtils.CalculateCentroid(hull);
		}

		private void CalculateProjectedMatrixWithDirection(Vector3 direction, Vector3 up, Vector3 center) {
			// Local z runs along the flow and y stays close to the body's up, so dropping z gives
			// the view seen along the flow.
			rotation		 = Quaternion.LookRotation(direction, up);
			projectionMatrix = Matrix4x4.TRS(center, rotation, Vector3.one);
			toLocalMatrix    = projectionMatrix.inverse;
		}

		/// <summary>
		/// Reads exactly CORNER_COUNT entries, so the list must hold at least eight points; any
		/// extra ones are ignored.
		/// </summary>
		private void CalculateProjectedLocalPoints(IList<Vector3> vertex) {
			// minZ ends as the smallest depth along the flow and is used only to place the gizmos.
			minZ = Mathf.Infinity;
			distinctProjectedPoints.Clear();
			
			for(int i=0; i<CORNER_COUNT; i++) {
				// Get projected point
				Vector3 localPoint = toLocalMatrix.MultiplyPoint3x4(vertex[i]);
				// Check for closeness
				if(localPoint.z < minZ)
					minZ = localPoint.z;
				// Remove z dependency
				localPoint.z = 0;
				// Remove floating point errors
				localPoint.x = MathUtils.Truncate(localPoint.x, 2);
				// Passing both coordinates through MathUtils.Truncate with two digits lets nearly
				// equal points compare equal in the Contains check below.
				localPoint.y = MathUtils.Truncate(localPoint.y, 2);
				// Save projected
				projectedPoints[i] = localPoint;

				// Duplicates are dropped so that corners lying one behind another along the flow
				// enter the hull once; projectedPoints still keeps all eight for drawing.
				if(!distinctProjectedPoints.Contains(localPoint))
					distinctProjectedPoints.Add(localPoint);
			}
		}
	}

	private void ResetValues() {
		Area            = 0;
		Force           = Vector3.zero;
		LocalForce      = Vector3.zero;
		LocalVelocity   = Vector3.zero;
		ForceMagnitude  = 0;
		AngleOfAttack   = Vector3.zero;
	}

	/// <summary>
	/// projectedArea stays null until Init runs, for example in the editor before Play.
	/// </summary>
	private void OnDrawGizmos() {
		if(projectedArea == null)
			return;

		// Save to recover later
		Matrix4x4 gizmosMatrixBackup = Gizmos.matrix;
		
		DrawDirection();
		
		// Dont draw if occluded
		if(HasOcclusion)
			return;
		
		Gizmos.matrix  = projectedArea.projectionMatrix;
		// The gizmos are drawn at the nearest depth scaled by 1.1 rather than on the plane through
		// center.
		float minZ     = projectedArea.minZ * 1.1f;
		DrawProjectedPoints(minZ);
		DrawProjectedArea(minZ);
		DrawCentroid(minZ);

		// Recover
		Gizmos.matrix = gizmosMatrixBackup;
	}

	private void DrawDirection() {
		Gizmos.color = HasOcclusion ? Color.red : Color.green;
		// Red when occluded and green otherwise; the ray has the same start, direction and length
		// as the occlusion raycast.
		Gizmos.DrawRay(center, -dragForceManager.Direction * occluderDistance);
	}

	private void DrawProjectedPoints(float minZ) {
		Gizmos.color = Color.cyan;
		foreach(Vector2 point in projectedArea.projectedPoints) {
			Vector3 extendedPoint = point;
			extendedPoint.z = minZ;
			Gizmos.DrawSphere(extendedPoint, 0.05f);
			// Each ray points along local -z, against the flow.
			Gizmos.DrawRay(extendedPoint, -Vector3.forward);
		}
	}

	private void DrawProjectedArea(float minZ) {
		Gizmos.color = Color.blue;
		IList<Vector2> finalHull = projectedArea.hull;
		int length = finalHull.Count;
		for(int i=0; i<length; i++) {
			Vector3 cur = finalHull[    i];
			// The last hull point joins back to the first to close the outline.
			Vector3 nex = finalHull[i == (length-1) ? 0 : (i+1)];
			cur.z = nex.z = minZ;
			Gizmos.DrawLine(cur, nex);
		}
	}

	private void DrawCentroid(float minZ) {
		Gizmos.color = Color.white;
		Vector3 centroidPosition = projectedArea.centroid;
		centroidPosition.z = minZ;
		Gizmos.DrawSphere(centroidPosition, 0.1f);
	}
	#endregion Unity: methods
}

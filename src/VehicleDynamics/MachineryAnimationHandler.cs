/*
 * Shared helpers that pose hydraulic parts of machines after their joints have moved. A plain
 * cylinder aims its axis at the link it pushes and puts the piston on the link; a telescopic one
 * aims the same way and then lays its stages end to end; a bellcrank takes the point where its two
 * arms meet from a triangle solver and points both arms at it.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public abstract class MachineryAnimationHandler
	{
		protected void UpdateCylinder(MachineryDescriptor.Cylinder cylinder)
		{
			// Calculamos de donde coge la fuerza
			Vector3 walkersLink = cylinder.link.position - cylinder.axis.position;
			// The up hint is perpendicular to the cylinder line and the axis's current right, so
			// turning toward the link does not roll the cylinder about its length.
			Vector3 lookUp = Vector3.Cross(walkersLink, cylinder.axis.right);
			cylinder.axis.LookAt(cylinder.link, lookUp);

			cylinder.piston.position = cylinder.link.position;
		}

		protected void UpdateBellcrank(MachineryDescriptor.Bellcrank bellcrank, TriangleSolver triangleSolver, Vector3 up, float bellcrankRotationCorrector)
		{
			// Calculamos las direcion para los brazos  

			Vector3 bellcrankPos = bellcrank.axis.position;
			float bellcrankLength = bellcrank.bellcrankLength;
			Vector3 bucketPos = bellcrank.bucketAxis.position;
			float bellcrankBucketLength = bellcrank.bellcrankBucketLength;

			// PointC serves as the joint where both arms meet; Dir, scaled by the corrector,
			// becomes the bellcrank axis's up.
			triangleSolver.Update(bellcrankPos, bellcrankLength, bucketPos, bellcrankBucketLength, up);
			Vector3 bellcrankCenter = triangleSolver.PointC;

			bellcrank.axis.LookAt(bellcrankCenter, bellcrankRotationCorrector * triangleSolver.Dir);
			bellcrank.bucketAxis.LookAt(bellcrankCenter, up);
		}

		protected void UpdateTelescopicCylinder(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
		{
			UpdateCylinder(telescopicCylinder);
			UpdatePistons(telescopicCylinder);
		}

		void UpdateCylinder(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
		{
			// Calculamos de donde coge la fuerza
			Vector3 walkersLink = telescopicCylinder.link.position - telescopicCylinder.axis.position;
			Vector3 lookUp = Vector3.Cross(walkersLink, telescopicCylinder.link.right);
			telescopicCylinder.axis.LookAt(telescopicCylinder.link, lookUp);
		}

		void UpdatePistons(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
		{
			Transform endPistonAnchor = telescopicCylinder.link;
			Transform startPistonAnchor = telescopicCylinder.axis.transform;

			for (int i = 0; i < telescopicCylinder.pistons.Length; i++)
			{
				MachineryDescriptor.Piston piston = telescopicCylinder.pistons[i];
				float distancePistonAnchors = Vector3.Distance(startPistonAnchor.position, endPistonAnchor.position);
				// Each stage starts at the previous stage's end; a shifting stage is capped by the
				// distance left to the link, e.g. length 0.5 with 0.3 left gives 0.3, while fixed
				// stages keep their length.
				float pistonLength = piston.canShift ? Mathf.Min(distancePistonAnchors, piston.length) :  piston.length;
				piston.t.position = startPistonAnchor.position + startPistonAnchor.forward * pistonLength;
				startPistonAnchor = piston.t;
			}
		}
	}
}

/*
 * Applies drag to a vehicle's rigidbody through the base drag class, using the vehicle size
 * query's world corners and center as its geometry. SetVehicle wires in the vehicle, size query,
 * rigidbody and the scene's DragForceManager, then CheckEnabled enables the component and runs
 * Init only when all three dependencies exist. Drag fades out near standstill, and the occlusion
 * raycast skips the vehicle's own colliders.
 */
using System.Linq;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
    public class VehicleDragForce : BaseDragForce, IVehicleReliant, ISerializedSettingsReceiver {

        VehicleBase vehicle;
        IVehicleSizeQuery vehicleSize;
        private Collider[] whiteList;
        private RaycastHit[] hits;

        public float minSpeed = 5.0f / 3.6f;

        private void Awake() {
            CheckEnabled();
        }

        protected void CheckEnabled() {
            // When called from Awake before SetVehicle, vehicleSize is still null, so the
            // component stays disabled until SetVehicle calls this again.
            bool enabled = rb != null && vehicleSize != null && dragForceManager != null;
            this.enabled = enabled;
            if (enabled) {
                Init();
            }
        }

        protected override void Init() {
            base.Init();
            GetColliderWhiteList();
            // RaycastNonAlloc reports at most these 8 hits, and any further hits are dropped.
            hits = new RaycastHit[8];
        }

        protected override Vector3[] GetVertices() {
            return vehicleSize.GetWorldCorners();
        }

        protected override Vector3 GetCenter() {
            return vehicleSize.GetCenter();
        }

        // overides the default behaviour to apply a gradual drag when vehicle speed comes closer to zero
        protected override void CalculateForce() {
            float s = vehicle.speed;
            // minSpeed is 5 km/h in m/s, about 1.39. A speed of 0.69 gives 0.5, speeds at or above
            // minSpeed clamp to 1, and negative speeds clamp to 0.
            float ratio = Mathf.InverseLerp(0.0f, minSpeed, s);
            float biasRatio = CommonTools.BiasedLerp(ratio, 0.3f);
            CorrectionFactor = biasRatio;
            base.CalculateForce();
        }

        protected override bool CalculateOcclusion() {
            // With no own colliders to skip, the base occlusion test is used.
            if (whiteList.Length == 0) {
                return base.CalculateOcclusion();
            }
            int hitsCount = Physics.RaycastNonAlloc(center, -fluidDirection, hits, occluderDistance, occluderLayers, QueryTriggerInteraction.Ignore);
            for (int i = 0; i < hitsCount; i++) {
                Collider c = hits[i].collider;
                bool isOk = false;
                for (int j = 0; j < whiteList.Length; j++) {
                    if (c == whiteList[j]) {
                        isOk = true;
                        break;
                    }
                }
                // The first hit outside the white list counts as occlusion. Having no hits, or
                // hitting only the vehicle's own colliders, returns false.
                if (isOk == false) {
                    return true;
                }
            }
            return false;
        }

        #region IVehicleReliant implementation
        public void SetVehicle(Vehicle v) {
            vehicle = v.VehicleBase;
            vehicleSize = v.GetInteriorComponent<IVehicleSizeQuery>();
            SetRigidbody(vehicle.cachedRigidbody);
            DragForceManager m = FindObjectOfType<DragForceManager>();
            SetDragForceManager(m);
            CheckEnabled();
        }
        #endregion

        private void GetColliderWhiteList() {
            // Keeps non-trigger, non-wheel colliders under the rigidbody that lie on occluder
            // layers, which are the ones the occlusion raycast could hit.
            whiteList = rb.GetComponentsInChildren<Collider>().Where((c) => { return !c.isTrigger && occluderLayers.IsLayerInLayerMask(c.gameObject.layer) && !(c is WheelCollider); }).ToArray();
        }

        #region ISerializedSettingsReceiver
        public void ApplySettings(ISerializedSettings settings) {
            asimetricDragCoefficient = settings.AsimetricDragCoefficient;
        }
        #endregion
    }
}

/*
 * Moves sand between a shovel's cargo container and the deformable terrain meshes it touches.
 * Trigger callbacks keep a per-mesh frame counter in _meshLifeCounter, which PurgeMeshes ages each
 * Update, so a mesh is kept only while contacts keep arriving. When the state is not HOLD, Update
 * calls Manipulate, which raises or lowers mesh vertices inside the collider box and returns a
 * signed cargo amount for the shovel. Inside a dumper unload zone, no mesh is touched and thrown
 * sand simply drains from the bucket. The respawn subscription made in Start is undone in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using Zenject;
using VehicleDynamics;

public class SandManipulator : MonoBehaviour {
	/// <summary>
	/// True while at least one terrain mesh is tracked; PurgeMeshes recomputes it each frame.
	/// </summary>
	public bool IsInSand;
	[SerializeField]
	public float m_AmmountPerSecMultiplier = 10.0f;
    [Zenject.Inject]
    VehicleDynamics.IVehicleService vehicleService;
	/// <summary>
	/// Set in Start as max cargo times m_AmmountPerSecMultiplier, so max 2 with multiplier 10 gives
	/// a rate of 20 per second.
	/// </summary>
	private float AmmountPerSec;
    public TContainerState _containerState = TContainerState.HOLD;
    private TContainerState _prevContainerState = TContainerState.HOLD;
    private float maxAccDig;
    private CCargoContainer _shovel;
    [SerializeField] protected Transform _floorRef;

    /// <summary>
    /// A mesh whose counter goes past this value is dropped, so it survives four Updates without a
    /// trigger refresh.
    /// </summary>
    private const int MESH_MAX_LIFE_IN_FRAMES = 3;

    /// <summary>
    /// Maps each touched terrain mesh to the number of Updates since its last trigger callback; 0
    /// means it was just refreshed.
    /// </summary>
    Dictionary<MeshController, int> _meshLifeCounter = new Dictionary<MeshController, int>();

    /// <summary>
    /// Set while inside a RockDumper or SandDumper zone; Manipulate then leaves every mesh
    /// untouched.
    /// </summary>
    bool isInDumperZone;
    
    void Start () {
	    _shovel = GetComponentInParent<CCargoContainer>();
        // A squared distance, compared against sqrMagnitude in Manipulate, reaching 1.5 times the
        // squared distance to the collider's bounds corner.
        radius = (GetComponent<Collider>().bounds.max - transform.position).sqrMagnitude * 1.5f;
        // Half extents of the box on its x and z axes, passed to the Contains check as the
        // footprint.
        d_x = GetComponent<BoxCollider>().size.x / 2.0f;
        d_y = GetComponent<BoxCollider>().size.z / 2.0f;
        maxAccDig = _shovel._maxCargo;
		AmmountPerSec = maxAccDig * m_AmmountPerSecMultiplier;

        // The copy the network spawns at the other station is not injected: only the digger of
        // the vehicle driven here follows its respawns.
        if (ObjectUtil.IsNotNull(vehicleService))
        {
            vehicleService.OnCompletedSpawn += OnRespawn;
        }
    }

    /// <summary>
    /// Drops the zone flag and all tracked meshes so contacts from before the respawn cannot
    /// linger.
    /// </summary>
    void OnRespawn()
    {
        isInDumperZone = false;
        _meshLifeCounter.Clear();
    }

    // Update is called once per frame
    protected virtual void Update () {
        // A positive result from Manipulate adds sand, and a negative one removes cargo of the
        // type the shovel already holds.
        if(_containerState != TContainerState.HOLD) {
            var deltaAngle = Manipulate();
            if(deltaAngle > 0) {
                _shovel.AddCargo(deltaAngle,TCargoType.Sand);
            }
            if(deltaAngle < 0) {
                _shovel.AddCargo(deltaAngle, _shovel.CargoType);
            }
        } 
        // Runs in every state, including HOLD, so meshes still age when the shovel is idle.
        PurgeMeshes();
        if(_containerState == TContainerState.DIGG) {
            Debug.DrawRay(transform.position, Vector2.down,Color.magenta);
        }else if(_containerState == TContainerState.THROW) {
            Debug.DrawRay(transform.position, Vector2.down,Color.green);
        }else {
            Debug.DrawRay(transform.position, Vector2.down,Color.grey);
        }

    }

    /// <summary>
    /// The first contact with a mesh only registers it at 0 and sets IsInSand, while a repeat
    /// contact is handled as a stay.
    /// </summary>
    void OnTriggerEnter(Collider col) {
        var rTerrainZone = col.GetComponent<UnloadZoneContainer>();
        if(ObjectUtil.IsNotNull(rTerrainZone)) {
            if(rTerrainZone._unloadZone == UnloadZone.RockDumper || rTerrainZone._unloadZone == UnloadZone.SandDumper) {
                isInDumperZone = true;
            }
        }

        var mController = col.GetComponent<MeshController>();
        if(mController == null) return;
        if(!_meshLifeCounter.ContainsKey(mController)) {
            _meshLifeCounter[mController] = 0;
            IsInSand = true;
            return;
        }
        OnTriggerStay(col);
    }

    /// <summary>
    /// Resets the counter of a known mesh, or registers an unknown one through OnTriggerEnter,
    /// which returns before calling back here.
    /// </summary>
    void OnTriggerStay(Collider col) {

        var mController = col.GetComponent<MeshController>();
        if(mController == null) return;
        if(_meshLifeCounter.ContainsKey(mController)) {
            _meshLifeCounter[mController] = 0;
        } else {
            OnTriggerEnter(col);
        }

    }

    /// <summary>
    /// Leaving a dumper zone clears the flag, and leaving a mesh forgets it at once instead of
    /// waiting for the purge.
    /// </summary>
    void OnTriggerExit(Collider col) {
        var rTerrainZone = col.GetComponent<UnloadZoneContainer>();
        if(ObjectUtil.IsNotNull(rTerrainZone)) {
            if(rTerrainZone._unloadZone == UnloadZone.RockDumper || rTerrainZone._unloadZone == UnloadZone.SandDumper) {
                isInDumperZone = false;
            }
        }

        var mController = col.GetComponent<MeshController>();
        if(mController == null) return;
        _meshLifeCounter.Remove(mController);
    }

    void PurgeMeshes() {

        // Keys are copied first, since writing to the dictionary while enumerating its keys would
        // throw.
        var meshes = _meshLifeCounter.Keys.ToList();
        foreach(var mesh in meshes) {
            _meshLifeCounter[mesh]++;
        }

        // A mesh refreshed to 0 reaches 4 after four Updates with no trigger callback, exceeds 3,
        // and is removed.
        var deathRow =_meshLifeCounter.Where(pair => pair.Value > MESH_MAX_LIFE_IN_FRAMES).ToArray();
        foreach(var mesh in deathRow) {
            _meshLifeCounter.Remove(mesh.Key);
        }

        IsInSand = _meshLifeCounter.Count > 0;
    }

    /// <summary>
    /// Reusable scratch fields, overwritten on each Manipulate call and not meaningful between
    /// calls.
    /// </summary>
    float sandDigged = 0;
    float accDigg = 0;
    float distance;
    Vector3[] vertices;
    Vector3 pos;
    int lenght;
    Vector3 position;
    MeshController auxMeshController;
    MeshFilter auxMeshFilter;
    Mesh auxMesh;

    /// <summary>
    /// Returns -accDigg. Digging only adds non-positive amounts, so the result is zero or positive,
    /// and throwing adds positive ones, so it is negative. Only the upper clamp at maxAccDig
    /// exists, which caps one frame's throw.
    /// </summary>
    private 
        float Manipulate() {
            // >0 sand is added to the bucket
            // <0 sand is removed
            sandDigged = 0;
            accDigg = 0;
            position = this.transform.position;
            var deltaSand = 0.0f;

            // With no mesh, or inside a dumper zone, only the else branch runs.
            if (_meshLifeCounter.Count > 0 && !isInDumperZone)
            {
                foreach (MeshController element in _meshLifeCounter.Keys)
                {
                    auxMeshFilter = element.getHighResMeshFilter();
                    auxMesh = auxMeshFilter.mesh;
                    vertices = auxMesh.vertices;
                    lenght = vertices.Length;
                    pos = auxMeshFilter.transform.position;

                    for (int i = 0; i < lenght; ++i)
                    {
                        // Vertices are offset by the filter's transform position only, so rotation
                        // and scale of the mesh are not applied.
                        m_tPos = vertices[i] + pos;
                        // A vertex above the shovel is clamped down to the shovel's height for the
                        // box test.
                        if (m_tPos.y > position.y)
                        {
                            m_tPos2.Set(m_tPos.x, position.y, m_tPos.z);
                        }
                        else
                        {
                            m_tPos2 = m_tPos;
                        }

                        // A vertex counts only when it is inside the squared radius and the
                        // Contains check accepts its clamped copy, which also yields distance.
                        if (((m_tPos - position).sqrMagnitude < radius) && (m_tPos2.Contains(out distance, this.transform, d_x, d_y, true)))
                        {
                            // Lowers the clamped point by distance plus 0.11 before it is used for
                            // the dig depth.
                            m_tPos2.Set(m_tPos2.x, m_tPos2.y - distance - 0.11f, m_tPos2.z);

                            if (_containerState == TContainerState.THROW && _shovel.CargoType == TCargoType.Sand)
                            {
                                deltaSand = AmmountPerSec;
                            }
                            if (_containerState == TContainerState.DIGG && IsInSand)
                            {
                                deltaSand = -(m_tPos2.y - pos.y) * AmmountPerSec; // Artificial density correpsonde to the depth we press the bukcet over the surface
                                // Positive values are cut to 0, so digging never removes cargo.
                                if (deltaSand > 0)
                                {
                                    deltaSand = 0;
                                }
                            }
                            // Throwing changes only vertices at or below the floor reference while
                            // carrying sand, and digging changes only vertices at or above it.
                            if ((GetContainerState() == TContainerState.THROW && m_tPos.y <= _floorRef.position.y && _shovel.CargoType == TCargoType.Sand) ||
                                 (GetContainerState() == TContainerState.DIGG && m_tPos.y >= _floorRef.position.y))
                            {
                                // The mesh change is scaled by maxAccDig: deltaSand -10, maxAccDig
                                // 2 and a deltaTime of 0.02 pass -0.1, while accDigg moves by
                                // -0.2.
                                element.AddOrRemovePointInMesh(vertices[i], deltaSand / maxAccDig * Time.deltaTime, true);
                                {
                                    sandDigged = deltaSand * Time.deltaTime;
                                    accDigg += sandDigged;
                                }
                            }
                            if (accDigg > maxAccDig)
                            {
                                accDigg = maxAccDig;
                            }
                        }
                    }

                }
            } else {
                // Throwing sand into a dumper or empty air still drains the bucket, for example 20
                // × 0.02 = 0.4 per frame, which the caller removes as cargo.
                if(_containerState == TContainerState.THROW && _shovel.CargoType == TCargoType.Sand) {
                    sandDigged = AmmountPerSec * Time.deltaTime;
                    accDigg += sandDigged;
                    if(accDigg > maxAccDig) accDigg = maxAccDig;
                }
            }

            return -accDigg;
        }

    Vector3 m_tPos;
    Vector3 m_tPos2;
    float radius;
    float d_x;
    float d_y;

    public void SetContainerState(TContainerState state) {
        _containerState = state;
    }

    public TContainerState GetContainerState()
    {
        return _containerState;
    }

    /// <summary>
    /// Undoes the subscription made in Start, so the service does not keep a handler on a destroyed
    /// object.
    /// </summary>
    private void OnDestroy() {
        if (ObjectUtil.IsNotNull(vehicleService))
        {
            vehicleService.OnCompletedSpawn -= OnRespawn;
        }

    }

}

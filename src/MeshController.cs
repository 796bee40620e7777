/*
 * Builds and maintains one tile of a deformable sand terrain from a height grid shared with its
 * parent DeformableMeshZone. Initialize creates a high-res child mesh, a hidden low-res child mesh
 * and a separate collider mesh. Create_Mesh then fills them from VertexArray at offset (ini_X,
 * ini_Y) and stores each vertex's modification value in the colour alpha. Each mUpdate call eases
 * the high-res vertices toward the current heights over a countdown held in frame, lines that
 * countdown up with neighbouring tiles and rebuilds the low-res copy, while the collider is
 * refreshed on a delay. Edits go the other way: points and quads are turned into vertex indices
 * and forwarded to the parent zone, which owns the height data.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;

public class MeshController : MonoBehaviour
{
    #region PublicVariables
    public float    Length_X;   //longitud X de cada unidad del terreno
    public float    Width_Y;    //longtud Z de cada unidad del terreno
    public int      Num_X;      //unidades en X
    public int      Num_Y;      //unidades en Y
    public int ini_X;           //indice del vertice en VertexArray
    public int ini_Y;           //idnice del vertice en VertexArray 
    public int frame    = 1;    //Temporizador para aplicar los cambios del terrero automaticamente
    public int lowResFactor = 10;
    public int MaxFrame = 10;   //Duracion de la ejecucion del temporizador
    public int Tiles;           //tiles = (num_x-1)*(num_y-1)
    public int Num_Tri;
    public int Mesh_ID;
    /// <summary>
    /// Zone that owns the shared height arrays; set by Initialize or mStart, and it receives the
    /// edits this tile forwards.
    /// </summary>
    public DeformableMeshZone mParent;
    /// <summary>
    /// Tiles whose frame countdown mUpdate lines up with this one's; Initialize and mStart create
    /// it empty.
    /// </summary>
    public List<MeshController> mNeighbors;
    public HashSet<long> R_Triangles;
    public HashSet<long> G_Triangles;
    public HashSet<long> Y_Triangles;
    public HashSet<long> B_Triangles;

    public enum NeighborSides { SE = 0, S, SO, E, O, NE, N, NO }
    [SerializeField]
    public enum Side { R, Y, G, B }
    #endregion

    #region privateVariables
    private GameObject highResTile;
    private GameObject lowResTile;
    private MeshController meshController;
    private MeshFilter highResMeshFilter;
    private MeshFilter lowResMeshFilter;
    private Mesh highResMesh;
    private Mesh lowResMesh;
    private Mesh lowResMeshCol;
    private MeshCollider coll;
    /// <summary>
    /// High-res vertex positions in row-major order, index i * Num_X + j, with row i along local z
    /// and column j along local x; mUpdate reloads it from the mesh and writes it back.
    /// </summary>
    public Vector3[] vertices;
    /// <summary>
    /// Border ring of the grid with 4 * Num_X - 4 entries: the first row, then the left and right
    /// vertex of each middle row in pairs, then the last row. For a 5 by 5 grid, row 0 fills 0..4,
    /// rows 1..3 fill 5..10 and row 4 fills 11..15.
    /// </summary>
    public Vector3[] Seamsvertices;
    private Vector3[] vertices_col;
    private Vector2[] uv;
    private Vector2[] uv2;
    private int[] triangles;
    private int[] triangles_col;
    private Vector3[] normals;
    private Vector3[] tan1;
    private Vector3[] tan2;
    private Vector4[] tangents;
    private float ColorModFactor;   //Factor de mdoficacion de color. Ayuda a aplicar las modificaciones de color de los vertices de forma progresiva, ni golpe de efecto sin mas.
    private bool ColorModFactorUpdating;
    /// <summary>
    /// Set through Set_Dirty, which only reacts to changes; mUpdate clears it directly at the end
    /// of an easing run.
    /// </summary>
    public bool dirty;           //Flag collider actualizado
    /// <summary>
    /// Collider grid step as a fraction of the tile side, copied from the zone's ColliderFactor;
    /// 0.25 samples every quarter of the rows and columns.
    /// </summary>
    public float col_factor;
    /// <summary>
    /// True while an UpdateCollider call is scheduled, so repeated requests within the 0.5 s delay
    /// do not stack.
    /// </summary>
    private bool updatingCol = false;

    public Vector3 position;
    /// <summary>
    /// Local tile extent that GetVertex uses to skip the half of the grid a quad cannot reach.
    /// </summary>
    public Vector3 render_size;
    public bool LOD_Enabled;
    
    private Material _graphicMaterial;
    
    private PhysicMaterial _physicMaterial;
    /// <summary>
    /// Per-vertex colours from Create_Mesh, with the modification value in alpha;
    /// UpdateMeshByVertexArray reapplies this array, while mUpdate builds its own local one.
    /// </summary>
    private Color[] auxVertexModColor;
    #endregion

    #region Getters&Setters
    public Material GraphicMaterial
    {
        get
        {
            return _graphicMaterial;
        }
        // Both child renderers receive the material, so the filters created by Initialize must
        // exist before this is set.
        set
        {
            highResMeshFilter.GetComponent<Renderer>().sharedMaterial = value;
            lowResMeshFilter.GetComponent<Renderer>().sharedMaterial = value;
            _graphicMaterial = value;
        }
    }
    public PhysicMaterial PhysicMaterial
    {
        get
        {
            return _physicMaterial;
        }
        // Stored as well as applied, so Create_Mesh can give the same material to the collider it
        // adds later.
        set
        {
            if (this.GetComponent<Collider>() != null)
                this.GetComponent<Collider>().sharedMaterial = value;
            _physicMaterial = value;
        }
    }
    public Mesh HighResMesh
    {
        get { return highResMesh; }
        set { highResMesh = value; }
    }
    public Mesh LowResMesh
    {
        get { return lowResMesh; }
    }
    public MeshFilter HighResMeshFilter
    {
        get { return highResMeshFilter; }
    }
    public MeshFilter LowResMeshFilter
    {
        get { return lowResMeshFilter; }
    }
    #endregion

    #region MonoProperties
    void Awake()
    {
    }
    #endregion

    #region MeshInit
    /// <summary>
    /// Same setup as the second half of Initialize, but it finds the zone through the transform
    /// parent; the child tiles and lowResMeshCol that Initialize creates must already exist.
    /// </summary>
    public void mStart(ref float[,] VertexArray, ref VextexModification[,] VertexModified, int ini_x, int ini_y)
    {
        highResTile.name = this.name + "_highRes";
        lowResTile.name = this.name + "_lowRes";

        mParent = this.gameObject.transform.parent.gameObject.GetComponent<DeformableMeshZone>();
        col_factor = mParent.ColliderFactor;

        mNeighbors = new List<MeshController>();
        R_Triangles = new HashSet<long>();
        G_Triangles = new HashSet<long>();
        Y_Triangles = new HashSet<long>();
        B_Triangles = new HashSet<long>();

        // Two triangles per cell of a square grid: Num_X = 11 gives 10 * 10 * 2 = 200.
        Num_Tri = Num_X - 1;
        Num_Tri *= Num_Tri;
        Num_Tri *= 2;

        highResMesh = highResMeshFilter.mesh;
        highResMesh.Clear();

        this.gameObject.tag = "TileMesh";
        this.gameObject.layer = LayerMask.NameToLayer("P_SandTerrain");

        ini_X = ini_x;
        ini_Y = ini_y;

        Create_Mesh(ref VertexArray, ref VertexModified);
    }
    /// <summary>
    /// Fills every per-vertex array from the shared height and modification grids. It builds the
    /// full triangle list and a coarser collider triangle list over the same vertices, then adds
    /// the MeshCollider that uses lowResMeshCol.
    /// </summary>
    void Create_Mesh(ref float[,] VertexArray, ref VextexModification[,] VertexModified)
    {
        vertices = new Vector3[Num_X * Num_Y];
        auxVertexModColor = new Color[Num_X * Num_Y];
        uv = new Vector2[Num_X * Num_Y];
        uv2 = new Vector2[Num_X * Num_Y];
        tan1 = new Vector3[Num_X * Num_Y];
        tan2 = new Vector3[Num_X * Num_Y];
        tangents = new Vector4[Num_X * Num_Y];
        normals = new Vector3[Num_X * Num_Y];

        // Mesh copies arrays on assignment, so these early assignments only size the meshes with
        // zeroed data; the filled arrays are assigned again after the loop.
        highResMesh.vertices = vertices;
        lowResMeshCol.vertices = vertices;
        highResMesh.uv = uv;

        Seamsvertices = new Vector3[4 * Num_X - 4];

        for (int i = 0; i < Num_Y; i++)
        {
            for (int j = 0; j < Num_X; j++)
            {
                // Row i maps to the first index of the shared grid and column j to the second,
                // both offset by the tile's start indices; x and z scale by the cell sizes and y
                // is the stored height.
                vertices[i * Num_X + j] = new Vector3(j * Length_X, VertexArray[ini_X + i, ini_Y + j], i * Width_Y);
                uv2[i * Num_X + j] = new Vector2((float)j / (float)(Num_X - 1), (float)i / (float)(Num_Y - 1));
                uv[i * Num_X + j] = new Vector2(((float)j / (1.0f * (Num_X - 1))), ((float)i / (1.0f * (Num_Y - 1))));
                // Only the alpha channel carries data: the vertex's current modification value.
                auxVertexModColor[i * Num_X + j] = new Color(0, 0, 0, VertexModified[ini_X + i, ini_Y + j].actualValue);

                if (i == 0) //1ª fila
                {
                    Seamsvertices[j] = vertices[j];
                }
                else if (i == Num_Y - 1) //última fila
                {
                    Seamsvertices[j + 2 * (Num_Y - 2) + Num_X] = vertices[i * Num_X + j];
                }
                else if (j == 0 || j == Num_X - 1)
                {
                    // (int)(j / (Num_X - 1)) is 0 for the left edge and 1 for the right, so the
                    // two edge vertices of each middle row sit side by side.
                    Seamsvertices[Num_X + 2 * (i - 1) + (int)(j / (Num_X - 1))] = vertices[i * Num_X + j];
                }
            }
        }
        highResMesh.colors = auxVertexModColor;
        highResMesh.vertices = vertices;
        lowResMeshCol.vertices = vertices;
        highResMesh.uv = uv;

        int index_triangle = 0;

        triangles = new int[(Num_X - 1) * (Num_Y - 1) * 6];
        for (int i = 0; i < Num_Y - 1; i++)
        {
            for (int j = 0; j < Num_X - 1; j++)
            {
                // Each cell splits into (bottom-left, top-left, bottom-right) and (top-left,
                // top-right, bottom-right), both with the same winding.
                triangles[index_triangle++] = (i + 0) * Num_X + (j + 0);
                triangles[index_triangle++] = (i + 1) * Num_X + (j + 0);
                triangles[index_triangle++] = (i + 0) * Num_X + (j + 1);

                triangles[index_triangle++] = (i + 1) * Num_X + (j + 0);
                triangles[index_triangle++] = (i + 1) * Num_X + (j + 1);
                triangles[index_triangle++] = (i + 0) * Num_X + (j + 1);
            }
        }
        // The collider grid walks the 0..1 range in col_factor steps and maps each step back to a
        // high-res row and column, so it reuses the full vertex array with fewer triangles. With
        // col_factor 0.25 on a 9 by 9 grid, the array holds 4 * 4 * 6 = 96 indices, and i_iter
        // 0.25 with j_iter 0.5 gives row 2, column 4, index 2 * 9 + 4 = 22.
        int index_coltri = 0;
        double i_iter = 0;
        double j_iter = 0;
        double col_Step = (double)col_factor;
        double col_x = Num_X - 1;
        double col_y = Num_Y - 1;
        float aux_width_y = 1.0f / col_factor + 1.0f;
        float aux_length_x = 1.0f / col_factor + 1.0f;
        triangles_col = new int[((int)aux_width_y - 1) * ((int)aux_length_x - 1) * 6];
        while (i_iter < 1.0)
        {
            j_iter = 0;
            // The length check stops writing if accumulated rounding leaves i_iter just under 1.0
            // and starts an extra row pass.
            while (j_iter < 1.0 && index_coltri < triangles_col.Length)
            {
                ////triángulo
                triangles_col[index_coltri++] = (int)((int)(col_y * (i_iter)) * Num_X + col_x * j_iter);
                triangles_col[index_coltri++] = (int)((int)(col_y * (i_iter + col_Step)) * Num_X + col_x * j_iter);
                triangles_col[index_coltri++] = (int)((int)(col_y * i_iter) * Num_X + col_x * (j_iter + col_Step));

                //triángulo2
                triangles_col[index_coltri++] = (int)((int)(col_y * (i_iter + col_Step)) * Num_X + col_x * j_iter);
                triangles_col[index_coltri++] = (int)((int)(col_y * (i_iter + col_Step)) * Num_X + col_x * (col_Step + j_iter));
                triangles_col[index_coltri++] = (int)((int)(col_y * i_iter) * Num_X + col_x * (j_iter + col_Step));

                j_iter += col_Step;
            }
            i_iter += col_Step;
        }
        highResMesh.triangles = triangles;
        lowResMeshCol.triangles = triangles_col;

        // Initial normals point straight up; recalculateNormalsUpdate replaces them once mUpdate
        // runs.
        for (int i = 0; i < normals.Length; i++)
            normals[i] = Vector3.up;

        highResMesh.normals = normals;
        recalculateTangentsUpdate();

        //Create the collider
        coll = this.gameObject.AddComponent<MeshCollider>();
        coll.sharedMesh = null;
        coll.sharedMesh = lowResMeshCol;
        coll.sharedMesh.RecalculateBounds();
        coll.sharedMaterial = _physicMaterial;
    }
    #endregion

    #region MeshUpdate
    /// <summary>
    /// Reacts only when the flag changes. Becoming dirty schedules one delayed UpdateCollider
    /// unless one is already pending; the call is made by method name, so renaming the method
    /// breaks it. Any change restarts the easing countdown at MaxFrame.
    /// </summary>
    public void Set_Dirty(bool _dirty)
    {
        if (dirty != _dirty)
        {
            dirty = _dirty;
            if (dirty && !updatingCol)
            {
                Invoke("UpdateCollider", 0.5f);
                updatingCol = true;
                if (highResMesh)
                    highResMesh.RecalculateBounds();
            }
            frame = MaxFrame;
        }
    }
    /// <summary>
    /// Runs one step of a countdown. While frame is 1 or more, each vertex moves 1/frame of its
    /// remaining gap to the target height, so it arrives exactly when frame is 1: from y = 2 toward
    /// 0 with frame 4, the steps give 1.5, 1.0, 0.5, 0. The next call, with frame 0, finalizes
    /// normals, bounds and the collider. After that frame goes negative, and neither branch runs
    /// until Set_Dirty resets it.
    /// </summary>
    public void mUpdate(ref float[,] VertexArray, ref VextexModification[,] VertexModified)
    {

        if (frame >= 1)
        {
            Color[] auxVertexModColor = new Color[Num_X * Num_Y];

            // Here, it compares the state of all the closest neighboors for each mesh.
            for (int i = 0; i < mNeighbors.Count; i++)
            {
                // Brings any neighbour whose countdown is at or above this tile's down to the same
                // value.
                if (frame <= mNeighbors[i].frame)
                {
                    frame = mNeighbors[i].frame = frame;
                }
            }

            // Starts from the positions the mesh currently shows, so each step continues from the
            // last one.
            vertices = highResMesh.vertices;
            Seamsvertices = new Vector3[4 * Num_X - 4];
            for (int i = 0; i < Num_Y; i++)
            {
                for (int j = 0; j < Num_X; j++)
                {

                    // frame is at least 1 in this branch, so this is the share of the remaining
                    // gap to close on this step.
                    float z = (vertices[i * Num_X + j].y - VertexArray[ini_X + i, ini_Y + j]) / (1.0f * frame);

                    vertices[i * Num_X + j] = new Vector3(j * Length_X, vertices[i * Num_X + j].y - z, i * Width_Y);

                    // The local colour array starts with zero alpha, so only positive modification
                    // values are written and every other vertex stays (0,0,0,0).
                    if (VertexModified[ini_X + i, ini_Y + j].actualValue > auxVertexModColor[i * Num_X + j].a)
                    {
                        auxVertexModColor[i * Num_X + j] = new Color(0, 0, 0, VertexModified[ini_X + i, ini_Y + j].actualValue);
                    }

                    if (i == 0) //1ª fila
                    {
                        Seamsvertices[j] = vertices[j];
                    }
                    else if (i == Num_Y - 1) //última fila
                    {
                        Seamsvertices[j + 2 * (Num_Y - 2) + Num_X] = vertices[i * Num_X + j];
                    }
                    else if (j == 0 || j == Num_X - 1)
                    {
                        Seamsvertices[Num_X + 2 * (i - 1) + (int)(j / (Num_X - 1))] = vertices[i * Num_X + j];
                    }
                }
            }
            highResMesh.MarkDynamic();
            highResMesh.vertices = vertices;
            highResMesh.colors = auxVertexModColor;
            // Puts the visible child on layer 0, Unity's Default layer.
            highResTile.layer = 0;

            recalculateNormalsUpdate();
            recalculateTangentsUpdate();

            // The low-res copy is rebuilt from the updated vertices on every easing step.
            UpdateLowMesh();
        }
        // Finalize pass: blends colours from prevValue to actualValue by ColorModFactor, which
        // this branch then resets to 0, and makes sure a collider refresh is pending.
        if (frame == 0)
        {
            Color[] auxVertexModColor = new Color[Num_X * Num_Y];

            for (int i = 0; i < Num_Y; i++)
            {
                for (int j = 0; j < Num_X; j++)
                {
                    if (VertexModified[ini_X + i, ini_Y + j].actualValue > auxVertexModColor[i * Num_X + j].a)
                    {
                        auxVertexModColor[i * Num_X + j] = new Color(0, 0, 0, (Mathf.Lerp(VertexModified[ini_X + i, ini_Y + j].prevValue, VertexModified[ini_X + i, ini_Y + j].actualValue, ColorModFactor)));
                    }
                }
            }
            highResMesh.colors = auxVertexModColor;

            if (!updatingCol)
            {
                Invoke("UpdateCollider", 0.5f);
                updatingCol = true;
            }

            highResMesh.MarkDynamic();
            highResMesh.vertices = vertices;
            highResMesh.colors = auxVertexModColor;
            // Unity's RecalculateNormals replaces the computed normals from the easing steps on
            // this last pass.
            highResMesh.RecalculateNormals();
            recalculateTangentsUpdate();
            highResMesh.RecalculateBounds();
            frame = 0;
            ColorModFactor = 0;
            dirty = false;

            lowResMesh.RecalculateNormals();
        }
        // The decrement runs on every call, so frame keeps falling below zero between edits.
        frame--;
    }
    //Recalcula las tanjetes del mesh
    void recalculateTangentsUpdate()
    {
        // Each tangent is the forward difference to the next vertex along x, with w = 1. The last
        // column uses the backward difference, and a grid too narrow for either keeps a zero
        // tangent.
        for (int x = 0; x < Num_X; x++)
        {
            for (int z = 0; z < Num_Y; z++)
            {

                Vector3 tangent = Vector3.zero;

                if (x < Num_X - 1)
                {
                    tangent = vertices[z * Num_X + x + 1] - vertices[z * Num_X + x];
                }
                else if (x - 1 > 0)
                {
                    tangent = vertices[z * Num_X + x] - vertices[z * Num_X + x - 1];
                }
                tangents[z * Num_X + x] = new Vector4(tangent.x, tangent.y, tangent.z, 1);
            }
        }
        highResMesh.tangents = tangents;
    }
    /// <summary>
    /// Crosses the edge toward the next row (along z) with the edge toward the next column (along
    /// x). On flat ground, Cross((0,0,Width_Y), (Length_X,0,0)) gives (0, Length_X * Width_Y, 0),
    /// so normals point up but are not unit length. The last column and last row use the edges one
    /// step back.
    /// </summary>
    void recalculateNormalsUpdate() //Coger vertices de dos en dos calcular normal y hacer el cross
    {
        for (int x = 0; x < Num_X; x++)
        {
            for (int z = 0; z < Num_Y; z++)
            {
                Vector3 normal = Vector3.zero;
                Vector3 Vertical = Vector3.forward;
                Vector3 Horizontal = Vector3.left;
                if (x < Num_X - 1)
                {
                    Vertical = vertices[z * Num_X + x + 1] - vertices[z * Num_X + x];
                    if (z < Num_Y - 1)
                    {
                        Horizontal = vertices[(z + 1) * Num_X + x] - vertices[z * Num_X + x];
                    }
                    else if (z - 1 > 0)
                    {
                        Horizontal = vertices[z * Num_X + x] - vertices[(z - 1) * Num_X + x];
                    }
                    normal = Vector3.Cross(Horizontal, Vertical);
                }
                else if (x - 1 > 0)
                {
                    Vertical = vertices[z * Num_X + x] - vertices[z * Num_X + x - 1];
                    if (z < Num_Y - 1)
                    {
                        Horizontal = vertices[(z + 1) * Num_X + x - 1] - vertices[z * Num_X + x - 1];
                    }
                    else if (z - 1 > 0)
                    {
                        Horizontal = vertices[z * Num_X + x - 1] - vertices[(z - 1) * Num_X + x - 1];
                    }
                    normal = Vector3.Cross(Horizontal, Vertical);
                }
                normals[z * Num_X + x] = normal;
            }
        }

        highResMesh.normals = normals;
    }
    /// <summary>
    /// Runs 0.5 s after Set_Dirty or the finalize pass schedules it. It copies the current high-res
    /// vertices into the collider mesh and reassigns that mesh after clearing sharedMesh, so the
    /// MeshCollider takes the new positions; the collider triangles still index the same grid.
    /// </summary>
    void UpdateCollider()
    {
        updatingCol = false;
        coll.sharedMesh = null;
        Destroy(coll.sharedMesh);
        lowResMeshCol.vertices = highResMesh.vertices;
        coll.sharedMesh = lowResMeshCol;
    }
    /// <summary>
    /// Reads the arrays left by the last tangent or normal pass, using the i * Num_X + j layout.
    /// </summary>
    public Vector4 Get_Tangent(long a)
    {
        return tangents[a];
    }
    public Vector4 Get_Normal(long a)
    {
        return normals[a];
    }
    #endregion

    #region MeshModifiers
    /// <summary>
    /// Rounds a local point to grid steps and forwards the resulting vertex index to the zone,
    /// returning the zone's result. The x step is multiplied by Num_X and the z step is added: with
    /// Length_X = Width_Y = 0.5 and Num_X = 11, the point (1.0, _, 1.5) gives 2 * 11 + 3 = 25.
    /// </summary>
    public float SetPointInMesh(Vector3 relativePoint, float value_of_digg, bool smooth = false)
    {
        return mParent.SetPoint(Mesh_ID, Mathf.RoundToInt(relativePoint.x / Length_X) * Num_X + Mathf.RoundToInt(relativePoint.z / Width_Y), value_of_digg, smooth);
    }
    /// <summary>
    /// Same index rule as SetPointInMesh, forwarded to AddOrRemoveInPoint with no result.
    /// </summary>
    public void AddOrRemovePointInMesh(Vector3 relativePoint, float value_of_digg, bool smooth = false)
    {
        mParent.AddOrRemoveInPoint(Mesh_ID, Mathf.RoundToInt(relativePoint.x / Length_X) * Num_X + Mathf.RoundToInt(relativePoint.z / Width_Y), value_of_digg, smooth);
    }
    /// <summary>
    /// Passes the quad corners and their tile ids straight to the zone, together with this tile's
    /// id.
    /// </summary>
    public void ThrowSandOnVertex(Vector3 center_pos, Vector3 NE, int mesh_id_NE, Vector3 NW, int mesh_id_NW, Vector3 SE, int mesh_id_SE, Vector3 SW, int mesh_id_SW, float value_of_digg)
    {
        mParent.ThrowSandOnVertex(Mesh_ID, center_pos, NE, mesh_id_NE, NW, mesh_id_NW, SE, mesh_id_SE, SW, mesh_id_SW, value_of_digg);
    }
    /// <summary>
    /// Converts the four world-space corners into local space and calls SetPointInMesh on each
    /// vertex inside the quad, testing the triangles SW-SE-NW and SE-NE-NW. If all four corners lie
    /// on one side of the middle of render_size on an axis, the search skips the other half of the
    /// grid.
    /// </summary>
    public void GetVertex(Vector3 NE, Vector3 NW, Vector3 SE, Vector3 SW, float value_of_digg)
    {
        Vector3 aux_NE = this.transform.InverseTransformPoint(NE);
        Vector3 aux_NW = this.transform.InverseTransformPoint(NW);
        Vector3 aux_SW = this.transform.InverseTransformPoint(SW);
        Vector3 aux_SE = this.transform.InverseTransformPoint(SE);
        long count = 0;
        int y1;                //caso sur
        int y2;                //caso norte
        int x1;                //caso este
        int x2;                //caso oeste
        if (aux_NE.x > render_size.x / 2 && aux_NW.x > render_size.x / 2 && aux_SE.x > render_size.x / 2 && aux_SW.x > render_size.x / 2)
        {
            x1 = Num_X / 2;
        }
        else
        {
            x1 = 0;
        }
        if (aux_NE.x < render_size.x / 2 && aux_NW.x < render_size.x / 2 && aux_SE.x < render_size.x / 2 && aux_SW.x < render_size.x / 2)
        {
            x2 = Num_X / 2;
        }
        else
        {
            x2 = 0;
        }
        if (aux_NE.z > render_size.z / 2 && aux_NW.z > render_size.z / 2 && aux_SE.z > render_size.z / 2 && aux_SW.z > render_size.z / 2)
        {
            y1 = Num_Y / 2;
        }
        else
        {
            y1 = 0;
        }
        if (aux_NE.z < render_size.z / 2 && aux_NW.z < render_size.z / 2 && aux_SE.z < render_size.z / 2 && aux_SW.z < render_size.z / 2)
        {
            y2 = Num_Y / 2;
        }
        else
        {
            y2 = 0;
        }
        // x1 and y1 trim the start of the loops, and x2 and y2 trim the end; with Num_X = 11 and
        // every corner past the x midpoint, only columns 5..10 are tested.
        int val;
        for (int i = y1; i < Num_Y - y2; i++)
        {
            for (int j = x1; j < Num_X - x2; j++)
            {
                val = signo_area(new Vector2(vertices[i * Num_X + j].x, vertices[i * Num_X + j].z), new Vector2(aux_SW.x, aux_SW.z), new Vector2(aux_SE.x, aux_SE.z)) +
                      signo_area(new Vector2(vertices[i * Num_X + j].x, vertices[i * Num_X + j].z), new Vector2(aux_SE.x, aux_SE.z), new Vector2(aux_NW.x, aux_NW.z)) +
                      signo_area(new Vector2(vertices[i * Num_X + j].x, vertices[i * Num_X + j].z), new Vector2(aux_NW.x, aux_NW.z), new Vector2(aux_SW.x, aux_SW.z));
                // A sum of 3 or -3 means the point lies on the same side of all three edges.
                // Points on an edge count as positive, so a vertex on the shared NW-SE diagonal
                // can pass both tests and be edited twice.
                if (val == 3 || val == -3)
                {
                    count++;
                    SetPointInMesh(vertices[i * Num_X + j], value_of_digg);
                }
                val = signo_area(new Vector2(vertices[i * Num_X + j].x, vertices[i * Num_X + j].z), new Vector2(aux_SE.x, aux_SE.z), new Vector2(aux_NE.x, aux_NE.z)) +
                      signo_area(new Vector2(vertices[i * Num_X + j].x, vertices[i * Num_X + j].z), new Vector2(aux_NE.x, aux_NE.z), new Vector2(aux_NW.x, aux_NW.z)) +
                      signo_area(new Vector2(vertices[i * Num_X + j].x, vertices[i * Num_X + j].z), new Vector2(aux_NW.x, aux_NW.z), new Vector2(aux_SE.x, aux_SE.z));
                if (val == 3 || val == -3)
                {
                    count++;
                    SetPointInMesh(vertices[i * Num_X + j], value_of_digg);
                }
            }
        }
    }
    /// <summary>
    /// Sign of the shoelace determinant of P0, P1, P2: 1 for counter-clockwise or collinear points,
    /// -1 for clockwise. For P0 (0,0), P1 (1,0), P2 (0,1) the area term is 1, so it returns 1.
    /// </summary>
    int signo_area(Vector2 P0, Vector2 P1, Vector2 P2)
    {
        float area = 1f * P1.x * P2.y + 1f * P2.x * P0.y + 1f * P0.x * P1.y - 1f * P1.x * P0.y - 1f * P0.x * P2.y - 1f * P2.x * P1.y;
        if (area >= 0)
            return 1;
        return -1;
    }
    #endregion

    #region MeshLOD_Control

    void UpdateLowMesh()
    {
        CreateLowPolyMesh();
    }
    /// <summary>
    /// Samples every fifth high-res vertex into a _x by _x grid, adding a last row and column at
    /// the grid edge when Num_X - 1 is not a multiple of 5. Num_X = 21 gives 5 by 5; Num_X = 23
    /// gives 6 by 6, whose last row maps to high-res row 4 * 5 + 2 = 22. Rows also use Num_X, so
    /// the tile is taken to be square.
    /// </summary>
    void CreateLowPolyMesh()
    {
        int factor = 5;
        int restX = 0;
        int restY = 0;
        int lenX = Num_X;
        int _x = (Num_X - 1) / factor + 1;
        if ((restX = (Num_X - 1) % factor) > 0)
        {
            _x++;
        }
        int lenghtLowRes = _x * _x;
        Vector3[] auxLowVertices = new Vector3[lenghtLowRes];
        Vector4[] auxLowTangents = new Vector4[lenghtLowRes];
        Vector2[] auxLowUV = new Vector2[lenghtLowRes];
        Color[] auxLowColor = new Color[lenghtLowRes];
      
        for (int i = 0; i < _x; i++)
        {
            for (int j = 0; j < _x; j++)
            {
                if (restX > 0)
                {
                    int restInX = 0;
                    int restInY = 0;
                    int aux_i = i;
                    int aux_j = j;
                    if (i == _x - 1)
                    {
                        restInX = restX;
                        aux_i = i - 1;
                    }
                    if (j == _x - 1)
                    {
                        restInY = restX;
                        aux_j = j - 1;
                    }
                    // The high-res row is aux_i * factor + restInX and the column is aux_j *
                    // factor + restInY, combined using the high-res row length.
                    int indexInHigh = aux_i * lenX * factor + aux_j * factor + restInY + restInX * lenX;
                    auxLowVertices[i * _x + j] = vertices[indexInHigh];
                    auxLowColor[i * _x + j] = highResMesh.colors[indexInHigh];
                }
                else
                {
                    auxLowVertices[i * _x + j] = vertices[i * lenX * factor + j * factor];
                    auxLowColor[i * _x + j] = highResMesh.colors[i * lenX * factor + j * factor];
                }
                // UVs are i / _x and j / _x, so the last row and column stop at (_x - 1) / _x.
                auxLowUV[i * _x + j] = new Vector2(1.0f * i / (_x), 1.0f * j / (_x));
            }
        }

        lowResMesh.MarkDynamic();
        lowResMesh.vertices = auxLowVertices;
        int one, two, three;
        // Sized for six indices per low-res vertex; the slots the loop skips (last column and last
        // row) stay 0.
        int auxIndice = lenghtLowRes * 2 * 3;
        int[] auxLowTriangles = new int[auxIndice];
        for (int i = 0; i < lenghtLowRes - _x; i++)
        {
            // Skips vertices in the last column, which have no cell to their right; with _x = 5, i
            // = 4 and i = 9 are skipped.
            if ((i + 1) % _x != 0)
            {
                one = i;
                three = i + 1;
                two = i + _x;
                auxLowTriangles[i * 6 + 0] = one;
                auxLowTriangles[i * 6 + 1] = two;
                auxLowTriangles[i * 6 + 2] = three;
                one = i + 1;
                three = i + _x + 1;
                two = i + _x;
                auxLowTriangles[i * 6 + 3] = one;
                auxLowTriangles[i * 6 + 4] = two;
                auxLowTriangles[i * 6 + 5] = three;
            }
        }
        lowResMesh.triangles = auxLowTriangles;
        // Normals come from Unity; the tangents below use the same forward/backward difference as
        // the high-res pass.
        lowResMesh.RecalculateNormals();
        for (int x = 0; x < _x; x++)
        {
            for (int z = 0; z < _x; z++)
            {

                Vector3 tangent = Vector3.zero;

                if (x < _x - 1)
                {
                    tangent = auxLowVertices[z * _x + x + 1] - auxLowVertices[z * _x + x];
                }
                else if (x - 1 > 0)
                {
                    tangent = auxLowVertices[z * _x + x] - auxLowVertices[z * _x + x - 1];
                }
                auxLowTangents[z * _x + x] = new Vector4(tangent.x, tangent.y, tangent.z, 1);
            }
        }
        lowResMesh.tangents = auxLowTangents;
        lowResMesh.uv = auxLowUV;
        lowResMesh.colors = auxLowColor;

    }
    /// <summary>
    /// Método que regonstruye el mesh a partir de un array de puntos heights.
    /// </summary>
    /// <param name="vertexarray"></param>
    public void UpdateMeshByVertexArray(float[] vertexarray)
    {
        // high res
        Mesh meshFilter1 = highResMeshFilter.sharedMesh;
        // Because Initialize reads .mesh, sharedMesh is the same instance as highResMesh, so these
        // edits land on it.
        meshFilter1.MarkDynamic();
        Vector3[] vertices1 = meshFilter1.vertices;
        // The flat array must hold one height per high-res vertex in mesh order; any other length
        // leaves the mesh unchanged.
        if (vertexarray.Length != vertices1.Length)
            return;
        for (int i = 0; i < vertexarray.Length; i++)
        {
            vertices1[i].y = vertexarray[i];
        }
        meshFilter1.vertices = vertices1;
        meshFilter1.uv = uv;
        meshFilter1.colors = auxVertexModColor;
        highResTile.layer = 0;
        recalculateNormalsUpdate();
        recalculateTangentsUpdate();
        // RecalculateNormals runs after recalculateNormalsUpdate, so its normals are the ones left
        // on the mesh.
        meshFilter1.RecalculateNormals();
        meshFilter1.RecalculateBounds();
        // Rebuilds the collider immediately, with the same steps as UpdateCollider but no delay.
        coll.sharedMesh = null;
        Destroy(coll.sharedMesh);
        lowResMeshCol.vertices = highResMesh.vertices;
        coll.sharedMesh = lowResMeshCol;
    }
    #endregion

    public MeshFilter getHighResMeshFilter()
    {
        return highResMeshFilter;
    }
    /// <summary>
    /// Entry point for a new tile. It creates the high-res and low-res child objects, each with a
    /// renderer and filter, plus a standalone collider mesh, then runs the same setup as mStart
    /// with the zone passed in. The low-res child starts inactive.
    /// </summary>
    public void Initialize(ref float[,] vertexArray, ref VextexModification[,] vertexModified, int ini_x, int ini_y, DeformableMeshZone deformableMeshZone)
    {
        highResTile = new GameObject();
        highResTile.transform.parent = this.transform;
        highResTile.transform.localPosition = new Vector3(0, 0, 0);
        highResTile.AddComponent<MeshRenderer>();
        highResMeshFilter = highResTile.AddComponent<MeshFilter>();
        // Reading .mesh gives the filter its own mesh instance, which highResMesh then refers to.
        highResMeshFilter.mesh.name = "SandDynamicMesh";
        highResMesh = highResMeshFilter.mesh;

        lowResTile = new GameObject();
        lowResTile.transform.parent = this.transform;
        lowResTile.transform.localPosition = new Vector3(0, 0, 0);
        lowResTile.AddComponent<MeshRenderer>();
        lowResMeshFilter = lowResTile.AddComponent<MeshFilter>();
        lowResMesh = lowResMeshFilter.mesh;
        lowResMeshCol = new Mesh();
        lowResTile.SetActive(false);

        highResTile.name = this.name + "_highRes";
        lowResTile.name = this.name + "_lowRes";

        col_factor = deformableMeshZone.ColliderFactor;
        mParent = deformableMeshZone;

        mNeighbors = new List<MeshController>();
        R_Triangles = new HashSet<long>();
        G_Triangles = new HashSet<long>();
        Y_Triangles = new HashSet<long>();
        B_Triangles = new HashSet<long>();

        Num_Tri = Num_X - 1;
        Num_Tri *= Num_Tri;
        Num_Tri *= 2;

        highResMesh = highResMeshFilter.mesh;
        highResMesh.Clear();

        this.gameObject.tag = "TileMesh";
        this.gameObject.layer = LayerMask.NameToLayer("P_SandTerrain");

        ini_X = ini_x;
        ini_Y = ini_y;

        Create_Mesh(ref vertexArray, ref vertexModified);
    }
}

/*
 * Keeps one square height grid for a sandbox terrain that is split into num_of_tiles ×
 * num_of_tiles MeshController tiles. Neighbouring tiles share their edge vertices, so a tile-local
 * column maps to the global column meshcol * (square_for_mesh - 1) + col. Start sizes and
 * allocates the height and modification arrays, fills them from optional grayscale textures,
 * builds the tiles and hands each the same arrays by ref, then waits in a coroutine until the
 * crumbling queue drains before registering with MetaServer. The public edit calls write heights,
 * mark nearby vertices as modified, flag the touched tile and any tile sharing that edge as dirty,
 * and may queue points for crumbling. Update periodically pushes dirty tiles to their controllers
 * and runs one crumbling pass, whose output becomes the next pass's queue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class MeshServer : MonoBehaviour
{
    
    //COMPONENTES

    
    public Texture2D heightMap;//Textura inicial para los mapas de altura
    public Texture2D Limit_heightmap;//Textura inicial para los limites de los mapas de altura
    /// <summary>
    /// Per-vertex floor in the same units as VertexArray, read from Limit_heightmap and scaled by
    /// m_MAXHEIGHT. When it is present, SetPoint checks targets against it instead of minHeight. It
    /// stays null when there is no limit texture.
    /// </summary>
    float[,] Limit_height;//vector para guardar las alturas dadas en el mapa de limite

    [SerializeField]
    private Material _graphicMaterial = null;
    [SerializeField]
    private PhysicMaterial _physicMaterial = null;
    
    //Number of triangles in x axis
    public int num_of_tiles = 4;//4x4 big tiles
    /// <summary>
    /// World length of one tile; Start derives square_size = mesh_size / square_for_mesh, so 20 /
    /// 20 gives 1 unit between vertices.
    /// </summary>
    public int mesh_size = 20;
    /// <summary>
    /// Vertices per tile side. Neighbouring tiles share one row or column, so each further tile
    /// adds square_for_mesh - 1 new vertices.
    /// </summary>
    public int square_for_mesh = 20;//20x20 vertex per tile
    public float m_MAXHEIGHT = 100f; //puntos maximos de profundidad
    public float minHeight = -10f;//minimal height
    public float meshRefreshRate = 0.05f;//Numero de segundos que tiene que transcurrir para actualizar el Terreno sumar.
    float square_size;
    
    /// <summary>
    /// Largest height step between a vertex and one of its eight neighbours that BreakHeights
    /// leaves alone; any steeper step moves sand downhill.
    /// </summary>
    public float m_crumbleFactor = 0.7f;
    /// <summary>
    /// Width of the edge band, square_for_mesh / num_of_division (20 / 4 = 5). An edit inside this
    /// band also dirties the neighbouring tile.
    /// </summary>
    private int square_div_num;
    private int num_of_division = 4;
    /// <summary>
    /// Side of the global grid, num_of_tiles * square_for_mesh (4 * 20 = 80); VertexArray and
    /// VertexModified have this size in both dimensions.
    /// </summary>
    private int vertices_per_MeshServer_Side;
    public float collider_factor = 0.5f;

    /// <summary>
    /// Tiles indexed by meshrow * num_of_tiles + meshcol, filled by Create_Tiles_Mesh; Update and
    /// the dirty checks read it.
    /// </summary>
    private MeshController[] arrayMesh;

    /// <summary>
    /// Global height grid. Each tile controller receives this same array by ref, so writes here
    /// reach every tile without copying.
    /// </summary>
    private float[,] VertexArray;//vector que tiene las alturas del unity
    Mesh mesh;//the mesh

    /// <summary>
    /// Per-vertex prevValue/actualValue pair kept by SetVertexModified and handed to the tiles
    /// together with VertexArray.
    /// </summary>
    VextexModification[,] VertexModified;//vector que tiene al corriente los vertices modificados 
    RaycastHit hit;
    MeshController auxMeshController;
    GameObject auxNewMesh;
    /// <summary>
    /// When true, BreakHeights raycasts above each lower neighbour before moving sand onto it.
    /// </summary>
    private bool beCarefulWithObstacles;

    /// <summary>
    /// Shared by every MeshServer instance. Each instance adds one while it is loading, and only
    /// the instance that brings the count back to zero registers with MetaServer.
    /// </summary>
    private static int busyInstances = 0;//>0 mientras hay instancias cargándose 
    /// <summary>
    /// Used as the interval in seconds between readiness checks.
    /// </summary>
    float _checkReadinessHz = 2f;       
    /// <summary>
    /// Polls until SmoothTerrain has emptied m_smoothPoints, which happens once a crumbling pass
    /// finds no slope steeper than m_crumbleFactor, then releases this instance's busy count.
    /// </summary>
    IEnumerator CheckReadiness()
    { 
		busyInstances++;
		
        while(true)
        {
            yield return new WaitForSeconds(_checkReadinessHz);
            if(m_smoothPoints.Count==0)
            {
                busyInstances--;
                if(busyInstances==0)
                {
				    // Only the last instance to finish registers, and it registers itself under
				    // the MeshServer type.
				    MetaServer.AddServer(typeof(MeshServer),this);    		            
                }
                yield break;
            }    
        }		       
    }

    /*
     *  Initialization
     *  Load the height
     *  Create Meshs
     *  
     * 
     * */
    void Init_Mesh()
    {
        // Zeroes every height and, with value false, sets actualValue to 0 in a paint-radius disc
        // around each vertex, so every mark starts cleared.
        for (int x = 0; x < vertices_per_MeshServer_Side; x++)
        {
            for (int y = 0; y < vertices_per_MeshServer_Side; y++)
            {
                VertexArray[x, y] = 0;
                SetVertexModified(ref VertexModified, x, y, m_PaintRadius, false);           
            }
        }
    }
    private void Load_Height()
    {
        if (heightMap)
        {
            for (int x = 0; x < vertices_per_MeshServer_Side; x++)
            {
                for (int y = 0; y < vertices_per_MeshServer_Side; y++)
                {
                    // GetPixelProportional returns the grayscale in 0..1, so a height is
                    // m_MAXHEIGHT times that value; for example 0.5 * 100 = 50.
                    float alpha = GetPixelProportional(x, y, heightMap);
                  
                    VertexArray[x, y] = m_MAXHEIGHT * alpha;
                    // Vertices brighter than 0.1 get autoPaint, which sets actualValue straight to
                    // 1 across the paint radius instead of letting it ramp up over time.
                    if (alpha > 0.1f)
                    {
                        SetVertexModified(ref VertexModified, x, y, m_PaintRadius, true, true);
                    }
                }
            }
        }

        if (Limit_heightmap != null)
        {
            // Allocated only when a limit texture exists; SetPoint tests for null to pick between
            // this array and minHeight.
            Limit_height = new float[vertices_per_MeshServer_Side, vertices_per_MeshServer_Side];
            for (int x = 0; x < vertices_per_MeshServer_Side; x++)
            {
                for (int y = 0; y < vertices_per_MeshServer_Side; y++)
                {
                    float alpha = GetPixelProportional(x, y, Limit_heightmap);
                    Limit_height[x, y] = m_MAXHEIGHT * alpha;
                }
            }
        }
    }
    /* 
     * Save the height map to a PNG file
     * 
     * */
    public void Save_Height()
    {
        StartCoroutine("FileSavePNG");
    }
    private IEnumerator FileSavePNG()
    {
        // Waits until the frame has finished before building and encoding the texture.
        yield return new WaitForEndOfFrame();
        Texture2D outTex;
        int sideSize = vertices_per_MeshServer_Side;

        Color[] pixels = new Color[sideSize * sideSize];
        outTex = new Texture2D(sideSize, sideSize, TextureFormat.RGB24, false);

        outTex.wrapMode = TextureWrapMode.Clamp;

        for (int i = 0; i < sideSize; i++)
        {
            for (int j = 0; j < sideSize; j++)
            {
                // Heights are normalised by m_MAXHEIGHT into one gray channel. RGB24 keeps 8 bits
                // per channel, so heights below 0 or above m_MAXHEIGHT cannot be represented.
                float g = VertexArray[i, j]/ m_MAXHEIGHT;
                Color pixel = new Color(g, g, g, 1);
                // SetPixels takes a row-major array, so j selects the image row and i the column.
                pixels[j * sideSize + i] = pixel;
            }
        }
        outTex.SetPixels(pixels);
        outTex.Apply();

        byte[] texFileout = outTex.EncodeToPNG();
        Destroy(outTex);
        string rootPath = Application.dataPath + "/HeightMaps";
        if (!System.IO.Directory.Exists(rootPath))
        {
            System.IO.Directory.CreateDirectory(rootPath);
        }
        // Writes to the first free name among Heightmap1..Heightmap9.
        int fileindex = 1;
        fileindex = 1;
        while(fileindex < 10)
        {
            if (!System.IO.File.Exists(rootPath + "/Heightmap" + fileindex + ".png"))
                break;
            else
                fileindex++;
        }
        // When all nine names are taken, Heightmap1 is deleted and reused, so every later save
        // overwrites Heightmap1.
        if (fileindex == 10)
        {
            fileindex = 1;
            if (System.IO.File.Exists(rootPath + "/Heightmap1.png"))
                System.IO.File.Delete(rootPath + "/Heightmap1.png");
        }
        System.IO.File.WriteAllBytes(rootPath + "/Heightmap" + fileindex + ".png", texFileout);
    }
    /*
     * 
     * Create the differents Meshes and Attach a MeshControler component to every one
     * 
     * */
    void Create_Tiles_Mesh()
    {
        // Builds one child GameObject per tile, configures its MeshController and stores it at
        // index i * num_of_tiles + j. The controller's fields are set before mStart, and mStart
        // receives the shared arrays.
        for (int i=0;i< num_of_tiles; i++)
        {
            for (int j = 0; j < num_of_tiles; j++)
            {
                auxNewMesh = new GameObject();
                auxNewMesh.transform.parent = transform;
                auxNewMesh.transform.localPosition = Vector3.zero;
                int index = i * num_of_tiles + j;
                // Tiles step by mesh_size - square_size so that shared edges overlap; with
                // mesh_size 20 and square_size 1, tile i starts at 19 * i.
                auxNewMesh.transform.position += new Vector3(i * mesh_size - i * square_size, 0, j * mesh_size - j * square_size);
                auxMeshController = auxNewMesh.AddComponent<MeshController>();
                auxMeshController.Num_X = square_for_mesh;
                auxMeshController.Num_Y = square_for_mesh;
		        auxMeshController.Mesh_ID = index;
                auxMeshController.Length_X = square_size;
                auxMeshController.Width_Y = square_size;	
		        auxMeshController.Tiles = num_of_tiles;
                auxMeshController.MaxFrame = MaxFrame;
                auxNewMesh.AddComponent<MeshRenderer>();
                auxMeshController.GraphicMaterial= _graphicMaterial; 
                auxNewMesh.name = "Mesh" + i + ":" + j;

                // Start offsets into the global grid are tile * (square_for_mesh - 1), for example
                // 3 * 19 = 57, which matches the shared-edge layout used everywhere else.
                auxMeshController.mStart(ref VertexArray, ref VertexModified, j * square_for_mesh-j, i * square_for_mesh-i);
                auxMeshController.PhysicMaterial = _physicMaterial; 
                arrayMesh[index]=auxMeshController;
            }
        }
    }

    /// <summary>
    /// Fills each tile's mNeighbors with up to eight surrounding tiles, using index = col *
    /// num_of_tiles + row. Border tiles skip any neighbour that would fall outside the grid, so a
    /// corner tile gets three neighbours.
    /// </summary>
    private void AddTilesNeighbors()
    {
        
        for (int col = 0; col < num_of_tiles; col++)
        {
            for (int row = 0; row < num_of_tiles; row++)
            {
                int index = num_of_tiles * col + row;

                int c = (col - 1);
                if (col > 0)
                {
                    arrayMesh[index].mNeighbors.Add(arrayMesh[c * num_of_tiles + row]);
                    if (row > 0)
                    {
                        arrayMesh[index].mNeighbors.Add(arrayMesh[c * num_of_tiles + row - 1]);
                    }
                    if(row < num_of_tiles - 1)
                    {
                        arrayMesh[index].mNeighbors.Add(arrayMesh[c * num_of_tiles + row + 1]);

                    }
                }
                if (col < num_of_tiles - 1)
                {
                    c = (col + 1);
                    arrayMesh[index].mNeighbors.Add(arrayMesh[c * num_of_tiles + row]);
                    if (row > 0)
                    {
                        arrayMesh[index].mNeighbors.Add(arrayMesh[c * num_of_tiles + row - 1]);

                    }
                    if (row < num_of_tiles - 1)
                    {
                        arrayMesh[index].mNeighbors.Add(arrayMesh[c * num_of_tiles + row + 1]);

                    }
                }
                if (row > 0)
                {
                    arrayMesh[index].mNeighbors.Add(arrayMesh[col * num_of_tiles + row - 1]);
                }
                if (row < num_of_tiles - 1)
                {
                    arrayMesh[index].mNeighbors.Add(arrayMesh[col * num_of_tiles + row + 1]);
                }
            }
        }
    }
	
    /* 
     * Set the vertex value for an specified MESH en an specific vertex
     * 
     * */
    public float SetPoint(int mesh_ID, int vertex, float value_of_digg, bool smooth = false)
    {
        // Returns the old height minus the new target when the edit is accepted, and 0 when it is
        // refused.
        float v = 0;
        int col, meshcol;
        // vertex is a tile-local linear index, row * square_for_mesh + col; for example 47 with 20
        // per side gives row 2, col 7.
        int row = vertex / square_for_mesh;
        col = vertex % square_for_mesh;
        
		// value_of_digg is the new absolute height. A target below the limit map at this global
		// vertex, or below minHeight when there is no limit map, leaves the terrain untouched.
		if ((Limit_height != null && value_of_digg >= Limit_height[(mesh_ID % num_of_tiles) * (square_for_mesh - 1) + col, (mesh_ID / num_of_tiles) * (square_for_mesh - 1) + row]) || (Limit_height == null && value_of_digg >= minHeight))
        {
		    int meshrow;
			meshrow = mesh_ID / num_of_tiles;
            meshcol = mesh_ID % num_of_tiles;

            v = VertexArray[meshcol * square_for_mesh + col - meshcol, meshrow * square_for_mesh + row - meshrow];
			v-= value_of_digg;

            SetVertexModified(ref VertexModified, meshcol * square_for_mesh + col - meshcol, meshrow * square_for_mesh + row - meshrow, m_PaintRadius, true);

            // This lowercase "or" overload replaces the height through Mod_Vertex, unlike the
            // public AddOrRemoveInPoint, which adds to it.
            AddorRemoveInPoint(col, row, meshcol, meshrow, value_of_digg, smooth);
            


            // Dirtying runs after the write so that the tile and any neighbour sharing the edge
            // rebuild with the new value.
            Check_Mesh_Dirty(col, row, meshcol, meshrow);
            
        }
        return v;
    }

    /* 
     * Sum or Remove sand to an specific MESH and vertex
     * 
     * */
    public void AddOrRemoveInPoint(int mesh_ID, int vertex, float value_of_digg, bool smooth = false)
    {
        // Same decoding as SetPoint, but the private overload called below adds value_of_digg to
        // the height through Raise_Vertex, so negative values dig and positive values pile.
        int col;
        int row = vertex / square_for_mesh;
        col = vertex % square_for_mesh;
        
        int meshrow;
        
        meshrow = mesh_ID / num_of_tiles;
        int meshcol=mesh_ID% num_of_tiles;

        AddOrRemoveInPoint(col, row, meshcol, meshrow, value_of_digg, smooth);


        Check_Mesh_Dirty(col, row, meshcol, meshrow);

    }
    /* 
     * Set the current Vertex to the new value of the point 
     * 
     * */
    public bool SetPoint(Vector2 point, float value_of_digg)
    {
        // Converts a global grid coordinate into tile and local indices. With 20 vertices per
        // side, x = 43 gives mesh_col 2 and col 5, and a shared edge such as 38 resolves to col 0
        // of the later tile.
        int mesh_col = (int)point.x / (square_for_mesh - 1);
        int mesh_row = (int)point.y / (square_for_mesh - 1);
        int col = (int)point.x % (square_for_mesh - 1);
        int row = (int)point.y % (square_for_mesh - 1);
        // The result is false when Mod_Vertex rejects out-of-range indices; BreakHeights counts a
        // transfer only when this is true.
        bool result=Mod_Vertex(col, row, mesh_col, mesh_row, value_of_digg);

        Check_Mesh_Dirty(col, row, mesh_col, mesh_row);
        return result;
    }
    /* 
     * Checks the differents cases when a Vertex is inside a Mesh boundary
     * 
     * */
    private void Check_Mesh_Dirty(int col, int row, int meshcol, int meshrow)
    {
        // Rows are tested before columns, so the down and up edge handlers also cover corners, and
        // the left and right handlers run only for rows in the middle band. For example, with
        // square_div_num 5, row 2 and col 18 dirties the own, down, down-right and right tiles.
        if (row < square_div_num)
        {
            
            Mod_Down_Edge(col, row, meshcol, meshrow);
        }
        else
        {
            if (row > square_for_mesh - square_div_num)//Modif up
            {
                
                Mod_Up_Edge(col, row, meshcol, meshrow);
            }
            else
            {
                if (col < square_div_num)//modif left
                {                  
                    Mod_L_Edge(col, row, meshcol, meshrow);
                }
                else
                {
                    if (col > square_for_mesh - square_div_num)//modidf right
                    {
                        
                        Mod_R_Edge(col, row, meshcol, meshrow);
                    }
                    else//Fine
                    {
                        int index = meshrow * num_of_tiles + meshcol;
                        // Only the upper bound is checked here; an interior vertex always belongs
                        // to a tile that exists.
                        if (index < num_of_tiles * num_of_tiles)
                        {
                            arrayMesh[index].Set_Dirty(true);
                        }
 
                    }
                }
            }
        }
    }

	/* 
     * Checks the different cases when a Vertex is inside a Mesh down edge
     * 
     * */
    private void Mod_Down_Edge(int col, int row, int meshcol, int meshrow)
    {
        
        // The tile itself is dirtied along with the one below. When col is also in the left or
        // right band, the diagonal and side tiles are added so that all tiles sharing the corner
        // rebuild.
        Update_Mesh(col, row, meshcol, meshrow);//Modify the same mesh
        Update_Mesh(col, row, meshcol, meshrow - 1);//Modify the down mesh
        if (col < square_div_num)//Left edge
        {
            Update_Mesh(col, row, meshcol - 1, meshrow - 1);//Modify the down le
            Update_Mesh(col, row, meshcol - 1, meshrow);
        }
        if (col > square_for_mesh - square_div_num)//Right edge
        {
            Update_Mesh(col, row, meshcol + 1, meshrow - 1);
            Update_Mesh(col, row, meshcol + 1, meshrow);
        }
    }

	/* 
     * Checks the different cases when a Vertex is inside a Mesh up edge
     * 
     * */

    private void Mod_Up_Edge(int col, int row, int meshcol, int meshrow)
    {
        Update_Mesh(col, row, meshcol, meshrow);//Modify the same mesh
        Update_Mesh(col, row, meshcol, meshrow + 1);//Modify the up mesh
        if (col < square_div_num)//Left edge
        {
            Update_Mesh(col, row, meshcol - 1, meshrow + 1);
            Update_Mesh(col, row, meshcol - 1, meshrow);
        }
        if (col > square_for_mesh - square_div_num) //Right edge
        {
            Update_Mesh(col, row, meshcol + 1, meshrow + 1);//Modify the up re
            Update_Mesh(col, row, meshcol + 1, meshrow);
        }
    }

	/* 
     * Checks the different cases when a Vertex is inside a Mesh right edge
     * 
     * */	
    private void Mod_R_Edge(int col, int row, int meshcol, int meshrow)
    {
        Update_Mesh(col, row, meshcol, meshrow);//Modify the current mesh
        Update_Mesh(col, row, meshcol + 1, meshrow);//Modify the right mesh
    }
	
	/* 
     * Checks the different cases when a Vertex is inside a Mesh left edge
     * 
     * */	
    private void Mod_L_Edge(int col, int row, int meshcol, int meshrow)
    {
        Update_Mesh(col, row, meshcol, meshrow);//Modify the current mesh
		Update_Mesh(col, row, meshcol - 1, meshrow);//Modify the left mesh
    }

    /* 
     * Sum or Resteat the vertex in a specific MESH
     * 
     * */
    private void AddorRemoveInPoint(int col, int row, int meshcol, int meshrow, float value_of_digg,bool smooth= false)
    {
  
            // Overwrites the height with value_of_digg; the queued smoothing point below uses the
            // same global index formula.
            Mod_Vertex(col, row,meshcol,meshrow,value_of_digg);
       
        if(smooth)
        {
            // Queued points are crumbled by SmoothTerrain on the next Update tick.
            m_smoothPoints.Add(new Vector2((meshcol * square_for_mesh + col - meshcol), (meshrow * square_for_mesh + row - meshrow))); ;
        }
    }
    
    private void AddOrRemoveInPoint(int col, int row, int meshcol, int meshrow, float value_of_digg, bool smooth = false)
    {
        // Adds rather than sets; otherwise it matches the overload above.
        Raise_Vertex(col, row, meshcol, meshrow, value_of_digg);
        if(smooth)
        {
            m_smoothPoints.Add(new Vector2((meshcol * square_for_mesh + col - meshcol), (meshrow * square_for_mesh + row - meshrow)));  
        }
    }

    /* 
     * Raise the vertex point to te new value
     * 
     * */
    void Raise_Vertex(int col, int row, int meshcol, int meshrow, float h_value)
    {
        // Rejects tiles outside the grid and local indices outside 0..square_for_mesh-1 before
        // indexing, so edits beyond the terrain are silently dropped.
        if (meshcol<0 || meshrow<0 || meshcol>=num_of_tiles|| meshrow>=num_of_tiles)
            return; 
        if(col<0 || row<0 || col>=square_for_mesh || row >= square_for_mesh)
            return;
        try
        {
            // Global index is meshcol * (square_for_mesh - 1) + col, the same shared-edge mapping
            // used by every conversion in this class.
            VertexArray[meshcol*square_for_mesh+col-meshcol, meshrow*square_for_mesh+row-meshrow]+= h_value;
            SetVertexModified(ref VertexModified, meshcol * square_for_mesh + col - meshcol, meshrow * square_for_mesh + row - meshrow , m_PaintRadius, true);
        }
        catch (Exception)
        {
            Debug.Log("Out col " + col + " row " + row + " meshcol " + meshcol + " meshrow " + meshrow);            
        }

    }
    
    /* 
     * Set the vertexvalue to the new value
     * 
     * */
	
    bool Mod_Vertex(int col, int row, int meshcol, int meshrow, float h_value)
    {
        // Same bounds rules as Raise_Vertex, and it reports rejection as false so that callers can
        // tell whether the height changed.
        if (meshcol<0 || meshrow<0 || meshcol>=num_of_tiles|| meshrow>=num_of_tiles)
            return false; 
		if(col<0 || row<0 || col>=square_for_mesh || row >= square_for_mesh)
            return false;
        try
        {
            VertexArray[meshcol*square_for_mesh+col-meshcol, meshrow*square_for_mesh+row- meshrow]=h_value;
            SetVertexModified(ref VertexModified, meshcol * square_for_mesh + col - meshcol, meshrow * square_for_mesh + row- meshrow, m_PaintRadius, true);

            return true; 
        }
        catch (Exception)
        {
            Debug.Log("Out col " + col + " row " + row + " meshcol " + meshcol + " meshrow " + meshrow);
            return false;
        }
    }
    /*
     * 
     * Set the mesh dirty flag to true
     * 
     * */
    private void Update_Mesh(int col, int row, int meshcol, int meshrow)
    {
        // Neighbour coordinates from the edge handlers can be -1 or num_of_tiles. Only combined
        // indices outside the array are discarded here.
        int index = meshrow * num_of_tiles + meshcol;
        if (index < 0 || index >= num_of_tiles*num_of_tiles)
        {
            return;
        }
        arrayMesh[index].Set_Dirty(true);
    }

    //UVs needed for tnagent calculations
    /* 
     * 
     * Recalculate the new tangents using the differents vertices
     * 
     * */
    void calculateMeshTangents()
    {
        //speed up math by copying the mesh arrays
        int[] triangles = this.mesh.triangles;
        // Computes per-vertex tangents from triangle positions and UVs: each triangle contributes
        // its s and t directions to all three of its vertices, then each sum is orthonormalised
        // against the vertex normal.
        Vector3[] vertices = this.mesh.vertices;
        Vector2[] uv = this.mesh.uv;
        Vector3[] normals = this.mesh.normals;

        //variable definitions
        int triangleCount = triangles.Length;
        int vertexCount = vertices.Length;

        Vector3[] tan1 = new Vector3[vertexCount];
        Vector3[] tan2 = new Vector3[vertexCount];

        Vector4[] tangents = new Vector4[vertexCount];

        for (long a = 0; a < triangleCount; a += 3)
        {
            long i1 = triangles[a + 0];
            long i2 = triangles[a + 1];
            long i3 = triangles[a + 2];

            Vector3 v1 = vertices[i1];
            Vector3 v2 = vertices[i2];
            Vector3 v3 = vertices[i3];

            Vector2 w1 = uv[i1];
            Vector2 w2 = uv[i2];
            Vector2 w3 = uv[i3];

            float x1 = v2.x - v1.x;
            float x2 = v3.x - v1.x;
            float y1 = v2.y - v1.y;
            float y2 = v3.y - v1.y;
            float z1 = v2.z - v1.z;
            float z2 = v3.z - v1.z;

            float s1 = w2.x - w1.x;
            float s2 = w3.x - w1.x;
            float t1 = w2.y - w1.y;
            float t2 = w3.y - w1.y;

            // Inverse of the UV parallelogram's signed area; it scales the edge combinations below
            // into the s and t directions.
            float r = 1.0f / (s1 * t2 - s2 * t1);

            Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
            Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

            tan1[i1] += sdir;
            tan1[i2] += sdir;
            tan1[i3] += sdir;

            tan2[i1] += tdir;
            tan2[i2] += tdir;
            tan2[i3] += tdir;
        }

        for (long a = 0; a < vertexCount; ++a)
        {
            Vector3 n = normals[a];
            Vector3 t = tan1[a];

			// Makes t perpendicular to the normal and normalises both; the tangent keeps only this
			// direction.
			Vector3.OrthoNormalize(ref n, ref t);
            tangents[a].x = t.x;
            tangents[a].y = t.y;
            tangents[a].z = t.z;

            // w records handedness: -1 when the accumulated t direction points against normal ×
            // tangent, so a shader can rebuild the bitangent.
            tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
        }

        mesh.tangents = tangents;
    }

    /* 
     * Smooth the point with his neighbors
     * 
     * */

    HashSet<Vector2> m_smoothPoints= new HashSet<Vector2>();
    /// <summary>
    /// Runs one crumbling pass over every queued point. The points each pass moves or flags replace
    /// the queue, so sand keeps settling over later ticks until no step exceeds m_crumbleFactor and
    /// the queue empties.
    /// </summary>
    public void SmoothTerrain()
    {
        HashSet<Vector2> tempHash = new HashSet<Vector2>();
        Vector2[] pointsAffected;
        int arrayIndex;

        foreach (Vector2 point in m_smoothPoints)
        {

            // BreakHeights returns how many entries of pointsAffected it filled.
            arrayIndex = BreakHeights(point, out pointsAffected);

            for (int i = 0; i < arrayIndex; i++)
            {
                if (!tempHash.Contains(pointsAffected[i]))
                {
                    tempHash.Add(pointsAffected[i]);
                }
            }
        }

        // Replaced by a fresh set, so points processed in this pass are revisited only if they
        // were affected again.
        m_smoothPoints.Clear();
        m_smoothPoints = new HashSet<Vector2>(tempHash);

        tempHash.Clear();
        
    }

    /*
     * 
     * Initilized the differents hill for test (Unusable now)
     * 
     * */
    void Make_Hill()
    {
        // Writes a flat 60 × 60 block of height 3 starting at the grid centre and marks each
        // vertex as modified.
        int vertex_center = Mathf.FloorToInt(vertices_per_MeshServer_Side / 2);
        for (int i = vertex_center; i < vertex_center+60; i++)
        {
            for (int j = vertex_center; j < vertex_center + 60; j++)
            {
                VertexArray[i, j] = 3 ;
                 SetVertexModified(ref VertexModified, i, j, m_PaintRadius, true);           

            }
        }
    }
    /*
     * 
     * Init the smoothing
     * 
     * */
    void Smooth_Init()
    {
        // Queues every interior point from 1 up to side - square_for_mesh - 1 in both axes for
        // crumbling.
        for (int i = 1; i < vertices_per_MeshServer_Side - square_for_mesh; i++)
        {
            for (int j = 1; j < vertices_per_MeshServer_Side - square_for_mesh; j++)
            {
                m_smoothPoints.Add(new Vector2(i, j));
            }
        }        

    }
    /* 
     * Break the heights check the extensión
     * 
     * */
    int BreakHeights(Vector2 point, out Vector2[] pointsAffected)
    {
        // Moves sand from a point to each of its eight neighbours that lies lower by more than
        // m_crumbleFactor, giving each one eighth of the difference, then lowers the point by the
        // total. For example, a centre at 3 with one valid neighbour at 1 (difference 2) raises
        // the neighbour to 1.25 and drops the centre to 3 - (0.05 + 0.25) = 2.7. Higher steep
        // neighbours are only reported, so a later pass can crumble them toward this point.
        Vector2 aux = point;

        int indexVector = 0;
        int arrayIndexVector = 0;

        pointsAffected = new Vector2[9];
        // The centre height is read once, so every neighbour is compared with the value before any
        // transfer in this call.
        float center_height = VertexArray[(int)point.x, (int)point.y];
        float neigh_height=0;
        float height_dif;
        // Starts at 0.05, so any transfer takes an extra 0.05 from the centre on top of the
        // eighths given away.
        float average = .05f;
        bool pointValid=true;

        for (int i = -1; i < 2; i++)
        {
            for (int j = -1; j < 2; j++)
            {
                aux.Set(point.x + i, point.y + j);

                // PointValid: devuelve True si el punto es valido
                pointValid = PointValid(point, aux);

                // PointValid rejects neighbours within 5 vertices of the grid border, so the outer
                // band never receives or reports sand here.
                if (pointValid)
                {
                    neigh_height = VertexArray[(int)aux.x, (int)aux.y];
                    // The centre itself, i = j = 0, is skipped.
                    if (i != 0 || j != 0)
                    {
                        height_dif = Mathf.Abs(neigh_height - center_height);
                        if (height_dif > m_crumbleFactor)
                        {
                            if (neigh_height < center_height)
                            {
                                Vector3 worldPos;
                                // InternalPos2WorldPos gives the grid point in world space, and
                                // the neighbour's height is added to y so that the ray starts at
                                // the sand surface.
                                worldPos = InternalPos2WorldPos(aux);
                                worldPos.Set(worldPos.x, worldPos.y + VertexArray[(int)aux.x, (int)aux.y], worldPos.z);
                                bool ray;
                                // With the flag set, ray is true only when the upward 0.25 unit
                                // cast finds no collider, and the transfer below runs only when
                                // ray is false. Without the flag ray is always false, so every
                                // qualifying neighbour receives sand.
                                if (beCarefulWithObstacles)
                                {
                                    ray = !Physics.Raycast(worldPos, Vector3.up, out hit, 0.25f, LayerMask.NameToLayer("SandHolder"));                                    
                                }
                                else
                                {
                                    ray = false;
                                }
								if(!ray)
								{
									//We don't hit a sand point.Continue.
                                    
                                    if (SetPoint(aux, neigh_height + (height_dif / 8)))
                                    {
                                        // Only neighbours whose SetPoint succeeds count toward the
                                        // centre's loss and are reported.
                                        average += height_dif / 8;
                                        arrayIndexVector++;
                                        pointsAffected[indexVector] = aux;
                                        indexVector++;
                                    }
								}
                                
                                
                            }
                            else
                            {
                                // A steeper neighbour above the centre is reported but not
                                // changed.
                                pointsAffected[indexVector] = aux;
                                indexVector++;
                            }
                        }                        
                    }
                }
            }
        }
        // The centre is lowered only if at least one neighbour actually received sand.
        if (arrayIndexVector > 0)
        {
            SetPoint(point, center_height - (average));
        }
        // Count of reported points, which is at most 8 of the 9 slots.
        return indexVector;
    }
	
    void Start()
    {   
	    // The order matters. Sizes are derived first and the arrays allocated before Init_Mesh and
	    // Load_Height write to them. The tiles are created only after the heights exist, because
	    // mStart receives the filled arrays.
	    vertices_per_MeshServer_Side = num_of_tiles * square_for_mesh;        
        square_div_num = square_for_mesh/ num_of_division;

        square_size = (float)mesh_size / square_for_mesh;        
        arrayMesh = new MeshController[num_of_tiles * num_of_tiles];
        VertexArray = new float[vertices_per_MeshServer_Side, vertices_per_MeshServer_Side];
        VertexModified = new VextexModification[vertices_per_MeshServer_Side, vertices_per_MeshServer_Side];

        Init_Mesh();
        Load_Height();

        Create_Tiles_Mesh();
        StartCoroutine(CheckReadiness());

        // Pauses the editor right after setup.
        Debug.Break();
    }
    /// <summary>
    /// Counts seconds since the last refresh; it starts slightly above zero.
    /// </summary>
    float updateMeshesCountDown=0.01f;
	/// <summary>
	/// Radius in vertices of the disc that SetVertexModified marks around each edit; 5 covers the
	/// points with dx² + dy² &lt; 25.
	/// </summary>
	int m_PaintRadius = 5;
    /// <summary>
    /// Passed to every tile controller at creation.
    /// </summary>
    public int MaxFrame = 10;
    void Update()
    {
        // Tile rebuilding and crumbling happen once every meshRefreshRate seconds instead of every
        // frame, so one crumbling pass runs per refresh.
        updateMeshesCountDown += Time.deltaTime;
        if (updateMeshesCountDown > meshRefreshRate)
        {
            updateMeshesCountDown = 0;

            // Only tiles flagged dirty by the edit paths are rebuilt, each with the shared arrays.
            for (int i = 0; i < num_of_tiles * num_of_tiles; i++)
            {
                if (arrayMesh[i].dirty)
                {
                    arrayMesh[i].mUpdate(ref VertexArray, ref VertexModified);
                }
            }
            
            SmoothTerrain();

        }
    }
    //Unregister in the MetaServer.
	void OnDestroy()
	{
        // Unregisters first, then releases the arrays and textures so this component no longer
        // references them.
        MetaServer.RemoveServer(typeof(MeshServer),this);
        m_smoothPoints.Clear();

        VertexModified = null;
        VertexArray = null;
        Limit_height = null;
        heightMap = null;
        Limit_heightmap = null;

        m_smoothPoints = null;

    }
    /// <summary>
    /// Samples a texture of any size at the grid position scaled by width / grid side. For example,
    /// a 512-wide texture on an 80-vertex grid gives sep 6.4, so x = 10 reads pixel 64. Width
    /// scales both axes.
    /// </summary>
    float GetPixelProportional(int x, int y, Texture2D tex)
    {
        int boundaries = vertices_per_MeshServer_Side;
        float sep= (float)tex.width / boundaries;
        
        float x1 = sep * x;
        float y1 = sep* y;
        
        return tex.GetPixel(Mathf.RoundToInt(x1), Mathf.RoundToInt(y1)).grayscale;
    }

    /// <summary>
    /// Each number is treated as a layer name and looked up. NameToLayer returns -1 for an unknown
    /// name, and because C# masks shift counts to five bits, 1 &lt;&lt; -1 sets bit 31.
    /// </summary>
    public static int Layer2Mask(params int[] layers)
    {
        int mask = 0;
        foreach (int i in layers)
        {
            mask |= 1 << LayerMask.NameToLayer(i.ToString());
        }
        return mask;
    }
    /// <summary>
    /// Single named layer turned into a one-bit mask.
    /// </summary>
    public static int Layer2Mask(string layer)
    {
        int mask = 0;
        mask |= 1 << LayerMask.NameToLayer(layer);
        return mask;
    }

    /// <summary>
    /// Looks up the layer whose name is the decimal text of the number.
    /// </summary>
    public static int Layer2Index(int layer)
    {
        return LayerMask.NameToLayer(layer.ToString());
    }
    public static int Index2Layer(int layer)
    {
        // Reverses Layer2Index; int.Parse throws when the layer's name is not numeric.
        return int.Parse(LayerMask.LayerToName(layer));
    }
    
    /// <summary>
    /// Casts a ray down from every grid point and, on a hit within 15 units, stores the negated hit
    /// height, then marks the owning tile for a frame update.
    /// </summary>
    void Adaptate()
    {
        Vector3 start = Vector3.zero;
        for(int i=0;i< vertices_per_MeshServer_Side; i++)
        {
            for (int j = 0; j < vertices_per_MeshServer_Side; j++)
            {
                // World x comes from i and z from j, while VertexArray is written at [j, i], which
                // matches InternalPos2WorldPos, where grid y maps to world x.
                start = new Vector3(i * square_size , -0.01f, j * square_size) + transform.position;
                if (Physics.Raycast(start, Vector3.down, out hit, 15))
                {
                    VertexArray[j, i] = -hit.point.y;
                    int id = GetPointMeshID(new Vector2(j, i));
                    // GetPointMeshID splits by square_for_mesh rather than square_for_mesh - 1.
                    arrayMesh[id].frame = 1;
                }

            }
        }
    }
    /* 
     * 
     * Draws the point in the vertex using a debugray (debug does not creates a log of the point (GIZMO))
     * 
     * */
    public void DrawPoint(Vector2 pPoint)
    {
        // Splits a global coordinate into tile and local parts exactly as SetPoint(Vector2) does,
        // with the same range checks.
        int meshcol = (int)pPoint.x / (square_for_mesh - 1);
        int meshrow = (int)pPoint.y / (square_for_mesh - 1);
        int col = (int)pPoint.x % (square_for_mesh - 1);
        int row = (int)pPoint.y % (square_for_mesh - 1);
        if (meshcol < 0 || meshrow < 0 || meshcol >= num_of_tiles || meshrow >= num_of_tiles)
            return;
        if (col < 0 || row < 0 || col >= square_for_mesh || row >= square_for_mesh)
            return;
        try
        {
            // The ray starts at the recombined global index used as raw world units, with no
            // transform offset or square_size scaling.
            Vector3 start = new Vector3(meshcol * square_for_mesh + col - meshcol, 0, meshrow * square_for_mesh + row - meshrow);
            Debug.DrawRay(start, Vector3.up * 100, Color.gray);
        }
        catch (Exception)
        {
            Debug.Log("Out col " + col + " row " + row + " meshcol " + meshcol + " meshrow " + meshrow);
        }
    }
	
    /* 
     * 
     * Sets the height of the affected vertex for the sand entry
     * 
     * */
    public void ThrowSandOnVertex(int mesh_id, Vector3 center_pos, Vector3 NE, int mesh_id_NE, Vector3 NW, int mesh_id_NW, Vector3 SE, int mesh_id_SE, Vector3 SW, int mesh_id_SW, float value_of_digg)
    {

        // Each corner is converted into the local space of the tile it lies on, because
        // local_to_logic_position needs tile-relative coordinates.
        center_pos = arrayMesh[mesh_id].transform.InverseTransformPoint(center_pos);
        NE = arrayMesh[mesh_id_NE].transform.InverseTransformPoint(NE);
        NW = arrayMesh[mesh_id_NW].transform.InverseTransformPoint(NW);
        SW = arrayMesh[mesh_id_SW].transform.InverseTransformPoint(SW);
        SE = arrayMesh[mesh_id_SE].transform.InverseTransformPoint(SE);

        Vector2 triangle = local_to_logic_position(mesh_id, center_pos);
        Vector2 ne = local_to_logic_position(mesh_id_NE, NE);
        Vector2 nw = local_to_logic_position(mesh_id_NW, NW);
        Vector2 se = local_to_logic_position(mesh_id_SE, SE);
        Vector2 sw = local_to_logic_position(mesh_id_SW, SW);
        Vector2 test = new Vector2(0, 0);

        HashSet<Vector2> vertex_affected = new HashSet<Vector2>();
        // The NW–SE diagonal sets the size of the square search window around the centre; the
        // window is clamped to the grid.
        float range = Vector2.Distance(nw, se);

        for (int i = Mathf.Max(0, (int)(triangle.x - (range / 2))); i < Mathf.Min(vertices_per_MeshServer_Side, (int)(triangle.x + (range / 2))); i++)
        {
            for (int j = Mathf.Max(0, (int)(triangle.y - (range / 2))); j < Mathf.Min(vertices_per_MeshServer_Side, (int)(triangle.y + (range / 2))); j++)
            {
                test.Set(i, j);
                
                // The quad is tested as two triangles split along NW–SE; the HashSet keeps a
                // vertex counted once even if several tests match.
                if (PointInTriangle(test, sw,se,nw))
                {
                    vertex_affected.Add(new Vector2(i, j));
                }
                
                if (PointInTriangle(test, se, ne, nw))
                {
                    vertex_affected.Add(new Vector2(i, j));
                }
                // Points exactly on the diagonal are added when they also lie within its bounding
                // box.
                if (PointInLine(test, nw, se) && test.x >= Mathf.Min(nw.x, se.x) && test.x <= Mathf.Max(nw.x, se.x) && test.y >= Mathf.Min(nw.y, se.y) && test.y <= Mathf.Max(nw.y, se.y))
                {
                    vertex_affected.Add(new Vector2(i, j));
                }


            }
        }

        // value_of_digg is shared evenly, so the total added equals value_of_digg. With no
        // affected vertices the float division is not finite, but the loop below does not run and
        // nothing changes.
        float average = value_of_digg / vertex_affected.Count;
        foreach (var item in vertex_affected)
        {
            VertexArray[(int)item.x, (int)item.y] += average;
            SetVertexModified(ref VertexModified, (int)item.x, (int)item.y, m_PaintRadius, true);

            // Converts the global point back to tile and local indices so that the matching tiles
            // are dirtied.
            int meshcol = (int)item.x / (square_for_mesh - 1);
            int meshrow = (int)item.y / (square_for_mesh - 1);
            int col = (int)item.x % (square_for_mesh - 1);
            int row = (int)item.y % (square_for_mesh - 1);

            Check_Mesh_Dirty(col, row, meshcol, meshrow);
            
            // Every raised vertex is queued so that the next Update tick can crumble it.
            m_smoothPoints.Add(item);
        }

    }
	
    /* 
     * 
     * Checks signal of the points given 
     * 
     * */
    int signo_area(Vector2 P0, Vector2 P1, Vector2 P2)
    {
        // Computes (P1 - P0) × (P2 - P0). A result of zero is returned as 1, so a point lying on a
        // line counts as positive.
        float cross_result = 1.0f * P1.x * P2.y + 1.0f * P2.x * P0.y + 1.0f * P0.x * P1.y - 1.0f * P1.x * P0.y - 1.0f * P0.x * P2.y - 1.0f * P2.x * P1.y;
        if (cross_result >= 0)
            return 1;
        if (cross_result < 0)
            return -1;
        return 0;
    }
    /* 
     * 
     * Checks if the point given belongs to the triangle
     * 
     * */
    bool PointInTriangle(Vector2 P, Vector2 P0, Vector2 P1, Vector2 P2)
    {
        // A point is inside when it lies on the same side of all three edges, whichever way the
        // triangle is wound; points on an edge count as inside.
        int s1 = signo_area(P, P0, P1);
        int s2 = signo_area(P, P1, P2);
        int s3 = signo_area(P, P2, P0);
        if ((s1 >= 0 && s2 >= 0 && s3 >= 0) || (s1 <= 0 && s2 <= 0 && s3 <= 0))
            return true;
        else
            return false;
    }
	
    /* 
     * 
     * Check if the given point belongs to the line made by the points given
     * 
     * */
    bool PointInLine(Vector2 P, Vector2 P0,Vector2 P1)
    {
        // Builds slope m and offset n so that the line is m * x - y - n = 0.
        float m= (P1.y - P0.y) / (P1.x - P0.x);
        float n = (m) * P0.x - P0.y;
        // Requires exact float equality, so only points that land precisely on the line match.
        if ((m)*P.x - P.y - (n) == 0)
            return true;
        else
            return false;
    }

    /* 
     * 
     * Transforms a local space to logic position
     * 
     * */
    Vector2 local_to_logic_position(int mesh_ID, Vector3 relativePoint)
    {
		
        // Local x and z are rounded to vertex steps and packed as row * square_for_mesh + col.
        // Local x therefore becomes the row (grid y) and local z the column (grid x). For example,
        // (3.2, _, 7.6) with unit spacing in tile 5 of a 4 × 4 grid gives (19 + 8, 19 + 3) = (27,
        // 22).
        int currentPoint = Mathf.RoundToInt(relativePoint.x / square_size) * square_for_mesh + Mathf.RoundToInt(relativePoint.z / square_size);
        int col = 0;
        int row = currentPoint / square_for_mesh;
        col = currentPoint % square_for_mesh;
        int meshcol = 0;
        int meshrow;
        meshrow = mesh_ID / num_of_tiles;
        meshcol = mesh_ID % num_of_tiles;
        return new Vector2(meshcol * square_for_mesh + col - meshcol, meshrow * square_for_mesh + row - meshrow);
    }
	
	/* 
	 * 
	 * Transforms the points vertices to world points
	 * 
	 * */
    Vector3 InternalPos2WorldPos(Vector2 tPoint2)
    {
        // Grid y goes to world x and grid x to world z, matching local_to_logic_position, and the
        // result is offset by this object's position.
        Vector3 tPoint = Vector3.zero;
        float row = (tPoint2.y) * square_size;
        float col = (tPoint2.x) * square_size;
        tPoint.Set(row, 0, col);
        tPoint = transform.position + tPoint;
        return tPoint;
    }
	
    int GetPointMeshID(Vector2 pPoint)
    {
        // Tile id is floor(y / square_for_mesh) * num_of_tiles + floor(x / square_for_mesh); for
        // example, (43, 10) gives 0 * 4 + 2 = 2.
        float row = pPoint.y / square_for_mesh;
        float col = pPoint.x / square_for_mesh;
        int mesh_col = Mathf.FloorToInt(row) * num_of_tiles;
        int mesh_row = Mathf.FloorToInt(col);
        return mesh_col + mesh_row;
    }
	
    /* 
     * 
     * Stablisih if a point is valid for the mesh
     * 
     * */
    public bool PointValid(Vector2 currentPoint, Vector2 nPoint)
    {
        // Only nPoint is tested. It must be at least 5 vertices from every border, so on an 80
        // grid the valid range is 5..74.
        bool pointValid = true;
        pointValid = pointValid && nPoint.x >= 5 && nPoint.y >= 5;
        pointValid = pointValid && nPoint.x < (vertices_per_MeshServer_Side - 5) && nPoint.y < (vertices_per_MeshServer_Side - 5); ;
		
        return pointValid;
    }
    
        /* 
         * 
         * Changes the vertex flag for modificated
         * 
         * */
        public void SetVertexModified(ref VextexModification[,] VertexModified, int x, int y, int Radius, bool value, bool autoPaint =false)
        {
            // The ref parameter shadows the field of the same name, so the array being changed is
            // whichever one the caller passes. A null array leaves everything untouched.
            int terrainSize = vertices_per_MeshServer_Side;
            if (VertexModified != null)
            {
                int minX = x - Radius;
                int minY = y - Radius;
                int maxX = x + Radius;
                int maxY = y + Radius;

                if (minX < 0)
                    minX = 0;
                if (minY < 0)
                    minY = 0;
                if (maxX > terrainSize)
                    maxX = terrainSize;
                if (maxY > terrainSize)
                    maxY = terrainSize;

                // The box is clamped to the grid, and only points strictly inside the circle are
                // changed; radius 5 marks points with dx² + dy² < 25.
                int rad = Radius * Radius;
                float dist = 0;
                for (int i = minX; i < maxX; i++)
                {
                    for (int j = minY; j < maxY; j++)
                    {
                        int xx = Mathf.Abs(x - i);
                        int yy = Mathf.Abs(y - j);
                        dist = xx * xx + yy * yy;
                        if (dist < rad)
                        {
                            float finalValue;
                            if (value)
                            {
                                if (autoPaint)
                                {
                                    finalValue = 1;
                                }
                                else
                                {
                                // Without autoPaint, marks grow by the frame's deltaTime on each
                                // call and are capped at 1, so repeated edits in one place make
                                // the mark reach full strength.
                                finalValue = VertexModified[i, j].actualValue + Time.deltaTime / 1;
                                    if (finalValue > 1)
                                        finalValue = 1;
                                }
                            }
                            else
                            {
                                finalValue = 0;
                            }

                            // The old value is kept in prevValue before it is overwritten.
                            VertexModified[i, j].prevValue = VertexModified[i, j].actualValue;
                            VertexModified[i, j].actualValue = finalValue;
                        }

                    }
                }

            }
        }
        
}

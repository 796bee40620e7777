/*
 * Keeps a square grid of terrain heights split into overlapping tiles, and lets callers dig, raise
 * and drop sand on it while a coroutine rebuilds the tiles that changed. InitZone must run first:
 * it sizes the shared height and paint arrays, spawns and links the MeshController tiles, loads
 * heightmaps and smooths the terrain until it settles. Edits then go through SetPoint,
 * AddOrRemoveInPoint or ThrowSandOnVertex. Each edit writes into _vertexArray and _vertexModified,
 * marks the affected tiles dirty, and may queue points in _smoothPoints. UpdateTerrain later
 * rebuilds the dirty tiles and runs one crumble pass. NetUpdateMeshes reports the rebuilt tile
 * indices to the mining service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Zenject;

namespace TellaDor.Services
{
public class DeformableMeshZone:MonoBehaviour
{
    [Inject]
    private ISpawnService _spawnService;
    [Inject]
    private IMiningOperationsService _miningOperationsService;
	#region Public Properties

	/// <summary>
	/// Inspector toggles that Update checks each frame: setting m_adaptate runs Adaptate once,
	/// setting m_save runs Save_Height once, and each flag is reset to false after use.
	/// </summary>
	public bool m_adaptate ;
	public bool m_save;


    [SerializeField]
    private MeshController[] _arrayMesh;
    [SerializeField]
    private int _id;

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public MeshController[] ArrayMesh
    {
        get { return _arrayMesh; }
        set { _arrayMesh = value; }
    }
    [SerializeField]
    private Vector3 _startingPosition;

    public Vector3 StartingPosition
    {
        get { return _startingPosition; }
        set { _startingPosition = value; }
    }
    [SerializeField]
    private int _meshSize = 20;

    public int MeshSize
    {
        get { return _meshSize; }
    }
    private float _squareSize;
    [SerializeField]
    private int _squareForMesh = 20;

    public int SquareForMesh
    {
        get { return _squareForMesh; }
    }
    [SerializeField]
    private Texture2D _heightMap;
    [SerializeField]
    private Texture2D _limitHeightmap;
    /// <summary>
    /// Minimum height for each vertex, filled from _limitHeightmap by LoadHeight; it stays null
    /// when no limit map is assigned, and SetPoint(int, …) then falls back to _minHeight.
    /// </summary>
    private float[,] _limitHeight;
    [SerializeField]
    private Material _graphicMaterial;
    [SerializeField]
    private PhysicMaterial _physicMaterial;
    [SerializeField]
    private int _numOfTiles = 4;

    public int NumOfTiles
    {
        get { return _numOfTiles; }
    }
    [SerializeField]
    private float _maxHeight = 100;
    [SerializeField]
    private float _minHeight = -10;
    [SerializeField]
    private GameObject _tilePrefab;
    [SerializeField]
    private float _colliderFactor = 0.5f;
    public float ColliderFactor
    {
        get { return _colliderFactor; }
        set { _colliderFactor = value; }
    }
    /// <summary>
    /// Largest height difference allowed between neighbouring vertices before BreakHeights moves
    /// sand downhill.
    /// </summary>
    [SerializeField]
    private float _crumbleFactor = 0.7f;

    [SerializeField]
    private int _maxFrame = 10;
    [SerializeField]
    private float _meshRefreshRate = 0.1f;
    #endregion

    #region Private Variables

    /// <summary>
    /// Global grid coordinates that are still waiting for a crumble pass; SmoothTerrain replaces
    /// this set with the points each pass affected.
    /// </summary>
    HashSet<Vector2> _smoothPoints = new HashSet<Vector2>();
    private int _numOfDivision = 4;

    /// <summary>
    /// The vertex array is the data vault of the heights of the vertexes.
    /// </summary>
    private float[,] _vertexArray;

    public float[,] VertexArray
    {
        get { return _vertexArray; }
        set { _vertexArray = value; }
    }

    /// <summary>
    /// The Mesh field has the mesh information
    /// </summary>
    private Mesh _mesh;

    /// <summary>
    /// Per-vertex paint weights, kept the same size as _vertexArray and handed by ref to every
    /// tile, which reads them together with the heights.
    /// </summary>
    private VextexModification[,] _vertexModified;

    /// <summary>
    /// Width of the border band, in vertices, that causes neighbouring tiles to be marked dirty;
    /// with the defaults 20 / 4 = 5.
    /// </summary>
    private int _squareDivNum;

    /// <summary>
    /// Side length of the global grid arrays: _numOfTiles * _squareForMesh, which is 80 with the
    /// defaults.
    /// </summary>
    private int _verticesPerMeshServerSide;

    //raycast info
    private bool _beCarefulWithObstacles;
    private RaycastHit _hit;
    private GameObject auxNewMesh;
    private MeshController auxMeshController;
    /// <summary>
    /// Tile indices rebuilt since the last network notification; UpdateTerrain adds to it and
    /// NetUpdateMeshes empties it, and both run as coroutines on the main thread.
    /// </summary>
    List<int> _tilesModified = new List<int>();
    #endregion

    public void InitZone(bool isClient=false)
    {
        // The steps run in a fixed order. The sizes come first. The arrays must exist before the
        // tiles take them by ref. Every tile must be spawned before neighbours are linked. Heights
        // are loaded before smoothing.
        _startingPosition = this.transform.position;
        _verticesPerMeshServerSide = _numOfTiles * _squareForMesh;

        _squareDivNum = _squareForMesh / _numOfDivision;
        // Distance between adjacent vertices in world units; the defaults give 20 / 20 = 1.
        _squareSize = (float)_meshSize / (float)_squareForMesh;
       
        _arrayMesh = new MeshController[_numOfTiles * _numOfTiles];
        _vertexArray = new float[_verticesPerMeshServerSide, _verticesPerMeshServerSide];

        _vertexModified = new VextexModification[_verticesPerMeshServerSide, _verticesPerMeshServerSide];


		InitMesh ();

        CreateTilesMesh();
        AddTilesNeighbors();

		// SmoothInit queues the interior points, and the loop below repeats crumble passes until
		// no pass affects any point, so the zone starts with every slope at or under
		// _crumbleFactor.
		LoadHeight ();
        SmoothInit();

        while (_smoothPoints.Count>0)
        {
            SmoothTerrain();
        }
        // Only the non-client side starts the periodic rebuild; a client calls InitZone(true) and
        // builds no update loop here.
        if(!isClient)
        StartCoroutine(UpdateTerrain(_meshRefreshRate));



    }

    /// <summary>
    /// Runs one crumble pass. BreakHeights is applied to each pending point, and the neighbours it
    /// reports become the pending set for the next pass. An empty pending set produces an empty
    /// next set.
    /// </summary>
    public void SmoothTerrain()
    {
        if (true)
        {
            Vector2[] outPoints;
            int numPoints;

            HashSet<Vector2> tempSmooth = new HashSet<Vector2>();
            foreach (Vector2 point in _smoothPoints)
            {
                numPoints = BreakHeights(point, out outPoints);
                for (int i = 0; i < numPoints; i++)
                {
                    if (!tempSmooth.Contains(outPoints[i]))
                    {
                        tempSmooth.Add(outPoints[i]);
                    }
                }
            }
            _smoothPoints.Clear();
            _smoothPoints = new HashSet<Vector2>(tempSmooth);
            tempSmooth.Clear();
        }
    }

    /// <summary>
    /// The coroutine is started by its name as a string, so the name must match the FileSavePNG
    /// method exactly.
    /// </summary>
    public void Save_Height()
	{
		
			StartCoroutine ("FileSavePNG");
	}

    /// <summary>
    /// Adds value_of_digg to the current height rather than replacing it. vertex is a row-major
    /// index inside the tile, with row = vertex / _squareForMesh and col = vertex % _squareForMesh.
    /// mesh_ID is split the same way by _numOfTiles.
    /// </summary>
    public void AddOrRemoveInPoint(int mesh_ID, int vertex, float value_of_digg, bool smooth = false)
    {
        int row = vertex / _squareForMesh;
        int col = vertex % _squareForMesh;
        int meshrow = mesh_ID / _numOfTiles;
        int meshcol = mesh_ID % _numOfTiles;
       
        AddOrRemoveInPoint(col, row, meshcol, meshrow, value_of_digg , smooth);

        Check_Mesh_Dirty(col, row, meshcol, meshrow);
    }
    /// <summary>
    /// Sets the vertex at global grid position (point.x, point.y) to an absolute height. Because
    /// tiles share their edge vertices, the divisor is _squareForMesh - 1. With 20 squares per
    /// tile, x = 45 gives tile 2 and local 7, which Mod_Vertex maps back to 2 * 19 + 7 = 45.
    /// Returns false when the position falls outside the zone.
    /// </summary>
    public bool SetPoint(Vector2 point, float value_of_digg)
    {
        int meshrow = (int)point.x / (_squareForMesh - 1);
        int meshcol = (int)point.y / (_squareForMesh - 1);

        int row = (int)point.x % (_squareForMesh - 1);
        int col = (int)point.y % (_squareForMesh - 1);

        bool outValue= Mod_Vertex(row, col, meshrow, meshcol, value_of_digg);

        Check_Mesh_Dirty(row, col, meshrow, meshcol);
        return outValue;
    }

    /// <summary>
    /// A neighbour is accepted only when both coordinates lie at least 5 vertices inside the grid;
    /// with an 80-wide grid that is 5 to 74 inclusive. currentPoint does not affect the result.
    /// </summary>
    public bool PointValid(Vector2 currentPoint, Vector2 nPoint)
    {
        bool isValid = true;

        isValid &= nPoint.x >= 5 && nPoint.y >= 5;
        isValid &= nPoint.x < _verticesPerMeshServerSide - 5 && nPoint.y < _verticesPerMeshServerSide - 5;

        int missCount = 0;

        if (nPoint.y == -1)
        {
            missCount++; ;
        }

        return isValid;
    }

    /// <summary>
    /// Paints every vertex that lies strictly inside the circle of radius Radius around (x, y),
    /// with the box clamped to the grid. Setting value to false zeroes the weight. With value true,
    /// autoPaint sets the weight to 1; otherwise the weight grows by the frame's deltaTime, capped
    /// at 1. The previous weight is kept in prevValue. For example, Radius 5 at (2, 2) scans i and
    /// j from 0 to 6.
    /// </summary>
    public void SetVertexModified(ref VextexModification[,] VertexModified, int x, int y, int Radius, bool value, bool autoPaint=false)
    {
        int num_vertex_row = _verticesPerMeshServerSide;

        if (VertexModified != null)
        {
            int xMin = x - Radius;
            int yMin;


            int xMax = x + Radius;
            int yMax;

            yMin = y - Radius;
            yMax = y + Radius;

            if (xMin < 0)
                xMin = 0;
            if (yMin < 0)
                yMin = 0;

            if (xMax > num_vertex_row)
                xMax = num_vertex_row;
            if (yMax > num_vertex_row)
                yMax = num_vertex_row;

            int sqrRad = Radius * Radius;
            float val = 0;

            for (int i = xMin; i < xMax; i++)
            {
                for (int j = yMin; j < yMax; j++)
                {
                    int val_x = Mathf.Abs(x - i);
                    int val_y = Mathf.Abs(y - j);

                    val = val_x * val_x + val_y * val_y;

                    float newVal;
                    if (val < sqrRad)
                    {
                        if (value==true)
                        {
                            if (autoPaint)
                            {
                                newVal = 1;
                            }
                            else
                            {   newVal = VertexModified[i, j].actualValue + Time.deltaTime / 1;
                                if (newVal > 1)
                                    newVal = 1;
                            }
                                                
                        }
                        else
                        {
                            newVal = 0;
                        }
                        VertexModified[i, j].prevValue = VertexModified[i, j].actualValue;
                        VertexModified[i, j].actualValue = newVal;
                    }
                }
            }
        }
    }


    public void ThrowSandOnVertex(int mesh_id, Vector3 center_pos, Vector3 NE, int mesh_id_NE, Vector3 NW, int mesh_id_NW, Vector3 SE, int mesh_id_SE, Vector3 SW, int mesh_id_SW, float value_of_digg)
    {

        // The five world positions are each taken into the local space of their own tile, because
        // LocalToLogicPosition expects tile-local coordinates.
        center_pos = _arrayMesh[mesh_id].transform.InverseTransformPoint(center_pos);
        NE = _arrayMesh[mesh_id_NE].transform.InverseTransformPoint(NE);
        NW = _arrayMesh[mesh_id_NW].transform.InverseTransformPoint(NW);
        SW = _arrayMesh[mesh_id_SW].transform.InverseTransformPoint(SW);
        SE = _arrayMesh[mesh_id_SE].transform.InverseTransformPoint(SE);

        Vector2 center = LocalToLogicPosition(mesh_id, center_pos);
        Vector2 _NE = LocalToLogicPosition(mesh_id_NE, NE);

        Vector2 _NW = LocalToLogicPosition(mesh_id_NW, NW);

        Vector2 _SE = LocalToLogicPosition(mesh_id_SE, SE);

        Vector2 _SW = LocalToLogicPosition(mesh_id_SW, SW);

        Vector2 _S = new Vector2(0, 0);

        HashSet<Vector2> points = new HashSet<Vector2>();

        // The scan covers a square whose side is the length of the NW–SE diagonal, centred on
        // center. It keeps the points inside triangle SW-SE-NW or triangle SE-NE-NW, plus the
        // points exactly on the diagonal between them. Together these cover the quadrilateral. The
        // HashSet removes points that appear in more than one test.
        float len_d = Vector2.Distance(_NW, _SE);

        for (int i = (int)(center.x - len_d / 2); i < (int)(center.x + len_d / 2); i++)
        {
            for (int j = (int)(center.y - len_d / 2); j < (int)(center.y + len_d / 2); j++)
            {
                Vector2 p = new Vector2(i, j);

                if (PointInTriangle(p, _SW, _SE, _NW))
                {
                    points.Add(p);

                }

                if (PointInTriangle(p, _SE, _NE, _NW))
                {
                    points.Add(p);

                }

                if (PointInLine(p, _NW, _SE) && p.x >= Mathf.Min(_NW.x, _SE.x) && p.x <= Mathf.Max(_NW.x, _SE.x) && p.y >= Mathf.Min(_NW.y, _SE.y) && p.y <= Mathf.Max(_NW.y, _SE.y))
                {
                    points.Add(p);

                }

            }

        }

        // The amount is split evenly, so 10 units over 25 points adds 0.4 to each. If no point was
        // collected, the loop below does nothing.
        float hValuePerPoint = value_of_digg / points.Count;

        foreach (Vector2 p in points)
        {
            _vertexArray[(int)p.x, (int)p.y] += hValuePerPoint;

            SetVertexModified(ref _vertexModified, (int)p.x, (int)p.y, _paintRadius, true);

            // Converts the global position back to tile and local coordinates, using the
            // shared-edge divisor as in SetPoint(Vector2), so that the right tiles get marked
            // dirty.
            int meshrow = (int)p.x / (_squareForMesh - 1);
            int meshcol = (int)p.y / (_squareForMesh - 1);

            int row = (int)p.x % (_squareForMesh - 1);
            int col = (int)p.y % (_squareForMesh - 1);

            Check_Mesh_Dirty(row, col, meshrow, meshcol);

            // Every raised point is queued so that the next crumble pass can spread the new sand.
            _smoothPoints.Add(p);
        }


    }
    private int _paintRadius = 5;

    #region Private Methods
    /// <summary>
    /// Runs every meshRefreshRate seconds until the component stops its coroutines. It rebuilds
    /// each dirty tile from the shared arrays, records the tile once in _tilesModified, and then
    /// runs one crumble pass, so sand keeps flowing a step at a time after an edit.
    /// </summary>
    private IEnumerator UpdateTerrain(float meshRefreshRate)
    {
      
        while (true)
        {
            for (int i = 0; i < _numOfTiles * _numOfTiles; i++)
            {
                if (_arrayMesh[i].dirty)
                {
                    _arrayMesh[i].mUpdate(ref _vertexArray,ref _vertexModified);
                    if(!_tilesModified.Contains(i))
                    {
                        _tilesModified.Add(i);
                    }
                }

            }
            SmoothTerrain();

            yield return new WaitForSeconds(meshRefreshRate);
        }

        
    }
    /// <summary>
    /// Every 0.5 seconds, reports each tile recorded since the last report and then clears the
    /// list. Tiles rebuilt several times within that window are reported once.
    /// </summary>
    private IEnumerator NetUpdateMeshes()
    {

        while (true)
        {
            for (int i = 0; i < _tilesModified.Count; i++)
            {
                NotifyTileUpdated(_tilesModified[i]);
            }
            _tilesModified.Clear();
            yield return new WaitForSeconds(0.5f);
        }


    }

    public void NotifyTileUpdated(int tileindex)
    {
        _miningOperationsService.NotifyMeshTileModified(Id, tileindex);
    }

	//Entrega la cantidad de cambios hechos
	int BreakHeights(Vector2 point, out Vector2[] pointsAffected)
	{

		// Compares the point with its eight neighbours and returns how many it recorded in
		// pointsAffected. A lower neighbour that differs by more than _crumbleFactor gains one
		// eighth of the difference and is recorded, unless the optional upward raycast hits
		// something. A higher neighbour is recorded unchanged so that a later pass handles it. For
		// example, a centre at 2 and one neighbour at 1 make the neighbour 1.125; the centre then
		// becomes 2 - (0.05 + 0.125) = 1.825, because castedValue starts at 0.05.
		Vector2 tPoint = point;
		int auxSet = 0;

		pointsAffected = new Vector2[9];


		int addPoints = 0;

		float mHeight = _vertexArray [(int)point.x, (int)point.y];

		float nHeight = 0;

		float hDiff = 0;

		float castedValue = 0.05f;
        float mMeshID = GetPointMeshID(point);


        float nMeshId;
        bool validPoint = true;
        for (int i = -1; i < 2; i++) {
            for (int j = -1; j < 2; j++) {
                tPoint.Set(point.x + i, point.y + j);
                nMeshId = GetPointMeshID(tPoint);
                validPoint = PointValid(point, tPoint);
                
                if (validPoint) {

                    nHeight = _vertexArray[(int)tPoint.x, (int)tPoint.y];
                    if (!(i == 0 && j == 0)) {
                        hDiff = Mathf.Abs(nHeight - mHeight);

                        if (hDiff > _crumbleFactor) {

                            if (nHeight < mHeight) {

                                Vector3 relaPos = InternalPos2WorldPos(tPoint);
                                // The ray starts at the neighbour's surface height in world space
                                // and checks 0.25 units straight up.
                                relaPos.Set(relaPos.x, relaPos.y + _vertexArray[(int)tPoint.x, (int)tPoint.y], relaPos.z);

                                bool hasColl = false;

                                if (_beCarefulWithObstacles) {
                                    hasColl = Physics.Raycast(relaPos, Vector3.up, out _hit, 0.25f);
                                }
                                else {
                                    hasColl = false;
                                }
                                if (!hasColl) {
                                    if (SetPoint(tPoint, nHeight + hDiff / 8)) {
                                        castedValue += hDiff / 8;
                                        auxSet++;

                                        pointsAffected[addPoints] = tPoint;
                                        addPoints++;
                                    }
                                }
                                else {
                                    Debug.DrawRay(relaPos, Vector3.up * 3, Color.yellow * 100, 1f);
                                    Debug.Log("Arena bloqueada por: " + _hit.collider.name);
                                }
                            }
                            else {
                                pointsAffected[addPoints] = tPoint;
                                addPoints++;
                            }
                        }
                    }
                }

            }
        }

		// The centre is lowered only if at least one neighbour actually received sand.
		if (auxSet > 0) 
		{
			SetPoint (point, (mHeight - castedValue));
		}

		return addPoints;

	}

	/// <summary>
	/// Zeroes every height and clears the paint weights; it runs before the tiles are created, so
	/// they are initialised from a flat, unpainted grid.
	/// </summary>
	private void InitMesh()
	{
		for (int i = 0; i < _verticesPerMeshServerSide; i++) {
			for (int j = 0; j < _verticesPerMeshServerSide; j++) {
                _vertexArray[i, j] = 0;
                SetVertexModified(ref _vertexModified, i, j, _paintRadius, false);

			}
		}
	}

	void LoadHeight()
	{

		if (_heightMap) {
			
			for (int i = 0; i < _verticesPerMeshServerSide; i++) {

				for (int j = 0; j < _verticesPerMeshServerSide; j++) {
                    // Height is _maxHeight times the texture's grayscale at the scaled pixel.
                    // Vertices brighter than 0.1 are fully painted within _paintRadius straight
                    // away.
                    float heightUV = GetPixelProportional (i, j, _heightMap);
                    _vertexArray [i, j] = _maxHeight * heightUV;

                    if (heightUV > 0.1f)
                    {
                        SetVertexModified(ref _vertexModified, i, j, _paintRadius, true, true);
                    }
                }
				
			}
		}

		if(_limitHeightmap!=null){

			_limitHeight = new float[_verticesPerMeshServerSide, _verticesPerMeshServerSide];
			for (int i = 0; i < _verticesPerMeshServerSide; i++) {

				for (int j = 0; j < _verticesPerMeshServerSide; j++) {
                    float heightUV = GetPixelProportional (i, j, _limitHeightmap);

                    _limitHeight [i, j] = _maxHeight * heightUV;

                }
			}

			}


		}

	/// <summary>
	/// Coroutine that saves the image of the zone's low poly height map. Is not intented to use by playermanageable scripts.
	/// </summary>
	/// <returns>The save PNG.</returns>
	private IEnumerator FileSavePNG()
	{
		// Waits for the end of the frame and then writes heights as grayscale divided by
		// _maxHeight, with pixel index j * side + i, so the first array index runs along the image
		// width. Files go to Application.dataPath/HeightMaps as Heightmap1 to Heightmap9, using
		// the first free number. When all nine exist, Heightmap1 is deleted and written again. For
		// example, with 1 to 3 present the new file is Heightmap4.
		yield return new WaitForEndOfFrame();
		//Create a texture the size of the zone.
		int sideSize = _verticesPerMeshServerSide;
		Color[] pixels = new Color[sideSize * sideSize];

		Texture2D outTex = new Texture2D(sideSize, sideSize, TextureFormat.ARGB32, false);
		outTex.wrapMode = TextureWrapMode.Clamp;

		//Iterate inside the texture.
		for (int i = 0; i < sideSize; i++) {
			for (int j = 0; j < sideSize; j++) {

				//Create a color variable that represents the pixel and asigns it the texture pixel array.
				float grayscale = _vertexArray[i,j] / _maxHeight;
				Color col = new Color (grayscale,grayscale, grayscale, 1);
				pixels [j * sideSize + i] = col;
			}
		}

		//Set pixels and apply the color changes to the texture.
		outTex.SetPixels (pixels);
		outTex.Apply ();
			
		byte[] texFileout = outTex.EncodeToPNG ();
		UnityEngine.Object.Destroy (outTex);
		string rootPath = Application.dataPath + "/HeightMaps";
		if(!Directory.Exists(rootPath))
		{
			Directory.CreateDirectory (rootPath);
		}
		int fileindex = 1;

		#region FileRenamingCheck
		for (fileindex = 1; fileindex < 10; fileindex++) {
			if (!File.Exists (rootPath + "/Heightmap" +fileindex+".png")) {
				break;
			}
		}

		if (fileindex == 10) {
			fileindex = 1;
			if (File.Exists (rootPath + "/Heightmap" + 1 + ".png")) {
				File.Delete (rootPath + "/Heightmap" + 1 + ".png");
			}	
		}
		#endregion FileRenamingCheck	
		File.WriteAllBytes (rootPath + "/Heightmap" +fileindex+".png", texFileout);	
	}



	/// <summary>
	/// Creates _numOfTiles squared tiles. Tile (j, k) has index j * _numOfTiles + k and sits j and
	/// k tile-widths away along x and z. Each step is _meshSize - _squareSize, so adjacent tiles
	/// overlap by one vertex row, which with the defaults is 19 world units apart.
	/// </summary>
	private void CreateTilesMesh()
	{

        for (int j = 0; j < _numOfTiles; j++)
        {
            for (int k = 0; k < _numOfTiles; k++)
            {
                auxNewMesh = _spawnService.Spawn(_tilePrefab);

                auxNewMesh.transform.parent = this.transform;
                // The localPosition is reset first so that the offset below is applied from the
                // zone's own position.
                auxNewMesh.transform.localPosition = Vector3.zero;

                int index = j * _numOfTiles + k;

                auxNewMesh.transform.position = auxNewMesh.transform.position + new Vector3(j * _meshSize - j * _squareSize, 0, k * _meshSize - k * _squareSize);

                auxMeshController = auxNewMesh.GetComponent<MeshController>();
                auxMeshController.Num_X = _squareForMesh;
                auxMeshController.Num_Y = _squareForMesh;
                auxMeshController.Mesh_ID = index;
                auxMeshController.Length_X = _squareSize;
                auxMeshController.Width_Y = _squareSize;
                auxMeshController.Tiles = _numOfTiles;
                auxMeshController.MaxFrame = _maxFrame;
                
                // Tiles start dirty so that the first UpdateTerrain pass builds every one of them.
                auxMeshController.Set_Dirty(true);
                auxNewMesh.name = "Mesh" + j + ":" + k;

                // The grid offsets k * (_squareForMesh - 1) and j * (_squareForMesh - 1) match the
                // shared-edge indexing used by Mod_Vertex and Raise_Vertex.
                auxMeshController.Initialize(ref _vertexArray,ref _vertexModified, k * _squareForMesh-k, j * _squareForMesh-j, this);
                auxMeshController.GraphicMaterial = _graphicMaterial;
                auxMeshController.PhysicMaterial = _physicMaterial;
                _arrayMesh[index] = auxMeshController;
            }
        }

    }

    /// <summary>
    /// Links each tile to the tiles around it, including diagonals: corner tiles get 3 neighbours,
    /// edge tiles 5 and inner tiles 8. It needs _arrayMesh to be fully filled by CreateTilesMesh.
    /// </summary>
    private void AddTilesNeighbors()
    { 
        for (int i = 0; i < _numOfTiles; i++)
        {
            for (int j = 0; j < _numOfTiles; j++)
            {
                int index = i*_numOfTiles+j;
                auxMeshController = _arrayMesh[index];

                int index_i = i - 1;

                if (i > 0)
                {
                    auxMeshController.mNeighbors.Add(_arrayMesh[index_i * _numOfTiles + j]);

                    if (j > 0)
                    {
                        auxMeshController.mNeighbors.Add(_arrayMesh[index_i * _numOfTiles + j - 1]);
                    }
                    if (j < _numOfTiles - 1)
                    {
                        auxMeshController.mNeighbors.Add(_arrayMesh[index_i * _numOfTiles + j + 1]);
                    }
                }

                if(i<_numOfTiles-1)
                {
                    index_i = i + 1;

                    auxMeshController.mNeighbors.Add(_arrayMesh[index_i * _numOfTiles + j]);


                    if (j > 0)
                    {
                        auxMeshController.mNeighbors.Add(_arrayMesh[index_i * _numOfTiles + j - 1]);
                    }
                    if (j < _numOfTiles - 1)
                    {
                        auxMeshController.mNeighbors.Add(_arrayMesh[index_i * _numOfTiles + j + 1]);
                    }
                }


                if (j > 0)
                {
                    auxMeshController.mNeighbors.Add(_arrayMesh[i * _numOfTiles + j - 1]);
                }
                if (j < _numOfTiles - 1)
                {
                    auxMeshController.mNeighbors.Add(_arrayMesh[i * _numOfTiles + j + 1]);
                }
                _arrayMesh[index] = auxMeshController;
              
				

            }

        }
    }
	/// <summary>
	/// Chooses which tiles to mark dirty from where the vertex lies within its tile. With 20
	/// squares and a band of 5, row &lt; 5 or row &gt; 15 also marks the tile below or above, plus
	/// diagonal tiles when col is also in a band. Otherwise col &lt; 5 or col &gt; 15 marks the
	/// left or right tile. Anything else marks only its own tile.
	/// </summary>
	private void Check_Mesh_Dirty (int col, int row, int meshcol, int meshrow)
	{
		if (row < _squareDivNum) {
			Mod_Down_Edge (col, row, meshcol, meshrow);
		} else if (row > _squareForMesh - _squareDivNum) {
			Mod_Up_Edge (col, row, meshcol, meshrow);
		} else if (col < _squareDivNum) {
			Mod_L_Edge (col, row, meshcol, meshrow);
		} else if (col > _squareForMesh - _squareDivNum) {
			Mod_R_Edge (col, row, meshcol, meshrow);
		} else {
			//Update The Mesh
			int mesh_ID = meshrow * _numOfTiles + meshcol;
			if (mesh_ID < _numOfTiles * _numOfTiles) {
				_arrayMesh [mesh_ID].Set_Dirty (true);
			}

		}
	}

	private void Mod_Down_Edge (int col, int row, int meshcol, int meshrow)
	{
		Update_Mesh (col, row, meshcol, meshrow);
		Update_Mesh (col, row, meshcol, meshrow - 1);	
		if (col < _squareDivNum) {
			Update_Mesh (col, row, meshcol - 1, meshrow - 1);
			Update_Mesh (col, row, meshcol - 1, meshrow);
		}
		if (col > _squareForMesh - _squareDivNum) {
			Update_Mesh (col, row, meshcol + 1, meshrow - 1);
			Update_Mesh (col, row, meshcol + 1, meshrow);
		}
	}

	private void Mod_Up_Edge (int col, int row, int meshcol, int meshrow)
	{
		Update_Mesh (col, row, meshcol, meshrow);
		Update_Mesh (col, row, meshcol, meshrow + 1);
		if (col < _squareDivNum) {
			Update_Mesh (col, row, meshcol - 1, meshrow + 1);
			Update_Mesh (col, row, meshcol - 1, meshrow);
		}
		if (col > _squareForMesh - _squareDivNum) {
			Update_Mesh (col, row, meshcol + 1, meshrow + 1);
			Update_Mesh (col, row, meshcol + 1, meshrow);
		}
	}

	private void Mod_R_Edge (int col, int row, int meshcol, int meshrow)
	{
		Update_Mesh (col, row, meshcol, meshrow);
		Update_Mesh (col, row, meshcol + 1, meshrow);		
	}

	private void Mod_L_Edge (int col, int row, int meshcol, int meshrow)
	{
		Update_Mesh (col, row, meshcol, meshrow);
		Update_Mesh (col, row, meshcol - 1, meshrow);
		
	}

	/// <summary>
	/// Writes an absolute height only when it is not below the floor: the limit map value at that
	/// vertex, or _minHeight when there is no limit map. Returns the old height minus the new one,
	/// which is positive when digging lowers the vertex. It returns 0 when the value is refused.
	/// </summary>
	public float SetPoint (int mesh_ID, int vertex, float value_of_digg, bool smooth = false)
	{

        float height_ant = 0;

        int col;
		int row = vertex / _squareForMesh;
		col = vertex % _squareForMesh;



        if ((_limitHeight!=null && value_of_digg >= _limitHeight[(mesh_ID % _numOfTiles) * (_squareForMesh - 1) + col, (mesh_ID / _numOfTiles) * (_squareForMesh - 1) + row]) || (_limitHeight==null && value_of_digg >=_minHeight))
        {
            int meshrow, meshcol;
            meshrow = mesh_ID / _numOfTiles;
            meshcol = mesh_ID % _numOfTiles;

            height_ant = _vertexArray[meshcol * _squareForMesh + col - meshcol, meshrow * _squareForMesh + row - meshrow] - value_of_digg;

            SetVertexModified(ref _vertexModified, meshcol * _squareForMesh + col - meshcol, meshrow * _squareForMesh + row - meshrow, _paintRadius, true);


            Vector3 newPosition = this.transform.position;

            newPosition.Set(newPosition.x + (meshcol) * (_meshSize), newPosition.y, newPosition.z);

            // The lower-case 'r' variant sets the height absolutely through Mod_Vertex; the
            // similar AddOrRemoveInPoint adds to it through Raise_Vertex.
            AddorRemoveInPoint(col, row, meshcol, meshrow, value_of_digg, smooth);

            Check_Mesh_Dirty(col, row, meshcol, meshrow);


        }

        
		return height_ant;



	}

	private void AddorRemoveInPoint (int col, int row, int meshcol, int meshrow, float value_of_digg,  bool smooth=false)
	{
		Mod_Vertex (col, row, meshcol, meshrow, value_of_digg);
        if (smooth)
        {
            // The queued coordinate is the global grid position meshcol * (_squareForMesh - 1) +
            // col, which uses the same shared-edge mapping as the height write.
            _smoothPoints.Add(new Vector2((meshcol) * _squareForMesh + col - (meshcol), (meshrow) * _squareForMesh + row - (meshrow)));
        }
	}

    private void AddOrRemoveInPoint(int col, int row, int meshcol, int meshrow, float value_of_digg, bool smooth = false)
    {
         Raise_Vertex(col, row, meshcol, meshrow, value_of_digg);
        if (smooth)
        {
            _smoothPoints.Add(new Vector2((meshcol) * _squareForMesh + col - (meshcol), (meshrow) * _squareForMesh + row - (meshrow)));
        }
        
    }

    /// <summary>
    /// Adds h_value to one vertex given tile and local coordinates, and silently ignores tiles or
    /// local positions outside the zone. Local index _squareForMesh - 1 and the next tile's index 0
    /// name the same global vertex.
    /// </summary>
    private void Raise_Vertex (int col, int row, int meshcol, int meshrow, float h_value)
	{
		if (meshcol < 0 || meshrow < 0 || meshcol >= _numOfTiles || meshrow >= _numOfTiles) {
			return;
		}

		if (col < 0 || row < 0 || col >= _squareForMesh || row >= _squareForMesh) {
			return;
		}


			try{
		_vertexArray [meshcol * _squareForMesh+col-meshcol, meshrow * _squareForMesh+row-meshrow] += h_value;

        SetVertexModified(ref _vertexModified, meshcol * _squareForMesh + col - meshcol, meshrow * _squareForMesh + row - meshrow, _paintRadius, true);


		}
		catch(Exception){
		Debug.Log ("Out col " + col + " row " + row + " meshcol " + meshcol + " meshrow "+ meshrow);
		}
			return;


	}

	/// <summary>
	/// Same bounds checks and index mapping as Raise_Vertex, but replaces the height; returns true
	/// only when the write happened.
	/// </summary>
	private bool Mod_Vertex (int col, int row, int meshcol, int meshrow, float h_value)
	{
		if (meshcol < 0 || meshrow < 0 || meshcol >= _numOfTiles || meshrow >= _numOfTiles) 
		{
			return false;
		}

		if (col < 0 || row < 0 || col >= _squareForMesh || row >= _squareForMesh) {
			return false;
		}


		try{
			Vector3 point_to_draw = this.transform.position;
			point_to_draw+=new Vector3(col*(_meshSize),0,row*(_meshSize));				
			_vertexArray [meshcol * _squareForMesh+col-meshcol, meshrow * _squareForMesh+row-meshrow] = h_value;

            SetVertexModified(ref _vertexModified, meshcol * _squareForMesh + col - meshcol, meshrow * _squareForMesh + row - meshrow, _paintRadius, true);

            return true;
		}
		catch(Exception)
		{
			Debug.Log ("Out col " + col + " row " + row + " meshcol " + meshcol + " meshrow "+ meshrow);
            return false;
        }

	}

	/// <summary>
	/// Marks one tile dirty and ignores any index that falls outside the tile array.
	/// </summary>
	private void Update_Mesh (int col, int row, int meshcol, int meshrow)
	{
		int mesh_ID = meshrow * _numOfTiles + meshcol;

		if (mesh_ID < 0 || mesh_ID >= _numOfTiles * _numOfTiles) {
			return;
		}
		_arrayMesh [mesh_ID].Set_Dirty (true);
	}

	/// <summary>
	/// Builds per-vertex tangents for _mesh. It adds up, for each triangle, the directions in which
	/// the U and V texture coordinates increase. It then makes each U direction orthogonal to the
	/// vertex normal, and stores in w, as ±1, which side the V direction lies on.
	/// </summary>
	void CalculateMeshTangents () {
		//speed up math by copying the mesh arrays
		int[] triangles = _mesh.triangles;
		Vector3[] vertices = _mesh.vertices;
		Vector2[] uv = _mesh.uv;
		Vector3[] normals = _mesh.normals;

		//variable definitions
		int triangleCount = triangles.Length;
		int vertexCount = vertices.Length;

		Vector3[] tan1 = new Vector3[vertexCount];
		Vector3[] tan2 = new Vector3[vertexCount];

		Vector4[] tangents = new Vector4[vertexCount];

		for (long a = 0; a < triangleCount; a += 3) {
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

			var div = s1 * t2 - s2 * t1;
			float r = 1.0f / div;

			Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
			Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

			tan1[i1] += sdir;
			tan1[i2] += sdir;
			tan1[i3] += sdir;

			tan2[i1] += tdir;
			tan2[i2] += tdir;
			tan2[i3] += tdir;
		}

		for (long a = 0; a < vertexCount; ++a) {
			Vector3 n = normals[a];
			Vector3 t = tan1[a];

			Vector3.OrthoNormalize(ref n, ref t);
			tangents[a].x = t.x;
			tangents[a].y = t.y;
			tangents[a].z = t.z;

			tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
		}

		_mesh.tangents = tangents;
	}
	/// <summary>
	/// Sets a 60 by 60 block of heights to 3, starting at the middle of the grid, and paints it.
	/// </summary>
	private void Make_Hill ()
	{
		int x = Mathf.FloorToInt (_verticesPerMeshServerSide / 2);
		for (int i = x; i < x + 60; i++) {
			for (int j = x; j < x + 60; j++) {
				_vertexArray [i, j] = 3;
				SetVertexModified(ref _vertexModified, i, j, _paintRadius, true);
            }
		}
	}

    /// <summary>
    /// Queues every grid point from 1 to _verticesPerMeshServerSide - _squareForMesh - 1 on both
    /// axes, which is 1 to 59 with the defaults, as the starting set for the crumble passes.
    /// </summary>
    private void SmoothInit()
    {
        for (int i = 1; i < _verticesPerMeshServerSide - _squareForMesh; i++)
        {
            for (int j = 1; j < _verticesPerMeshServerSide - _squareForMesh; j++)
            {
                _smoothPoints.Add(new Vector2(i, j));
            }
        }
    }

    /// <summary>
    /// area is twice the signed area of triangle P0-P1-P2. A zero area returns 1, so only 1 or -1
    /// ever comes back.
    /// </summary>
    int signo_area(Vector2 P0, Vector2 P1, Vector2 P2)
    {
        float area = 1 * P1.x * P2.y + 1 * P2.x * P0.y + 1 * P0.x * P1.y - 1 * P1.x * P0.y - 1 * P0.x * P2.y - 1 * P2.x * P1.y;

        if (area >= 0)
        {
            return 1;
        }

        if (area < 0)
        {
            return -1;
        }

        return 0;
    }
    
    /// <summary>
    /// P is inside when all three edge tests give the same sign, whatever the winding; points lying
    /// on an edge count as positive.
    /// </summary>
    bool PointInTriangle(Vector2 P, Vector2 P0, Vector2 P1, Vector2 P2)
    {
        int s0 = signo_area(P, P0, P1);
        int s1 = signo_area(P, P1, P2);
        int s2 = signo_area(P, P2, P0);

        if (s0 >= 0 && s1 >= 0 && s2 >= 0 || s0 <= 0 && s1 <= 0 && s2 <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tests whether P is exactly on the infinite line through P0 and P1, using the slope form m *
    /// (P.x - P0.x) - (P.y - P0.y) == 0. Only exact float equality passes.
    /// </summary>
    bool PointInLine(Vector2 P, Vector2 P0, Vector2 P1)
    {
        float m = (P1.y - P0.y) / (P1.x - P0.x);

        float b = m * P0.x - P0.y;

        float eval = m * P.x - P.y - b;

        if (eval == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rounds a tile-local position to the nearest vertex and returns global grid coordinates;
    /// local z supplies the first component and local x the second. For example, with square size 1
    /// and 20 squares, local (3.4, 0, 7.6) gives row 3 and col 8. In tile 5 of a 4-wide zone this
    /// becomes (19 + 8, 19 + 3) = (27, 22).
    /// </summary>
    Vector2 LocalToLogicPosition(int mesh_ID, Vector3 relativePoint)
    {
        int logicPos = (Mathf.RoundToInt(relativePoint.x / _squareSize) * _squareForMesh + Mathf.RoundToInt(relativePoint.z / _squareSize));
        int row = logicPos / _squareForMesh;
        int col = logicPos % _squareForMesh;

        int meshrow = mesh_ID / _numOfTiles;
        int meshcol = mesh_ID % _numOfTiles;

        Vector2 output = new Vector2(meshcol * _squareForMesh + col - meshcol, meshrow * _squareForMesh + row - meshrow);

        return output;

    }

    /// <summary>
    /// The inverse of the axis swap in LocalToLogicPosition: the second grid coordinate becomes
    /// world x and the first becomes world z, each offset from the zone's position at height 0.
    /// </summary>
    Vector3 InternalPos2WorldPos(Vector2 tPoint2)
    {
        Vector3 tPoint = Vector3.zero;

        float yAux = tPoint2.y * _squareSize;

        float xAux = tPoint2.x * _squareSize;


        tPoint.Set(yAux, 0, xAux);

        tPoint += this.transform.position;

        return tPoint;
    }

    /// <summary>
    /// Divides by _squareForMesh without the shared-edge adjustment. For example, (45, 30) with 20
    /// squares and 4 tiles gives 1 * 4 + 2 = 6.
    /// </summary>
    int GetPointMeshID(Vector2 pPoint)
    {
        float rowVal = pPoint.y / _squareForMesh;
        float colVal = pPoint.x / _squareForMesh;

        int row = Mathf.FloorToInt((rowVal)) * _numOfTiles;
        int col = Mathf.FloorToInt(colVal);

        return row + col;
    }

    /// <summary>
    /// Samples the texture at grid position times width / grid side, with both axes scaled by the
    /// width. For example, a 256-wide texture on an 80-wide grid maps x = 10 to pixel 32.
    /// </summary>
    float GetPixelProportional (int x, int y, Texture2D tex)
	{
        int squareSide = _verticesPerMeshServerSide;
		float texAquare = tex.width / (float)squareSide;

		float u = texAquare * x;
		float v = texAquare * y;

		return tex.GetPixel (Mathf.RoundToInt (u), Mathf.RoundToInt (v)).grayscale;

	}
    /// <summary>
    /// Casts a ray down onto the "P_Ground" layer from 100 units above each vertex and stores the
    /// hit height relative to the zone, using the same swapped indexing as InternalPos2WorldPos.
    /// Each hit also marks its tile dirty with frame 1.
    /// </summary>
    private void Adaptate()
    {
        Vector3 rayPos = Vector3.zero;

        for (int i = 0; i < _verticesPerMeshServerSide; i++)
        {
            for (int j = 0; j < _verticesPerMeshServerSide; j++)
            {
                rayPos = new Vector3(i * _squareSize, -0.01f, j * _squareSize) + transform.position+Vector3.up*100 ;

                if (Physics.Raycast(rayPos, Vector3.down, out _hit, 1000, 1 << LayerMask.NameToLayer("P_Ground")))
                {
                    Debug.DrawLine(_hit.point, _hit.point - Vector3.down, Color.red);

                    _vertexArray[j, i] = _hit.point.y - this.transform.position.y;

                    int pMeshID = GetPointMeshID(new Vector2(j, i));

                    _arrayMesh[pMeshID].frame = 1;
                    _arrayMesh[pMeshID].dirty = true;

                }

            }
        }


    }
    #endregion

    // Update is called once per frame
    void Update ()
	{

		if (m_adaptate) {
			Adaptate ();
			m_adaptate = false;
		}
		if (m_save) {
			Save_Height ();
			m_save = false;
		}

	}

    /// <summary>
    /// Coroutines are stopped before the list is nulled, so NetUpdateMeshes and UpdateTerrain
    /// cannot touch it afterwards.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();
        _tilesModified.Clear();
        _tilesModified = null;
    }

    /// <summary>
    /// Clears any recorded tiles first, so only tiles rebuilt after this call get reported. Each
    /// call starts a further reporting coroutine.
    /// </summary>
    public void NetUpdatingMeshes()
    {
        _tilesModified.Clear();
        StartCoroutine(NetUpdateMeshes());
        
    }
}
}

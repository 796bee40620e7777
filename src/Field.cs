/*
 * Scatters copies of a source object at random positions and yaw angles over a square field, and
 * can draw the same transforms as instanced meshes instead. Setting rebuild regenerates everything
 * once on the next Update; draw then toggles between instanced rendering and the spawned
 * hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class Field : MonoBehaviour
{
    public int count = 100;
    public float size = 1000f;
    public bool rebuild;
    public bool draw;

    public GameObject source;
    public Transform root;
    public Mesh mesh;
    public Material material;



    public class Instance
    {
        public Matrix4x4 mat4;
        public Vector3 pos;
        public Quaternion rot;
    }

    public class MatrixArray
    {
        public Matrix4x4[] matrices;
    }

    private List<Instance> instances;
    private List<MatrixArray> chunks = new List<MatrixArray>();

    private Matrix4x4[] matrices;

    void Update()
    {
        if (rebuild)
        {
            rebuild = false;

            if (root != null)
            {
                // Removes the previous root and every copy under it, so repeated rebuilds do not
                // accumulate objects.
                GameObject.DestroyImmediate(root.gameObject);
            }

            root = new GameObject("Root_" + name).transform;
            instances = new List<Instance>();
            chunks = new List<MatrixArray>();

            for (int i = 0; i < count; i++)
            {
                Instance ins = new Instance();
                // Both axes span -size to size, so the default field is 2000 units across.
                ins.pos = new Vector3(Random.Range(-size, size), 0f, Random.Range(-size, size));
                ins.rot = Quaternion.AngleAxis(Random.value * 360f, Vector3.up);
                ins.mat4 = Matrix4x4.TRS(ins.pos, ins.rot, Vector3.one);

                GameObject go = GameObject.Instantiate(source, ins.pos, ins.rot);
                go.transform.parent = root;
                instances.Add(ins);

                // Instanced draw calls take at most 1023 matrices, so full batches become chunks;
                // count 2500 yields chunks of 1023, 1023 and 454.
                if (instances.Count == 1023)
                {
                    MatrixArray ma = new MatrixArray();
                    ma.matrices = instances.Select(x => x.mat4).ToArray();
                    chunks.Add(ma);
                    instances.Clear();
                }

            }

            // Keeps the partial last batch.
            if (instances.Count > 0)
            {
                MatrixArray ma = new MatrixArray();
                ma.matrices = instances.Select(ins => ins.mat4).ToArray();
                chunks.Add(ma);
            }

        }

        if (draw)
        {
            foreach (var ma in chunks)
            {
                Graphics.DrawMeshInstanced(mesh, 0, material, ma.matrices, ma.matrices.Length, null, UnityEngine.Rendering.ShadowCastingMode.Off);
            }
        }

        if (root != null)
        {
            // Hides the spawned copies while instancing draws, avoiding a double render.
            root.gameObject.SetActive(!draw);
        }
    }

}

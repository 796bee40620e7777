/*
 * Draws distant terrain tiles as one combined low-res mesh and keeps high-res rendering for near
 * tiles. When MetaServer reports the CamerasManager ready, metaNotify starts the Remesh coroutine;
 * when it reports not ready, the coroutine stops and the camera and list are released. Remesh
 * wakes every m_refreshTime seconds but only acts once the camera has moved more than
 * m_refreshRange from the last rebuild. Its first acting pass sorts m_Server's mesh filters into
 * high-res and low-res lists and hides the low-res ones; later passes rebuild the combined mesh.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class MeshFusion : MonoBehaviour, IMetaObserver
{
    public bool Fusionate;
    public MeshServer m_Server;
    public List<MeshFilter> meshList;
    private Transform m_Camera;
    private Vector3 m_previousPos;
    private List<Mesh> activeList;

    public bool ListPopulated = true; //flag que detecta si la lista de mallas a fusionar se ha inicializado
    public float m_distance = 36;
    public float m_refreshTime = 1.0f;
    public float m_GarbageCollectorRefreshTime = 2.0f;
    public float m_refreshRange = 2;
    public MeshFilter m_filter = new MeshFilter();

    /// <summary>
    /// Vector3 cannot be null, so this far-off point marks "no previous position" and forces the
    /// next Remesh pass to act.
    /// </summary>
    private Vector3 fakeNullValue = Vector3.up * 1000f;
    private List<MeshFilter> highResList = new List<MeshFilter>();
    private List<MeshFilter> lowResList = new List<MeshFilter>();

    #region IMetaObservers
    public void metaNotify(Type t, bool ready, System.Object o)
    {
        if (ready)
        {
            m_Camera = Camera.main.transform;
            activeList = new List<Mesh>();

            // Started by name so that StopCoroutine("Remesh") can stop it; both strings must match
            // the method name.
            StartCoroutine("Remesh");
            //En cada start de la escena resetea la condición + -reestablece al valor initial
            m_previousPos = fakeNullValue;

        }
        else
        {
            StopCoroutine("Remesh");
            
            m_Camera = null;
            activeList.Clear();
            activeList = null;
            m_previousPos = fakeNullValue;
        }
    }
    #endregion
    #region MonoProperties
    void Start()
    {
        MetaServer.AddMetaObserver(typeof(CamerasManager), this);
    }
    void OnDestroy()
    {
        MetaServer.RemoveMetaObserver(typeof(CamerasManager), this);
    }
    #endregion

    private IEnumerator Remesh()
    {
        while (true)
        {
            float tempDistance = (m_previousPos - m_Camera.position).magnitude;
            if (m_previousPos == fakeNullValue || tempDistance > m_refreshRange)
            {
                m_previousPos = m_Camera.position;

                // After this population pass m_previousPos already equals the camera position, so
                // the first combined mesh is built only once the camera moves m_refreshRange
                // further.
                if (ListPopulated)
                {
                    MeshFilter[] terrainMeshes = m_Server.GetComponentsInChildren<MeshFilter>();
                    foreach (MeshFilter mesh in terrainMeshes)
                    {
                        // Tile children are named with _highRes or _lowRes, so any filter without
                        // "high" goes to the low-res list and is switched off.
                        if (mesh.name.Contains("high"))
                        {
                            highResList.Add(mesh);
                        }
                        else
                        {
                            lowResList.Add(mesh);
                            mesh.gameObject.SetActive(false);
                        }
                    }
                    meshList = lowResList;

                    if (meshList != null && meshList.Count > 0)
                    {
                        ListPopulated = false;
                    }
                }
                else
                {
                    activeList.Clear();
                    List<Matrix4x4> auxActiveList = new List<Matrix4x4>();
                    int num = 0;
                    float x = 0, y = 0;
                    float x1 = m_Camera.position.x;
                    float z1 = m_Camera.position.z;
                    // highResList[num] and meshList[num] are taken to be the same tile, which
                    // holds when the children are found in matching order. Distance is measured on
                    // the xz plane to the tile root: with m_distance 36 the limit is 1296, so
                    // offsets of 30 and 25 (900 + 625 = 1525) count as far.
                    for (; num < meshList.Count; num++)
                    {
                        Vector3 pos = meshList[num].transform.parent.position;
                        x = pos.x - x1;
                        y = pos.z - z1;
                        float distSqrd = x * x + y * y;
                        if (distSqrd > m_distance * m_distance)
                        {
                            activeList.Add(meshList[num].sharedMesh);
                            auxActiveList.Add(meshList[num].transform.localToWorldMatrix);
                            highResList[num].GetComponent<Renderer>().enabled = false;
                        }
                        else {
                            highResList[num].GetComponent<Renderer>().enabled = true;
                        }
                    }

                    // Vertices are baked into world space through each tile's localToWorldMatrix,
                    // so the result lines up only if m_filter's object has an identity world
                    // transform.
                    CombineInstance[] activeComInst = new CombineInstance[activeList.Count];
                    num = 0;
                    for (; num < activeList.Count; num++)
                    {
                        activeComInst[num].mesh = activeList[num];
                        activeComInst[num].transform = auxActiveList[num];
                    }

                    // The previous combined mesh is destroyed before it is replaced, so passes do
                    // not leave old meshes behind.
                    Destroy(m_filter.mesh);
                    m_filter.mesh = new Mesh();
                    m_filter.mesh.CombineMeshes(activeComInst, true, true);
                    m_filter.GetComponent<Renderer>().receiveShadows = true;

                    transform.gameObject.SetActive(true);
                }
            }
            yield return new WaitForSeconds(m_refreshTime);
        }
    }

    /// <summary>
    /// Calls Resources.UnloadUnusedAssets every m_GarbageCollectorRefreshTime seconds for as long
    /// as its coroutine runs.
    /// </summary>
    private IEnumerator GarbageCollectorForced()
    {
        while (true)
        {
            Resources.UnloadUnusedAssets();
            yield return new WaitForSeconds(m_GarbageCollectorRefreshTime);
        }
    }
}

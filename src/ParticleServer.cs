/*
 * Keeps one persistent instance that maps a fixed set of particle prefabs, picked from the
 * inspector list by their GameObject name, to string keys. It instantiates those prefabs at a
 * position, parented to a caller's transform. Awake keeps the first instance across scene loads
 * and destroys any later one, and Start builds the lookup. The Put_ methods and ThrowRock throw
 * KeyNotFoundException if their prefab was not in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleServer : MonoBehaviour
{
    private Dictionary<string, GameObject> m_Map;

    public GameObject[] lista; // Lista de GameObjects a mapear.

    /// <summary>
    /// Records points already seen by check: the first call for a point stores it and returns
    /// false, and any later call with that point returns true.
    /// </summary>
    private Dictionary<Vector3, bool> sand_Map;

    void Start()
    {
        sand_Map = new Dictionary<Vector3, bool>();
        m_Map = new Dictionary<string, GameObject>();

        // Si no hay objetos que mapear se destruye el Server.
        if (lista.Length < 1)
        {
            // Destroy is deferred to the end of the frame, so the mapping loop below still runs,
            // over zero entries.
            Destroy(this.gameObject);
        }

        // Mapeo de GameObjects de la lista a m_Map.
        for (var i = 0; i < lista.Length; i++)
        {

            // Names are matched exactly. A list entry with an unrecognized name is skipped, and
            // two entries with the same recognized name make Add throw ArgumentException.
            if (lista[i].name == "SandParticle")
            {
                m_Map.Add("Sand", lista[i]);
            }

            if (lista[i].name == "DiggDustStorm")
            {
                m_Map.Add("Digg dust", lista[i]);
            }

            if (lista[i].name == "RockParticlesEmmiter")
            {
                m_Map.Add("Rock", lista[i]);
            }

            if (lista[i].name == "Sand_Fall_Particles")
            {
                m_Map.Add("Sand Fall", lista[i]);
            }
            if (lista[i].name == "LargeDustStorm")
            {
                m_Map.Add("LargeDustStorm", lista[i]);
            }
        }
    }

    // Esta funcion se activa al Colisionar la cuchara con el suelo.
    public void Put_Sand_Particle(Transform mParent, Vector3 position)
    {
        GameObject temp = Instantiate(m_Map["Sand"], position, Quaternion.identity);
        temp.transform.parent = mParent;
    }

    bool check(Vector3 point)
    {
        if (sand_Map.ContainsKey(point))
        {
            return true;
        }

        sand_Map.Add(point, true);
        return false;
    }

    public void ThrowRock(Transform mParent, Vector3 position)
    {
        GameObject temp = Instantiate(m_Map["Rock"], position, Quaternion.identity);
        temp.transform.parent = mParent;
    }

    public void Put_Digg_Sand(Transform mParent, Vector3 position)
    {
        // Digg dust keeps the prefab's own rotation instead of using identity.
        GameObject temp = Instantiate(m_Map["Digg dust"], position, m_Map["Digg dust"].transform.rotation);
        temp.transform.parent = mParent;
    }

    public void Put_Sand_Fall(Transform mParent, Vector3 position, Quaternion rotation)
    {
        GameObject temp = Instantiate(m_Map["Sand Fall"], position, rotation);
        temp.transform.parent = mParent;
    }

    public void Put_Large_Dust_Storm(Transform mParent, Vector3 position, Quaternion rotation)
    {
        GameObject temp = Instantiate(m_Map["LargeDustStorm"], position, rotation);
        temp.transform.parent = mParent;
    }
    
    private static ParticleServer m_Singleton; // Instancia estática de la Clase.
    
    /// <summary>
    /// Returns null until an instance's Awake has run.
    /// </summary>
    public static ParticleServer GetSingleton()// Se retorna la instancia de la clase.
    {
        return m_Singleton;
    }

    void Awake()
    {
        if (m_Singleton == null)
        {
            DontDestroyOnLoad(gameObject);
            m_Singleton = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}

// Stand-in for the iTS traffic TSTrafficLight: a light with its lamps in cycle order. Initialize starts
// the cycle: each lamp in turn is the one to play (lightToPlay) for its lightTime seconds, its object
// shown and the others' hidden.
using System;
using System.Collections;
using UnityEngine;

public class TSTrafficLight : MonoBehaviour
{
    public enum LightType
    {
        Green,
        Yellow,
        Red,
    }

    [Serializable]
    public class TSLight
    {
        public LightType lightType;
        public GameObject lightGameObject;
        /// <summary>Seconds the lamp stays on in the cycle.</summary>
        public float lightTime = 10f;
    }

    public TSLight[] lights;
    /// <summary>Index in lights of the lamp that is on.</summary>
    public int lightToPlay;

    private Coroutine _cycle;

    public void Initialize()
    {
        if (_cycle != null) StopCoroutine(_cycle);
        _cycle = null;
        if (lights == null || lights.Length == 0) return;
        if (lightToPlay < 0 || lightToPlay >= lights.Length) lightToPlay = 0;
        _cycle = StartCoroutine(Cycle());
    }

    private IEnumerator Cycle()
    {
        while (true)
        {
            ShowLamp(lightToPlay);
            yield return new WaitForSeconds(lights[lightToPlay].lightTime);
            lightToPlay = (lightToPlay + 1) % lights.Length;
        }
    }

    private void ShowLamp(int index)
    {
        GameObject shown = lights[index].lightGameObject;
        for (int i = 0; i < lights.Length; i++)
        {
            if (lights[i].lightGameObject != null && lights[i].lightGameObject != shown) lights[i].lightGameObject.SetActive(false);
        }
        if (shown != null) shown.SetActive(true);
    }
}

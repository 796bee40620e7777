/*
 * Blinks a car's emergency lights by switching a shader float on its bodywork material. Start
 * finds the car component and its chassis renderer, then starts a coroutine that sets "_Emergency"
 * to 8 or 0 every _blinkingTime seconds. OnDestroy destroys that material and stops the coroutine.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class EmergencyCarLightsController : MonoBehaviour
{
    [SerializeField] private float _blinkingTime = 0.4f;
    private Renderer _carRenderer;
    private bool _enabled;
    private JALTALORTrafficSimpleCar _simpleCar;
    private Material _vehicleMaterial;

    public void Start()
    {
        _simpleCar = GetComponent<JALTALORTrafficSimpleCar>();
        if (_simpleCar != null) _carRenderer = _simpleCar.GraphicsDescriptor.ChasisRenderer;
        StartCoroutine(EmergencyLights());
    }

    public void OnDestroy()
    {
        Destroy(_vehicleMaterial);
        StopAllCoroutines();
    }

    private IEnumerator EmergencyLights()
    {
        var block = new MaterialPropertyBlock();
        // Renderer.materials hands back instanced copies whose names carry a suffix, so the match
        // uses Contains on the bodywork material's name rather than equality.
        _vehicleMaterial = _carRenderer.materials.FirstOrDefault(mat => mat.name.Contains(_simpleCar.BodyWorkMaterial.name));

        while (true)
        {
            _enabled = !_enabled;
            if (_carRenderer != null && _vehicleMaterial != null)
                _vehicleMaterial.SetFloat("_Emergency", _enabled ? 8f : 0f);

            yield return new WaitForSeconds(_blinkingTime);
        }
    }
}

/*
 * Holds references to a traffic vehicle's visual parts, such as wheels, lights, dust particles and
 * animator, and recolors its body work. Coloring works on the chassis renderer's instantiated copy
 * of the body work material, which is found by name and cached. The renderer's material instances
 * are destroyed together with the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SMKTrafficVehicleGraphicsDescriptor : SMKBehaviour
{
    [SerializeField]
    private List<Transform> _frontWheels;
    public List<Transform> FrontWheels { get { return this._frontWheels; } }

    [SerializeField]
    private List<Transform> _backWheels;
    public List<Transform> BackWheels { get { return this._backWheels; } }

    [SerializeField]
    private Material _bodyWorkMaterial;
    public Material BodyWorkMaterial { get { return this._bodyWorkMaterial; } }

    [SerializeField]
    private Renderer _chasisRenderer;
    public Renderer ChasisRenderer { get { return this._chasisRenderer; } }

    [SerializeField]
    private Light _dipLight;
    public Light DipLight { get { return _dipLight; } }

    [SerializeField]
    private List<Color> _alternativeColors;

    [SerializeField]
    private Color _currentColor;
    public Color CurrentColor { get { return _currentColor; } }

    public List<Color> AlternativeColors { get { return this._alternativeColors; } }

    [SerializeField]
    private ParticleSystem _dustParticleSystems;
    public ParticleSystem DustParticleSystem { get { return this._dustParticleSystems; } }

    [SerializeField]
    private Animator _animator;
    public Animator VehicleAnimator { get { return this._animator; } set { this._animator = value; } }

    private void OnDestroy()
    {
        // Reading Renderer.materials gives this renderer its own material instances, and
        // destroying them here releases those copies along with the vehicle.
        for (int i = 0; i < ChasisRenderer.materials.Length; i++)
        {
            Destroy(ChasisRenderer.materials[i]);
        }
    }

    public override void SMKOnDisable()
    {

    }

    private Material instanceBodyWorkMaterial;
    /// <summary>
    /// Devuelve la instancia del material de carroceria si existe.
    /// </summary>
    public Material GetInstanceBodyWorkMaterial()
    {
        if (ObjectUtil.IsNotNull(instanceBodyWorkMaterial))
        {
            return instanceBodyWorkMaterial;
        }

        // Unity names an instantiated material after its source plus " (Instance)", so a source
        // named Paint is found as "Paint (Instance)". FindIndex returns -1 when no such instance
        // exists.
        int i = Array.FindIndex(ChasisRenderer.materials, item => item.name == (_bodyWorkMaterial.name + " (Instance)"));

        // A miss caches null, so the next call searches the materials again.
        instanceBodyWorkMaterial = (i != -1) ? ChasisRenderer.materials[i] : null;

        return instanceBodyWorkMaterial;
    }

    /// <summary>
    /// Pone color aleatorio a la carroceria del vehiculo entre sus la lista de colores disponibles.
    /// </summary>
    public void SetRandomColor()
    {
        if (AlternativeColors.Count > 0)
        {
            SetColor(AlternativeColors[UnityEngine.Random.Range(0, AlternativeColors.Count)]);
        }
    }

    /// <summary>
    /// Pone color a la carroceria del vehiculo.
    /// </summary>
    public void SetColor(Color color)
    {
        Material instanceBodyWorkMaterial = GetInstanceBodyWorkMaterial();

        // Without the instance the color is left unchanged and CurrentColor is not updated.
        if (ObjectUtil.IsNull(instanceBodyWorkMaterial))
        {
            return;
        }

        // Writes the shader property _DiffuseColor; CurrentColor only changes after this write.
        instanceBodyWorkMaterial.SetColor("_DiffuseColor", color);
        _currentColor = color;
    }
}

/*
 * Drives a traffic light's lamp objects through a TSTrafficLight component. InitializeTrafficLight
 * maps the halo children of a GraphicTrafficLight onto the component's light entries by type and
 * keeps its own references. The other methods act only on lamps it has assigned.
 * DisableTrafficLight stops the component and switches all lamps off. SetTrafficLightOn turns on
 * the lamp that matches the given type and turns the others off. LightOn reads the state back.
 */
using UnityEngine;

[RequireComponent(typeof(TSTrafficLight))]
public class LogicTrafficLight : MonoBehaviour
{
    public int _id;
    private TSTrafficLight tsTrafficLight;
    public GameObject greenLight;
    public GameObject yellowLight;
    public GameObject redLight;

    public void InitializeTrafficLight(GraphicTrafficLight vGTF)
    {
        tsTrafficLight = GetComponent<TSTrafficLight>();
        foreach (var light in tsTrafficLight.lights)
            switch (light.lightType)
            {
                case TSTrafficLight.LightType.Green:
                    // Halo children are fixed by position: child 0 is yellow, 1 is red and 2 is
                    // green.
                    greenLight = vGTF._Halo.transform.GetChild(2).gameObject;
                    light.lightGameObject = vGTF._Halo.transform.GetChild(2).gameObject;
                    break;
                case TSTrafficLight.LightType.Yellow:
                    yellowLight = vGTF._Halo.transform.GetChild(0).gameObject;
                    light.lightGameObject = vGTF._Halo.transform.GetChild(0).gameObject;
                    break;
                case TSTrafficLight.LightType.Red:
                    redLight = vGTF._Halo.transform.GetChild(1).gameObject;
                    light.lightGameObject = vGTF._Halo.transform.GetChild(1).gameObject;
                    break;
            }
    }

    public void DisableTrafficLight()
    {
        // These null checks let the method run before initialization or after lamps are gone.
        if (ObjectUtil.IsNotNull(tsTrafficLight))
        {
            tsTrafficLight.enabled = false;
            tsTrafficLight.StopAllCoroutines();
        }

        if (ObjectUtil.IsNotNull(greenLight)) greenLight.SetActive(false);
        if (ObjectUtil.IsNotNull(yellowLight)) yellowLight.SetActive(false);
        if (ObjectUtil.IsNotNull(redLight)) redLight.SetActive(false);
    }

    public void SetTrafficLightOn(TSTrafficLight.LightType lightOn)
    {
        if (ObjectUtil.IsNotNull(greenLight)) greenLight.SetActive(lightOn == TSTrafficLight.LightType.Green);
        if (ObjectUtil.IsNotNull(yellowLight)) yellowLight.SetActive(lightOn == TSTrafficLight.LightType.Yellow);
        if (ObjectUtil.IsNotNull(redLight)) redLight.SetActive(lightOn == TSTrafficLight.LightType.Red);
    }

    public TSTrafficLight.LightType LightOn()
    {
        // Green takes priority over yellow. Red is returned whenever neither is active, so a light
        // with every lamp off or missing reads as red.
        if (ObjectUtil.IsNotNull(greenLight) && greenLight.activeInHierarchy) return TSTrafficLight.LightType.Green;
        if (ObjectUtil.IsNotNull(yellowLight) && yellowLight.activeInHierarchy) return TSTrafficLight.LightType.Yellow;
        return TSTrafficLight.LightType.Red;
    }
}

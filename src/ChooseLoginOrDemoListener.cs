using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using TellaDor.HUD;

/// <summary>
/// Pantalla de seleccion de login o demo.
/// </summary>
public class ChooseLoginOrDemoListener : MonoBehaviour
{
    public GameObject loginButton;
    public Image loginSprite;
    public GameObject demoButton;
    public Image demoSprite;

    /// <summary>
    /// The hovered button is shown at full alpha and the other at half alpha; any other object dims
    /// both to 0.5.
    /// </summary>
    private void HandleOnHover(GameObject go, bool state)
    {
        if (go == loginButton)//pasa el raton por login
        {
            Color tmpColor = loginSprite.color;
            tmpColor.a = 1f;
            loginSprite.color = tmpColor;

            tmpColor = demoSprite.color;
            tmpColor.a = 0.5f;
            demoSprite.color = tmpColor;

        }
        else if (go == demoButton)//pasa el raton por demo
        {
            Color tmpColor = demoSprite.color;
            tmpColor.a = 1f;
            demoSprite.color = tmpColor;

            tmpColor = loginSprite.color;
            tmpColor.a = 0.5f;
            loginSprite.color = tmpColor;
        }
        else//se va el raton
        {
            Color tmpColor = demoSprite.color;
            tmpColor.a = 0.5f;
            demoSprite.color = tmpColor;

            tmpColor = loginSprite.color;
            tmpColor.a = 0.5f;
            loginSprite.color = tmpColor;
        }

    }

    private void OnEnable()
    {
        // EventSystem.current must exist when the screen is enabled, or this throws.
        EventSystem.current.SetSelectedGameObject(loginButton);//siempre que se abra la ventaa se establece el botton de login por defecto


    }
    private void OnDisable()
    {
    }
}

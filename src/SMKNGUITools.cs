using UnityEngine;
using Zenject;

/// <summary>
/// Como la clase General de la libreria original los elemenos del NGUI no son GameObject debe se controlar la cracion de las instancias
/// 
/// Esta clase Debe llamarse TellaDorNGUITools para no tener que cambiar el codigo en NGUITools el de la clase general
/// </summary>
public class SMKNGUITools
{
    /// <summary>
    /// Instantiates through the injector so the new object gets its dependencies, then parents it
    /// under parent with an identity local transform and the parent's layer. If parent is null the
    /// object is left unparented with its prefab transform.
    /// </summary>
    public static GameObject AddChild(IInstantiator gameObjectCreator, GameObject parent, GameObject prefab)
    {
        GameObject go = gameObjectCreator.InstantiatePrefab(prefab);

        if (go != null && parent != null)
        {
            Transform t = go.transform;
            // Setting parent keeps world position, so the local values below are reset afterwards
            // to place the child exactly at the parent's origin.
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }

        return go;
    }
}

/*
 * Keeps an index and a halo object for a traffic light model and hides every halo child at start;
 * the Fill menu action sets both from the hierarchy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GraphicTrafficLight : MonoBehaviour
{
    [SerializeField] public int _id;

    public GameObject _Halo;
    public int ID => _id;

    private void Start()
    {
        foreach (Transform child in _Halo.transform) child.gameObject.SetActive(false);
    }

    [ContextMenu("Fill")]
    private void Fill()
    {
        _id = transform.GetSiblingIndex();
        _Halo = transform.GetChild(2).gameObject;
    }
}

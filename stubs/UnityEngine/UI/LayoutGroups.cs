// Stand-in for Unity's UnityEngine.UI layout groups (HorizontalLayoutGroup, VerticalLayoutGroup): the
// components mark the containers the code fills; nothing lays the children out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : UIBehaviour { }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class VerticalLayoutGroup : UIBehaviour { }
}

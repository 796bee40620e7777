/*
 * Carries the current and previous GameObjects a HUD component tracks as selected, plus its root
 * panel and instructor category.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public interface IHComponentDescriptor
    {
        GameObject SelectedGUIElement { get; set; }
        GameObject PreviousGUIElement { get; set; }
        RectTransform RootPanel { get; }

        AbstractHComponentDescriptor.InstructorCategoryComponent CategoryComponent { get; }
    }
}

using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the instructor panel components. A panel may sit in a category of the instructor
    /// screen (its descriptor's CategoryComponent): the category button opens and closes the
    /// category's options, and the opening sprite shows while it is open.
    /// </summary>
    public abstract class InstructorHComponent : AbstractHComponent
    {
        private bool _categoryOpen;

        /// <summary>
        /// Stores the screen data and hooks the category button once.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
            _screenData = screenData;
            AbstractHComponentDescriptor.InstructorCategoryComponent category = ComponentDescriptor.CategoryComponent;
            if (category.CategoryButton != null)
            {
                category.CategoryButton.onClick.RemoveListener(ToggleCategory);
                category.CategoryButton.onClick.AddListener(ToggleCategory);
                SetCategoryOpen(_categoryOpen);
            }
        }

        private void ToggleCategory()
        {
            SetCategoryOpen(!_categoryOpen);
        }

        private void SetCategoryOpen(bool open)
        {
            _categoryOpen = open;
            AbstractHComponentDescriptor.InstructorCategoryComponent category = ComponentDescriptor.CategoryComponent;
            if (category.CategoryOptions != null)
            {
                foreach (GameObject option in category.CategoryOptions)
                {
                    HUDTools.SetActive(option, open);
                }
            }
            if (category.OpeningSprite != null)
            {
                category.OpeningSprite.enabled = open;
            }
        }
    }
}

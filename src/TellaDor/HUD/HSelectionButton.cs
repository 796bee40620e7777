using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Button that shows a title and a selected value, changed by moving left or right.
    /// </summary>
    public abstract class HSelectionButton : HButton
    {
        public Text SelectionValueLabel;

        /// <summary>
        /// A click does nothing unless the button says otherwise; the value changes by moving.
        /// </summary>
        public override void ProcessOnClick()
        {
        }

        /// <summary>
        /// Gives the button's image the atlas sprite for its place in a row; the atlas names those
        /// sprites after BUTTON_POSITION_SPRITE (FIRST, LAST, MIDDLE, ALONE).
        /// </summary>
        public static void ChangeSprite(Button button, BUTTON_POSITION_SPRITE position, Atlas atlas)
        {
            atlas.AssignSprite((Image)button.targetGraphic, position.ToString());
        }
    }
}

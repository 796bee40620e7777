/*
 * Adds message support to AbstractHComponent: subclasses must implement ShowMessage(IHUDMessage),
 * while the other ShowMessage overloads and HideMessage do nothing unless overridden.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public abstract class AbstractHComponentWithMessagingSupport : AbstractHComponent, ICanShowMessages
    {

        #region ICanShowMessages implementation

        public abstract void ShowMessage(IHUDMessage message);

        public virtual void ShowMessage()
        {

        }

        public virtual void ShowMessage(string message)
        {

        }

        public virtual void HideMessage()
        {

        }


        #endregion

    }
}

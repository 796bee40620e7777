using UnityEngine;
using Utils;

/// <summary>
/// Base of the components that describe a part of a vehicle prefab. ValidateDescriptor checks that
/// every [NotNull] field is set; subclasses add their own checks and call it last.
/// ValidateMsg tells why the last check failed.
/// </summary>
public abstract class BaseVehicleDescriptor : MonoBehaviour
{
    public string ValidateMsg { get; protected set; }

    public virtual bool ValidateDescriptor()
    {
        string nullFields;
        if (ValidationUtils.AreThereNullFields(this, out nullFields))
        {
            ValidateMsg = Title() + nullFields;
            return false;
        }

        return true;
    }

    /// <summary>
    /// The heading a failed check starts its message with: the descriptor type and its object.
    /// </summary>
    protected string Title()
    {
        return $"{GetType().Name} in {gameObject.name}: ";
    }
}

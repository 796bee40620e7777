/// <summary>
/// Validation result struct plus a contract that returns it. Valid sets only isValid, so isEditable
/// stays false and description stays null. BuildInvalid always marks the result editable, while
/// Invalid lets the caller choose.
/// </summary>
public struct ValidationInfo
{
    public bool isValid;
    public bool isEditable;
    public string description;

    public static ValidationInfo Valid = new ValidationInfo() { isValid = true };

    public static ValidationInfo BuildInvalid(string description)
    {
        return new ValidationInfo()
        {
            isValid = false,
            isEditable = true,
            description = description
        };
    }

    public static ValidationInfo Invalid(bool isEditable, string description)
    {
        return new ValidationInfo()
        {
            isValid = false,
            isEditable = isEditable,
            description = description
        };
    }
}

public interface IValidation
{
    ValidationInfo Validate();
}

namespace TellaDor.Services
{
    /// <summary>
    /// The object whose operation failed, given as the error code within the group of
    /// ReturnCodes. Numbered after the codes the groups already use (1 in the fleet group is
    /// ErrorCodes.CODE_GET_AUTHENTICATION_TYPE).
    /// </summary>
    public enum ObjectOfError
    {
        OBJECT_Cerberus = 2,
        OBJECT_SimFleetService = 3
    }
}

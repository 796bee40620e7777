/*
 * Carries an environment modifier as a type code plus a configuration id, written as an int and
 * then a string, and read back in that same order.
 */
using UnityEngine.Networking;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services.Network.Messages
{
    public class ChangeEnvironmentModifierNetMessage : BaseNetMessage
    {
        public EnvironmentUtils.ModifierType type;
        public string id;

        public ChangeEnvironmentModifierNetMessage(IModifierEnvironment modifier)
        {
            type = EnvironmentUtils.GetModifierType(modifier);
            // When the type comes back Invalid, id is left unset (null) rather than read from the
            // modifier.
            if (!type.Equals(EnvironmentUtils.ModifierType.Invalid))
                id = modifier.ConfigurationId;
        }

        public ChangeEnvironmentModifierNetMessage(EnvironmentUtils.ModifierType modifierType, string modifierName)
        {
            type = modifierType;
            id = modifierName;
        }

        /// <summary>
        /// Reads the int type code and then the id, mirroring Serialize; the enum cast accepts any
        /// integer, even one that is not a defined ModifierType member.
        /// </summary>
        public override void Deserialize(NetworkReader reader)
        {
            type = (EnvironmentUtils.ModifierType)reader.ReadInt32();
            id = reader.ReadString();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((int)type);
            writer.Write(id);
        }
    }
}

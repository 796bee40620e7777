using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Binds the map that screens use to give each descriptor its handlers, with id
    /// "descriptorsToComponents": descriptor type name -> handler type names (comma separated).
    /// A descriptor HDES_X is handled by HCOM_X; HDES_TP_Velocity by TPVelocityHandler and
    /// HDES_TP_RetarderAbsAsrOthers by TPRetarderABSAndOthersHandler. Only pairs whose two types
    /// are built are mapped. Also the map the GUI service creates HUD elements by, with id
    /// "typeHudElements": widget type name -> its prefab in Resources.
    /// </summary>
    public class DescriptorsToComponentsInstaller : Installer<DescriptorsToComponentsInstaller>
    {
        private const string DESCRIPTOR_PREFIX = "HDES_";
        private const string HANDLER_PREFIX = "HCOM_";

        public override void InstallBindings()
        {
            Container.Bind<Dictionary<string, string>>().WithId("descriptorsToComponents").FromInstance(CreateMap());
            Container.Bind<List<Param>>().WithId("typeHudElements").FromInstance(new List<Param>
            {
                new Param { key = HWID_ExerciseParamHUnselectableButton.ToString(), value = "ExerciseParamButton" },
                new Param { key = typeof(HFsmPIReplays).ToString(), value = "ReplayRow" }
            });
        }

        private static Dictionary<string, string> CreateMap()
        {
            Dictionary<string, string> map = new Dictionary<string, string>();

            foreach (Type descriptor in typeof(AbstractHComponentDescriptor).Assembly.GetTypes())
            {
                if (descriptor.IsAbstract || !typeof(AbstractHComponentDescriptor).IsAssignableFrom(descriptor) || !descriptor.Name.StartsWith(DESCRIPTOR_PREFIX))
                {
                    continue;
                }
                string handler = descriptor.Namespace + "." + HANDLER_PREFIX + descriptor.Name.Substring(DESCRIPTOR_PREFIX.Length);
                AddPair(map, descriptor.FullName, handler);
            }

            AddPair(map, "TellaDor.HUD.HDES_TP_Velocity", "TellaDor.HUD.TPVelocityHandler");
            AddPair(map, "TellaDor.HUD.HDES_TP_RetarderAbsAsrOthers", "TellaDor.HUD.TPRetarderABSAndOthersHandler");

            return map;
        }

        private static void AddPair(Dictionary<string, string> map, string descriptor, string handler)
        {
            Type handlerType = typeof(AbstractHComponent).Assembly.GetType(handler);
            if (typeof(AbstractHComponentDescriptor).Assembly.GetType(descriptor) != null && handlerType != null && typeof(AbstractHComponent).IsAssignableFrom(handlerType))
            {
                map[descriptor] = handler;
            }
        }
    }
}

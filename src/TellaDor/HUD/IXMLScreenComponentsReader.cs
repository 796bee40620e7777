/*
 * Reader contract for XML screen configuration. It initializes with a bool result, parses a named
 * file into an untyped object and reports config file paths.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public interface IXMLScreenComponentsReader
    {
        bool Initialize();

        object ParseFile(string filename);

        string GetDefaultConfigFilePath();
        string GetMainMenuConfigFilePath();

        bool InitializeExtraConfig();
    }
}

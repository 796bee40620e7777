// Stand-in for the sound engine's bank manager (AkBankManager): no bank file is read. A bank is loaded
// while more loads than unloads were asked for it; the loaded banks can be read back. Cleared by
// UnityPlayer.Reset.
using System.Collections.Generic;
using UnityEngine;

public static class AkBankManager
{
    private static readonly Dictionary<string, int> s_Loads = new Dictionary<string, int>();

    static AkBankManager()
    {
        UnityPlayer.Resetting += s_Loads.Clear;
    }

    /// <summary>Names of the banks loaded now.</summary>
    public static IReadOnlyCollection<string> LoadedBanks => s_Loads.Keys;

    public static void LoadBank(string name, bool decodeBank, bool saveDecodedBank)
    {
        s_Loads.TryGetValue(name, out int loads);
        s_Loads[name] = loads + 1;
    }

    /// <summary>Drops one load of the bank; the bank goes when no load is left. Unknown banks are ignored.</summary>
    public static void UnloadBank(string name)
    {
        if (s_Loads.TryGetValue(name, out int loads))
        {
            if (loads > 1)
            {
                s_Loads[name] = loads - 1;
            }
            else
            {
                s_Loads.Remove(name);
            }
        }
    }
}

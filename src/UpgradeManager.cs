using UnityEngine;

/// <summary>
/// Brings saved data up to the running version of the app.
/// </summary>
public static class UpgradeManager
{
    /// <summary>
    /// Stores the running version when the saved one differs (a new install saves none). No
    /// version so far needs its data migrated.
    /// </summary>
    public static void ValidateAndUpgrade()
    {
        if (SaveRepository.ApplicationVersion == Application.version) return;

        SaveRepository.ApplicationVersion = Application.version;
    }
}

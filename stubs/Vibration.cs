// Stand-in for the phone's vibrator (no device here): reports each vibration and keeps the last length.
using UnityEngine;

public static class VibrationManager
{
    /// <summary>The length of the last vibration in ms (0 when none since the last Engine.Reset).</summary>
    public static int LastLength { get; private set; }

    static VibrationManager()
    {
        Engine.Resetting += () => LastLength = 0;
    }

    public static void Vibrate(int ms)
    {
        LastLength = ms;
        Engine.Report(string.Format("[vibrate] {0} ms", ms));
    }
}

using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;
using UnityEngine;

/// <summary>
/// The device's taptic response, only while the player keeps it on.
/// </summary>
public static class HapticFeedback
{
    public enum HapticForce
    {
        Light,
        Heavy,
    }

    public enum NotificationType
    {
        Error,
    }

    public static void DoHaptic(HapticForce force)
    {
        Vibrate();
    }

    public static void DoHaptic(NotificationType type)
    {
        Vibrate();
    }

    private static void Vibrate()
    {
        if (StorageFileSingleton<Player>.Instance.TapticEnabled)
        {
            Handheld.Vibrate();
        }
    }
}

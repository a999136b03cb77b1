/*
 * Declares a native function linked into the player itself, alongside a public Clean entry point.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public static class IconBadgeCleaner
{
    [DllImport("__Internal")]
    private static extern void CleanIconBadge_();

    public static void Clean() {
    }
}

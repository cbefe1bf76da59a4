/*
 * Writes network log lines with a "[Network]" prefix, or "[Network!]" for important ones; detail
 * lines go out only when showDetails is set on the shared instance.
 */
using UnityEngine;

public class WK_Debug
{
    static WK_Debug i;

    /// <summary>
    /// Detail lines (each LAN game found, for example) are written only when set.
    /// </summary>
    public bool showDetails;

    public static WK_Debug I
    {
        get
        {
            if (i == null)
            {
                i = new WK_Debug();
            }
            return i;
        }
    }

    public static void DetailLog(string message)
    {
        if (I.showDetails)
        {
            Debug.Log("[Network] " + message);
        }
    }

    public static void Log(string message)
    {
        Debug.Log("[Network] " + message);
    }

    public static void LogImportant(string message)
    {
        Debug.Log("[Network!] " + message);
    }

    public static void LogError(string message)
    {
        Debug.LogError("[Network] " + message);
    }
}

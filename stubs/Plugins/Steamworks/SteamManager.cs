// Stand-in for Steamworks.NET's SteamManager sample component: keeps one object alive and reports Steam as not initialised (no Steam client).
using UnityEngine;

/// <summary>The Steam lifetime component. Steam is absent here, so <see cref="Initialized"/> is always false.</summary>
public class SteamManager : MonoBehaviour
{
    private static SteamManager _instance;

    /// <summary>The one SteamManager, created on first use on an object kept across scenes.</summary>
    public static SteamManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject holder = new GameObject("SteamManager");
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<SteamManager>();
            }
            return _instance;
        }
    }

    /// <summary>False: the Steam API could not start because no Steam client is running.</summary>
    public static bool Initialized
    {
        get { return false; }
    }
}

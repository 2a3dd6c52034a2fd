// Stand-in for Hive's game services (global namespace): Game with the world camera and the touch
// switch, SingletonMonoBehaviour, Help, SoundManager (an audio device that prints each clip it
// plays and plays nothing while muted) and AppProfile.
using System;
using System.Collections.Generic;
using Hive.LLSdk;
using TouchScript;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    /// <summary>Found in the scenes, or made from its prefab and kept across scenes.</summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>() ?? Instantiate(Resources.Load<T>(typeof(T).Name));
                DontDestroyOnLoad(_instance);
            }

            return _instance;
        }
    }
}

public class Game : SingletonMonoBehaviour<Game>
{
    public static List<AudioClip> DefaultButtonSfxs = new List<AudioClip>();
    public static List<AudioClip> DefaultDialogOpenSfxs = new List<AudioClip>();

    [SerializeField]
    private Camera _worldCamera;

    static Game()
    {
        Engine.Resetting += () => IsShuttingDown = false;
    }

    public static bool IsShuttingDown { get; private set; }

    public Camera WorldCamera => _worldCamera;

    /// <summary>The screen in world units.</summary>
    public Rect ScreenCoords
    {
        get
        {
            var min = _worldCamera.ScreenToWorldPoint(Vector3.zero);
            var max = _worldCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
            return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        }
    }

    /// <summary>Switches all touch input.</summary>
    public bool ActiveTouch
    {
        get => TouchManager.Enabled;
        set => TouchManager.Enabled = value;
    }

    private void OnApplicationQuit() => IsShuttingDown = true;
}

public static class Help
{
    public static readonly System.Random Random = new System.Random();

    public static void Fill<T>(T[] array, Func<int, T> value)
    {
        for (var i = 0; i < array.Length; i++)
        {
            array[i] = value(i);
        }
    }

    public static Vector3 Translate(Vector3 vector, float x, float y, float z = 0f) => vector + new Vector3(x, y, z);

    public static Color SetOpacity(Color color, float alpha) => new Color(color.r, color.g, color.b, alpha);

    public static void SafeDestroy(UnityEngine.Object target)
    {
        if (target)
        {
            UnityEngine.Object.Destroy(target);
        }
    }
}

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    public enum PlayingOrder
    {
        Shuffle,
    }

    private bool _muteMusic;
    private string _music;

    public PlayingOrder PlaylistPlayingOrder { get; set; }
    public bool MuteSfx { get; set; }
    public float SfxVolume { get; set; } = 1f;

    public bool MuteMusic
    {
        get => _muteMusic;
        set
        {
            if (_muteMusic != value)
            {
                _muteMusic = value;
                ReportMusic();
            }
        }
    }

    public void PlayMusic(string path)
    {
        _music = path;
        ReportMusic();
    }

    private void ReportMusic() => Debug.Log(_muteMusic || _music == null ? "Sound: music off" : "Sound: music " + _music);

    public AudioClip GetClip(string path) => Resources.Load<AudioClip>(path);

    public void PlaySfx(string path, bool randomPitch = true) => PlaySfx(GetClip(path));

    public void PlaySfx(AudioClip clip)
    {
        if (!MuteSfx)
        {
            Debug.Log("Sound: " + clip.name);
        }
    }

    internal void PlayAny(List<AudioClip> clips)
    {
        if (clips != null && clips.Count > 0)
        {
            PlaySfx(clips[Help.Random.Next(clips.Count)]);
        }
    }
}

public class AppProfile
{
    private static AppProfile _instance;

    public static AppProfile Instance => _instance ??= new AppProfile();

    public string BundleId => "com.example.polyartbook";
    public string ProductVersion => "1.0";
    public LLSdkExtension LLSdk { get; internal set; } = new LLSdkExtension();
}

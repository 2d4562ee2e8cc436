/*
 * Builds the game's shared services once at start-up and holds the UI camera and the applied
 * settings. The constructor wires the Util and script hooks, creates each service, builds the
 * camera, then applies the stored settings through UpSet; AfterInit is a later coroutine step for
 * work that needs the loaded bundles.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Util;
using Util.ILSharp;
using garderel;

// The game's services, made once by GameManager before the first frame.
public class Framework : Singleton<Framework>
{
    public static string configPath { get { return Path.Combine(Application.persistentDataPath, "config.zip"); } }
    public static IRandom rand = new FastRandom();

    // The UI camera: screen points are UI world points.
    public Camera camera2d { get; private set; }

    public Framework(GameObject host)
    {
        new Util.Logger(null);
        // A yielded AsyncOperation holds the coroutine until isDone; any other yielded value lets
        // it go on at once.
        Util.Coroutine.custom = e => !(e.Current is AsyncOperation op) || op.isDone;
        ILSharpWrapper.impl = () => new LSharpAPIImpl();
        ILSharpWrapper.regular = LSharpAPIImpl.RegularType;
        ILSharpWrapper.load = name => Singleton<BundleManager>.Inst().LoadSync<GameObject>(name).GetComponent<LSharpItemPanel>();

        // Each service is made with new and the result dropped; later code reaches them through
        // Singleton<T>.Inst().
        new TimerManager();
        new BundleManager();
        new GuiManager();
        new MusicManager();
        new garderel.SceneManager();
        new StateManager();
        new ModuleManager();
        new ControllerManager();
        new CameraControl();
        new GameObjPool();
        new SpritesManager();
        new DownloadManager();
        new AuthModule(PrefsManager.account);
        new PluginLib().StartGame(host);

        camera2d = new GameObject("camera2d").AddComponent<Camera>();
        // An orthographic size of half the screen height makes one world unit one pixel, and
        // centring the camera puts screen (0,0) at world (0,0): a 1080x1920 screen gives size 960
        // with the camera at (540, 960).
        camera2d.orthographicSize = Screen.height / 2f;
        camera2d.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        UpSet();
    }

    // Applies and keeps the player's settings.
    public void UpSet()
    {
        // Both volumes are scaled by 0.01, so a setting of 80 becomes 0.8.
        Singleton<MusicManager>.Inst().SetVolume(PrefsManager.setting.musicVolumn * 0.01f, PrefsManager.setting.soundVolumn * 0.01f);
        PrefsManager.setting.Save();
    }

    // Runs once the update check has loaded the bundles.
    public IEnumerator AfterInit()
    {
        Singleton<SpritesManager>.Inst().WarmSync();
        yield break;
    }
}

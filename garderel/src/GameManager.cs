using UnityEngine;
using Util;

// The first scene's start object: the engine calls Awake once, then Update every frame.
public class GameManager : MonoBehaviour
{
    void Awake()
    {
        CrashCaught.Register(this);
        new Framework(gameObject);
        Singleton<GuiManager>.Inst().ShowFrame(typeof(garderel.LSharpScript.VersionCheckFrame).Name);
    }

    void Update()
    {
        DeviceInfo.Update();
        Singleton<PluginLib>.Inst().Update();
        Singleton<TimerManager>.Inst().Update();
        Util.Coroutine.manager.Update();
    }
}

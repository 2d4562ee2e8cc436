using UnityEngine;
using UnityEngine.SceneManagement;

namespace garderel
{
    public class MainState : IActionState
    {
        public int type { get { return StateType.Main; } }

        public void Enter()
        {
            ModuleManager.Inst().MainEnter();
            GuiManager.Inst().Initialize();

            string music = "";
            string homeScene = "";
            bool jumpLoad = true;

            music = GamePath.music.main;
            homeScene = "s_home";

            MusicManager.Inst().ReplaceMusic(music);
            HomeSceneManager.Inst().Enter();
            StateManager.Inst().Load(homeScene, HomeSceneManager.Inst().PreLoad, jumpLoad);
        }

        public static bool first = true;
        public void Leave()
        {
            HomeSceneManager.Inst().Leave();

            GuiManager.Inst().Uninitialize();
            ModuleManager.Inst().MainExit();
        }

        public void Done()
        {
            if(first)
                GuiManager.Inst().ShowFrame(typeof(LSharpScript.HomePageFrame).Name);
            first = false;
        }
    }
}

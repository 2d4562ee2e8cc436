/*
 * Main game state. Enter brings up modules and the GUI, switches music and starts loading the home
 * scene, and Leave tears these down in reverse order. Done shows the home page frame only on the
 * first completion.
 */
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

            MusicManager.Inst().ReplaceMusic(GamePath.music.main);
            HomeSceneManager.Inst().Enter();
            StateManager.Inst().Load("s_home", HomeSceneManager.Inst().PreLoad, true);
        }

        /// <summary>
        /// Static, so it is shared by every MainState instance for the life of the process.
        /// </summary>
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

/*
 * Login game state. Enter starts the module login, switches to the login music and loads a state
 * with an empty name; Leave tears down the GUI before logging the modules out; Done shows
 * StartGameFrame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace garderel
{
    using LSharpScript;

    public class LoginState : IActionState
    {
        public int type
        {
            get { return StateType.Login; }
        }

        public void Enter()
        {
            Singleton<ModuleManager>.Instance.Login();
            Singleton<MusicManager>.Instance.ReplaceMusic(GamePath.music.login, 0.3f);
            //状态
            Singleton<StateManager>.Inst().Load(string.Empty, null, true);
        }

        public void Leave()
        {
            Singleton<GuiManager>.Instance.Uninitialize();
            Singleton<ModuleManager>.Instance.Logout();
        }

        public void Done()
        {
            Singleton<GuiManager>.Instance.ShowFrame(typeof(StartGameFrame).Name, null);
        }
    }
}

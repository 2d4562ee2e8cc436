/*
 * Holds the game's modules and relays the login, logout, main-enter and main-exit hooks to them.
 */
using System.Collections.Generic;

namespace garderel
{
    // Passes the login and main-state hooks to every registered module, in registration order.
    public class ModuleManager : Singleton<ModuleManager>
    {
        readonly List<IModule> m_modules = new List<IModule>();

        /// <summary>
        /// Regist has no check for duplicates or null. A module registered twice gets each hook
        /// twice, and a null entry throws when a hook runs.
        /// </summary>
        public void Regist(IModule module)
        {
            m_modules.Add(module);
        }

        public void Login()
        {
            m_modules.ForEach(m => m.OnLogin());
        }

        public void Logout()
        {
            m_modules.ForEach(m => m.OnLogout());
        }

        public void MainEnter()
        {
            m_modules.ForEach(m => m.OnMainEnter());
        }

        public void MainExit()
        {
            m_modules.ForEach(m => m.OnMainExit());
        }
    }
}

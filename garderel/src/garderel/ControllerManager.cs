/*
 * Registered controllers receive start and stop calls in registration order. StopGame clears the
 * list, so controllers must register again before the next StartGame.
 */
using System.Collections.Generic;

namespace garderel
{
    public class ControllerManager : Singleton<ControllerManager>
    {
        private List<IGameEvent> m_controllers = new List<IGameEvent>();

        public void StartGame() {
            for(int i = 0; i < m_controllers.Count; ++i) {
                m_controllers[i].OnStartGame();
            }
        }

        public void StopGame() {
            for (int i = 0; i < m_controllers.Count; ++i) {
                m_controllers[i].OnStopGame();
            }
            m_controllers.Clear();
        }

        public void Regist(IGameEvent ev) {
            m_controllers.Add(ev);
        }
    }
}

using garderel.LSharpScript;

namespace garderel
{
    // Called when the update check is done; after a logout the game is entered again with the tables already loaded.
    public static class HotcodeEntry
    {
        static HotcodeFramework m_framework;

        public static void EnterGame()
        {
            if (m_framework == null)
            {
                m_framework = new HotcodeFramework();
                m_framework.Start();
                Singleton<ControllerManager>.Inst().StartGame();
            }
            m_framework.Enter();
        }
    }
}

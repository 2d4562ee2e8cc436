/*
 * Module hooks for login, logout and main-state entry and exit, plus a new-player callback.
 */
namespace garderel {
    public interface IModule {
        void OnLogin();
        void OnLogout();
        void OnMainEnter();
        void OnMainExit();
    }

    public interface INewPlayer {
        void OnNewPlayer(long playerId);
    }

}

/*
 * Shared enums and constant holders for game state, 3D object kinds, menu states, muting, player
 * behavior and tip ids; Obj3DType and MUTE use power-of-two values that can be OR-combined as
 * integers.
 */
namespace garderel {
    public enum ReasonType {
        Norm,
        Timeout,
        Error,
        /// <summary>
        /// RT_OK shares the value 0 with Norm, so the two compare equal.
        /// </summary>
        RT_OK = Norm,
    }
    public struct StateType
    {
        public const int Unknown = 0;
        public const int Login = 1;
        public const int Main = 2;
    }
    public enum Obj3DType
    {
        Unknown = 0,
        None = Unknown,
        Table = 1,
        Bank = 2,
        Decorate = 4,
        Custumer = 8,
        Npc = 16,
        PC = 32,
        Drop = 64
    }
    public enum MenuState
    {
        lvlUp,
        buy,
        get,
        isLock
    }
    public enum MUTE{
        NONE,
        BGM = 1,
        MICRO = 2,
        SOUND = 4,
        /// <summary>
        /// TOTAL is 7, the OR of BGM 1, MICRO 2 and SOUND 4.
        /// </summary>
        TOTAL = 7,
    }

    enum PlayerBehaviorType {
        NowSend = 1,
        SatisfySend = 2,
        JustAdd = 3,
    }

    struct MyTip {
        public const int DailySign = 1;
        public const int Activity7Day = 2;
        public const int DoubleBuff = 3;
        public const int TaskOfDailyAndAchieve = 4;
    }
}

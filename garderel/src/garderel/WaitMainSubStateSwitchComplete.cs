/*
 * Yield condition that is done once StateManager is no longer switching states.
 */
namespace garderel
{
    public class WaitMainSubStateSwitchComplete : Util.IYieldInstruction
    {
        public bool done
        {
            get { return !Singleton<StateManager>.Inst().IsSwitching(); }
        }
    }
}

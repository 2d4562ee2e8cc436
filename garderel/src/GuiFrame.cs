// A frame whose logic is a plain component instead of a script.
public class GuiFrame : BehaviorWrapper
{
}

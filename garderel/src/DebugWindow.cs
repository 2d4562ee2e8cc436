/*
 * Static debug() writes into the Text of the last DebugWindow to run Awake, and does nothing
 * before any Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugWindow:MonoBehaviour
{
    public Text fpsText;

    private static DebugWindow inst;

    public static void debug(string newString)
    {
        if (inst)
        {
            inst.fpsText.text = newString;
        }
    }

    private void Awake()
    {
        inst = this;
    }
}

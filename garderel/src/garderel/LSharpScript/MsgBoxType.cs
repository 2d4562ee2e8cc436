/*
 * Message box button layouts: Mbt_OkCancel is 0 and Mbt_Ok is 1.
 */
namespace garderel.LSharpScript {
    public enum MsgBoxType {
        Mbt_OkCancel,
        Mbt_Ok,
    }
}

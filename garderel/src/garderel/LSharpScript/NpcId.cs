// NPC模块暂存
namespace garderel.LSharpScript {
    /// <summary>
    /// NPC identifiers with explicit values, 5001 for chaishen and 5002 for zhoujie.
    /// </summary>
    enum NpcId {
        chaishen    = 5001,
        zhoujie     = 5002,

    }
}

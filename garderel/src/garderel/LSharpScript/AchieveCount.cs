// 数据模块暂存
namespace garderel.LSharpScript {
    /// <summary>
    /// Achievement counter keys; the only member has the explicit value 102.
    /// </summary>
    enum AchieveCount {
        GetLookAdsNum   = 102,
    }
}

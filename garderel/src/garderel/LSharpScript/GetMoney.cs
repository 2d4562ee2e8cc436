// 数据模块暂存
namespace garderel.LSharpScript {
    /// <summary>
    /// Constants in a struct, so callers read them as GetMoney.PublicGetMoneyIdMax.
    /// </summary>
    struct GetMoney {
        public const int PublicGetMoneyIdMax    = 1000; // 任何原因都可以领取的金额的配置groupId
        public const int InviteGetMoneyIdMax	= 2000; // 仅限受邀玩家领取的金额的配置groupId
    }
}

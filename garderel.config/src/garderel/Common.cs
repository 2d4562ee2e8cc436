/*
 * Declares shared integer constants and enums. Several enums give more than one name to a single
 * value, so code may use any alias and it will still compare equal.
 */
namespace garderel
{
	public static class CC
	{
		public const int ItemCoin1 = 1;
		public const int ItemMoney2 = 2;
	}

	/// <summary>
	/// Codes fall into two ranges: the NF_ values run from 1 to 6 and the AB_ values run from 101
	/// to 111.
	/// </summary>
	public struct ClueType
	{
		public const int NF_Special = 1;
		public const int NF_ADNpc = 2;
		public const int NF_DailyPower = 3;
		public const int NF_Bank = 4;
		public const int NF_ADCount = 5;
		public const int NF_Customer = 6;
		public const int AB_Customer = 101;
		public const int AB_AD = 102;
		public const int AB_GirlUp = 103;
		public const int AB_Desktop = 104;
		public const int AB_DesktopUp = 105;
		public const int AB_PC = 106;
		public const int AB_PCUp = 107;
		public const int AB_Decorate = 108;
		public const int AB_DecorateUp = 109;
		public const int AB_Game = 110;
		public const int AB_GameUp = 111;
	}

	public struct EffAttr
	{
		public EffectType type;
		public int valueType;
		public int value;
		public int param;
	}

	/// <summary>
	/// Coin and CustomerToken both equal 1, and Money and CustomerMoney both equal 2. Because
	/// aliases are the same number, Enum.ToString on such a value may return any one of its names.
	/// </summary>
	public enum EffectType
	{
		Coin			= 1,
		Money			= 2,
		CustomerToken	= 1,
		CustomerMoney	= 2,
		Speed			= 104,
		CoinSpeed		= 105,
		CoinMax			= 106,
		DoubleAward		= 1001,
		AutoService		= 1002,
		Diamand = Money, Coins = DoubleAward, effect_coin_add = DoubleAward,
		AIService = AutoService, ProfitAtuoGet = AutoService, effect_customer_protect = AutoService,
	}

	public enum Obj3DShape
	{
		None	= 0,
		Rect	= 1,
	}

	namespace pps
	{
		public enum NotifyAction
		{
			Sy	= 1,
			Up	= 2,
			Sync = Sy, EnterGame = Sy, Update = Up,
		}

		/// <summary>
		/// None equals Done (3), not 0. Unknown is the only member at 0, which is also the default
		/// value of an unset field of this type.
		/// </summary>
		public enum ProtoStatus
		{
			Unknown	= 0,
			Award	= 1,
			award = Award, Complete = Award, FINISHED = Award, PROTO_STATUS_FINISH = Award, READYGET = Award, Advance = Award, newbie = Award,
			Doing	= 2,
			Incomplete = Doing, UNAVAILABLE = Doing, PROTO_STATUS_UNFINISH = Doing, UN_DONE = Doing, NotLock = Doing, processing = Doing,
			Done	= 3,
			done = Done, Finished = Done, TIMEOUT = Done, disposable = Done, None = Done,
		}
	}
}

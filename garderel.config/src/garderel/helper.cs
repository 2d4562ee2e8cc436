/*
 * Shared game helpers: a level lookup over a cumulative experience table, a search for an activity
 * entry, a pair of a flat value and a percentage used for attribute bonuses, and packing of server
 * and user ids into one 64-bit player id, plus a done-bit check. The helpers keep no state between
 * calls. The only shared state is the static Global.cconf.
 */
using garderel;
using System.Collections.Generic;

namespace garderel
{
	public static class helper
	{
		/// <summary>
		/// Finds the last record whose totalExp the total has reached, so RecordList must rise by
		/// totalExp. The total must also reach the first record, or idx is -1 and the indexer
		/// throws. Example: thresholds 0, 100 and 250 with totalExp 180 give idx 1, which yields
		/// progress 80 and need 150.
		/// </summary>
		public static LvExp GetLvExp(this tab.exp exp, int totalExp)
		{
			int idx = exp.RecordList.FindLastIndex(it => totalExp >= it.totalExp);
			var curLvExp = exp.RecordList[idx];
			int need = 0;
			// At the last record there is no next threshold, so need stays 0.
			if (idx + 1 < exp.RecordList.Count)
			{
				need = exp.RecordList[idx + 1].totalExp - curLvExp.totalExp;
			}
			return new LvExp() { lv = curLvExp.lv, exp = new RangeValue(totalExp - curLvExp.totalExp,need
                )};
		}
		
		/// <summary>
		/// The activity id is mId / 1000 by integer division, so mId 12005 searches activity 12.
		/// Each day's entries are then scanned in order for a tId equal to the full mId. The first
		/// match wins, and null comes back if nothing matches.
		/// </summary>
		public static cfg.activity._entry FindEntry(this tab.activity activity, int mId)
		{
			var aCfg = activity.Find(mId / 1000);
			for (int i = 0; i < aCfg.days.Count; ++i)
			{
				var dCfg = aCfg.days[i];
				for (int j = 0; j < dCfg.entries.Count; ++j)
				{
					if (dCfg.entries[j].tId == mId)
						return dCfg.entries[j];
				}
			}
			return null;
		}
	}
}

namespace garderel
{
	/// <summary>
	/// Pairs a flat amount with a percentage in units of 1/10000. The + and - operators combine the
	/// two parts field by field.
	/// </summary>
	public struct _VP
	{
		public const int TypeValue = 0;
		public const int TypePercent = 1;
		public int value;
		public int percent;

		public static _VP operator +(_VP x, _VP y)
		{
			return new _VP { value = x.value + y.value, percent = x.percent + y.percent };
		}

		public static _VP operator -(_VP x, _VP y)
		{
			return new _VP { value = x.value - y.value, percent = x.percent - y.percent };
		}

		/// <summary>
		/// Any valueType other than TypeValue goes to percent, here and in Sub and New.
		/// </summary>
		public void Add(int valueType, int value)
		{
			if (valueType == TypeValue)
			{
				this.value += value;
			}
			else
			{
				this.percent += value;
			}
		}

		public void Sub(int valueType, int value)
		{
			if (valueType == TypeValue)
			{
				this.value -= value;
			}
			else
			{
				this.percent -= value;
			}
		}

        public static _VP New(int valueType, int value)
        {
            var vp = new _VP();
            if( valueType == _VP.TypeValue)
            {
                vp.value = value;
            }
            else
            {
                vp.percent = value;
            }
            return vp;
        }

        // 获取基础属性值
        public int Evaluate(int data)
        {
            // Example: data 500, percent 2000 and value 30 give 500 * 2000 / 10000 + 30 = 130. The
            // product is computed in int and the division truncates.
            return data * percent / 10000 + value;
        }
    }

	public struct AttributeValue
	{
        public int attack;
        public int hp;
        public int shield;
        public int defense;    // 战斗属性
        public int cmSpeed;
        public _VP _attackSpeed;
        public List<_Resist> debufResists;
        public int overflow;

        /// <summary>
        /// Packs gfly into bits 0-3, range into bits 4-7 and prof from bit 8 up. The key stays
        /// unambiguous only while gfly and range are below 16. Example: gfly 2, range 1 and prof 3
        /// give 2 + 16 + 768 = 786.
        /// </summary>
        public static int Code(int gfly, int prof, int range)
        {
            return gfly + (range << 4) + (prof << 8);
        }
        
        public void Add(List<EffAttr> pd)
        {
            for (int i = 0; i < pd.Count; ++i)
            {
                var attr = pd[i];
            }
        }        
        
        public class _Resist
		{
			public int type;
			public _VP vp;
		}

	}

    // 英雄先天技能携带的临时属性加成
    public class TalentSpec
    {
        public _VP defensePenetrate;

        public void Clear()
        {
            defensePenetrate = new _VP();
        }
    }

    public class FEExtra
    {
        public List<EffAttr> attributes = new List<EffAttr>();

        public void Clear()
        {
            attributes.Clear();
        }
    }

    public class CConf
    {
        public int[] estates;
        public int exchange;
        public float speed;
        public int gameTime;	// seconds
        public int npcShowTime;
        public int radius;//英雄回城半径
        public int adTime;//广告播放时间
        public int keepAlive;//长连接时间（秒）
    }

    public class Global
    {
        public const string binXls = "binXls.zip";
        public const string binAI = "binAi.zip";
        public const string binHotcode = "hotcode.zip";
        public const string globalParam = "globalParam.xml";

        /// <summary>
        /// Static and shared by every caller. It stays null until something assigns it.
        /// </summary>
        public static CConf cconf;
    }

	/// <summary>
	/// GlobalHelper
	/// <para>@A - Account</para>
	/// <para>@D - Dns</para>
	/// <para>@L - Logic</para>
	/// </summary>
	public struct GlobalHelper
	{
		public const int Account = 0;
		public const int Dns = 1;
		public const int Logic = 3;
		public const int UPLOAD = 200000;

        #region 活动状态函数
        /// <summary>
        /// Puts srvId in the high 32 bits and uId in the low 32 bits. Example: srvId 5 and uId 7
        /// give 5 * 2^32 + 7. A negative uId is sign-extended by the addition and borrows one from
        /// the high half.
        /// </summary>
        public static long CreatePlayer(int srvId,int uId)
        {
            return ((long)srvId << 32) + uId;
        }

        public static int ParseSrv(long playerId)
        {
            return (int)(playerId >> 32);
        }

        public static int ParseUId(long playerId)
        {
            // The mask keeps the low 32 bits, and the cast back to int restores the sign of uId.
            return (int)(playerId & 0xFFFF_FFFF);
        }

        public static bool IsPlayer(long playerId)
        {
            // True only above 2^32 - 1, so an id built with srvId 0 never counts as a player.
            return (playerId > 0xFFFF_FFFF);
        }

        /// <summary>
        /// Tests bit idx of a bit array, counting from the least significant bit of each byte.
        /// Example: idx 10 tests byte 1 with mask 4. A null array, or an idx past the last bit,
        /// returns false.
        /// </summary>
        public static bool Check(byte[] dones, int idx)
        {
            if (dones == null || idx >= dones.Length * 8)
                return false;

            int pos = idx / 8;
            int val = 1 << (idx % 8);

            return (pos < dones.Length && (dones[pos] & val) == val);
        }
        #endregion
    }
}

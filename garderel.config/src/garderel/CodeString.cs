/*
 * Numeric result codes, and a helper that fills numbered placeholders in message text given
 * directly or looked up by id in the messageTip table.
 */
using System;
using System.Text;

namespace garderel
{
	public class CodeError
	{
		public const int Succeed = 0;
		public const int ConfigError = 1;
		public const int CheatError = 2;
		public const int RpcTimeout = 3;
		public const int TokenExipre = 4;
		public const int VersionMissMatch = 100;
		public const int ConnectTimeOut = 101;
		public const int ConnectFailed = 102;
		public const int ServerClosed = 103;
		public const int CConf = 1001;
		public const int Token_NotEnough = 10001;
	}

	public class CodeStr
	{
		/// <summary>
		/// Replaces each "{i}" with param[i].ToString(), in order; a placeholder with no matching
		/// argument stays as written, and a null argument throws.
		/// </summary>
		public static string StrValue(string desc, params object[] param)
		{
			if (param.Length > 0)
			{
				StringBuilder text = new StringBuilder(desc);
				for (int i = 0; i < param.Length; ++i)
				{
					text = text.Replace("{" + i + "}", param[i].ToString());
				}
				return text.ToString();
			}
			else
				return desc;
		}

		public static string StrValue(int sn, params object[] param)
		{
			// Returns "" when the id has no entry; the messageTip table must already be
			// constructed, otherwise Instance is null.
			var tip = CSingleton<garderel.tab.messageTip>.Instance.Find(sn);
			return tip != null ? StrValue(tip.des, param) : "";
		}
	}
}

/*
 * Holds the signed-in account, target server, address and login receipt as a singleton, and raises
 * static events on sign-in, sign-out and forget. AuthLogin sets this state and then fires
 * onAuthIn. Forget clears the saved account before firing onAuthForget.
 */
using UnityEngine;
using Util;

namespace garderel
{
    public class Player
    {
        public long id;
        public string name;
        public int avatar;
        public int avatarFramework;
        public int totalExp;
        public long onlineTime;
        public long loginAt;
        public long support;
        public int nameColor;
    }

    /// <summary>
    /// 登录模块现在只管登录account(所谓的)
    /// </summary>
    public class AuthModule : Singleton<AuthModule>
    {
        public static ParamActions onAuthIn = new ParamActions();
        public static ParamActions onAuthOut = new ParamActions();
        public static ParamActions onAuthForget = new ParamActions();

        public static ParamActions onPlayer = new ParamActions();

        public AccountPrefs account => m_account;
        AccountPrefs m_account;//登录账号
        int m_srvId;//要登录的服务器
        string m_addr;
        public int srvId => m_srvId;
        public string addr => m_addr;

        public byte[] accountReceipt => m_accountReceipt;
        byte[] m_accountReceipt;//账号凭证

        public Player player => m_player;
        Player m_player;//玩家公开数据
        public LvExp lvExp => m_lvExp;
        LvExp m_lvExp;

        /// <summary>
        /// On platforms other than Android and iOS, the account is always non-null afterwards and
        /// its type is forced to 0.
        /// </summary>
        public AuthModule(AccountPrefs account)
        {
            m_account = account;
            if (UnityEngine.Application.platform != RuntimePlatform.Android &&
                UnityEngine.Application.platform != RuntimePlatform.IPhonePlayer)
            {
                if (m_account == null)
                {
                    m_account = new AccountPrefs();
                }
                m_account.type = 0;
            }
        }

        /// <summary>
        /// The account string must be non-empty. Its first character is read as a digit type and
        /// the rest becomes openId, so "3abc" gives type 3 and openId "abc".
        /// </summary>
        public void AuthLogin(string account, int srvId, string addr, byte[] accountReceipt)
        {
            m_account = new AccountPrefs
            {
                type = account[0] - '0',
                openId = account.Substring(1)
            };
            m_account.Save();
            m_srvId = srvId;
            m_addr = addr;
            m_accountReceipt = accountReceipt;
            onAuthIn.Fire();
        }

        /// <summary>
        /// Returns the stored online seconds plus the server seconds since loginAt. With onlineTime
        /// 100, loginAt 1000 and serverTimeMs 1,050,000, it gives 100 + (1050 - 1000) = 150.
        /// m_player must be set first.
        /// </summary>
        public long OnlineTime()
        {
            return m_player.onlineTime + (TimerManager.Inst().serverTimeMs / 1000 - m_player.loginAt);
        }

        public static long MyId()
        {
            return Inst().m_player.id;
        }

        /// <summary>
        /// Only fires the event. The account, server and receipt are kept.
        /// </summary>
        public void Logout()
        {
            onAuthOut.Fire();
        }

        /// <summary>
        /// Server id and address are left unchanged.
        /// </summary>
        public void Forget()
        {
            IPrefs<AccountPrefs>.Delete();
            m_account = new AccountPrefs();
            m_accountReceipt = null;
            onAuthForget.Fire();
        }
    }
}

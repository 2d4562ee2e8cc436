/*
 * Holds the signed-in player's state as the server last pushed it, and derives display values from
 * it. Sync copies a PlayerNotify into the public fields and then fires onPlayerSync. Between
 * syncs, AddCustomer and AddToken change local counters and fire their own events. A static
 * MyInfo, loaded through PrefsManager, remembers across sessions the last day count and the last
 * level shown, so IsPassDay and GetLvUpIsShow each report a given change only once. TableDirty,
 * ExistBuff and the counter getters read lists that Sync sets, so they assume Sync has already
 * run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using garderel.cfg;
using garderel.tab;
using Util;
using garderel.pps;
using config;

namespace garderel
{
    // 玩家信息
    class PlayerModule : HSingleton<PlayerModule>, IModule
    {
        /// <summary>
        /// The static constructor overwrites this with the loaded copy, or with a fresh one when
        /// the load yields null.
        /// </summary>
        static MyInfo m_dailySignInfo = new MyInfo();

        public PlayerInfoNotify playerInfo;
        public Sprite WXsprite;

        public long playerId;   // 玩家ID
        public int money;       // 砖石
        public int coin;        // 金币
        
        public int totalExp;    // 总经验值

        public int totalDay;    // 登陆总天数

        public int bankCur; //时间兑换的金币初始数量
        public int bankMax; //最大值上限
        public int bankCoinDelta;//每小时产生的金币数
        public long bankDrawTime;//领取时间时间戳

        public int dailyAD;         // 看视频次数

        public List<int> expDones;      // 完成过的任务列表
        public List<int> tableDirtys;    // 有新配置的表格列表

        public PlayerNotify.ContinueSign continueSign; //连续签到
        public List<PlayerNotify.Buff> buffs;
        List<PlayerNotify.Counter> m_specs;     // 统计
        List<PlayerNotify.Counter> m_npcADs;     // 成就广告

        // 数据0点刷新统计
        public int customerCounter;

        /// <summary>
        /// Fired after Sync and AddCustomer; onTokenUpdate is fired only by AddToken.
        /// </summary>
        public ParamActions onPlayerSync = new ParamActions();
        public ParamActions onTokenUpdate = new ParamActions();


        public void OnLogin()   {
        }

        public void OnLogout() {
        }

        // 跳转场景
        public void OnMainEnter() {
        }

        public void OnMainExit() {
        }

        //清空数据用于测试
        public void Reset() {
            m_dailySignInfo.Reset();
        }

        /// <summary>
        /// Runs once, before the class is first used, so IsPassDay and GetLvUpIsShow always compare
        /// against the saved values.
        /// </summary>
        static PlayerModule() {
            m_dailySignInfo = (MyInfo)PrefsManager.Load(typeof(MyInfo).Name, typeof(MyInfo));
            if (m_dailySignInfo == null){
                m_dailySignInfo = new MyInfo();
            }
        }

        /// <summary>
        /// 刚跨入新的一天
        /// </summary>
        public bool IsPassDay()
        {
            // With a stored 5 and a server total of 6, this returns true and stores 6, and the
            // next call returns false until the server total changes again.
            if (m_dailySignInfo.TotalDay != totalDay)
            {
                m_dailySignInfo.TotalDay = totalDay;
                m_dailySignInfo.Save();
                return true;
            }
            return false;
        }


        /// <summary>
        /// Persisted under its own type name. A TotalDay of -1 marks that no day has been seen yet,
        /// so the first comparison with any real day count reports a new day.
        /// </summary>
        class MyInfo {
            public int PlayerLv = 0;   //玩家当前等级

            public void Save() {
                PrefsManager.Save(typeof(MyInfo).Name, this);
            }

            public int TotalDay = -1;

            public void Reset()
            {
                TotalDay = -1;
                PlayerLv = 0;
                Save();
            }
        }

        public void BindPlayer(long playerId) {
            this.playerId = playerId;
            // HttpNetwork is given the same id as the module.
            Singleton<HttpNetwork>.Instance.BindPlayer(playerId);
        }

        /// <summary>
        /// Elapsed time is nowSec minus bankDrawTime, scaled by bankCoinDelta and divided by 60;
        /// the returned value never exceeds bankMax.
        /// </summary>
        public int BankCoin(long nowSec) {
            int curBank = bankCur + (bankCoinDelta * (int)(nowSec - bankDrawTime) / 60);
            return Math.Min(curBank, bankMax);
        }

        public void Sync(PlayerInfoNotify playerNo) {
            playerInfo = playerNo;
        }
        public void Sync(PlayerNotify playerNo) {
            money = playerNo.money;
            coin = playerNo.coin;
            totalExp = playerNo.totalExp;
            expDones = playerNo.expDones;
            totalDay = playerNo.totalDay;
            buffs = playerNo.buffs;
            m_specs = playerNo.specs;
            m_npcADs = playerNo.npcADs;

            continueSign = playerNo.sign;

            bankCur = playerNo.bankCur;
            bankMax = playerNo.bankMax;
            bankCoinDelta = playerNo.bankCoinDelta;
            bankDrawTime = playerNo.bankDrawTime;

            tableDirtys = playerNo.tableDirtys;
            dailyAD = playerNo.dailyAD;
            // customerCounter is overwritten only on the EnterGame action, so local AddCustomer
            // increments survive every other sync.
            if (playerNo.act == NotifyAction.EnterGame)
            {
                // 更新顾客数缓存
                cfg.special scus = tab.special.Inst().Find((int)cfg.special.Type.Customer);
                cfg.special scTokens = tab.special.Inst().Find((int)cfg.special.Type.Money_Coin);

                customerCounter = playerNo.dailyCustomer;
            }

            // Fires only after every field has been assigned, so listeners read a complete
            // snapshot.
            onPlayerSync.Fire();
        }

        /// <summary>
        /// 顾客数因为http请求，需要本地先记录
        /// </summary>
        public void AddCustomer(int AddNum){
            customerCounter += AddNum;
            onPlayerSync.Fire();
        }

        /// <summary>
        /// Returns the largest value in expDones, or 0 when the list is null or empty; for example,
        /// [3, 7, 5] gives 7.
        /// </summary>
        public int GetLvlUpNum()
        {
            int num = 0;
            if (expDones != null)
            {
                for (int i = 0; i < expDones.Count; i++)
                {
                    if (num < expDones[i])
                        num = expDones[i];
                }
            }
            return num;
        }

        /// <summary>
        /// 升级表现需要在展示的等级之上才显示
        /// </summary>
        public bool GetLvUpIsShow()
        {
            // Takes the last record, in list order, whose totalExp is at most the player's total;
            // if none matches, the level falls back to 15.
            cfg.exp findExp = tab.exp.Inst().RecordList.FindLast(it => { return it.totalExp <= HSingleton<PlayerModule>.Inst().totalExp; });
            int lv = findExp == null ? 15 : findExp.lv;
            // Because the level is saved, each new level makes this return true only once, even
            // across restarts.
            if (lv > m_dailySignInfo.PlayerLv)
            {
                m_dailySignInfo.PlayerLv = lv;
                m_dailySignInfo.Save();
                return true;
            }
            return false;
        }

        public bool TableDirty(int mId)
        {
            // Requires Sync to have set tableDirtys first.
            return tableDirtys.Contains(mId);
        }

        public bool ExistBuff(EffectType type)
        {
            // A buff type with no entry counts as absent.
            PlayerNotify.Buff buff = buffs.Find(it => { return it.type == (int)type; });
            if (buff == null)
                return false;
            // endTime is compared in whole seconds of server time; a buff whose endTime equals the
            // current second still counts as active.
            return ! (buff.endTime < TimerManager.Inst().serverTimeMs / 1000);
        }

        public void AddToken(int money, int coin)
        {
            // Local change only; negative arguments subtract.
            this.money += money;
            this.coin += coin;
            onTokenUpdate.Fire();
        }

        public int GetSpecicalCount(cfg.special.Type type)
        {
            switch (type)
            {
                case cfg.special.Type.Money_Coin:
                case cfg.special.Type.GetMoney:
                case cfg.special.Type.Level_Up:
                case cfg.special.Type.Use_Coin:
                    // These four types read the server counter whose mId equals the type value,
                    // and give 0 when no counter exists.
                    PlayerNotify.Counter counter = m_specs.Find(it => { return it.mId == (int)type; });
                    if (counter == null)
                        return 0;
                    return counter.count;
                case cfg.special.Type.Customer:
                    cfg.special customerCfg = tab.special.Inst().Find((int)cfg.special.Type.Customer);
                    // The local count is clamped to the configured count: with a config count of
                    // 50 and a counter of 63, this returns 50.
                    if (customerCounter >= customerCfg.count)
                        return customerCfg.count;
                    return customerCounter;

            }
            // Any other type always gives 0.
            return 0;
        }

        
        public int GetNpcCount(cfg.item item)
        {
            if (item != null)
            {
                // Matches the counter whose mId equals item.id; a null item or no match gives 0.
                PlayerNotify.Counter counter = m_npcADs.Find(it => { return it.mId == item.id; });
                if (counter != null)
                    return counter.count;
            }
            return 0;
        }

        /// <summary>
        /// 拿到微信头像并设置
        /// </summary>
        public IEnumerator GetWXSprite(string url, Action<Sprite> action)
        {
            // Must be driven as a coroutine. The callback runs only when the request reports no
            // network error; otherwise nothing is called and WXsprite keeps its previous value.
            UnityEngine.Networking.UnityWebRequest wr = new UnityEngine.Networking.UnityWebRequest(url);
            UnityEngine.Networking.DownloadHandlerTexture texD =
                new UnityEngine.Networking.DownloadHandlerTexture(true);
            wr.downloadHandler = texD;
            yield return wr.SendWebRequest();
            int width = 1920;
            int height = 1080;

            if (!wr.isNetworkError)
            {
                Texture2D texture = new Texture2D(width, height);
                texture = texD.texture;
                // The rect covers the whole downloaded texture, with the pivot at its centre.
                WXsprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                action(WXsprite);
            }
        }

        /// <summary>
        /// 拿到邀请码字符串
        /// </summary>
        public string GetInviteByteToStr()
        {
            // Reads playerInfo, so the PlayerInfoNotify overload of Sync must have run first.
            return System.Convert.ToBase64String(playerInfo.inviteCode);
        }
    }
}

/*
 * Runs the home scene's customers, NPCs and furniture. It also records reward actions and sends
 * them to the server. PreLoad builds the scene in order: walk paths from child transforms,
 * furniture from estate data, then a queue of NPCs. After that it registers frame, 200 ms and 1000
 * ms timers, which Leave later removes. Each second, customers spawn from a pending count that
 * CreateCustomer refills on a fixed interval under a level cap. Record turns player actions, many
 * gated by PlayAD, into Op entries. AddOp either sends them at once or buffers them in m_ops,
 * which is saved to prefs and reloaded by Enter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using garderel;
using garderel.LSharpScript;
using garderel.pps;
using garderel.cfg;
using UnityEngine;
using Util;
using Util.Extention;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using HtmlAgilityPack;
using UnityEngine.Rendering;

namespace garderel
{
public class HomeSceneManager : Singleton<HomeSceneManager>, IScene, IGameEvent
{
    /// <summary>
    /// Enter uses this as the starting unique id, so the first spawned customer gets id 10001.
    /// </summary>
    public const int ExchangeMoney = 10000;
    public List<IGameObj> objs = new List<IGameObj>();
    /// <summary>
    /// World positions of the customer entry path; spawning needs at least two points, since the
    /// first is the spawn spot and the second sets the initial direction.
    /// </summary>
    public List<Vector2> customerAlongs = new List<Vector2>();
    public List<Vector2> npcEnterAlongs = new List<Vector2>();
    public List<Vector2> npcLeaveAlongs = new List<Vector2>();
    public const int ClickMax = 12;
    public const string ClickMusic = "anniu";
    public List<Vector2>[] customerToTable = new List<Vector2>[ClickMax];
    /// <summary>
    /// Counts reward clicks from 0 to ClickMax-1 and wraps; MaybeDouble shows the reward popup only
    /// when this is 0.
    /// </summary>
    int m_clickTimes;
    public ServiceManager service = new ServiceManager();
    /// <summary>
    /// One recorded player action, kept in m_ops and turned into a CombatRequest.CR entry when a
    /// batch is sent.
    /// </summary>
    public class Op
    {
        public garderel.pps.CombatRequest.CType m_type;
        public int m_mId;
        public long m_time;
        public long m_randSeed;

        public Op() { }

        public Op(garderel.pps.CombatRequest.CType type, int mId, long time, long randSeed)
        {
            m_type = type;
            m_mId = mId;
            m_time = time;
            m_randSeed = randSeed;
        }

        public garderel.pps.CombatRequest.CR Convert()
        {
            return new garderel.pps.CombatRequest.CR()
            {
                type = m_type,
                mId = m_mId,
                randSeed = m_randSeed,
                time = m_time
            };
        }
    }
    /// <summary>
    /// Server time in ms when the last customer batch was rolled; CreateCustomer waits m_fixedTime
    /// seconds past it.
    /// </summary>
    long m_customerOutTime;
    /// <summary>
    /// Fills the customer config cache used by OnTimer1000Ms; this must run before the first
    /// customer spawns.
    /// </summary>
    public void OnStartGame()
    {
        m_cacheCustomers = tab.item.Inst().FindAll((item it) => { return it.type.main == (int)item.MainType.Service; });
    }

    public void OnStopGame()
    {

    }

    /// <summary>
    /// Seconds between customer batches, and below it the lower and upper bounds for the batch
    /// size; all three are read by GetCustomerData.
    /// </summary>
    int m_fixedTime;
    int[] m_customerOutNum = new int[2];

    Transform m_root;
    Util.CoroutineHelper m_cor = new Util.CoroutineHelper();
    Queue<NpcObj> npcObjs = new Queue<NpcObj>();
    public HomePageFrame homePageframe;

    List<Op> m_ops = new List<Op>();
    int m_customers = 0;
    public Transform objsRoot;
    /// <summary>
    /// Walk map rebuilt by EstateSync whenever furniture objects are added.
    /// </summary>
    public CreateMap createMap = new CreateMap(24, 48, 0.25f);
    List<item> m_cacheCustomers;
    static int m_uniqueId;
    /// <summary>
    /// Resets the click cycle, reloads spawn settings and restarts unique ids. It then restores
    /// buffered ops from prefs, falling back to an empty list when none are stored.
    /// </summary>
    public void Enter()
    {
        m_clickTimes = 0;
        GetCustomerData();
        m_uniqueId = ExchangeMoney;
        m_ops = (List<Op>)PrefsManager.Load(typeof(Op).Name, typeof(List<Op>));
        if (m_ops == null)
        {
            m_ops = new List<Op>();
        }
    }

    /// <summary>
    /// Uninitializes and drops every scene object, empties the NPC queue and removes the handlers
    /// that PreLoad registered.
    /// </summary>
    public void Leave()
    {
        for (int ii = objs.Count - 1; ii >= 0; --ii)
        {
            objs[ii].UnInitialize();
        }
        objs.Clear();
        for (int ii = objs.Count - 1; ii >= 0; --ii)
        {
            objs[ii].UnInitialize();
        }
        objs.Clear();
        npcObjs.Clear();
        TimerManager.Inst().onFrameUpdate.Rmv(OnFrameUpdate);
        TimerManager.Inst().Remove(OnTimer1000Ms);
        TimerManager.Inst().Remove(OnTimer200Ms);
        EstateModule.Inst().onEstateSync.Rmv(EstateSync);
    }

    //坐标转换为世界坐标
    public Vector2 PositionConvertVector2(Transform transform)
    {
        return new Vector2(transform.position.x, transform.position.y);
    }

    /// <summary>
    /// Asks each table in objs order and returns the first one whose LockSeat gives a seat index of
    /// 0 or more, with that index; returns (null, -1) when no table has room.
    /// </summary>
    public KeyValuePair<DesktopObj, int> LockSeat(CustomerObj customer)
    {
        for (int ii = 0; ii < objs.Count; ++ii)
        {
            DesktopObj table = objs[ii] as DesktopObj;
            if (table != null)
            {
                int result = table.LockSeat(customer);
                if (result >= 0)
                {
                    return new KeyValuePair<DesktopObj, int>(table, result);
                }
            }
        }
        return new KeyValuePair<DesktopObj, int>(null, -1);
    }

    /// <summary>
    /// Draw order: objects are sorted by descending world y and numbered from 1. For y values 3, 1,
    /// 2 the sort gives 3, 2, 1, so they get orders 1, 2, 3, and lower objects get larger numbers.
    /// </summary>
    void OnTimer200Ms()
    {
        List<IGameObj> list = objs.ConvertAll<IGameObj>((IGameObj it) => { return it; });

        list.Sort((IGameObj x, IGameObj y) => { return - x.transform.position.y.CompareTo(y.transform.position.y); });

        for (int ii = 0; ii < list.Count; ++ii)
        {
            list[ii].SetOrder(ii + 1);
        }
    }

    /// <summary>
    /// Runs once a second. It counts customers and those in Wait, spawns at most one pending
    /// customer, then lets CreateCustomer top up the pending count.
    /// </summary>
    void OnTimer1000Ms()
    {
        int waitCount = 0;
        int count = 0;
        objs.ForEach((IGameObj it) =>
         {
             if (it.type == Obj3DType.Custumer)
             {
                 count += 1;
                 if ((it as CustomerObj).state == (uint)CustomerState.Wait)
                 {
                     waitCount += 1;
                 }
             }
         });
        // A spawn happens only while fewer than 20 customers exist and some are still pending.
        if (count < 20)
        {
            if (m_customers > 0)
            {
                m_customers--;
                CustomerObj customer = new CustomerObj();
                objs.Add(customer);
                item cfg = m_cacheCustomers[Framework.rand.Next(m_cacheCustomers.Count)];
                // Picks a random Service item as the look, then spawns at the first path point
                // facing toward the second.
                customer.Initialize(Obj3DType.Custumer, cfg.id, ++m_uniqueId, customerAlongs[0], customerAlongs[1] - customerAlongs[0]);
                for (int ii = 0; ii < objs.Count; ++ii)
                {
                    // Renumbers all objects from 100 upward, newest last; with 5 objects the
                    // orders run 105 down to 101.
                    objs[ii].SetOrder(100 + objs.Count - ii);
                }
            }
        }
        CreateCustomer(waitCount);
    }

    /// <summary>
    /// Adds a batch of pending customers once per interval. A batch is added only when fewer than 2
    /// customers are waiting, and the player's counter is held to the level maximum.
    /// </summary>
    void CreateCustomer(int count)
    {
        // Example: with m_fixedTime 30, a batch is considered at most once every 30 000 ms of
        // server time. The timestamp is reset even when the wait check below skips the batch.
        if (TimerManager.Inst().serverTimeMs >= (m_fixedTime * 1000 + m_customerOutTime))
        {

            m_customerOutTime = TimerManager.Inst().serverTimeMs;
            if (count < 2)//候客大于1时不出客人
            {
                special LvelMaxCustomers = tab.special.Inst().Find((int)special.Type.LvelMaxCustomers);
                special AddCustomers = tab.special.Inst().Find((int)special.Type.AddCustomers);

                // Max customers is value times count of the level entry, plus the AddCustomers
                // value times how many of that special the player holds.
                int maxcstmrs = LvelMaxCustomers.value * LvelMaxCustomers.count + AddCustomers.value * HSingleton<PlayerModule>.Inst().GetSpecicalCount(special.Type.AddCustomers);
                // UnityEngine.Random.Range with int arguments excludes the upper bound, so bounds
                // 2 and 5 give 2, 3 or 4.
                int addnum = UnityEngine.Random.Range(m_customerOutNum[0], m_customerOutNum[1]);
                // When the roll would pass the cap, only the remainder is added: with max 50,
                // counter 48 and roll 4, just 2 are added.
                if (HSingleton<PlayerModule>.Inst().customerCounter + addnum <= maxcstmrs)
                {
                    m_customers += addnum;
                    HSingleton<PlayerModule>.Inst().AddCustomer(addnum);
                }
                else
                {
                    m_customers += (maxcstmrs - HSingleton<PlayerModule>.Inst().customerCounter);
                    HSingleton<PlayerModule>.Inst().AddCustomer(maxcstmrs - HSingleton<PlayerModule>.Inst().customerCounter);
                }
            }
        }
    }

    /// <summary>
    /// Reads spawn settings from a "min|max|seconds" string; fewer than three parts or a
    /// non-integer part makes this throw.
    /// </summary>
    void GetCustomerData()
    {
        m_customerOutTime = TimerManager.Inst().serverTimeMs;
        string numstr = CodeStr.StrValue(ClientErrorCode.Manage_CustomerOut);
        string[] parts = numstr.Split('|');
        m_customerOutNum[0] = int.Parse(parts[0]);
        m_customerOutNum[1] = int.Parse(parts[1]);
        m_fixedTime = int.Parse(parts[2]);
    }

    /// <summary>
    /// Runs every frame. It advances each dynamic object in reverse index order, so an object
    /// removed during its own update does not make the loop skip another. Then it serves customers.
    /// </summary>
    protected void OnFrameUpdate()
    {
        long time = TimerManager.Inst().serverTimeMs;
        int deltaMs = TimerManager.Inst().deltaTimeMs;
        for (int i = objs.Count - 1; i >= 0; --i)
        {
            IDynamicObj obj = objs[i] as IDynamicObj;
            if (obj != null)
            {
                obj.OnDisplayUpdate(time, deltaMs);
            }
        }
        // With the AIService buff, every idle customer is queued for service on this frame, with
        // no click needed.
        if (HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.AIService))
        {
            for (int ii = objs.Count - 1; ii >= 0; --ii)
            {
                CustomerObj customer = objs[ii] as CustomerObj;
                if (customer != null)
                {
                    if (customer.state == (uint)CustomerState.Idieing)
                    {
                        service.Add(customer);
                    }
                }
            }
        }
        service.Update(time, deltaMs);
    }

    /// <summary>
    /// Replaces the list with the world positions of the root's children in child order; the z
    /// value is dropped in the conversion to Vector2.
    /// </summary>
    void ConvertNode(List<Vector2> points, Transform root)
    {
        points.Clear();
        for (int ii = 0; ii < root.childCount; ++ii)
        {
            points.Add(root.GetChild(ii).position);
        }
    }

    /// <summary>
    /// Matches decoration items that have a scene path against the player's estate and shows,
    /// hides, creates or updates their objects. The walk map is rebuilt only if something new was
    /// created.
    /// </summary>
    void EstateSync()
    {
        bool bDirty = false;
        var cfg_items = tab.item.Inst().FindAll(it => it.type.main == (int)item.MainType.Decorate && !String.IsNullOrEmpty(it.root));
        string[] noneShowtable = CodeStr.StrValue((int)CodeStrType.显示的桌位).Split('|');
        for (int ii = 0; ii < cfg_items.Count; ++ii)
        {
            var dec = cfg_items[ii];
            Transform target = m_root.Find(dec.root);
            // A config path missing from the scene is logged with the item id and skipped.
            if (!target)
            {
                Util.Logger.Instance.Error("mId : " + dec.id);
                continue;
            }
            // Owned items are always shown, and their object type comes from the item's sub type.
            EstateNotify.Item estate = EstateModule.Inst().equips.Find((EstateNotify.Item it) => { return it.mId == dec.id; });
            if (estate != null)
            {
                //装修
                UnityHelper.ShowHide(target, true);
                switch ((item.SubsType)(dec.type.subs))
                {
                    case item.SubsType.Bank:
                        if (CreateStaticObj<BankObj>(Obj3DType.Bank, estate))
                        {
                            bDirty = true;
                        }
                        break;
                    case item.SubsType.Table:
                        if (CreateStaticObj<DesktopObj>(Obj3DType.Table, estate))
                        {
                            bDirty = true;
                        }
                        break;
                    default:
                        if (CreateStaticObj<StaticObj>(Obj3DType.Decorate, estate))
                        {
                            bDirty = true;
                        }
                        break;
                }
            }
            else
            {
                // Unowned items are shown as a default table only if their id is in the configured
                // list. The loop hides on each mismatch and shows on a match, so the end state is
                // shown when listed and hidden otherwise. An empty list leaves the target
                // untouched.
                for (int j = 0; j < noneShowtable.Length; j++)
                {
                    if (dec.id.ToString() == noneShowtable[j])
                    {
                        // stepIdx -1 marks a table built from the list rather than from an owned
                        // estate entry.
                        if (CreateStaticObj<DesktopObj>(Obj3DType.Table, new EstateNotify.Item
                        {
                            type = EstateNotify.EType.TABLE,
                            mId = dec.id,
                            stepIdx = -1
                        }))
                        {
                            bDirty = true;
                        }
                        UnityHelper.ShowHide(target, true); //默认初始桌子
                        break;
                    }
                    else
                    {
                        UnityHelper.ShowHide(target, false);
                    }
                }
            }
        }
        if (bDirty)
        {
            createMap.InitMap(m_root, Global.cconf.radius * 0.01f);
        }
    }

    /// <summary>
    /// Creates, registers and initializes a small object under the given parent; unlike
    /// CreateStaticObj it never checks for an existing one.
    /// </summary>
    public T CreateTinyObj<T>(Transform parent, Obj3DType type, long uId, EstateNotify.Item estate) where T : TinyObj, new()
    {
        T result = new T();
        objs.Add(result);
        result.Initialize(parent, type, estate, uId);
        return result;
    }

    /// <summary>
    /// Returns true only when a new object was created. An object already in objs with the same
    /// type and mId just receives the new estate data, so repeated syncs do not duplicate
    /// furniture.
    /// </summary>
    bool CreateStaticObj<T>(Obj3DType type, EstateNotify.Item estate) where T : IStaticObj, new()
    {
        IStaticObj result = objs.Find((IGameObj it) => { return it.type == type && it.mId == estate.mId; }) as IStaticObj;
        if (result != null)
        {
            result.EstateUpdate(estate);
            return false;
        }
        result = new T();
        result.Initialize(m_root, type, estate);
        objs.Add(result);
        return true;
    }

    /// <summary>
    /// Coroutine that builds the scene. Paths must be read before EstateSync and before the NPCs,
    /// which start at the first npcEnter point. Timers and the estate listener are added last, so
    /// updates only start on a fully built scene.
    /// </summary>
    public IEnumerator PreLoad(GameObject go)
    {
        m_root = go.transform;
        CameraControl.Inst().Attach(m_root.GetComponentInChildren<Camera>(true));
        objsRoot = m_root.Find("dynamic/@objs");
        ConvertNode(customerAlongs, m_root.Find("dynamic/@customer"));
        ConvertNode(npcEnterAlongs, m_root.Find("dynamic/@npcEnter"));
        ConvertNode(npcLeaveAlongs, m_root.Find("dynamic/@npcLeave"));
        for (int ii = 0; ii < ClickMax; ++ii)
        {
            customerToTable[ii] = new List<Vector2>();
            ConvertNode(customerToTable[ii], m_root.Find("dynamic/@customerToTable" + ii));
        }

        EstateSync();
        yield return null;
        // Creates one NPC per config item of Npc type, each queued in table order.
        tab.item.Inst().RecordList.ForEach(it =>
        {
            if (it.type.main == (int)item.MainType.Npc)
            {
                var npc = new NpcObj();
                objs.Add(npc);
                npc.Initialize(Obj3DType.Npc, it.id, 0, npcEnterAlongs[0], npcEnterAlongs[0]);
                npcObjs.Enqueue(npc);
            }
        });
        // Runs with at least one NPC queued, since SummonNextNpc dequeues unconditionally.
        SummonNextNpc(true);
        TimerManager.Inst().onFrameUpdate.Add(OnFrameUpdate);
        TimerManager.Inst().Add(OnTimer1000Ms, 1000);
        TimerManager.Inst().Add(OnTimer200Ms, 200);
        EstateModule.Inst().onEstateSync.Add(EstateSync);
    }

    /// <summary>
    /// Rotates the NPC queue: the head is reset, hidden at start, and moved to the back, then the
    /// new head enters. With A, B, C queued, A is reset and B enters; with one NPC, that same NPC
    /// enters again.
    /// </summary>
    public void SummonNextNpc(bool IsStart)
    {
        NpcObj npc = npcObjs.Dequeue();
        npc.ChangeState(NpcObj.State.Reset);
        if (IsStart)
        {
            npc.HideObj();
        }
        npcObjs.Enqueue(npc);
        npcObjs.Peek().ChangeState(NpcObj.State.Enter);
    }

    /// <summary>
    /// Sends the current queue head, the NPC that last entered, into its Leave state.
    /// </summary>
    public void LevelNpc()
    {
        npcObjs.Peek().ChangeState(NpcObj.State.Leave);
    }

    public void SummonCustomer(int count)
    {
        m_customers += count;
    }

    /// <summary>
    /// Objects not in objs are ignored; otherwise each one is removed before it is uninitialized.
    /// </summary>
    public void DestroyObj(IGameObj obj)
    {
        int index = objs.IndexOf(obj);
        if (index >= 0)
        {
            objs.RemoveAt(index);
            obj.UnInitialize();
        }
    }

    /// <summary>
    /// Rolls a reward from the level config and records the op. It buffers with auto-send under the
    /// AIService buff, otherwise buffer only. The Coins buff doubles the amount: coin 5, money 0
    /// with the buff adds 10 coin.
    /// </summary>
    void MaybeDouble(garderel.pps.CombatRequest.CType type, int mId, long now, item._level levelCfg)
    {
        int Coin;
        int Money;
        long RandSeed;
        GetMoneyAndCoin(levelCfg, out Coin, out Money, out RandSeed);
        AddOp(new Op(type, mId, now, RandSeed), HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.AIService) ? PlayerBehaviorType.SatisfySend : PlayerBehaviorType.JustAdd);
        int mult = HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.Coins) ? 2 : 1;
        HSingleton<PlayerModule>.Inst().AddToken(Money * mult, Coin * mult);
        // The popup appears only on the first click of each ClickMax cycle and only when
        // HomePageFrame is the top UI.
        if (m_clickTimes == 0 && GuiManager.Inst().IsTop(typeof(HomePageFrame).Name))
        {
            Show(Coin * mult, Money * mult);
        }
        ++m_clickTimes;
        if (m_clickTimes >= ClickMax)
        {
            m_clickTimes = 0;
        }
    }

    /// <summary>
    /// Shows one combined message when both amounts are non-zero, else a single one for whichever
    /// is non-zero; when both are zero nothing is shown.
    /// </summary>
    void Show(int coin, int money)
    {
        if (coin != 0 && money != 0)
        {
            HSingleton<ComMsgModule>.Inst().Display((int)ComMsgModule.Type.Coin, coin, (int)ComMsgModule.Type.Diamand, money);
        }
        else
        {
            if (coin != 0)
            {
                HSingleton<ComMsgModule>.Inst().Display((int)ComMsgModule.Type.Coin, coin);
            }
            else
            {
                if (money != 0)
                {
                    HSingleton<ComMsgModule>.Inst().Display((int)ComMsgModule.Type.Diamand, money);
                }
            }
        }
    }

    /// <summary>
    /// Walks the level attributes. A fixed value is used unless value2 exceeds value, in which case
    /// a random value between them is drawn. A later Coin or Diamand entry overwrites an earlier
    /// one, and other effect types are ignored.
    /// </summary>
    void GetMoneyAndCoin(item._level levelCfg, out int Coin, out int Money, out long RandSeed)
    {
        Coin = 0;
        Money = 0;
        // The seed is read before any random draw here, so the recorded op carries the state that
        // preceded the roll.
        RandSeed = Framework.rand.persudoSeed;
        for (int ii = 0; ii < levelCfg.attr.Length; ++ii)
        {
            item._weightAttr attr = levelCfg.attr[ii];
            int value = attr.value;
            if (attr.value2 > attr.value)
            {
                value = Framework.rand.Range(attr.value, attr.value2);
            }
            switch (attr.type)
            {
                case EffectType.Coin:
                    Coin = value;
                    break;
                case EffectType.Diamand:
                    Money = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Rolls and shows a reward without adding it to the player's tokens.
    /// </summary>
    void ShowMoneyAndCoin(item._level levelCfg)
    {
        int Coin;
        int Money;
        long RandSeed;
        GetMoneyAndCoin(levelCfg, out Coin, out Money, out RandSeed);
        Show(Coin, Money);
    }

    /// <summary>
    /// Applies a player action locally and records it as an op; action types with no case here do
    /// nothing.
    /// </summary>
    public void Record(garderel.pps.CombatRequest.CType type, int mId)
    {
        // Captured before any branch, so every op built below, including those in ad callbacks,
        // uses this seed.
        long seed = Framework.rand.persudoSeed;
        switch (type)
        {
            case garderel.pps.CombatRequest.CType.TOKEN_UPDATE:
                {
                    // Op times are in server seconds, not milliseconds.
                    long now = TimerManager.Inst().serverTimeMs / 1000;
                    int coin =HSingleton<PlayerModule>.Inst().BankCoin(now);
                    HSingleton<PlayerModule>.Inst().AddToken(0, coin);
                    AddOp(new Op(type, 0, now, seed), PlayerBehaviorType.NowSend);
                    GuiManager.Inst().ReplaceAll(typeof(HomePageFrame).Name).As<HomePageFrame>().GetMoneyShow(null, coin);
                }
                break;
            case garderel.pps.CombatRequest.CType.FIX:
                {
                    long now = TimerManager.Inst().serverTimeMs / 1000;
                    HSingleton<PlayerModule>.Inst().totalExp++;
                    EstateNotify.Item station = EstateModule.Inst().games.Find(it => it.mId == mId);
                    // The reward roll uses the level that matches the station's current stepIdx.
                    MaybeDouble(type, mId, now, tab.item.Inst().Find(mId).levels[station.stepIdx]);
                }
                break;
            case garderel.pps.CombatRequest.CType.AD_LEVELUP_NPC:
                {
                    // Ad-gated actions run only inside the callback, which receives the time in
                    // seconds at which the reward was granted.
                    PlayAD((long now) =>
                    {
                        LevelNpc();
                        AddOp(new Op(type, mId, now, seed), PlayerBehaviorType.NowSend);
                        ShowMoneyAndCoin(tab.item.Inst().Find(mId).levels[0]);
                    }, type);
                }
                break;
            case garderel.pps.CombatRequest.CType.AD_LEVELUP_COIN:
                {
                    PlayAD((long now) =>
                    {
                        // List.Find returns 0 when no id matches, so the greater-than-zero check
                        // skips the removal in that case.
                        int dirtyId = HSingleton<PlayerModule>.Inst().tableDirtys.Find(it => it == mId);
                        if (dirtyId > 0)
                        {
                            HSingleton<PlayerModule>.Inst().tableDirtys.Remove(dirtyId);
                        }
                        EstateNotify.Item station = EstateModule.Inst().equips.Find(it => it.mId == mId);
                        item._level levelCfg = tab.item.Inst().Find(mId).levels[station.stepIdx];
                        AddOp(new Op(type, mId, now, seed), PlayerBehaviorType.NowSend);
                        // The shown reward comes from the first level of the item that this
                        // level's value points to.
                        ShowMoneyAndCoin(tab.item.Inst().Find(levelCfg.value).levels[0]);
                    }, type);
                }
                break;
            case garderel.pps.CombatRequest.CType.AD_ADD_CUSTOM:
                {
                    PlayAD((long now) =>
                    {
                        special cstmrCfg = tab.special.Inst().Find((int)special.Type.AddCustomers);
                        // The same amount is added to the player's customer counter and to the
                        // pending spawns.
                        HSingleton<PlayerModule>.Inst().AddCustomer(cstmrCfg.value);
                        SummonCustomer(cstmrCfg.value);
                        AddOp(new Op(type, 0, now, seed), PlayerBehaviorType.NowSend);
                    }, type);
                }
                break;
            case garderel.pps.CombatRequest.CType.AD_EFFECT_USED:
                {
                    PlayAD((long now) =>
                    {
                        AddOp(new Op(type, 0, now, seed), PlayerBehaviorType.NowSend);
                    }, type);
                }
                break;
            case garderel.pps.CombatRequest.CType.AD_COIN:
                {
                    PlayAD((long now) =>
                    {
                        AddOp(new Op(type, 0, now, seed), PlayerBehaviorType.NowSend);
                    }, type);
                }
                break;
            case garderel.pps.CombatRequest.CType.AD_ChangeSkin:
                {
                    PlayAD((long now) =>
                    {
                        AddOp(new Op(type, 0, now, seed), PlayerBehaviorType.NowSend);
                        GuiManager.Inst().ReplaceAll(typeof(HomePageFrame).Name).As<HomePageFrame>().GetMoneyShow(null, 100);
                    }, type);
                }
                break;
        }
    }

    /// <summary>
    /// NowSend sends the buffered ops plus this one at once, without buffering it. SatisfySend
    /// buffers and sends once at least 3 are queued and over 2 s have passed since the last
    /// attempt. JustAdd only buffers.
    /// </summary>
    void AddOp(Op op, garderel.PlayerBehaviorType type)
    {
        switch (type)
        {
            case PlayerBehaviorType.NowSend:
                {
                    m_lastTrySyncTime = UnityEngine.Time.realtimeSinceStartup;
                    HttpNetwork.Inst().Communicate(AuthModule.Inst().addr, ConvertOps(op));
                }
                break;
            case PlayerBehaviorType.SatisfySend:
                {
                    m_ops.Add(op);
                    if (m_ops.Count >= 3)
                    {
                        if (UnityEngine.Time.realtimeSinceStartup > (m_lastTrySyncTime + 2))
                        {
                            m_lastTrySyncTime = UnityEngine.Time.realtimeSinceStartup;
                            HttpNetwork.Inst().Communicate(AuthModule.Inst().addr, ConvertOps(null));
                        }
                    }
                }
                break;
            case PlayerBehaviorType.JustAdd:
                {
                    m_ops.Add(op);
                }
                break;
        }
        // The buffer is saved after every branch under the key "Op", which Enter uses to restore
        // it.
        PrefsManager.Save(typeof(Op).Name, m_ops);
    }

    public void ClearOps()
    {
        m_ops.Clear();
        PrefsManager.Save(typeof(Op).Name, m_ops);
    }

    /// <summary>
    /// Builds a request holding every buffered op in order, then the extra op if given, then the
    /// player's dirty table ids; the buffer itself is left as is.
    /// </summary>
    CombatRequest ConvertOps(Op syncOp)
    {
        var req = new garderel.pps.CombatRequest();
        m_ops.ForEach(it =>
        {
            req.crs.Add(it.Convert());
        });
        if (syncOp != null)
        {
            req.crs.Add(syncOp.Convert());
        }
        HSingleton<PlayerModule>.Inst().tableDirtys.ForEach(it =>
        {
            req.tableDirtys.Add(it);
        });
        return req;
    }

    //将协议流直接发送到服务器
    public void CombatSync(object proto)
    {
        // Sends the buffered batch together with an encoded extra message, and stamps the sync
        // time used by the SatisfySend throttle.
        CombatRequest req = ConvertOps(null);
        req.extra = HttpNetwork.Inst().EncodeProto(proto);
        HttpNetwork.Inst().Communicate(AuthModule.Inst().addr, req);
        m_lastTrySyncTime = UnityEngine.Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Time of the last send attempt in seconds since startup; SatisfySend waits 2 s past it.
    /// </summary>
    float m_lastTrySyncTime = 0;
    /// <summary>
    /// True while a reward ad is being shown; further PlayAD calls are dropped until a callback
    /// clears it.
    /// </summary>
    bool m_IsOpenADs = false;
    //这个接口 是播放广告
    public void PlayAD(Action<long> action, garderel.pps.CombatRequest.CType cType)
    {
        // With ads off, the action runs at once. Otherwise an analytics request is logged each
        // time, even when the call is dropped because an ad is already open.
        if (GamePath.ads)
        {
            // Order id is the account's openId and the server time in seconds, joined by a dash.
            string orderId = AuthModule.Inst().account.openId + "-" + (TimerManager.Inst().serverTimeMs / 1000);
            AnalyticsData.Inst().OnChargeRequest(orderId, "ad", 0.1, "rmb", 0D, cType.ToString());
            if (!m_IsOpenADs)
            {
                m_IsOpenADs = true;
                // Only Android shows a real ad; the action runs only on its success callback, and
                // both callbacks clear the busy flag.
                if (Application.platform == RuntimePlatform.Android)
                {
                    ADTopOn.Inst().ShowRewardAd(delegate ()
                    {
                        action.Invoke(TimerManager.Inst().serverTimeMs / 1000);
                        m_IsOpenADs = false;
                        AnalyticsData.Inst().OnChargeSuccess(orderId);
                    }, delegate ()
                    {
                        m_IsOpenADs = false;
                    });
                }
                else
                {
                    // Other platforms grant the reward immediately.
                    action.Invoke(TimerManager.Inst().serverTimeMs / 1000);
                    m_IsOpenADs = false;
                }
            }
        }
        else
            action.Invoke(TimerManager.Inst().serverTimeMs / 1000);
    }

    public void PlayGetMoneyShow(Transform tran, int CoinNum)
    {
        homePageframe.GetMoneyShow(tran, CoinNum);
    }
}

/// <summary>
/// Holds customers queued for service; HomeSceneManager adds them and drains the queue each frame
/// through Update.
/// </summary>
public class ServiceManager
{
    public class Book
    {
        public CustomerObj customer;
        public long timeSrv;
        public long timeDone;
        public garderel.pps.EstateNotify.Item girl;
    }

    /// <summary>
    /// Queues the customer and switches it to Service state at once; the click sound plays only
    /// when the AIService buff is absent.
    /// </summary>
    public void Add(CustomerObj obj)
    {
        waits.AddLast(new Book()
        {
            customer = obj,
        });
        obj.ChangeState((int)CustomerState.Service);
        if (!HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.AIService))
        {
            MusicManager.Inst().PlaySound(HomeSceneManager.ClickMusic);
        }
    }

    /// <summary>
    /// Serves every queued customer in insertion order on the same frame, so the queue is always
    /// empty when this returns.
    /// </summary>
    public void Update(long timeMs, int deltaMs)
    {
        while (waits.Count > 0)
        {
            waits.First.Value.customer.Server();
            waits.RemoveFirst();
        }
    }

    public LinkedList<Book> waits = new LinkedList<Book>();
}

}

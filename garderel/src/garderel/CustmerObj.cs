/*
 * Runs a customer through its visit as a state machine. It spawns at the first point of the entry
 * route, walks in, and waits behind earlier customers or for a free seat. It then walks to its
 * locked table, asks for service, and plays a randomly chosen game for a configured time before
 * walking out and being destroyed. OnDisplayUpdate moves between states each frame, and
 * ChangeState runs OnEnter, which binds routes and shows or hides the game icon, talk bubble and
 * progress bar. PathCaches stores grid path searches in one static instance shared by every
 * customer.
 */
using garderel;
using garderel.cfg;
using garderel.LSharpScript;
using garderel.pps;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace garderel
{
    /// <summary>
    /// Caches path searches by their start and end grid cells, so two positions in the same cells
    /// reuse one result; a failed search is not stored and runs again on the next call.
    /// </summary>
    public class PathCaches
    {
        private class Path
        {
            public Grid from;
            public Grid to;
            public List<Vector2> pathNodes;
        }

        private List<Path> m_cachedPaths = new List<Path>();

        /// <summary>
        /// Returns the cached node list itself, so every caller asking for the same cell pair
        /// shares one list instance; returns null when no path is found.
        /// </summary>
        public List<Vector2> FindPath(Vector3 from, Vector3 to)
        {
            Grid start = HomeSceneManager.Inst().createMap.Query(from);
            Grid end = HomeSceneManager.Inst().createMap.Query(to);

            Path path = m_cachedPaths.Find(it => it.from == start && it.to == end);
            if (path == null)
            {
                List<Vector2> list = new List<Vector2>();
                if (HomeSceneManager.Inst().createMap.SearchPath(from, to, list))
                {
                    m_cachedPaths.Add(path = new Path() { from = start, to = end, pathNodes = list});
                }
            }

            return path == null ? null : path.pathNodes;
        }
    }


    public class CustomerObj : IDynamicObj
    {
        public GameObject tipGo;
        public GameObject currObj;

        /// <summary>
        /// Key is the table and Value is the seat slot on it; the default pair has a null Key until
        /// HomeSceneManager.LockSeat assigns one.
        /// </summary>
        public KeyValuePair<DesktopObj, int> seat = new KeyValuePair<DesktopObj, int>();
        public EstateNotify.Item game;

        private static PathCaches m_pathCaches = new PathCaches();

        /// <summary>
        /// Values start at 1, so the first ChangeState(Unknown) differs from the default state 0
        /// and OnEnter runs.
        /// </summary>
        public struct State
        {
            public const int Unknown = 1;
            public const int Enter = 2;
            public const int FindTable = 3;
            public const int Wait = 4;
            public const int AskService = 5;
            public const int Service = 6;
            public const int PlayGame = 7;
            public const int Leave = 8;
        }

        /// <summary>
        /// Item id whose level attribute shortens play time in PlayGame.
        /// </summary>
        private const int GirlId = 4001;
        private const float talkShowTime = 3;//顾客头像显示时间

        #region  模型显示
        private SpriteRenderer m_game;
        private Transform m_talk;
        private SpriteRenderer m_talkShow;
        private Transform m_bar;
        private SpriteRenderer m_barSlider;
        #endregion

        Vector2 objPos;//顾客动画起跳位置
        protected override void OnInitGo(GameObject obj)
        {
            base.OnInitGo(obj);
            objPos = obj.GetComponent<Transform>().position;

            m_game = obj.transform.Find("@game").GetComponent<SpriteRenderer>();
            m_talk = obj.transform.Find("@chat");
            m_talkShow = m_talk.Find("@chatShow").GetComponent<SpriteRenderer>();
            m_bar = obj.transform.Find("@slider");
            m_barSlider = m_bar.Find("@fill").GetComponent<SpriteRenderer>();

            UnityHelper.Hide(m_talk);
            UnityHelper.Hide(m_game);
        }

        public override void Initialize(Obj3DType type, int mId, long uId, Vector3 pos, Vector3 dir)
        {
            
            base.Initialize(type, mId, uId, pos, dir);
            List<EstateNotify.Item> games = HSingleton<EstateModule>.Inst().games;

            // Picks one estate game uniformly at random; the games list must not be empty.
            game = games[Framework.rand.Next(games.Count)];

            ChangeState(State.Unknown);
        }

        //显示顾客动画
        public void Create(string resName, Vector3 pos)
        {
            currObj = GameObjPool.Inst().CreateObjSync(resName);
            currObj.transform.position = pos;
        }

        protected override void OnEnter(int state)
        {
            switch (state)
            {
                case State.Unknown:
                    UnityHelper.Hide(m_game);
                    UnityHelper.Hide(m_bar);
                    UnityHelper.Hide(m_talk);
                    // The first point of the shared entry route is the spawn point; BindAlong then
                    // drops it from the queue because it lies within 0.1 units of the new
                    // position.
                    SetPosition(HomeSceneManager.Inst().customerAlongs[0]);
                    BindAlong(HomeSceneManager.Inst().customerAlongs);
                    break;
                case State.Enter:
                    skeleton.state.SetAnimation(0, "move_left", true);
                    break;
                case State.Wait:
                    skeleton.state.SetAnimation(0, "idle", true);
                    break;
                case State.FindTable:
                    // Each table has two seat routes, indexed SN * 2 + seat slot; for example,
                    // table SN 3, slot 1 uses route 7.
                    BindAlong(HomeSceneManager.Inst().customerToTable[seat.Key.SN * 2 + seat.Value]);
                    break;
                case State.AskService:
                    // Shows the icon of the chosen game's current level over the head; clicking
                    // the customer in this state queues it for service.
                    m_game.sprite = SpritesManager.Inst()
                        .Find(CSingleton<tab.item>.Inst().Find(it => it.id == game.mId).levels[game.stepIdx].icon);
                    UnityHelper.Show(m_game);
                    UnityHelper.Hide(m_talk);
                    skeleton.state.SetAnimation(0, "play", true);
                    break;
                case State.PlayGame:
                    UnityHelper.Hide(m_talk);
                    UnityHelper.Hide(m_game);
                    UnityHelper.Show(m_bar);
                    skeleton.state.SetAnimation(0, "play", true);
                    // The table plays this game on its screen; StopScreen in Leave ends it.
                    seat.Key.PlayScreen(this, game);
                    break;
                case State.Leave:
                    // The config string holds two integers a|b. The bubble shows when a roll in
                    // [0, b) is at least a: 3|10 shows it on rolls 3 to 9, seven times in ten.
                    string[] talkProb = CodeStr.StrValue(ClientErrorCode.Manage_CustomerSpeak).Split('|');
                    if(UnityEngine.Random.Range(0, int.Parse(talkProb[1])) >= int.Parse(talkProb[0]))
                    {
                        
                        m_corMgr.StartCoroutine(CustomerShowTalk(m_talk, m_talkShow, talkShowTime));
                    }
                  
                    UnityHelper.Hide(m_bar);
                    seat.Key.StopScreen(this);
                    seat.Key.FreeSeat(this, game);
                    // A table that is not yet dirty may become dirty. The table level's value
                    // names another item, whose first level value is a chance out of 10000: 2500
                    // gives 25 percent. On a hit, the table's item id is added to the player's
                    // dirty list.
                    if (!seat.Key.dirty)
                    {
                        garderel.cfg.item._level tableLv = CSingleton<tab.item>.Inst().Find(seat.Key.value.mId).levels[seat.Key.value.stepIdx];
                        garderel.cfg.item dirtyItem = CSingleton<tab.item>.Inst().Find(tableLv.value);
                        if (UnityEngine.Random.Range(0,10000) < dirtyItem.levels[0].value)
                        {
                            seat.Key.dirty = true;
                            HSingleton<PlayerModule>.Inst().tableDirtys.Add(seat.Key.value.mId);
                        }
                    }
                    // CheckDirty runs whether or not the roll changed the flag.
                    seat.Key.CheckDirty();
                    m_pathCaches.FindPath(GetPosition(), HomeSceneManager.Inst().customerAlongs[0]);
                    List<Vector2> fromCustomerToTable = HomeSceneManager.Inst().customerToTable[seat.Key.SN * 2 + seat.Value];
                    List<Vector2> fromTableToDoor = HomeSceneManager.Inst().customerAlongs;
                    // The exit route is the seat route reversed followed by the entry route
                    // reversed, so it ends at the entry route's first point, where the customer is
                    // destroyed on arrival.
                    List<Vector2> path = new List<Vector2>();
                    for (int i = fromCustomerToTable.Count - 1; i >= 0; --i)
                    {
                        path.Add(fromCustomerToTable[i]);
                    }
                    for (int i = fromTableToDoor.Count - 1; i >= 0; --i) path.Add(fromTableToDoor[i]);
                    BindAlong(path);
                    break;
            }
        }
        /// <summary>
        /// 顾客头顶显示图片
        /// </summary>
        /// <param name="tran">图片的父物体</param>
        /// <param name="sprite">sprite改变的sprite</param>
        /// <param name="time">图片显示的时间  talkShowTime</param>
        /// <returns></returns>
        private static IEnumerator CustomerShowTalk(Transform tran, SpriteRenderer sprite, float time)
        {
            UnityHelper.Show(tran, true);
            string[] talkIcon = CodeStr.StrValue(ClientErrorCode.Customer_TalkShow).Split('|');
            sprite.sprite = SpritesManager.Inst().Find(talkIcon[UnityEngine.Random.Range(0, talkIcon.Length)]);
            yield return WaitSeconds.Delay(time, Util.TimeType.Time);
            UnityHelper.Hide(tran, true);
        }
        protected override void OnLeave(int state) { }

        public override void OnDisplayUpdate(long timeMs, int deltaMs)
        {
            switch (state)
            {
                // Unknown lasts a single update, so the route set up in OnEnter is in place before
                // walking starts.
                case State.Unknown:
                    ChangeState(State.Enter);
                    break;
                case State.Enter:
                    // Distance per frame is deltaMs times speed per second; for example, 20 ms at
                    // speed 2 moves 0.04 units.
                    float deltaDistance = deltaMs * speed * 0.001f;
                    // If the next step would overlap an earlier customer's circle, the customer
                    // stops and waits instead.
                    if (Collide(GetPosition() + GetDirection() * deltaDistance))
                    {
                        ChangeState(State.Wait);
                        break;
                    }
                    if (GoAlongArrive(deltaDistance)) ChangeState(State.Wait);
                    break;
                case State.Wait:    // 等待未被占用的座位
                    // A non-empty queue means a collision stopped the customer mid-route, so it
                    // walks on once the next step is clear.
                    if (m_alongs.Count > 0)
                    { 
                        // 若不是最后一个节点，继续往下一个节点走
                        float deltaDistance2 = deltaMs * speed * 0.001f;
                        if (Collide(GetPosition() + GetDirection() * deltaDistance2))
                        {
                            break;
                        }
                        ChangeState(State.Enter);
                        break;
                    }

                    // Once the route is finished, it tries to lock a seat on every update until
                    // one is free.
                    seat = HomeSceneManager.Inst().LockSeat(this);
                    if (seat.Key != null) ChangeState(State.FindTable);
                    break;
                case State.FindTable:
                    if (GoAlongArrive(deltaMs * speed * 0.001f)) ChangeState(State.AskService);
                    break;
                case State.PlayGame:
                    // Play time is the game level's value in seconds, cut by the girl item's
                    // speed-up (its attr value out of 10000). For example, value 30 with attr 2000
                    // gives 30000 * 0.8 = 24000 ms.
                    long pass = timeMs - timeMsEnter;
                    garderel.cfg.item girl = CSingleton<tab.item>.Inst().Find(it => it.id == GirlId);
                    float speedUp = girl.levels[HSingleton<EstateModule>.Inst().girls[0].stepIdx].attr[0].value * 1.0f / 10000;
                    garderel.cfg.item gameCfg = CSingleton<tab.item>.Inst().Find(it => it.id == game.mId);
                    float total = gameCfg.levels[game.stepIdx].value * 1000 * (1 - speedUp);
                    // A ratio above 1 is ignored by ChangeSlider, so the bar keeps its last drawn
                    // width when play ends.
                    if (pass > total) ChangeState(State.Leave);
                    ChangeSlider(1.0f * pass / total);
                    break;
                case State.Leave:
                    if(GoAlongArrive(deltaMs * speed * 0.001f))Singleton<HomeSceneManager>.Inst().DestroyObj(this);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Only customers with a smaller uId block this one, so of two overlapping customers the
        /// later one yields and they cannot block each other; the test compares squared distance
        /// with the squared sum of radii.
        /// </summary>
        private bool Collide(Vector3 check)
        {
            var arr = Singleton<HomeSceneManager>.Inst().objs;
            for (int i = 0; i < arr.Count; i++)
            {
                CustomerObj o = arr[i] as CustomerObj;
                if(o != null && o.uId < uId)
                { 
                    float rr = o.radius + radius;
                    if ((o.GetPosition() - check).sqrMagnitude < rr * rr) return true;
                }
            }

            return false;
        }

        public override void OnClick()
        {
            // Only a customer in AskService is added to the scene's service list; clicks in other
            // states are ignored.
            if (state == State.AskService)
            {
                Singleton<HomeSceneManager>.Inst().service.Add(this);
            }
        }
        //顾客游戏开始
        public void Server()
        {
            // Play progress is timed from this state change, since ChangeState records the entry
            // time.
            ChangeState(State.PlayGame);
        }
        //顾客游戏设置进度条
        public void ChangeSlider(float progress)
        {
            // Progress outside 0 to 1 is ignored; the value becomes the fill sprite's width in
            // units, and its height is kept.
            if (m_barSlider != null && (progress >= 0 && progress <= 1))
            {
                m_barSlider.size = new Vector2(1f * progress, m_barSlider.size.y);
            }
        }
    }
}

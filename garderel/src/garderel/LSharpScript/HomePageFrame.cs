/*
 * Drives the home-page screen: it binds named child widgets, wires its buttons to open other
 * frames, and keeps counters, hint dots, buff timers and the main-task guide in step with the
 * player, task, achievement, activity and highlight modules. OnInitialize must run before anything
 * else, because it fills every widget field and the button listeners. OnShow subscribes the
 * refresh handlers, pulls the current state once and starts the avatar download, and OnHide
 * removes the same subscriptions. The frame also plays currency effects that fly from a 3D
 * position to the top counters, and it forwards clicks on 3D objects to their click handlers.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Util;
using System.Collections.Generic;
using config;
using garderel.cfg;
using DG.Tweening;
using garderel.pps;
using garderel.tab;
using EstateModule = garderel.EstateModule;
using Random = UnityEngine.Random;

namespace garderel.LSharpScript 
{
    /// <summary>
    /// Receives touches through ITouchMessage and activity date events through
    /// ActivityModule.IListener; every public widget field stays null until __LoadComponet runs.
    /// </summary>
    public class HomePageFrame:ILSharpScript, ITouchMessage,ActivityModule.IListener 
    {
        public RectTransform theShowPlace;
        public Button buttom_manage;
        public Button buttom_fullSeat;
        public RectTransform buttom_fullSeat_SomeCustomer;
        public Text buttom_fullSeat_SomeCustomer_Image_GameObject_Show_HINT_CustomerNum;
        public Button buttom_AutoServe;
        public Image buttom_AutoServe_Time;
        public Text buttom_AutoServe_Time_timeRemaining;
        public Button buttom_guide;
        public Text buttom_guide_Inside_Text;
        public Text buttom_guide_Inside_Text1;
        public Image buttom_guide_goto;
        public Image buttom_guide_wip;
        public Button center_LvlUp;
        public Text center_LvlUp_GameObject_Show_HINT_NowLv;
        public Button center_sign;
        public Image center_sign_point;
        public Button center_newPlayer;
        public Image center_newPlayer_point;
        public Button center_invite;
        public Button center_task;
        public Image center_task_point;
        public Button center_doubleBuff;
        public Image center_doubleBuff_Icon_icon_icon_point;
        public Image center_doubleBuff_DoubleText;
        public Image center_doubleBuff_Time;
        public Text center_doubleBuff_Time_timeRemaining;
        public Image top_MyCoin;
        public Text top_MyCoin_count;
        public RectTransform top_MyCoin_flyplace;
        public Image top_MyMoney;
        public Text top_MyMoney_count;
        public RectTransform top_MyMoney_flyplace;
        public Button top_Invite;
        public Button top_HowPlay;
        public Button top_touxiang;
        public Image top_touxiang_WXphoto;
        public Image top_touxiang_NothingShow;
        public Button AddMoney;

        public const int ExpMaxLv = 15;

        private static PointerEventData m_temp = new PointerEventData(null);

        /// <summary>
        /// Paths are relative to the frame root. Transform.Find returns null for a missing node,
        /// and calling GetComponent on that null throws, so renaming a prefab node breaks
        /// initialization at that line.
        /// </summary>
        void __LoadComponet(Transform transform) {
			theShowPlace = transform.Find("@theShowPlace").GetComponent<RectTransform>();
			buttom_manage = transform.Find("buttom/@manage").GetComponent<Button>();
			buttom_fullSeat = transform.Find("buttom/@fullSeat").GetComponent<Button>();
			buttom_fullSeat_SomeCustomer = transform.Find("buttom/@fullSeat/@SomeCustomer").GetComponent<RectTransform>();
			buttom_fullSeat_SomeCustomer_Image_GameObject_Show_HINT_CustomerNum = transform.Find("buttom/@fullSeat/@SomeCustomer/Image/GameObject/Show/HINT/@CustomerNum").GetComponent<Text>();
			buttom_AutoServe = transform.Find("buttom/@AutoServe").GetComponent<Button>();
			buttom_AutoServe_Time = transform.Find("buttom/@AutoServe/@Time").GetComponent<Image>();
			buttom_AutoServe_Time_timeRemaining = transform.Find("buttom/@AutoServe/@Time/@timeRemaining").GetComponent<Text>();
			buttom_guide = transform.Find("buttom/@guide").GetComponent<Button>();
			buttom_guide_Inside_Text = transform.Find("buttom/@guide/Inside/@Text").GetComponent<Text>();
			buttom_guide_Inside_Text1 = transform.Find("buttom/@guide/Inside/@Text1").GetComponent<Text>();
			buttom_guide_goto = transform.Find("buttom/@guide/@goto").GetComponent<Image>();
			buttom_guide_wip = transform.Find("buttom/@guide/@wip").GetComponent<Image>();
			center_LvlUp = transform.Find("center/@LvlUp").GetComponent<Button>();
			center_LvlUp_GameObject_Show_HINT_NowLv = transform.Find("center/@LvlUp/GameObject/Show/HINT/@NowLv").GetComponent<Text>();
			center_sign = transform.Find("center/@sign").GetComponent<Button>();
			center_sign_point = transform.Find("center/@sign/@point").GetComponent<Image>();
			center_newPlayer = transform.Find("center/@newPlayer").GetComponent<Button>();
			center_newPlayer_point = transform.Find("center/@newPlayer/@point").GetComponent<Image>();
			center_invite = transform.Find("center/@invite").GetComponent<Button>();
			center_task = transform.Find("center/@task").GetComponent<Button>();
			center_task_point = transform.Find("center/@task/@point").GetComponent<Image>();
			center_doubleBuff = transform.Find("center/@doubleBuff").GetComponent<Button>();
			center_doubleBuff_Icon_icon_icon_point = transform.Find("center/@doubleBuff/Icon/icon_icon/@point").GetComponent<Image>();
			center_doubleBuff_DoubleText = transform.Find("center/@doubleBuff/@DoubleText").GetComponent<Image>();
			center_doubleBuff_Time = transform.Find("center/@doubleBuff/@Time").GetComponent<Image>();
			center_doubleBuff_Time_timeRemaining = transform.Find("center/@doubleBuff/@Time/@timeRemaining").GetComponent<Text>();
			top_MyCoin = transform.Find("top/@MyCoin").GetComponent<Image>();
			top_MyCoin_count = transform.Find("top/@MyCoin/@count").GetComponent<Text>();
			top_MyCoin_flyplace = transform.Find("top/@MyCoin/@flyplace").GetComponent<RectTransform>();
			top_MyMoney = transform.Find("top/@MyMoney").GetComponent<Image>();
			top_MyMoney_count = transform.Find("top/@MyMoney/@count").GetComponent<Text>();
			top_MyMoney_flyplace = transform.Find("top/@MyMoney/@flyplace").GetComponent<RectTransform>();
			top_Invite = transform.Find("top/@Invite").GetComponent<Button>();
			top_HowPlay = transform.Find("top/@HowPlay").GetComponent<Button>();
			top_touxiang = transform.Find("top/@touxiang").GetComponent<Button>();
			top_touxiang_WXphoto = transform.Find("top/@touxiang/@WXphoto").GetComponent<Image>();
			top_touxiang_NothingShow = transform.Find("top/@touxiang/@NothingShow").GetComponent<Image>();
			AddMoney = transform.Find("@AddMoney").GetComponent<Button>();
        }

        /// <summary>
        /// Empty hooks that the lifecycle overrides call at fixed points: init after widget
        /// binding, uninit before the base teardown, show right after base.OnShow, and hide just
        /// before base.OnHide.
        /// </summary>
        void __DoInit() 
        {
        }

        void __DoUninit() {
        }

        void __DoShow()
        {
        }

        void __DoHide()
        {
        }

        /// <summary>
        /// Runs the action right away only when funcId is 0. Any other id returns without calling
        /// it, and a null action with id 0 throws.
        /// </summary>
        public static void CheckFunc(int funcId, System.Action action)
        {
            if (funcId == 0)
            {
                action();
                return;
            }
        }
        
        
        /// <summary>
        /// The base initialize runs first, then the widgets are bound, and only then are listeners
        /// attached, because each listener closes over fields that __LoadComponet sets.
        /// </summary>
        public override void OnInitialize(BehaviorWrapper api) {
            base.OnInitialize(api);
            __LoadComponet(api.transform);
            __DoInit();
            // Registers this frame as the receiver of the root's TouchMessageFrame, so
            // OnPointerClick and the other pointer callbacks below get its touches.
            api.GetComponent<TouchMessageFrame>().message = this;
            #region delegateBlock

            // Each button opens another frame by its type name through GuiManager, with a null
            // argument.
            buttom_manage.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(ManageFrame).Name, null);
            }));

            buttom_fullSeat.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(GetCustomerFrame).Name, null);
            }));

            buttom_AutoServe.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(AutoServeFrame).Name, null);
            }));

            buttom_guide.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(GuideFrame).Name, null);
            }));

            center_LvlUp.onClick.AddListener((delegate()
            {                
                Singleton<GuiManager>.Inst().ShowFrame(typeof(RestaurantLvlUpFrame).Name, null);
            }));

            center_sign.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(DailySignFrame).Name, null);
            }));

            center_invite.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(InviteFrame).Name, null);
            }));

            center_task.onClick.AddListener((delegate()
            {
                // The task button first reports the click through TDGAWrapper and then opens the
                // task frame.
                TDGAWrapper.OnButtonClick(center_task, api);
                Singleton<GuiManager>.Inst().ShowFrame(typeof(TaskFrame).Name, null);
            }));

            center_doubleBuff.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(DoubleBuffFrame).Name, null);
            }));
            
            center_newPlayer.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(Activity7daysFrame).Name, null);
            }));

            top_touxiang.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(PersonDetailFrame).Name, null);
            }));

            top_Invite.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(MyWalletFrame).Name, null);
            }));
            top_HowPlay.onClick.AddListener((delegate()
            {
                Singleton<GuiManager>.Inst().ShowFrame(typeof(HowToPlayRuleFrame).Name, null);
            }));


            #endregion
        }

        /// <summary>
        /// Tears down in the reverse order of OnInitialize: the local hook first, then the base.
        /// </summary>
        public override void OnUnInitialize() {
            __DoUninit();
            base.OnUnInitialize();
        }

        /// <summary>
        /// Every Add below is matched by a Rmv in OnHide. A new subscription needs its removal
        /// there too, or the handler keeps firing after the frame is hidden.
        /// </summary>
        public override void OnShow() {
            base.OnShow();
            __DoShow();

            // HomePageShowUpdate then runs once per frame for as long as the frame is shown.
            Singleton<TimerManager>.Inst().onFrameUpdate.Add(HomePageShowUpdate);
            HSingleton<PlayerModule>.Inst().onPlayerSync.Add(OnPlayerSync);
            HSingleton<PlayerModule>.Inst().onTokenUpdate.Add(OnTokenUpdate);
            AuthModule.onPlayer.Add(OnSync);
            HSingleton<TaskModule>.Inst().onTaskSync.Add(OnTaskSync);
            HSingleton<TaskModule>.Inst().onTaskUpdate.Add(OnTaskUpdate);
            // Adds the frame itself as a listener, so the module calls OnDateSync and OnDateUpdate
            // on it.
            HSingleton<ActivityModule>.Inst().activityNo.Add(this);
            HSingleton<AchieveModule>.Inst().onSync.Add(AchieveSync);
            // Both achievement update events go to overloads of AchieveUpdate, which just re-run
            // AchieveSync.
            HSingleton<AchieveModule>.Inst().onDoingUpdate.Add(AchieveUpdate);
            HSingleton<AchieveModule>.Inst().onTValueUpdate.Add(AchieveUpdate);
            HSingleton<EstateModule>.Inst().onEstateSync.Add(OnEstateSync);
            HSingleton<HighLightModule>.Inst().onHighLight.Add(OnHighLight);
            
            // Stores this frame on HomeSceneManager.
            Singleton<HomeSceneManager>.Inst().homePageframe = this;
            // Sets the first visibility of the buff timers before any frame update. The
            // double-coin text shows only while the coin buff is absent, so it and the coin timer
            // never show together.
            Util.UnityHelper.ShowHide(buttom_AutoServe_Time, HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.effect_customer_protect));
            Util.UnityHelper.ShowHide(center_doubleBuff_Time, HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.effect_coin_add));
            Util.UnityHelper.ShowHide(center_doubleBuff_DoubleText, !HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.effect_coin_add));
            
          
 
            // Pulls the current state into the widgets now instead of waiting for the next module
            // event.
            OnSync();
            OnTaskSync();
            OnHighLight(null);
            Singleton<GuiManager>.Inst().ShowFrame(typeof(ComMsgFrame).Name, null);

            OnEstateSync();
            OnPlayerSync();
            ActivityUpdate();
            // A total experience of 0 is treated as a fresh player: player state is reset, the
            // novice guide opens, and a customer is added and summoned. Its id comes from a config
            // string, and int.Parse throws if that string is not an integer. Otherwise the
            // calendar shows only when IsPassDay reports a new day.
            if (HSingleton<PlayerModule>.Inst().totalExp == 0)
            {
                HSingleton<PlayerModule>.Inst().Reset();
                Singleton<GuiManager>.Inst().ShowFrame(typeof(NoviceGuideFrame).Name);
                int id = int.Parse(CodeStr.StrValue(ClientErrorCode.Manage_StartCreateNum));
                HSingleton<PlayerModule>.Inst().AddCustomer(id);
                Singleton<HomeSceneManager>.Inst().SummonCustomer(id);
                
            }
            else if (HSingleton<PlayerModule>.Inst().IsPassDay())
            {
                T.AsUI<CalendarFrame>().Display(HSingleton<PlayerModule>.Inst().totalDay);
            }
            
            // The avatar loads asynchronously on the frame's coroutine helper. On arrival, either
            // the photo or the placeholder image is shown, never both.
            api.coroutineHelper.StartCoroutine(HSingleton<PlayerModule>.Inst().GetWXSprite(HSingleton<PlayerModule>.Inst().playerInfo.headUrl, sprite =>
            {
                if (sprite != null)
                {
                    top_touxiang_WXphoto.sprite = sprite;
                }
                Util.UnityHelper.ShowHide(top_touxiang_NothingShow, sprite == null);
                Util.UnityHelper.ShowHide(top_touxiang_WXphoto, sprite != null);
            }));
        }

        /// <summary>
        /// Removes all twelve subscriptions that OnShow added, including the per-frame timer
        /// update.
        /// </summary>
        public override void OnHide() {
            HSingleton<PlayerModule>.Inst().onPlayerSync.Rmv(OnPlayerSync);
            HSingleton<PlayerModule>.Inst().onTokenUpdate.Rmv(OnTokenUpdate);
            AuthModule.onPlayer.Rmv(OnSync);
            HSingleton<TaskModule>.Inst().onTaskSync.Rmv(OnTaskSync);
            HSingleton<TaskModule>.Inst().onTaskUpdate.Rmv(OnTaskUpdate);
            HSingleton<ActivityModule>.Inst().activityNo.Rmv(this);
            HSingleton<AchieveModule>.Inst().onSync.Rmv(AchieveSync);
            HSingleton<AchieveModule>.Inst().onDoingUpdate.Rmv(AchieveUpdate);
            HSingleton<AchieveModule>.Inst().onTValueUpdate.Rmv(AchieveUpdate);
            HSingleton<EstateModule>.Inst().onEstateSync.Rmv(OnEstateSync);
            HSingleton<HighLightModule>.Inst().onHighLight.Rmv(OnHighLight);
            Singleton<TimerManager>.Inst().onFrameUpdate.Rmv(HomePageShowUpdate);
            __DoHide();
            base.OnHide();
        }

        /// <summary>
        /// Tip 4 drives the task-button dot. OnTaskSync reads the same tip, so achievement events
        /// and task events both refresh this one dot.
        /// </summary>
        private void AchieveSync()
        {
            Util.UnityHelper.ShowHide(center_task_point, HSingleton<HighLightModule>.Inst().GetTip(4));
        }

        /// <summary>
        /// Adapts the group-update event signature to AchieveSync and ignores its payload.
        /// </summary>
        private void AchieveUpdate(AchieveNotify.Group obj)
        {
            AchieveSync();
        }

        /// <summary>
        /// Adapts the doing-update event signature to AchieveSync and ignores its payload.
        /// </summary>
        void AchieveUpdate(AchieveNotify.Doing obj)
        {
            AchieveSync();
        }

        /// <summary>
        /// Remaining time is the buff's endTime minus serverTimeMs / 1000, with both sides in
        /// seconds. For example, endTime 5000 and serverTimeMs 4,940,000 give 60, which is then
        /// formatted by the Manage_ShowTime string.
        /// </summary>
        void HomePageShowUpdate()
        {
            if (HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.effect_customer_protect))
            {
                var buffCustomerProtect = WayGetBuffTime(EffectType.effect_customer_protect);
                // If the player has the buff but no matching entry is in the buff list, the text
                // keeps its last value.
                if (buffCustomerProtect != null)
                {        
                    buttom_AutoServe_Time_timeRemaining.text = CodeStr.StrValue(ClientErrorCode.Manage_ShowTime, buffCustomerProtect.endTime - Singleton<TimerManager>.Inst().serverTimeMs / 1000);
                }
            }
            else
            {
                // This path only hides the timer. It is shown again only by OnPlayerSync or
                // OnShow.
                Util.UnityHelper.Hide(buttom_AutoServe_Time);
            }

            if (HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.effect_coin_add))
            {
                var buffCoinAdd = WayGetBuffTime(EffectType.effect_coin_add);
                if (buffCoinAdd != null)
                {
                    center_doubleBuff_Time_timeRemaining.text = CodeStr.StrValue(ClientErrorCode.Manage_ShowTime, buffCoinAdd.endTime - Singleton<TimerManager>.Inst().serverTimeMs / 1000);
                }
            }
            else
            {
                Util.UnityHelper.Hide(center_doubleBuff_Time);
            }
        }

        /// <summary>
        /// Returns the first buff whose integer type equals the effect enum's value. The callers
        /// check for null when nothing matches.
        /// </summary>
        PlayerNotify.Buff WayGetBuffTime(EffectType effectType)
        {
            return HSingleton<PlayerModule>.Inst().buffs.Find(delegate(PlayerNotify.Buff it){
                return it.type == (int)effectType;
            });
        }
        
        /// <summary>
        /// Re-applies the buff visibility rules from OnShow, may pop the level-up frame, and then
        /// refreshes every counter through OnTokenUpdate.
        /// </summary>
        void OnPlayerSync()
        {
            Util.UnityHelper.ShowHide(buttom_AutoServe_Time, HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.effect_customer_protect));
            Util.UnityHelper.ShowHide(center_doubleBuff_Time, HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.effect_coin_add));
            Util.UnityHelper.ShowHide(center_doubleBuff_DoubleText, !HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.effect_coin_add));
            // A total experience of 0 keeps the popup off, because that player is handled by the
            // novice branch in OnShow.
            if (HSingleton<PlayerModule>.Inst().GetLvUpIsShow() && HSingleton<PlayerModule>.Inst().totalExp != 0)
            {
                // FindLast takes the last record in table order whose totalExp the player has
                // reached. With thresholds 0, 100 and 250 and a player at 180 experience, it picks
                // the 100 record.
                var expT = CSingleton<garderel.tab.exp>.Inst().RecordList.FindLast(delegate(garderel.cfg.exp it)
                {
                    return it.totalExp <= HSingleton<PlayerModule>.Inst().totalExp;
                });
                if (expT != null)
                {
                    T.AsUI<LvlUpPopFrame>().DisPlay(true,expT);
                }
            }
            OnTokenUpdate();
        }

        /// <summary>
        /// Refreshes the coin and money counters, the customer count, the dots for sign-in,
        /// new-player and double-buff, and the level number, and then calls OnSync.
        /// </summary>
        void OnTokenUpdate()
        {
            top_MyCoin_count.text = HSingleton<PlayerModule>.Inst().coin.ToString();
            // Money is shown in units of 10,000. Above 1,000,000 the quotient goes straight to the
            // format string. At 1,000,000 or less it is converted to float and rounded to two
            // decimals, so 12,345 shows as 1.23.
            if (HSingleton<PlayerModule>.Inst().money > 1000000)
            {
                top_MyMoney_count.text = CodeStr.StrValue(ClientErrorCode.LvlUp_Drop, HSingleton<PlayerModule>.Inst().money / 10000);
            }
            else
            {
                top_MyMoney_count.text = CodeStr.StrValue(ClientErrorCode.LvlUp_Drop, Math.Round(HSingleton<PlayerModule>.Inst().money * 1.0f / 10000, 2));
            }


            CSingleton<garderel.tab.special>.Inst().Find((int)garderel.cfg.special.Type.custom_limit);
            // The customer badge shows the configured custom_clear count minus the player's own
            // custom_clear count, so a limit of 5 with 2 used shows 3.
            var specialT = CSingleton<garderel.tab.special>.Inst().Find((int)garderel.cfg.special.Type.custom_clear);
            buttom_fullSeat_SomeCustomer_Image_GameObject_Show_HINT_CustomerNum.text =
                (specialT.count - HSingleton<PlayerModule>.Inst().GetSpecicalCount(garderel.cfg.special.Type.custom_clear)) .ToString();
            // The new-player button shows only when the activity date list exists and is not
            // empty.
            bool hasDates = HSingleton<ActivityModule>.Inst().dates != null &&
                HSingleton<ActivityModule>.Inst().dates.Count != 0;
            UnityHelper.ShowHide(center_newPlayer.transform, hasDates);
            // The tip ids here are 1 for the sign dot and 3 for the double-buff dot.
            // ActivityUpdate uses 2 for the new-player dot, and the task code uses 4.
            UnityHelper.ShowHide(center_sign_point, HSingleton<HighLightModule>.Inst().GetTip(1));
            UnityHelper.ShowHide(center_doubleBuff_Icon_icon_icon_point, HSingleton<HighLightModule>.Inst().GetTip(3));
            center_LvlUp_GameObject_Show_HINT_NowLv.text = HSingleton<PlayerModule>.Inst().GetLvlUpNum().ToString();

            OnSync();
        }

        /// <summary>
        /// Both activity callbacks are explicit interface members and only refresh the new-player
        /// dot.
        /// </summary>
        void ActivityModule.IListener.OnDateSync()
        {
            ActivityUpdate();
        }

        void ActivityModule.IListener.OnDateUpdate(ActivityModule.Date value)
        {
            ActivityUpdate();
        }
      
        /// <summary>
        /// Public entry that starts the currency fly effect from a world transform. A null tran
        /// makes the effects start at the origin.
        /// </summary>
        public void GetMoneyShow(Transform tran,int coin) 
        {
            api.coroutineHelper.StartCoroutine(DropFx(tran,coin));
        }

        /// <summary>
        /// Plays both effects on the top counters, places the coin effect at the source, and flies
        /// both to their fly places. It then plays a second sound after the money effect's boom,
        /// collect and stop times, waits its collect and offset times, and destroys both. The sound
        /// config must split on '|' into at least three entries, because indexes 1 and 2 are read.
        /// </summary>
        IEnumerator DropFx(Transform dropRoot, int ShowCoin) 
        {
            var money = FXControl.Create("Vfx_Test_hongbao");
            money.Play(top_MyMoney.transform);
            var coin = FXControl.Create("Vfx_Test_money");
            coin.Play(top_MyCoin.transform);
            var sounds = CodeStr.StrValue(ClientErrorCode.Manage_CoinMusic).Split('|');
            Singleton<MusicManager>.Inst().PlaySound(sounds[1]);
            // The 3D source is converted to UI space by MyWorldToScreen, and the result is widened
            // from Vector2, so z is 0.
            coin.transform.position = dropRoot!=null ? (Vector3)MyWorldToScreen(dropRoot) : Vector3.zero;

            var moneyFly = money.GetComponent<FlyCoin>();
            var coinFly = coin.GetComponent<FlyCoin>();        
            moneyFly.PlayAnmition(dropRoot!=null ? (Vector3)MyWorldToScreen(dropRoot) : Vector3.zero, top_MyMoney_flyplace.position);
            coinFly.PlayAnmition(dropRoot!=null ? (Vector3)MyWorldToScreen(dropRoot) : Vector3.zero, top_MyCoin_flyplace.position);
            // Both waits use only the money effect's timings, and the coin effect is destroyed on
            // that same schedule.
            yield return WaitSeconds.Delay(moneyFly.timeToBoom + moneyFly.timeToCollect + moneyFly.timeToStop, TimeType.Time);
            Singleton<MusicManager>.Inst().PlaySound(sounds[2]);
            yield return WaitSeconds.Delay(moneyFly.timeToCollect + moneyFly.timeFlyOffset, TimeType.Time);

            FXControl.Destroy(money);
            FXControl.Destroy(coin);
        }

        /// <summary>
        /// Reuses the UITweener on the transform or adds one. The 'from' value is set as local
        /// position, and each tween step blends that captured value with 'to' by the tween factor
        /// and writes the result as world position.
        /// </summary>
        void PlayTweener(Transform fx, Vector3 from, Vector3 to, float duration, AnimationCurve curve = null, bool ignoreTimeScale = true)
        {
            UITweener tween = fx.GetComponent<UITweener>();
            if (tween == null)
            { 
                tween = fx.gameObject.AddComponent<UITweener>();
            }

            fx.localPosition = from;
            var tmpPos = fx.transform.localPosition;
            tween.messageProcessed = (factor) =>
            {
                fx.transform.position = tmpPos * (1 - factor) + to * factor;
                return true;
            };

            tween.ignoreTimeScale = ignoreTimeScale;
            tween.duration = duration;
            tween.delay = 0;
            tween.animationCurve = curve;
            // useCurve is only ever set to true here, so a reused tweener keeps its earlier
            // setting when no curve is passed.
            if (curve != null)
                tween.useCurve = true;
            tween.Play(true);
        }

        /// <summary>
        /// Tip 2 drives the new-player dot. It is called from OnShow and from both activity
        /// callbacks.
        /// </summary>
        void ActivityUpdate()
        {
                Util.UnityHelper.ShowHide(center_newPlayer_point,HSingleton<HighLightModule>.Inst().GetTip(2));
       }


        /// <summary>
        /// Ignores the updated task and re-runs the full task sync.
        /// </summary>
        void OnTaskUpdate(garderel.pps.ProtoTask obj)
        {
           OnTaskSync();
        }

        /// <summary>
        /// Updates the task dot and then the guide panel, which both depend on task state.
        /// </summary>
        void OnTaskSync()
        {
            UnityHelper.ShowHide(center_task_point, HSingleton<HighLightModule>.Inst().GetTip(4));
            OnGuideSync();
        }

        void OnEstateSync()
        {
        }
        
        void OnHighLight(List<int> m_moduleUps)
        {
        }

        void OnGuideSync()
        {
            // The guide button is hidden once the main task is complete_10313 with disposable
            // status. The else branch never calls ShowHide on the button itself, so it only
            // refills the text and the status icons.
            if (HSingleton<TaskModule>.Inst().main.mId == (int)garderel.pps.complete.complete_10313
                && HSingleton<TaskModule>.Inst().main.status == ProtoStatus.disposable)
                Util.UnityHelper.ShowHide(buttom_guide, false);
            else
            {
                // The task record is looked up by the main task's id, and its description fills
                // the first text.
                var cT = CSingleton<garderel.tab.task>.Inst().Find(HSingleton<TaskModule>.Inst().main.mId);
                buttom_guide_Inside_Text.text = cT.des;
                // Progress is the main task's clue against the record's condition value, so 3 and
                // 10 are passed to the Task_Progress format.
                buttom_guide_Inside_Text1.text = CodeStr.StrValue(ClientErrorCode.Task_Progress,  HSingleton<TaskModule>.Inst().main.clue, cT.cond.value);
                // The goto icon shows for newbie status and the wip icon for processing. Any other
                // status hides both.
                Util.UnityHelper.ShowHide(buttom_guide_goto, HSingleton<TaskModule>.Inst().main.status == ProtoStatus.newbie);
                Util.UnityHelper.ShowHide(buttom_guide_wip, HSingleton<TaskModule>.Inst().main.status == ProtoStatus.processing);
            }
        }


        void OnSync()
        {
        }

        void OnAdDone(object proto)
        {
        }
        
        /// <summary>
        /// 世界坐标转换到屏幕UI坐标
        /// </summary>
        public static Vector2 MyWorldToScreen(Transform WorldTran) {
            // The world point goes through the 3D camera to screen pixels, then back through the
            // 2D UI camera into UI world space, and z is dropped.
            Vector2 screenpos = RectTransformUtility.WorldToScreenPoint(Singleton<CameraControl>.Inst().camera3d, WorldTran.position);
            Vector3 UIvec = Singleton<Framework>.Inst().camera2d.ScreenToWorldPoint(screenpos);
            return new Vector2(UIvec.x, UIvec.y);
        }

        /// <summary>
        /// 屏幕UI坐标转换到世界坐标
        /// 注意返回的Z是设置的Z坐标不是物体的,可以理解为距离摄像机的位置即可
        /// </summary>
        /// <param name="z">距离摄像机的位置</param>
        public static Vector3 MyScreenToWorld(Transform UITran,float z) {
            // This is the reverse path. The 3D camera unprojects using the depth left over from
            // the UI camera conversion, and the returned z is then replaced by the parameter.
            Vector3 UIScreenPos = Singleton<Framework>.Inst().camera2d.WorldToScreenPoint(UITran.position);
            Vector3 worldVector3 = Singleton<CameraControl>.Inst().camera3d.ScreenToWorldPoint(UIScreenPos);
            return new Vector3(worldVector3.x, worldVector3.y, z);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The ray goes from the pointer position with layer argument 768. The `is var` pattern
            // always matches, so `&& hit` is the real test, and Unity's Object bool conversion is
            // false for null or destroyed objects.
            if (Singleton<CameraControl>.Inst().GetRayHit(eventData.position,768) is var hit && hit)
            {
                // The AttackScript is searched upward from the hit object. Its `o` member receives
                // OnClick only when it implements IClickableObj.
                var aS = hit.GetComponentInParent<AttackScript>();
                if (aS != null)
                {
                    if (aS.o is IClickableObj os)
                    {
                        os.OnClick();
                    }  
                }
                
            }
        }

        /// <summary>
        /// The remaining pointer callbacks are empty, so only a click on the home page causes any
        /// action.
        /// </summary>
        public void OnPointerDown(PointerEventData ev)
        {
        }

        public void OnPointerUp(PointerEventData ev)
        {
        }

        public void OnPointerExit(PointerEventData ev)
        {
        }

        public void OnBeginDrag(PointerEventData ev)
        {
        }

        public void OnStationary(PointerEventData ev)
        {
        }

        public void OnDrag(PointerEventData ev)
        {
        }

        public void OnEndDrag(PointerEventData ev)
        {
        }
    }
}

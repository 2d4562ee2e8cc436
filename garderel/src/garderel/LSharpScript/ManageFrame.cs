/*
 * Runs a three-page management frame for decorations, game menus and the girl's levels.
 * OnInitialize binds the widgets by path, gives both lists their row panels and wires the three
 * page toggles, the level-up button and the close button. Each toggle sets m_page, shows only that
 * page's panel and then refills it. Between OnShow and OnHide, EstateModule's onEstateSync calls
 * GirlDisplay and SwitchPage, so estate changes redraw the open page. SwitchPage builds both lists
 * from the item table but hands only the current page's list over, and GirlDisplay fills the girl
 * page from the girl estate's step index.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using garderel.pps;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using garderel.cfg;
using HtmlAgilityPack;
using ICSharpCode.SharpZipLib.Zip;
using garderel;
using Util;
using Util.Extention;
using config;
/*---------以下为添加空间引用区域,请于此区域添加所需引用空间----------*/

/*---------------------------------------------------------------------*/

namespace garderel.LSharpScript
{
    public class ManageFrame : ILSharpScript
    {
        /*---------以下是类成员变量,除非你知道自己在做什么,否则不要修改它----------*/
        public UnityEngine.UI.Button bg_close;
        public UnityEngine.RectTransform top_managePage;
        public UnityEngine.UI.Toggle top_managePage_decorate;
        public UnityEngine.UI.Text top_managePage_decorate_Text;
        public UnityEngine.UI.Text top_managePage_decorate_Text1;
        public Transform top_managePage_decorate_point;
        public UnityEngine.UI.Toggle top_managePage_menu;
        public UnityEngine.UI.Text top_managePage_menu_Text;
        public UnityEngine.UI.Text top_managePage_menu_Text1;
        public Transform top_managePage_menu_point;
        public UnityEngine.UI.Toggle top_managePage_girl;
        public UnityEngine.UI.Text top_managePage_girl_Text;
        public UnityEngine.UI.Text top_managePage_girl_Text1;
        public Transform top_managePage_girl_point;
        public UnityEngine.RectTransform center;
        public GuiScrollParent center_decorate;
        public LSharpListSuper center_decorate_list;
        public UnityEngine.RectTransform center_menu;
        public LSharpListSuper center_menu_list;
        public UnityEngine.RectTransform center_girls;
        public UnityEngine.UI.Text center_girls_top_name;
        public UnityEngine.UI.Text center_girls_top_lv;
        public UnityEngine.UI.Text center_girls_top_des;
        public UnityEngine.RectTransform center_girls_center_des;
        public UnityEngine.UI.Text center_girls_center_des_lv;
        public UnityEngine.UI.Text center_girls_center_des_Tip1_Text;
        public UnityEngine.UI.Text center_girls_center_des_Tip2_Text;
        public UnityEngine.RectTransform center_girls_center_lvlMax;
        public UnityEngine.UI.Button center_girls_lvUp;
        public UnityEngine.UI.Text center_girls_lvUp_name;
        public UnityEngine.UI.Image center_girls_LvMax;
        public UnityEngine.UI.Text tip_Text;
        public const int decorateType = 13;
        /// <summary>
        /// Offset that FindTrueIndex adds for every decoration subtype other than 1, so those names
        /// are looked up from index 6 onward in the name list.
        /// </summary>
        public const int tableCount = 6;
        /// <summary>
        /// Zero-based step index that GirlDisplay treats as the top level, so the girl item's
        /// levels need entries 0 to 9 for the lookups there and in the level-up check.
        /// </summary>
        public const int maxLevelIndex = 9;
        public const int girlMId = 4001;
        /// <summary>
        /// Binds every field by its path under the frame's transform. Transform.Find gives null for
        /// a missing path, and GetComponent on that null throws, so a renamed node in the prefab
        /// stops initialization here. The three point fields are kept as plain Transforms without a
        /// GetComponent call.
        /// </summary>
        private void __LoadComponet(Transform transform)
        {
            bg_close = transform.Find("bg/@close").GetComponent<UnityEngine.UI.Button>();
            top_managePage = transform.Find("top/@managePage").GetComponent<UnityEngine.RectTransform>();
            top_managePage_decorate = transform.Find("top/@managePage/@decorate").GetComponent<UnityEngine.UI.Toggle>();
            top_managePage_decorate_Text = transform.Find("top/@managePage/@decorate/@Text").GetComponent<UnityEngine.UI.Text>();
            top_managePage_decorate_Text1 = transform.Find("top/@managePage/@decorate/@Text1").GetComponent<UnityEngine.UI.Text>();
            top_managePage_decorate_point = transform.Find("top/@managePage/@decorate/@point");
            top_managePage_menu = transform.Find("top/@managePage/@menu").GetComponent<UnityEngine.UI.Toggle>();
            top_managePage_menu_Text = transform.Find("top/@managePage/@menu/@Text").GetComponent<UnityEngine.UI.Text>();
            top_managePage_menu_Text1 = transform.Find("top/@managePage/@menu/@Text1").GetComponent<UnityEngine.UI.Text>();
            top_managePage_menu_point = transform.Find("top/@managePage/@menu/@point");
            top_managePage_girl = transform.Find("top/@managePage/@girl").GetComponent<UnityEngine.UI.Toggle>();
            top_managePage_girl_Text = transform.Find("top/@managePage/@girl/@Text").GetComponent<UnityEngine.UI.Text>();
            top_managePage_girl_Text1 = transform.Find("top/@managePage/@girl/@Text1").GetComponent<UnityEngine.UI.Text>();
            top_managePage_girl_point = transform.Find("top/@managePage/@girl/@point");
            center = transform.Find("@center").GetComponent<UnityEngine.RectTransform>();
            center_decorate = transform.Find("@center/@decorate").GetComponent<GuiScrollParent>();
            center_decorate_list = transform.Find("@center/@decorate/@list").GetComponent<LSharpListSuper>();
            center_menu = transform.Find("@center/@menu").GetComponent<UnityEngine.RectTransform>();
            center_menu_list = transform.Find("@center/@menu/@list").GetComponent<LSharpListSuper>();
            center_girls = transform.Find("@center/@girls").GetComponent<UnityEngine.RectTransform>();
            center_girls_top_name = transform.Find("@center/@girls/top/@name").GetComponent<UnityEngine.UI.Text>();
            center_girls_top_lv = transform.Find("@center/@girls/top/@lv").GetComponent<UnityEngine.UI.Text>();
            center_girls_top_des = transform.Find("@center/@girls/top/@des").GetComponent<UnityEngine.UI.Text>();
            center_girls_center_des = transform.Find("@center/@girls/center/@des").GetComponent<UnityEngine.RectTransform>();
            center_girls_center_des_lv = transform.Find("@center/@girls/center/@des/@lv").GetComponent<UnityEngine.UI.Text>();
            center_girls_center_des_Tip1_Text = transform.Find("@center/@girls/center/@des/Tip1/@Text").GetComponent<UnityEngine.UI.Text>();
            center_girls_center_des_Tip2_Text = transform.Find("@center/@girls/center/@des/Tip2/@Text").GetComponent<UnityEngine.UI.Text>();
            center_girls_center_lvlMax = transform.Find("@center/@girls/center/@lvlMax").GetComponent<UnityEngine.RectTransform>();
            center_girls_lvUp = transform.Find("@center/@girls/@lvUp").GetComponent<UnityEngine.UI.Button>();
            center_girls_lvUp_name = transform.Find("@center/@girls/@lvUp/@name").GetComponent<UnityEngine.UI.Text>();
            center_girls_LvMax = transform.Find("@center/@girls/@LvMax").GetComponent<UnityEngine.UI.Image>();
            tip_Text = transform.Find("tip/@Text").GetComponent<UnityEngine.UI.Text>();
        }

        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
			 // Each list gets its row panel by class name, ManageDecorateItemPanel for decorations
			 // and ManageMenuItemPanel for menus, before __DoInit initializes the lists.
			 center_decorate_list.listItem = ILSharpWrapper.load(typeof(ManageDecorateItemPanel).Name);
center_menu_list.listItem = ILSharpWrapper.load(typeof(ManageMenuItemPanel).Name);
            
            __DoInit();
            
            base.OnInitialize(api);
            // Only on the decorate page, asks each decoration row in list order for CheckInner and
            // returns the first non-null answer. On any other page, or when no row answers, it
            // returns null.
            center_decorate.checkInner = (ev, dir) =>
            {
                if (m_page == ManagePageType.decorate)
                {
                    for (int i = 0; i < center_decorate_list.count; i++)
                    {
                        var ret = center_decorate_list.listItems[i].As<ManageDecorateItemPanel>().CheckInner(ev, dir);
                        if (ret != null) return ret;
                    }
                }
                return null;
            };
            // The toggle state passed in is not read, so any value change of this toggle selects
            // the decorate page, shows its panel and rebuilds the lists through SwitchPage.
            top_managePage_decorate.onValueChanged.AddListener((bool ison) =>
            {
                m_page = ManagePageType.decorate;
                PageShowHide();
                SwitchPage();
            });
            top_managePage_menu.onValueChanged.AddListener((bool ison) =>
            {
                m_page = ManagePageType.menu;
                PageShowHide();
                SwitchPage();
            });
            // The girl page is filled by GirlDisplay instead of SwitchPage, and GirlDisplay also
            // sets the tip text for that page.
            top_managePage_girl.onValueChanged.AddListener((bool ison) =>
            {
                m_page = ManagePageType.girls;
                PageShowHide();
                GirlDisplay();
            });
            // Takes girls[0] as the girl estate and the first item of main type Girl as its table
            // entry, then compares the cost of the next level, stepIdx + 1, with the player's
            // coin. For example, stepIdx 2 with levels[3].cost 500 and 600 coin sends an
            // EstateUnlockRequest for the girl's mId; with 400 coin it shows the money-not-enough
            // message instead. GirlDisplay hides this button at maxLevelIndex, which keeps stepIdx
            // + 1 within the levels.
            center_girls_lvUp.onClick.AddListener(() =>
            {
                int UserMoney = HSingleton<PlayerModule>.Inst().coin;
                EstateNotify.Item GirlData = HSingleton<EstateModule>.Inst().girls[0];
                if (CSingleton<tab.item>.Inst().Find((it => it.type.main == (int)item.MainType.Girl)).levels[GirlData.stepIdx + 1].cost <= UserMoney)
                {
                    Singleton<HomeSceneManager>.Inst().CombatSync(new EstateUnlockRequest() { id = GirlData.mId, });
                }
                else
                {
                    HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_MoneyNotEnough));
                }
            });
            bg_close.onClick.AddListener(() =>
            {
                Singleton<GuiManager>.Inst().HideFrame(api);
            });
        }

        /// <summary>
        /// Uninitializes the lists before the base class, the reverse of OnInitialize, where they
        /// are initialized before base.OnInitialize.
        /// </summary>
        public override void OnUnInitialize()
        {
            __DoUninit();
            
            base.OnUnInitialize();
        }


        /// <summary>
        /// These four helpers pass one lifecycle step of the frame on to both lists. Each override
        /// calls its helper before the base method.
        /// </summary>
        private void __DoInit()  
		{
			center_decorate_list.OnInitialize();
			center_menu_list.OnInitialize();
		}

		private void __DoUninit() 
		{
			center_decorate_list.OnUnInitialize();
			center_menu_list.OnUnInitialize();
		}

		private void __DoShow() 
		{
			center_decorate_list.OnShow();
			center_menu_list.OnShow();
		}

		private void __DoHide() 
		{
			center_decorate_list.OnHide();
			center_menu_list.OnHide();
		}
        

        /// <summary>
        /// m_page is not reset here, so the frame reopens on the page it was last left on. The
        /// panels are switched first and the lists filled afterwards.
        /// </summary>
        public override void OnShow()
        {
            __DoShow();
            
            base.OnShow();
            // Both handlers are removed again in OnHide, so estate syncs refresh this frame only
            // while it is shown.
            HSingleton<EstateModule>.Inst().onEstateSync.Add(GirlDisplay);
            HSingleton<EstateModule>.Inst().onEstateSync.Add(SwitchPage);
            PageShowHide();
            Display();
            SwitchPage();
        }

        public override void OnHide()
        {
            __DoHide();
            
            base.OnHide();
            HSingleton<EstateModule>.Inst().onEstateSync.Rmv(SwitchPage);
            HSingleton<EstateModule>.Inst().onEstateSync.Rmv(GirlDisplay);
        }

        /// <summary>
        /// The page currently selected, one of the ManagePageType values; it starts on decorate and
        /// only the toggle listeners change it.
        /// </summary>
        private int m_page = ManagePageType.decorate;
        /// <summary>
        /// Walks every item record once. Records of main type Decorate become DecoratePage entries
        /// with a display name, records of main type Game go to the menu list, and all other
        /// records are skipped. Only the current page's list receives its array and tip text. On
        /// the girls page both lists are built and then dropped, and the tip is left to
        /// GirlDisplay.
        /// </summary>
        private void SwitchPage()
        {
            List<item> records = CSingleton<tab.item>.Inst().RecordList;
            List<DecoratePage> decorates = new List<DecoratePage>();
            List<item> menus = new List<item>();
            // All decoration names are stored in one message text separated by '|'. Each index
            // chosen below must be lower than the number of parts, or the lookup throws.
            string[] typeNames = CSingleton<tab.messageTip>.Inst().Find(ClientErrorCode.Manage_DecorateName).des.Split('|');
            for (int i = 0; i < records.Count; i++)
            {
                int type = records[i].type.main;
                int subType = records[i].type.subs;
                switch (type)
                {
                    case (int)item.MainType.Decorate:
                        DecoratePage page = new DecoratePage();
                        if (subType == (int)item.SubsType.Desktop)
                        {
                            // A desktop's name index is its id modulo 1100, so id 1103 takes
                            // typeNames[3].
                            var dex = records[i].id % 1100;
                            page.items = records[i].levels;
                            page.type = typeNames[dex];
                            page.mId = records[i].id;
                        }
                        else
                        {
                            // Every other decoration subtype gets its name index from
                            // FindTrueIndex, for example subtype 3 becomes 6 + 3 - 2 = 7.
                            int index = FindTrueIndex(subType);
                            page.items = records[i].levels;
                            page.type = typeNames[index];
                            page.mId = records[i].id;
                           
                        }
                        // A page is added for each decoration record in table order, so the list
                        // order follows the item table.
                        decorates.Add(page);
                        break;
                    case (int)item.MainType.Game:
                        menus.Add(records[i]);
                        break;
                }
            }
            switch (m_page)
            {
                case ManagePageType.decorate:
                    center_decorate_list.SetValues(decorates.ToArray());
                    tip_Text.text = CodeStr.StrValue(ClientErrorCode.Manage_DecorateTip);
                    break;
                case ManagePageType.menu:
                    center_menu_list.SetValues(menus.ToArray());
                    tip_Text.text = CodeStr.StrValue(ClientErrorCode.Manage_MenuTip);
                    break;
            }
        }
        /// <summary>
        /// Maps subtype 1 to index 0. Any other subtype maps to tableCount + sub - 2, so 2 becomes
        /// 6 and 4 becomes 8.
        /// </summary>
        private int FindTrueIndex(int sub)
        {
            if (sub == 1)
            {
                return sub-1;
            }
            else
            {
                return tableCount+sub-2;
            }
            
        }
        /// <summary>
        /// Finds the girl estate as the one whose mId divided by 1000 is 4 (4001 / 1000 = 4). It
        /// reads that estate's zero-based step and fills the page from the current level and the
        /// next one. For step 3, nextIndex is 4: the top shows level 3's name and description with
        /// "4" as the level. The tips show level 4's upAwardMoney and its attribute value, the
        /// level line shows 5, and the button shows level 4's cost.
        /// </summary>
        public void GirlDisplay()
        {
            int StepIndex = HSingleton<EstateModule>.Inst().girls.
                Find(it => it.mId / 1000 == 4).stepIdx;
            item girl = CSingleton<tab.item>.Inst().Find((it => it.type.main == (int)item.MainType.Girl));
            // Clamps to maxLevelIndex. At step 9 nextIndex equals StepIndex, which hides the
            // level-up button, shows the max-level image and leaves the cost text unchanged.
            var nextIndex = StepIndex < maxLevelIndex ? StepIndex + 1 : maxLevelIndex;
            UnityHelper.ShowHide(center_girls_lvUp, nextIndex != StepIndex);
            UnityHelper.ShowHide(center_girls_LvMax, nextIndex == StepIndex);
            center_girls_top_name.text = girl.levels[StepIndex].name;
            center_girls_top_lv.text = CodeStr.StrValue(ClientErrorCode.Manage_NextLvl, StepIndex + 1);
            center_girls_top_des.text = girl.levels[StepIndex].des;
            center_girls_center_des_Tip1_Text.text = girl.levels[nextIndex].upAwardMoney.ToString();
            center_girls_center_des_Tip2_Text.text =
                CodeStr.StrValue(ClientErrorCode.Manage_Persent, girl.levels[nextIndex].attr[0].value / 100);
            center_girls_center_des_lv.text = CodeStr.StrValue(ClientErrorCode.Manage_LvTip, nextIndex + 1);
            tip_Text.text = CodeStr.StrValue(ClientErrorCode.Manage_GirlTip);
            if (nextIndex != StepIndex)
            {
                center_girls_lvUp_name.text = girl.levels[StepIndex + 1].cost.ToString();
            }

            UnityHelper.ShowHide(center_girls_center_lvlMax, StepIndex == maxLevelIndex);
            UnityHelper.ShowHide(center_girls_center_des, StepIndex != maxLevelIndex);
            
        }
        
        /// <summary>
        /// Shows exactly one of the three center panels, the one matching m_page, and hides the
        /// other two.
        /// </summary>
        public void PageShowHide()
        {
            UnityHelper.ShowHide(center_decorate, m_page == ManagePageType.decorate);
            UnityHelper.ShowHide(center_menu, m_page == ManagePageType.menu);
            UnityHelper.ShowHide(center_girls, m_page == ManagePageType.girls);
        }
        
        
        
        private void Display()
        {
            
        }
        private void OnSync()
        {
        }
    }
}

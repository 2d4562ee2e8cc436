/*
 * Models a two-seat table in the home scene, where each Node pairs a PC model with a drop slot and
 * tracks which customer sits there. Initialize subscribes CheckDirty to player sync and wires
 * click components on the dirty marker, the lock marker and each seat; UnInitialize removes the
 * subscription. A customer claims a seat through LockSeat, drives its PC screen with PlayScreen
 * and StopScreen, and leaves through FreeSeat. Leaving spawns a drop, which a later click or an
 * auto-collect buff turns into a recorded GetDrop request. EstateUpdate refreshes the dirty view,
 * the lock state and each seat's PC.
 */
using System;
using garderel.LSharpScript;
using garderel.tab;
using garderel.pps;
using Util;
using UnityEngine;

namespace garderel
{
    public class DesktopObj : IStaticObj
    {
        /// <summary>
        /// Base id subtracted from value.mId to give SN; for example, mId 1103 gives SN 2.
        /// </summary>
        public const int IdTypeNum = 1101;
        public int SN { get { return value.mId - IdTypeNum; } }
        public Node[] nodes = new Node[2];
        public Transform dirtyRoot;
        public Transform lockClick;
        public bool dirty;
        public bool isLocked;

        public override void Initialize(Transform root, Obj3DType type, garderel.pps.EstateNotify.Item value)
        {
            base.Initialize(root, type, value);

            // Subscribed here and removed in UnInitialize, so every player sync recomputes the
            // dirty state while the object is live.
            HSingleton<PlayerModule>.Inst().onPlayerSync.Add(CheckDirty);
            nodes[0] = new Node(m_parent.Find("@node0"));
            nodes[1] = new Node(m_parent.Find("@node1"));
            dirtyRoot = m_parent.Find("@dirty");
            AttackScript attackScript = dirtyRoot.GetComponent<AttackScript>();
            // Reuses a click component already on the object instead of adding a second one.
            if (!attackScript)
            {
                attackScript = dirtyRoot.gameObject.AddComponent<AttackScript>();
            }
            attackScript.o = this;
            lockClick = m_parent.Find("@lock");
            AttackScript unLockClick = lockClick.GetComponent<AttackScript>();
            if (!unLockClick)
            {
                unLockClick = lockClick.gameObject.AddComponent<AttackScript>();
            }
            unLockClick.o = this;
            // Runs after the seats exist, because CheckDirty reads each seat's customer and PC.
            EstateUpdate(value);
        }

        public override void UnInitialize()
        {
            HSingleton<PlayerModule>.Inst().onPlayerSync.Rmv(CheckDirty);
            base.UnInitialize();
        }

        public void CheckDirty()
        {
            dirty = HSingleton<PlayerModule>.Inst().TableDirty(value.mId);
            // The dirty marker appears only while the table is dirty and no seat is occupied; with
            // one customer seated it stays hidden.
            UnityHelper.ShowHide(dirtyRoot, dirty && !Array.Exists(nodes, it => it.customer != null));
            for (int i = 0; i < nodes.Length; i++)
            {
                // A PC turns gray and shows its broken overlay only if the table is dirty and that
                // seat is empty, so an occupied seat keeps a white PC.
                nodes[i].pcObj.PCToGrayOrWhite(dirty && nodes[i].customer == null);
            }
        }

        public int LockSeat(CustomerObj customer)
        {
            // Refuses any seat while the table is dirty or locked, returning the same -1 as a full
            // table.
            if (HSingleton<PlayerModule>.Inst().TableDirty(value.mId) || isLocked)
                return -1;
            // Takes the lowest free index: with seat 0 taken and seat 1 empty the customer gets 1,
            // and with both taken FindIndex gives -1.
            int order = Array.FindIndex(nodes, it => it.customer == null);
            if (order >= 0)
            {
                nodes[order].customer = customer;
                return order;
            }
            return -1;
        }

        public void FreeSeat(CustomerObj customer, garderel.pps.EstateNotify.Item game)
        {
            // Does nothing if the customer holds no seat; otherwise the seat is cleared before its
            // drop is created, so it can be claimed again straight away.
            Node node = Array.Find(nodes, it => it.customer == customer);
            if (node != null)
            {
                UnityHelper.ShowHide(node.dropRoot, true);
                node.customer = null;
                node.CreateDrop(game);
            }
        }

        public void PlayScreen(CustomerObj customer, garderel.pps.EstateNotify.Item game)
        {
            Node node = Array.Find(nodes, it => it.customer == customer);
            if (node != null)
            {
                node.pcObj.PlayScreen(game);
            }
        }

        public void StopScreen(CustomerObj customer)
        {
            Node node = Array.Find(nodes, it => it.customer == customer);
            if (node != null)
            {
                node.pcObj.StopScreen();
            }
        }
        public override void OnClick()
        {
            // The dirty and locked checks are not exclusive; each condition that holds opens its
            // own frame.
            if (HSingleton<PlayerModule>.Inst().TableDirty(value.mId))
            {
                T.AsUI<TableRepairFrame>().DisPlay(value.mId);
            
			}
            if(isLocked )
			{
                // Opens the decoration detail with the first configured level of this item id.
                garderel.cfg.item it = config.ConfigTable<garderel.tab.item, int, garderel.cfg.item>.Inst().Find(value.mId);
                T.AsUI<DecorateDetailFrame>().Display(new EquipType() { mId = value.mId, lv = it.levels[0] });
            }
           
        }

        public override void EstateUpdate(garderel.pps.EstateNotify.Item value)
        {
            base.EstateUpdate(value);
            CheckDirty();
            // A negative stepIdx marks the table as locked.
            isLocked = value.stepIdx < 0;
            // 锁定时  上锁开关
            UnityHelper.ShowHide(lockClick, isLocked);
            // Seat PCs are refreshed only while unlocked, and they use the estate module's PC item
            // rather than this table's value.
            if (!isLocked)
            {
                for (int i = 0; i < nodes.Length; i++)
                {
                    nodes[i].EstateUpdate(HSingleton<EstateModule>.Inst().PC);
                }
            }
        }

        /// <summary>
        /// One seat: owns its PC object and any pending drop, and sends a click either to the drop
        /// or to the seated customer.
        /// </summary>
        public class Node : IClickableObj
        {
            private Transform pcRoot;
            public PCObj pcObj;
            public TinyObj dropObj;
            public Transform dropRoot;
            public CustomerObj customer;
            public string dropClickMusic = "dianjiqianbi";
            public Node(Transform root)
            {
                pcRoot = root.Find("@pc");
                dropRoot = root.Find("@drop");
                customer = null;
                UnityHelper.ShowHide(dropRoot, false);
                // pcObj is still null here, so this call creates the seat's PC.
                EstateUpdate(HSingleton<EstateModule>.Inst().PC);
                AttackScript click = root.GetComponent<AttackScript>();
                if (!click)
                {
                    click = root.gameObject.AddComponent<AttackScript>();
                }
                click.o = this;
            }

            public void OnClick()
            {
                // Captured first because ClickDrop sets dropObj to null; a click that collects a
                // drop does not also reach the customer.
                var drop = dropObj;
                ClickDrop();
                if (drop == null && customer != null)
                {
                    customer.OnClick();
                }
            }

            public void EstateUpdate(garderel.pps.EstateNotify.Item item)
            {
                if (pcObj != null)
                {
                    // Rebuilds the PC only when the same item id changes step; a different mId
                    // leaves the existing PC in place.
                    if (pcObj.mId == item.mId && pcObj.stepIdx != item.stepIdx)
                    {
                        HomeSceneManager.Inst().DestroyObj(pcObj);
                        pcObj = HomeSceneManager.Inst().CreateTinyObj<PCObj>(pcRoot, Obj3DType.PC, 0, HSingleton<EstateModule>.Inst().PC);
                    }
                }
                else
                {
                    pcObj = HomeSceneManager.Inst().CreateTinyObj<PCObj>(pcRoot, Obj3DType.PC, 0, HSingleton<EstateModule>.Inst().PC);
                }
            }

            public void CreateDrop(garderel.pps.EstateNotify.Item game)
            {
                // Replaces any uncollected drop rather than keeping two.
                if (dropObj != null)
                {
                    HomeSceneManager.Inst().DestroyObj(dropObj);
                }
                dropObj = HomeSceneManager.Inst().CreateTinyObj<TinyObj>(dropRoot, Obj3DType.Drop, 0, game);
                // With the auto-collect buff active, the new drop is collected at once and never
                // waits for a click.
                if (HSingleton<PlayerModule>.Inst().ExistBuff(EffectType.ProfitAtuoGet))
                {
                    ClickDrop();
                }
            }

            private void ClickDrop()
            {
                if (dropObj != null)
                {
                    // The id is read before DestroyObj so the GetDrop record still has it;
                    // clearing dropObj makes repeated calls do nothing.
                    int dropId = dropObj.mId;
                    HomeSceneManager.Inst().DestroyObj(dropObj);
                    dropObj = null;
                    HomeSceneManager.Inst().Record(garderel.pps.CombatRequest.CType.GetDrop, dropId);
                    MusicManager.Inst().PlaySound(dropClickMusic);
                    UnityHelper.ShowHide(dropRoot, false);
                    HomeSceneManager.Inst().PlayGetMoneyShow(dropRoot, 50);
                }
            }
        }

    }
}

/*
 * Keeps a client-side copy of estate items, split by type into equips (Make), games and girls,
 * plus a make speed percentage. Sync rebuilds the three lists from a full notify. Update replaces
 * items with the same mId in the matching list, or appends them. After either, PC is recomputed as
 * the first equip whose item config has Decorate main type and PC subtype, and onEstateSync fires.
 * GetEquipState and GetMenuState derive UI states by comparing these lists with config levels and
 * ids.
 */
using garderel.cfg;
using garderel.pps;
using garderel.tab;
using System.Collections.Generic;
using Util;

namespace garderel
{
    public class EquipType
    {
        public int mId;
        public cfg.item._level lv = new cfg.item._level();
    }

    internal class EstateModule : HSingleton<EstateModule>, IModule
    {
        public void OnLogin()
        {
        }

        public void OnLogout()
        {
        }

        public void OnMainEnter()
        {
        }

        public void OnMainExit()
        {
        }

        public ParamActions onEstateSync = new ParamActions();

        public EstateNotify.Item m_PC;
        public EstateNotify.Item PC { get { return m_PC; } }

        public int makeSpeedPercent = 0;

        /// <summary>
        /// These lists stay null until the first Sync, and Update and GetPC call methods on them,
        /// so Sync must run first.
        /// </summary>
        public List<EstateNotify.Item> equips;
        public List<EstateNotify.Item> games;
        public List<EstateNotify.Item> girls;

        public void Sync(EstateNotify proto)
        {
            makeSpeedPercent = proto.makeSpeedPercent;
            this.equips = proto.estates.FindAll(it => it.type == EstateNotify.EType.Make);
            this.games = proto.estates.FindAll(it => it.type == EstateNotify.EType.Game);
            this.girls = proto.estates.FindAll(it => it.type == EstateNotify.EType.Girl);
            GetPC();
            onEstateSync.Fire();
        }

        /// <summary>
        /// Items whose type is not Make, Game or Girl are skipped.
        /// </summary>
        public void Update(EstateNotify proto)
        {
            makeSpeedPercent = proto.makeSpeedPercent;
            for (int i = 0; i < proto.estates.Count; i++)
            {
                EstateNotify.Item equip = proto.estates[i];
                switch (equip.type)
                {
                    case EstateNotify.EType.Make:
                        UpdateEstate(this.equips, equip);
                        break;
                    case EstateNotify.EType.Game:
                        UpdateEstate(this.games, equip);
                        break;
                    case EstateNotify.EType.Girl:
                        UpdateEstate(this.girls, equip);
                        break;
                }
            }
            GetPC();
            onEstateSync.Fire();
        }

        /// <summary>
        /// m_PC is null when no equip qualifies. Every equip mId is expected to have an item
        /// config, because the result of Find is used directly.
        /// </summary>
        private void GetPC()
        {
            m_PC = equips.Find(
                    (EstateNotify.Item it) =>
                    {
                        cfg.item itCfg = tab.item.Inst().Find(it.mId);
                        return itCfg.type.main == (int)cfg.item.MainType.Decorate && itCfg.type.subs == (int)cfg.item.SubsType.PC;
                    }
                );
        }

        private void UpdateEstate(List<EstateNotify.Item> estates, EstateNotify.Item up)
        {
            int idx = estates.FindIndex(it => it.mId == up.mId);
            if (idx >= 0)
                estates[idx] = up;
            else
                estates.Add(up);
        }

        public void currUseSync()
        {
            onEstateSync.Fire();
        }

        /// <summary>
        /// stepIdx is zero-based: the level equal to stepIdx+1 is in use. With stepIdx 2, level 3
        /// is underUse, levels 1–2 are get, level 4 is buy and level 5 and up are islock. The
        /// buyable level is capped at 10, so from stepIdx 9 no higher level becomes buyable. An
        /// unowned item has only level 1 buyable.
        /// </summary>
        public EquipState GetEquipState(EquipType equipType)
        {
            List<EstateNotify.Item> items = EstateModule.Inst().equips;

            EstateNotify.Item item = null;
            for (int i = 0; i < items.Count; i++)
            {
                if (equipType.mId == items[i].mId)
                {
                    item = items[i];
                    break;
                }
            }

            if (item == null)
            {
                if (equipType.lv.lv == 1)
                    return EquipState.buy;
                else
                    return EquipState.islock;
            }
            else
            if (equipType.lv.lv == item.stepIdx + 1)
                return EquipState.underUse;
            else
            if (equipType.lv.lv < item.stepIdx + 1)
                return EquipState.get;
            else
            if (equipType.lv.lv == (item.stepIdx + 2 < 10 ? item.stepIdx + 2 : 10))
                return EquipState.buy;
            else
                return EquipState.islock;
        }

        /// <summary>
        /// end is the largest owned game mId, and an unowned item is buyable when its id is at most
        /// one past it. For example, owning ids 5 and 6 makes 7 buyable and 8 locked. With nothing
        /// owned, end stays 0 and only ids up to 1 are buyable. Owned items report get at stepIdx 1
        /// and lvlUp otherwise.
        /// </summary>
        public MenuState GetMenuState(cfg.item item)
        {
            List<EstateNotify.Item> items = EstateModule.Inst().games;
            int end = 0;
            EstateNotify.Item _item = null;
            for (int i = 0; i < items.Count; i++)
            {
                if (item.id == items[i].mId)
                {
                    _item = items[i];
                }
                if (items[i].mId > end)
                {
                    end = items[i].mId;
                }
            }
            if (_item == null)
            {
                if (item.id <= end + 1)
                    return MenuState.buy;
                else
                    return MenuState.isLock;
            }
            else
            {
                if (_item.stepIdx == 1)
                    return MenuState.get;
                else
                    return MenuState.lvlUp;
            }
        }
    }
}

// Stand-in for the account and game servers: answers the client's protocol on a small in-memory player state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using garderel;
using garderel.cfg;
using garderel.pps;
using Util;
using tab = garderel.tab;

namespace GameServer
{
    public class Player
    {
        public long id;
        public DateTime firstLogin = DateTime.Now;
        public int money, coin = 500, totalExp, dailyCustomer, dailyAD, bankCur;
        public long bankDrawTime = Game.Now();
        public List<int> expDones = new List<int>();
        public List<int> tableDirtys = new List<int>();
        public List<int> signDones = new List<int>();
        public List<PlayerNotify.Buff> buffs = new List<PlayerNotify.Buff>();
        public Dictionary<int, int> specs = new Dictionary<int, int>();
        public Dictionary<int, int> npcADs = new Dictionary<int, int>();
        public List<EstateNotify.Item> estates = new List<EstateNotify.Item>();
        public Dictionary<(int, int), int> counters = new Dictionary<(int, int), int>();
        public int main;
        public HashSet<int> claimed = new HashSet<int>();
        public HashSet<int> entriesClaimed = new HashSet<int>();
        public Dictionary<int, int> achieveIdx = new Dictionary<int, int>();
        public List<ExchangeRMBRecordsNotify.Record> records = new List<ExchangeRMBRecordsNotify.Record>();
        public List<FriendsResponse.Friend> friends = new List<FriendsResponse.Friend>();

        public int Days { get { return (DateTime.Now.Date - firstLogin.Date).Days; } }
        public EstateNotify.Item Estate(int mId) { return estates.Find(it => it.mId == mId); }

        public void Count(int type, int id = 0)
        {
            counters[(type, id)] = Progress(type, id) + 1;
            if (id != 0) counters[(type, 0)] = Progress(type, 0) + 1;
        }

        public int Progress(int type, int id)
        {
            if (type == ClueType.AB_Game) return estates.Count(it => it.type == EstateNotify.EType.Form);
            int value;
            counters.TryGetValue((type, id), out value);
            return value;
        }

        // The bank's level: value is what it earns a minute, attr[0] its limit.
        public item._level Bank()
        {
            var bank = estates.Find(it => tab.item.Inst().Find(it.mId).type == (TypeId)((int)item.MainType.Item * TypeId.D + (int)item.SubsType.Bank));
            return bank == null ? null : tab.item.Inst().Find(bank.mId).levels[bank.stepIdx];
        }

        public int BankCoin(long now)
        {
            var lv = Bank();
            // the client's PlayerModule.BankCoin, so both show the same figure
            return lv == null ? 0 : Math.Min(bankCur + lv.value * (int)(now - bankDrawTime) / 60, lv.attr[0].value);
        }
    }

    public static class Game
    {
        static Dictionary<string, string> m_receipts = new Dictionary<string, string>();
        static Dictionary<string, Player> m_players = new Dictionary<string, Player>();
        static long m_nextId = 10000;

        public static long NowMs() { return (long)(DateTime.Now - Helper.FromClock(0)).TotalMilliseconds; }
        public static long Now() { return NowMs() / 1000; }

        public static byte[] Handle(byte[] body)
        {
            var rq = (Net.HttpProto)Net.NetHelper.Decode(new CodeStream(new MemoryStream(body)));
            var rs = new Net.HttpProto();
            string mversion = rq.headers.Find(it => it.Key == 'm').Value;
            string playerId = rq.headers.Find(it => it.Key == 'i').Value;
            Player p = m_players.Values.FirstOrDefault(it => it.id.ToString() == playerId);
            if (mversion != Program.settings.version)
                rs.code = CodeError.VersionMissMatch;
            else
            {
                foreach (var proto in rq.protos)
                {
                    if (proto is AccountLoginRequest || proto is LoginRequest)
                        Login(proto, rs.protos);
                    else if (p == null)
                        rs.code = CodeError.TokenExipre;
                    else
                        Request(p, proto, rs.protos);
                }
            }
            var ms = new MemoryStream();
            Net.NetHelper.Encode(rs, new CodeStream(ms));
            return ms.ToArray();
        }

        static void Login(object proto, List<object> outs)
        {
            if (proto is AccountLoginRequest a)
            {
                // No game server to hand out: the login is refused.
                if (string.IsNullOrEmpty(Program.settings.game))
                {
                    outs.Add(new AccountLoginResponse { ret = AccountLoginResponse.Result.NoSrv });
                    return;
                }
                string openId = a.type == AccountLoginRequest.ACType.WXCode ? "wx" + a.account
                    : string.IsNullOrEmpty(a.account) ? "guest" + m_receipts.Count : a.account;
                var receipt = Guid.NewGuid().ToByteArray();
                m_receipts[Convert.ToBase64String(receipt)] = openId;
                outs.Add(new AccountLoginResponse
                {
                    ret = AccountLoginResponse.Result.Norm,
                    ipAddr = Program.url + Program.settings.game,
                    ticket = new AccountReceipt.Ticket { accountTicket = 1, receipt = receipt },
                    _account = (int)a.type + openId,
                });
                return;
            }
            var rq = (LoginRequest)proto;
            string id;
            if (rq.ticket == null || rq.ticket.receipt == null || !m_receipts.TryGetValue(Convert.ToBase64String(rq.ticket.receipt), out id))
            {
                outs.Add(new LoginResponse { ret = CodeError.TokenExipre });
                return;
            }
            Player p;
            if (!m_players.TryGetValue(id, out p))
            {
                p = m_players[id] = new Player { id = ++m_nextId, main = tab.task.Inst().Find(it => it.type == task.Type.Main).id };
                foreach (int mId in DeJson.Serializer.Read<CConf>(CodeStr.StrValue(CodeError.CConf)).estates)
                    p.estates.Add(new EstateNotify.Item { type = EType(mId), mId = mId, stepIdx = 0 });
            }
            outs.Add(new PlayerInfoNotify { account = rq.account, name = "Player " + p.id, headUrl = "", inviteCode = BitConverter.GetBytes(p.id) });
            outs.Add(PlayerState(p, NotifyAction.Sy));
            outs.Add(new EstateNotify { act = NotifyAction.Sy, estates = p.estates });
            outs.Add(Tasks(p, NotifyAction.Sy));
            outs.Add(Achieves(p, NotifyAction.Sy));
            outs.Add(Activities(p, NotifyAction.Sy));
            outs.Add(new ExchangeRMBRecordsNotify { act = NotifyAction.Sy, records = p.records });
            outs.Add(new LoginResponse { ret = 0, value = p.id });
        }

        // The answers follow the notifies that show their change.
        static void Request(Player p, object proto, List<object> outs)
        {
            var answers = new List<object>();
            Answer(p, proto, answers, outs);
            outs.Add(PlayerState(p, NotifyAction.Up));
            outs.Add(Tasks(p, NotifyAction.Up));
            outs.Add(Achieves(p, NotifyAction.Up));
            outs.Add(Activities(p, NotifyAction.Up));
            outs.AddRange(answers);
        }

        static void Answer(Player p, object proto, List<object> answers, List<object> notifies)
        {
            switch (proto)
            {
                case CombatRequest rq:
                    p.tableDirtys = rq.tableDirtys;
                    foreach (var cr in rq.crs) Op(p, cr.type, cr.mId);
                    answers.Add(new CombatResponse { ret = 0 });
                    if (rq.extra != null && rq.extra.Length > 0)
                        Answer(p, Net.NetHelper.Decode(new CodeStream(new MemoryStream(rq.extra))), answers, notifies);
                    break;
                case TaskFinishRequest rq:
                    {
                        var t = tab.task.Inst().Find(rq.id);
                        var rs = new TaskFinishResponse { ret = t == null ? CodeError.ConfigError : Claimable(TaskStatus(p, t)) };
                        if (rs.ret == 0)
                        {
                            p.claimed.Add(t.id);
                            if (t.type == task.Type.Main && t.next != 0) p.main = t.next;
                            rs.dps.Add(Drop(p, t.drop));
                        }
                        answers.Add(rs);
                        break;
                    }
                case AchieveFinishRequest rq:
                    {
                        var a = tab.achieve.Inst().Find(rq.id);
                        int idx = p.achieveIdx.GetValueOrDefault(rq.id);
                        var rs = new AchieveFinishResponse { ret = a == null ? CodeError.ConfigError : idx >= a.lvs.Count ? 10026 : Reached(p, a.lvs[idx].conds) ? 0 : 10010 };
                        if (rs.ret == 0)
                        {
                            p.achieveIdx[a.id] = idx + 1;
                            rs.dps.Add(Drop(p, a.lvs[idx].drop));
                        }
                        answers.Add(rs);
                        break;
                    }
                case ActivityFinishRequest rq:
                    {
                        var day = tab.activity.Inst().RecordList.SelectMany(it => it.days).FirstOrDefault(it => it.entries.Exists(e => e.tId == rq.typeId));
                        var rs = new ActivityFinishResponse { ret = day == null ? CodeError.ConfigError : Claimable(EntryStatus(p, day, day.entries.Find(e => e.tId == rq.typeId))) };
                        if (rs.ret == 0)
                        {
                            p.entriesClaimed.Add(rq.typeId);
                            rs.dps.Add(Drop(p, day.entries.Find(e => e.tId == rq.typeId).drop));
                        }
                        answers.Add(rs);
                        break;
                    }
                case SignAwardRequest rq:
                    {
                        var s = tab.sign.Inst().Find(rq.id);
                        var rs = new SignAwardResponse { ret = s == null ? CodeError.ConfigError : p.signDones.Contains(s.id) ? 10022 : p.Days + 1 < s.dayContinue ? 10010 : 0 };
                        if (rs.ret == 0)
                        {
                            p.signDones.Add(s.id);
                            rs.dps.Add(Drop(p, new _item { id = CC.ItemMoney2, count = s.money }));
                        }
                        answers.Add(rs);
                        break;
                    }
                case ExpAwardRequest rq:
                    {
                        var e = tab.exp.Inst().Find(rq.id);
                        var rs = new ExpAwardResponse { ret = e == null ? CodeError.ConfigError : p.expDones.Contains(e.lv) ? 10026 : p.totalExp < e.totalExp ? 10010 : 0 };
                        if (rs.ret == 0)
                        {
                            p.expDones.Add(e.lv);
                            rs.dps.Add(Drop(p, new _item { id = CC.ItemMoney2, count = e.money }));
                        }
                        answers.Add(rs);
                        break;
                    }
                case EstateUnlockRequest rq:
                    {
                        var it = tab.item.Inst().Find(rq.id);
                        var est = p.Estate(rq.id);
                        int step = est == null ? 0 : est.stepIdx + 1;
                        var rs = new EstateUnlockResponse { ret = it == null ? CodeError.ConfigError : step >= it.levels.Count ? 10026 : p.coin < it.levels[step].cost ? 10009 : 0 };
                        if (rs.ret == 0)
                        {
                            p.coin -= it.levels[step].cost;
                            p.money += it.levels[step].upAwardMoney;
                            if (est == null) p.estates.Add(est = new EstateNotify.Item { type = EType(rq.id), mId = rq.id });
                            est.stepIdx = step;
                            notifies.Add(new EstateNotify { act = NotifyAction.Up, estates = new List<EstateNotify.Item> { est } });
                        }
                        answers.Add(rs);
                        break;
                    }
                case ExchangeRMBRequest rq:
                    {
                        var w = tab.wxdakuan.Inst().Find(rq.mId);
                        var rs = new ExchangeRMBResponse { ret = w == null ? CodeError.ConfigError : p.money < w.renminbi ? 80005 : Array.Exists(w.conds, c => CondValue(p, c.type) < c.value) ? 10010 : 0 };
                        // the limit counts this tier's records, all of them or today's
                        if (rs.ret == 0 && p.records.Count(it => it.mId == w.id && (w.limit.type == wxdakuan.LimitType.Total || Helper.FromClock(it.time).Date == DateTime.Now.Date)) >= w.limit.value)
                            rs.ret = 80008;
                        if (rs.ret == 0)
                        {
                            p.money -= w.renminbi;
                            var record = new ExchangeRMBRecordsNotify.Record { sn = "SN" + p.id + "-" + p.records.Count, mId = w.id, time = Now(), payNo = "" };
                            p.records.Add(record);
                            notifies.Add(new ExchangeRMBRecordsNotify { act = NotifyAction.Up, records = new List<ExchangeRMBRecordsNotify.Record> { record } });
                        }
                        answers.Add(rs);
                        break;
                    }
                case FriendsRequest rq:
                    answers.Add(new FriendsResponse { ret = 0, count = p.friends.Count, friends = p.friends });
                    break;
                case FriendAddRequest rq:
                    {
                        // the invitee sends the invite code of the player who invited them
                        var inviter = m_players.Values.FirstOrDefault(it => it != p && rq.inviteCode != null && BitConverter.GetBytes(it.id).SequenceEqual(rq.inviteCode));
                        if (inviter != null && !inviter.friends.Exists(it => it.name == "Player " + p.id))
                            inviter.friends.Add(new FriendsResponse.Friend { name = "Player " + p.id, timeInvite = Now() });
                        answers.Add(new FriendAddResponse { ret = inviter == null ? CodeError.ConfigError : 0 });
                        break;
                    }
                case CheatRequest rq:
                    p.coin += rq.coin;
                    answers.Add(new CheatResponse { ret = 0 });
                    break;
                case TriggerRequest rq:
                    answers.Add(new TriggerResponse { ret = 0 });
                    break;
            }
        }

        static void Op(Player p, CombatRequest.CType type, int mId)
        {
            long now = Now();
            switch (type)
            {
                case CombatRequest.CType.FinishCustomer:
                    var game = p.Estate(mId);
                    if (game == null) return;
                    Reward(p, tab.item.Inst().Find(mId).levels[game.stepIdx], HasBuff(p, EffectType.DoubleAward, now) ? 2 : 1);
                    p.totalExp++;
                    p.dailyCustomer++;
                    p.Count(ClueType.NF_Customer);
                    p.Count(ClueType.AB_Customer);
                    return;
                case CombatRequest.CType.DrawBank:
                    DrawBank(p, now, 1);
                    return;
            }
            // every other op is an ad watched
            p.dailyAD++;
            p.Count(ClueType.NF_ADCount);
            p.Count(ClueType.AB_AD);
            switch (type)
            {
                case CombatRequest.CType.ADNpc:
                    Reward(p, tab.item.Inst().Find(mId).levels[0], 1);
                    p.npcADs[mId] = p.npcADs.GetValueOrDefault(mId) + 1;
                    p.Count(ClueType.NF_ADNpc, mId);
                    break;
                case CombatRequest.CType.ADCleanDesktop:
                    p.tableDirtys.Remove(mId);
                    var desk = p.Estate(mId);
                    if (desk != null) Reward(p, tab.item.Inst().Find(tab.item.Inst().Find(mId).levels[desk.stepIdx].value).levels[0], 1);
                    break;
                case CombatRequest.CType.ADQuickCustomer:
                    p.dailyCustomer += Special(p, special.Type.QuickCustomer).value;
                    break;
                case CombatRequest.CType.ADDoubleAwardBuff:
                    AddBuff(p, EffectType.DoubleAward, now + Special(p, special.Type.DoubleAward).value);
                    break;
                case CombatRequest.CType.ADAutoService:
                    AddBuff(p, EffectType.AutoService, now + Special(p, special.Type.AutoService).value);
                    break;
                case CombatRequest.CType.ADDoubleBankCoin:
                    DrawBank(p, now, Special(p, special.Type.BankDoubleCoin).value);
                    break;
            }
        }

        // One more use of a special ad reward, counted for the player.
        static special Special(Player p, special.Type type)
        {
            p.specs[(int)type] = p.specs.GetValueOrDefault((int)type) + 1;
            p.Count(ClueType.NF_Special, (int)type);
            return tab.special.Inst().Find((int)type);
        }

        static void DrawBank(Player p, long now, int mult)
        {
            p.coin += p.BankCoin(now) * mult;
            p.bankCur = 0;
            p.bankDrawTime = now;
            p.Count(ClueType.NF_Bank);
        }

        static void AddBuff(Player p, EffectType type, long endTime)
        {
            p.buffs.RemoveAll(it => it.type == (int)type);
            p.buffs.Add(new PlayerNotify.Buff { type = (int)type, endTime = endTime });
        }

        static bool HasBuff(Player p, EffectType type, long now)
        {
            return p.buffs.Exists(it => it.type == (int)type && it.endTime >= now);
        }

        static void Reward(Player p, item._level lv, int mult)
        {
            foreach (var attr in lv.attr)
            {
                if (attr.type == EffectType.Coin) p.coin += attr.value * mult;
                else if (attr.type == EffectType.Money) p.money += attr.value * mult;
            }
        }

        static ProtoDrop Drop(Player p, _item drop)
        {
            if (drop.id == CC.ItemCoin1) p.coin += drop.count;
            else if (drop.id == CC.ItemMoney2) p.money += drop.count;
            return new ProtoDrop { id = drop.id, count = drop.count };
        }

        static EstateNotify.EType EType(int mId)
        {
            switch ((item.MainType)tab.item.Inst().Find(mId).type.main)
            {
                case item.MainType.Game: return EstateNotify.EType.Form;
                case item.MainType.Girl: return EstateNotify.EType.Girl;
            }
            return EstateNotify.EType.Equip;
        }

        static int Claimable(ProtoStatus status)
        {
            return status == ProtoStatus.Award ? 0 : status == ProtoStatus.Done ? 10026 : 10010;
        }

        static bool Reached(Player p, params _finish[] conds)
        {
            return Array.TrueForAll(conds, c => p.Progress(c.type, c.id) >= c.value);
        }

        static int CondValue(Player p, wxdakuan.CondType type)
        {
            switch (type)
            {
                case wxdakuan.CondType.Exp: return p.expDones.Count > 0 ? p.expDones.Max() : 0;
                case wxdakuan.CondType.SignTotal: return p.Days + 1;
                case wxdakuan.CondType.Friend: return p.friends.Count;
            }
            return p.dailyAD;
        }

        static ProtoStatus TaskStatus(Player p, task t)
        {
            if (p.claimed.Contains(t.id)) return ProtoStatus.Done;
            if (t.type == task.Type.Main && t.id != p.main) return ProtoStatus.Doing;
            return Reached(p, t.cond) ? ProtoStatus.Award : ProtoStatus.Doing;
        }

        static ProtoStatus EntryStatus(Player p, activity._day day, activity._entry entry)
        {
            if (p.entriesClaimed.Contains(entry.tId)) return ProtoStatus.Done;
            return day.mId <= p.Days && Reached(p, entry.cond) ? ProtoStatus.Award : ProtoStatus.Doing;
        }

        static ProtoTask Task(Player p, task t, int clue)
        {
            return new ProtoTask { mId = t.id, status = TaskStatus(p, t), clue = clue };
        }

        static PlayerNotify PlayerState(Player p, NotifyAction act)
        {
            long now = Now();
            var bankLv = p.Bank();
            var signs = tab.sign.Inst().RecordList;
            return new PlayerNotify
            {
                act = act,
                money = p.money,
                coin = p.coin,
                totalExp = p.totalExp,
                totalDay = p.Days,
                expDones = p.expDones,
                iclock = now,
                bankCur = p.bankCur,
                bankMax = bankLv == null ? 0 : bankLv.attr[0].value,
                bankCoinDelta = bankLv == null ? 0 : bankLv.value,
                bankDrawTime = p.bankDrawTime,
                buffs = p.buffs.FindAll(it => it.endTime >= now),
                dailyCustomer = p.dailyCustomer,
                dailyAD = p.dailyAD,
                specs = p.specs.Select(kv => new PlayerNotify.Counter { mId = kv.Key, count = kv.Value }).ToList(),
                tableDirtys = p.tableDirtys,
                sign = new PlayerNotify.ContinueSign
                {
                    continueDays = p.Days + 1,
                    dones = p.signDones,
                    awards = signs.FindAll(s => s.dayContinue <= p.Days + 1 && !p.signDones.Contains(s.id)).ConvertAll(s => s.id),
                },
                npcADs = p.npcADs.Select(kv => new PlayerNotify.Counter { mId = kv.Key, count = kv.Value }).ToList(),
            };
        }

        static TaskNotify Tasks(Player p, NotifyAction act)
        {
            var tasks = tab.task.Inst().RecordList;
            var main = tab.task.Inst().Find(p.main);
            var sign = tasks.Find(t => t.type == task.Type.Sign);
            var dailys = tasks.FindAll(t => t.type == task.Type.Daily);
            return new TaskNotify
            {
                act = act,
                main = Task(p, main, p.Progress(main.cond.type, main.cond.id)),
                signContinue = new ProtoTask { mId = sign.id, status = p.Days + 1 >= sign.cond.value ? ProtoStatus.Award : ProtoStatus.Doing, clue = p.Days + 1 },
                dailys = new ProtoTaskInfo
                {
                    done = dailys.FindAll(t => p.claimed.Contains(t.id)).ConvertAll(t => t.id),
                    norm = dailys.FindAll(t => !p.claimed.Contains(t.id)).ConvertAll(t => Task(p, t, p.Progress(t.cond.type, t.cond.id))),
                },
            };
        }

        static AchieveNotify Achieves(Player p, NotifyAction act)
        {
            var records = tab.achieve.Inst().RecordList;
            var types = records.SelectMany(a => a.lvs).SelectMany(lv => lv.conds).Select(c => c.type).Distinct();
            return new AchieveNotify
            {
                act = act,
                values = types.Select(type => new AchieveNotify.Group { type = type, any = p.Progress(type, 0) }).ToList(),
                doings = records.ConvertAll(a => new AchieveNotify.Doing { id = a.id, idx = p.achieveIdx.GetValueOrDefault(a.id) }),
            };
        }

        static ActivityNotify Activities(Player p, NotifyAction act)
        {
            return new ActivityNotify
            {
                act = act,
                norms = tab.activity.Inst().RecordList.ConvertAll(a => new ActivityNotify.Norm
                {
                    type = a.id,
                    day = Math.Min(p.Days, a.days.Count - 1),
                    info = new ProtoTaskInfo
                    {
                        done = a.days.SelectMany(d => d.entries).Where(e => p.entriesClaimed.Contains(e.tId)).Select(e => e.tId).ToList(),
                        norm = a.days.SelectMany(d => d.entries.Select(e => new ProtoTask { mId = e.tId, status = EntryStatus(p, d, e), clue = p.Progress(e.cond.type, e.cond.id) })).ToList(),
                    },
                }),
            };
        }
    }
}

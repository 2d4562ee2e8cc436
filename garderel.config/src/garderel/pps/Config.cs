/*
 * Defines message and config record types that serialize themselves to a Util.IStream as tagged
 * fields. Write sends each field as an Int32 tag followed by its value and ends with tag 0. Read
 * loops over tags until it meets one of 0 or less, so fields can arrive in any order and absent
 * fields keep their defaults. Nested records and list elements use the same scheme, and each
 * closes with its own 0. PID gives every message a number, and ProtoReg.Register binds those
 * numbers to these types.
 */
using System;
using System.Collections.Generic;
using Util;
namespace garderel.pps
{
/// <summary>
/// Carries a result code in tag 1 and a list of drops in tag 2.
/// </summary>
public class ActivityFinishResponse : Util.ISerializable
{
public int ret;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(ret);
os.WriteInt32(2);
// A list goes out as its count, then each element's own tagged fields and closing 0, with no tag
// per element.
os.WriteInt32(dps.Count);
for(var i = 0; i < dps.Count; i++)
{
dps[i].Write(os);
}
// This closing 0 is what ends the reader's loop. Without it a reader would take the next bytes as
// another tag.
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
// A tag of 0 or below ends the record. Only the tags listed in the switch read a value, and any
// other tag consumes just its own Int32.
if(tag<=0)
break;
switch(tag)
{
case 1:
{ret = os.ReadInt32();break;}
case 2:
{
// Elements are appended to dps, so reading into an instance that already holds drops keeps the
// earlier ones.
int newCount = os.ReadInt32();
for(int i = 0; i < newCount; i++)
{
ProtoDrop vv = new ProtoDrop();
vv.Read(os);
dps.Add(vv);
}
break;
}
}
}
}
public System.Collections.Generic.List<ProtoDrop> dps = new System.Collections.Generic.List<ProtoDrop>();
}
}
namespace garderel.pps
{
/// <summary>
/// A single-field request: id under tag 1, then the terminator.
/// </summary>
public class SignAwardRequest : Util.ISerializable
{
public int id;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(id);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{id = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.pps
{
/// <summary>
/// Same layout as ActivityFinishResponse: a result code, then a list of drops.
/// </summary>
public class SignAwardResponse : Util.ISerializable
{
public int ret;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(ret);
os.WriteInt32(2);
os.WriteInt32(dps.Count);
for(var i = 0; i < dps.Count; i++)
{
dps[i].Write(os);
}
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{ret = os.ReadInt32();break;}
case 2:
{
int newCount = os.ReadInt32();
for(int i = 0; i < newCount; i++)
{
ProtoDrop vv = new ProtoDrop();
vv.Read(os);
dps.Add(vv);
}
break;
}
}
}
}
public System.Collections.Generic.List<ProtoDrop> dps = new System.Collections.Generic.List<ProtoDrop>();
}
}
namespace garderel.pps
{
/// <summary>
/// Same one-field layout as SignAwardRequest.
/// </summary>
public class ExpAwardRequest : Util.ISerializable
{
public int id;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(id);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{id = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.pps
{
/// <summary>
/// Same layout as ActivityFinishResponse: a result code, then a list of drops.
/// </summary>
public class ExpAwardResponse : Util.ISerializable
{
public int ret;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(ret);
os.WriteInt32(2);
os.WriteInt32(dps.Count);
for(var i = 0; i < dps.Count; i++)
{
dps[i].Write(os);
}
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{ret = os.ReadInt32();break;}
case 2:
{
int newCount = os.ReadInt32();
for(int i = 0; i < newCount; i++)
{
ProtoDrop vv = new ProtoDrop();
vv.Read(os);
dps.Add(vv);
}
break;
}
}
}
}
public System.Collections.Generic.List<ProtoDrop> dps = new System.Collections.Generic.List<ProtoDrop>();
}
}
namespace garderel.pps
{
public class CombatRequest : Util.ISerializable
{
/// <summary>
/// Several names share one value. FIX and GetDrop equal FinishCustomer (1), TOKEN_UPDATE and
/// COIN_BIN equal DrawBank (2), and the AD group runs from 101 to 106. Because of these aliases,
/// Enum.ToString on such a value may return any of its names, so compare by value, not by name.
/// </summary>
public enum CType
{
None = 0,
FinishCustomer,
FIX = FinishCustomer, GetDrop = FinishCustomer,
DrawBank,
TOKEN_UPDATE = DrawBank, COIN_BIN = DrawBank,
ADNpc = 101,
AD_LEVELUP_NPC = ADNpc, Npc = ADNpc,
ADCleanDesktop,
AD_LEVELUP_COIN = ADCleanDesktop, CT_clickOnTableKit = ADCleanDesktop,
ADQuickCustomer,
AD_ADD_CUSTOM = ADQuickCustomer, special = ADQuickCustomer,
ADDoubleAwardBuff,
AD_EFFECT_USED = ADDoubleAwardBuff, doubleBuff = ADDoubleAwardBuff,
ADAutoService,
AD_COIN = ADAutoService, UseAuto = ADAutoService,
ADDoubleBankCoin,
AD_ChangeSkin = ADDoubleBankCoin, AD_COIN_BIN = ADDoubleBankCoin
}
/// <summary>
/// One entry of the crs list, serialized with its own tags 1 to 4 inside the outer tag 1 block.
/// </summary>
public class CR : Util.ISerializable
{
public CType type;
public int mId;
public long time;
public long randSeed;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
// Enums travel as their Int32 value. Read casts back without a range check, so an unknown number
// survives as an undefined CType.
os.WriteInt32((Int32)type);
os.WriteInt32(2);
os.WriteInt32(mId);
os.WriteInt32(3);
// time and randSeed are 64-bit, so they use WriteInt64 and ReadInt64. Mixing widths would misalign
// every later field.
os.WriteInt64(time);
os.WriteInt32(4);
os.WriteInt64(randSeed);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{type = (CType)os.ReadInt32();break;}
case 2:
{mId = os.ReadInt32();break;}
case 3:
{time = os.ReadInt64();break;}
case 4:
{randSeed = os.ReadInt64();break;}
}
}
}
}
public byte[] extra;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(crs.Count);
for(var i = 0; i < crs.Count; i++)
{
crs[i].Write(os);
}
os.WriteInt32(2);
// extra is sent as one byte block through WriteBytes and read back whole by ReadBytes.
os.WriteBytes(extra);
os.WriteInt32(3);
// tableDirtys are written as bare Int32 values after the count, with no per-element tags.
os.WriteInt32(tableDirtys.Count);
for(var i = 0; i < tableDirtys.Count; i++)
{
os.WriteInt32(tableDirtys[i]);
}
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{
int newCount = os.ReadInt32();
for(int i = 0; i < newCount; i++)
{
CombatRequest.CR vv = new CombatRequest.CR();
vv.Read(os);
crs.Add(vv);
}
break;
}
case 2:
{extra = os.ReadBytes();break;}
case 3:
{
int newCount = os.ReadInt32();
for(int i = 0; i < newCount; i++)
{
// Appends to tableDirtys, just as crs is appended to, so neither list is cleared first.
tableDirtys.Add(os.ReadInt32());
}
break;
}
}
}
}
public System.Collections.Generic.List<CombatRequest.CR> crs = new System.Collections.Generic.List<CombatRequest.CR>();
public System.Collections.Generic.List<int> tableDirtys = new System.Collections.Generic.List<int>();
}
}
namespace garderel.pps
{
/// <summary>
/// Holds only a result code under tag 1; the same shape is used by CheatResponse,
/// ExchangeRMBResponse, ExchangeRMBVerifyResponse and FriendAddResponse.
/// </summary>
public class CombatResponse : Util.ISerializable
{
public int ret;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(ret);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{ret = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.pps
{
/// <summary>
/// A single Int32 coin field under tag 1.
/// </summary>
public class CheatRequest : Util.ISerializable
{
public int coin;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(coin);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{coin = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.pps
{
public class CheatResponse : Util.ISerializable
{
public int ret;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(ret);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{ret = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.pps
{
public class ExchangeRMBRequest : Util.ISerializable
{
public int mId;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(mId);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{mId = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.pps
{
public class ExchangeRMBResponse : Util.ISerializable
{
public int ret;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(ret);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{ret = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.pps
{
public class ExchangeRMBVerifyRequest : Util.ISerializable
{
public string sn;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
// A string field under tag 1, written with WriteString and read with ReadString.
os.WriteString(sn);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{sn = os.ReadString();break;}
}
}
}
}
}
namespace garderel.pps
{
public class ExchangeRMBVerifyResponse : Util.ISerializable
{
public int ret;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(ret);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{ret = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.pps
{
public class ExchangeRMBRecordsNotify : Util.ISerializable
{
/// <summary>
/// Each record carries two strings, an Int32 and a 64-bit time under tags 1 to 4, and closes with
/// its own 0.
/// </summary>
public class Record : Util.ISerializable
{
public string sn;
public int mId;
public long time;
public string payNo;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteString(sn);
os.WriteInt32(2);
os.WriteInt32(mId);
os.WriteInt32(3);
os.WriteInt64(time);
os.WriteInt32(4);
os.WriteString(payNo);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{sn = os.ReadString();break;}
case 2:
{mId = os.ReadInt32();break;}
case 3:
{time = os.ReadInt64();break;}
case 4:
{payNo = os.ReadString();break;}
}
}
}
}
public NotifyAction act;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
// act travels as its Int32 value, and Read casts it back to NotifyAction without checking it.
os.WriteInt32((Int32)act);
os.WriteInt32(2);
os.WriteInt32(records.Count);
for(var i = 0; i < records.Count; i++)
{
records[i].Write(os);
}
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{act = (NotifyAction)os.ReadInt32();break;}
case 2:
{
int newCount = os.ReadInt32();
for(int i = 0; i < newCount; i++)
{
ExchangeRMBRecordsNotify.Record vv = new ExchangeRMBRecordsNotify.Record();
vv.Read(os);
records.Add(vv);
}
break;
}
}
}
}
/// <summary>
/// Read appends new records to this list rather than replacing it.
/// </summary>
public System.Collections.Generic.List<ExchangeRMBRecordsNotify.Record> records = new System.Collections.Generic.List<ExchangeRMBRecordsNotify.Record>();
}
}
namespace garderel.pps
{
public class FriendAddRequest : Util.ISerializable
{
/// <summary>
/// Two 64-bit ids and two strings under tags 1 to 4, nested inside the request's tag 2.
/// </summary>
public class Info : Util.ISerializable
{
public long invitePlayerId;
public long playerId;
public string account;
public string name;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt64(invitePlayerId);
os.WriteInt32(2);
os.WriteInt64(playerId);
os.WriteInt32(3);
os.WriteString(account);
os.WriteInt32(4);
os.WriteString(name);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{invitePlayerId = os.ReadInt64();break;}
case 2:
{playerId = os.ReadInt64();break;}
case 3:
{account = os.ReadString();break;}
case 4:
{name = os.ReadString();break;}
}
}
}
}
public byte[] inviteCode;
public FriendAddRequest.Info __info; // info
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteBytes(inviteCode);
// Tag 2 is written only when __info is set. A reader that never sees tag 2 leaves __info null.
if(__info != null)
{
os.WriteInt32(2);
__info.Write(os);}
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{inviteCode = os.ReadBytes();break;}
case 2:
{
// An existing __info is reused and overwritten field by field, not replaced.
if(__info == null)
{
__info = new FriendAddRequest.Info();}
__info.Read(os);
break;
}
}
}
}
}
}
namespace garderel.pps
{
public class FriendAddResponse : Util.ISerializable
{
public int ret;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(ret);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{ret = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.pps
{
public class FriendsRequest : Util.ISerializable
{
/// <summary>
/// Sent as its Int32 value: COUNT is 1 and INFOS is 2.
/// </summary>
public enum Type
{
COUNT = 1,
INFOS = 2
}
public FriendsRequest.Type type;
public long __playerId; // playerId
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32((Int32)type);
os.WriteInt32(2);
os.WriteInt64(__playerId);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{type = (Type)os.ReadInt32();break;}
case 2:
{__playerId = os.ReadInt64();break;}
}
}
}
}
}
namespace garderel.pps
{
public class FriendsResponse : Util.ISerializable
{
/// <summary>
/// Each friend has a name under tag 1 and a 64-bit timeInvite under tag 2.
/// </summary>
public class Friend : Util.ISerializable
{
public string name;
public long timeInvite;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteString(name);
os.WriteInt32(2);
os.WriteInt64(timeInvite);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{name = os.ReadString();break;}
case 2:
{timeInvite = os.ReadInt64();break;}
}
}
}
}
public int ret;
public int count;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(ret);
os.WriteInt32(2);
os.WriteInt32(count);
os.WriteInt32(3);
// The friends list follows count under tag 3, and Read appends to any friends already present.
os.WriteInt32(friends.Count);
for(var i = 0; i < friends.Count; i++)
{
friends[i].Write(os);
}
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{ret = os.ReadInt32();break;}
case 2:
{count = os.ReadInt32();break;}
case 3:
{
int newCount = os.ReadInt32();
for(int i = 0; i < newCount; i++)
{
FriendsResponse.Friend vv = new FriendsResponse.Friend();
vv.Read(os);
friends.Add(vv);
}
break;
}
}
}
}
public System.Collections.Generic.List<FriendsResponse.Friend> friends = new System.Collections.Generic.List<FriendsResponse.Friend>();
}
}
namespace garderel.pps
{
/// <summary>
/// Numeric ids for each message. In every request and response pair here, the response id is the
/// request id plus one, and the notify ids stand alone.
/// </summary>
public class PID
{
public const int TriggerRequest = 1052;
public const int TriggerResponse = 1053;
public const int CombatRequest = 101;
public const int CombatResponse = 102;
public const int CheatRequest = 103;
public const int CheatResponse = 104;
public const int SrvRegRequest = 201;
public const int SrvRegResponse = 202;
public const int AccountLoginRequest = 203;
public const int AccountLoginResponse = 204;
public const int LoginRequest = 207;
public const int LoginResponse = 208;
public const int PlayerInfoNotify = 211;
public const int PlayerNotify = 212;
public const int EstateNotify = 501;
public const int EstateUnlockRequest = 502;
public const int EstateUnlockResponse = 503;
public const int TaskNotify = 601;
public const int TaskFinishRequest = 602;
public const int TaskFinishResponse = 603;
public const int AchieveNotify = 604;
public const int AchieveFinishRequest = 605;
public const int AchieveFinishResponse = 606;
public const int ActivityNotify = 607;
public const int ActivityFinishRequest = 608;
public const int ActivityFinishResponse = 609;
public const int SignAwardRequest = 610;
public const int SignAwardResponse = 611;
public const int ExpAwardRequest = 612;
public const int ExpAwardResponse = 613;
public const int ExchangeRMBRequest = 1001;
public const int ExchangeRMBResponse = 1002;
public const int ExchangeRMBVerifyRequest = 1003;
public const int ExchangeRMBVerifyResponse = 1004;
public const int ExchangeRMBRecordsNotify = 1005;
public const int FriendAddRequest = 1101;
public const int FriendAddResponse = 1102;
public const int FriendsRequest = 1103;
public const int FriendsResponse = 1104;
}
}
namespace garderel.pps
{
public class ProtoReg
{
/// <summary>
/// Binds each id to its type in the shared Net.Protos.manager, starting with Net.HttpProto under
/// its own PID. A single try covers every call, so one exception skips all the registrations after
/// it and is only logged.
/// </summary>
public static void Register()
{
try
{
Net.Protos.manager.Register(Net.HttpProto.PID, typeof(Net.HttpProto));
Net.Protos.manager.Register(PID.TriggerRequest, typeof(TriggerRequest));
Net.Protos.manager.Register(PID.TriggerResponse, typeof(TriggerResponse));
Net.Protos.manager.Register(PID.CombatRequest, typeof(CombatRequest));
Net.Protos.manager.Register(PID.CombatResponse, typeof(CombatResponse));
Net.Protos.manager.Register(PID.CheatRequest, typeof(CheatRequest));
Net.Protos.manager.Register(PID.CheatResponse, typeof(CheatResponse));
Net.Protos.manager.Register(PID.SrvRegRequest, typeof(SrvRegRequest));
Net.Protos.manager.Register(PID.SrvRegResponse, typeof(SrvRegResponse));
Net.Protos.manager.Register(PID.AccountLoginRequest, typeof(AccountLoginRequest));
Net.Protos.manager.Register(PID.AccountLoginResponse, typeof(AccountLoginResponse));
Net.Protos.manager.Register(PID.LoginRequest, typeof(LoginRequest));
Net.Protos.manager.Register(PID.LoginResponse, typeof(LoginResponse));
Net.Protos.manager.Register(PID.PlayerInfoNotify, typeof(PlayerInfoNotify));
Net.Protos.manager.Register(PID.PlayerNotify, typeof(PlayerNotify));
Net.Protos.manager.Register(PID.EstateNotify, typeof(EstateNotify));
Net.Protos.manager.Register(PID.EstateUnlockRequest, typeof(EstateUnlockRequest));
Net.Protos.manager.Register(PID.EstateUnlockResponse, typeof(EstateUnlockResponse));
Net.Protos.manager.Register(PID.TaskNotify, typeof(TaskNotify));
Net.Protos.manager.Register(PID.TaskFinishRequest, typeof(TaskFinishRequest));
Net.Protos.manager.Register(PID.TaskFinishResponse, typeof(TaskFinishResponse));
Net.Protos.manager.Register(PID.AchieveNotify, typeof(AchieveNotify));
Net.Protos.manager.Register(PID.AchieveFinishRequest, typeof(AchieveFinishRequest));
Net.Protos.manager.Register(PID.AchieveFinishResponse, typeof(AchieveFinishResponse));
Net.Protos.manager.Register(PID.ActivityNotify, typeof(ActivityNotify));
Net.Protos.manager.Register(PID.ActivityFinishRequest, typeof(ActivityFinishRequest));
Net.Protos.manager.Register(PID.ActivityFinishResponse, typeof(ActivityFinishResponse));
Net.Protos.manager.Register(PID.SignAwardRequest, typeof(SignAwardRequest));
Net.Protos.manager.Register(PID.SignAwardResponse, typeof(SignAwardResponse));
Net.Protos.manager.Register(PID.ExpAwardRequest, typeof(ExpAwardRequest));
Net.Protos.manager.Register(PID.ExpAwardResponse, typeof(ExpAwardResponse));
Net.Protos.manager.Register(PID.ExchangeRMBRequest, typeof(ExchangeRMBRequest));
Net.Protos.manager.Register(PID.ExchangeRMBResponse, typeof(ExchangeRMBResponse));
Net.Protos.manager.Register(PID.ExchangeRMBVerifyRequest, typeof(ExchangeRMBVerifyRequest));
Net.Protos.manager.Register(PID.ExchangeRMBVerifyResponse, typeof(ExchangeRMBVerifyResponse));
Net.Protos.manager.Register(PID.ExchangeRMBRecordsNotify, typeof(ExchangeRMBRecordsNotify));
Net.Protos.manager.Register(PID.FriendAddRequest, typeof(FriendAddRequest));
Net.Protos.manager.Register(PID.FriendAddResponse, typeof(FriendAddResponse));
Net.Protos.manager.Register(PID.FriendsRequest, typeof(FriendsRequest));
Net.Protos.manager.Register(PID.FriendsResponse, typeof(FriendsResponse));
}
catch(Exception e)
{
Logger.Instance.Error(e.Message, e);
}
}
}
}
namespace garderel.cfg
{
/// <summary>
/// A pair of id and count under tags 1 and 2.
/// </summary>
public class _item : Util.ISerializable
{
public int id;
public int count;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(id);
os.WriteInt32(2);
os.WriteInt32(count);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{id = os.ReadInt32();break;}
case 2:
{count = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.cfg
{
/// <summary>
/// Three Int32 fields, type, id and value, under tags 1 to 3.
/// </summary>
public class _finish : Util.ISerializable
{
public int type;
public int id;
public int value;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(type);
os.WriteInt32(2);
os.WriteInt32(id);
os.WriteInt32(3);
os.WriteInt32(value);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{type = os.ReadInt32();break;}
case 2:
{id = os.ReadInt32();break;}
case 3:
{value = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.cfg
{
/// <summary>
/// Three Int32 fields, lv, cur and max, under tags 1 to 3.
/// </summary>
public class _lvExp : Util.ISerializable
{
public int lv;
public int cur;
public int max;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(lv);
os.WriteInt32(2);
os.WriteInt32(cur);
os.WriteInt32(3);
os.WriteInt32(max);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{lv = os.ReadInt32();break;}
case 2:
{cur = os.ReadInt32();break;}
case 3:
{max = os.ReadInt32();break;}
}
}
}
}
}
namespace garderel.cfg
{
public class messageTip : Util.ISerializable
{
/// <summary>
/// Marked as the record's key with Util.PrimaryKeyAttribute.
/// </summary>
[Util.PrimaryKeyAttribute]
public int id;
public string des;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(id);
os.WriteInt32(2);
os.WriteString(des);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{id = os.ReadInt32();break;}
case 2:
{des = os.ReadString();break;}
}
}
}
}
}
namespace garderel.cfg
{
public class exp : Util.ISerializable
{
/// <summary>
/// lv is the key. totalExp, money and des follow under tags 2 to 4.
/// </summary>
[Util.PrimaryKeyAttribute]
public int lv;
public int totalExp;
public int money;
public string des;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(lv);
os.WriteInt32(2);
os.WriteInt32(totalExp);
os.WriteInt32(3);
os.WriteInt32(money);
os.WriteInt32(4);
os.WriteString(des);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{lv = os.ReadInt32();break;}
case 2:
{totalExp = os.ReadInt32();break;}
case 3:
{money = os.ReadInt32();break;}
case 4:
{des = os.ReadString();break;}
}
}
}
}
}
namespace garderel.cfg
{
public class item : Util.ISerializable
{
/// <summary>
/// One weighted effect entry: the weight, an EffectType sent as Int32, and two values.
/// </summary>
public class _weightAttr : Util.ISerializable
{
public int weight;
public EffectType type;
public int value;
public int value2;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(weight);
os.WriteInt32(2);
os.WriteInt32((Int32)type);
os.WriteInt32(3);
os.WriteInt32(value);
os.WriteInt32(4);
os.WriteInt32(value2);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{weight = os.ReadInt32();break;}
case 2:
{type = (EffectType)os.ReadInt32();break;}
case 3:
{value = os.ReadInt32();break;}
case 4:
{value2 = os.ReadInt32();break;}
}
}
}
}
public enum MainType
{
Token = 1,
Item = 2,
Game = 3,
Girl = 4,
NPC = 5,
CUSTOMER = 6,
/// <summary>
/// These are aliases: Service equals CUSTOMER (6), Decorate equals Item (2) and Npc equals NPC (5).
/// </summary>
Service = CUSTOMER, Decorate = Item, Npc = NPC,
Dirty = 7
}
public enum SubsType
{
Bank = 1,
Desktop = 2,
/// <summary>
/// Table is an alias with the same value as Desktop (2).
/// </summary>
Table = Desktop,
Carpet = 3,
Wood = 4,
PC = 5,
Figure = 6,
Machine = 7,
Router = 8
}
public enum NPCType
{
CaiShen = 1,
UPS = 2,
}
public class _level : Util.ISerializable
{
public int lv;
public string name;
public string icon;
public string model;
public string des;
public int cost;
public int value;
public int upAwardMoney;
public item._weightAttr[] attr;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(lv);
os.WriteInt32(2);
os.WriteString(name);
// Tag numbers need not run in order. Tags 3 and 4 are unused here, and icon is tag 5.
os.WriteInt32(5);
os.WriteString(icon);
os.WriteInt32(6);
os.WriteString(model);
os.WriteInt32(7);
os.WriteString(des);
os.WriteInt32(8);
os.WriteInt32(cost);
os.WriteInt32(9);
os.WriteInt32(value);
os.WriteInt32(10);
os.WriteInt32(upAwardMoney);
os.WriteInt32(11);
// A null attr is written as count 0, so it reads back as an empty array, not as null.
if(attr!=null)
{
os.WriteInt32(attr.Length);
for(var i = 0; i < attr.Length; i++)
{
attr[i].Write(os);
}
}
else
{
os.WriteInt32(0);
}
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{lv = os.ReadInt32();break;}
case 2:
{name = os.ReadString();break;}
case 5:
{icon = os.ReadString();break;}
case 6:
{model = os.ReadString();break;}
case 7:
{des = os.ReadString();break;}
case 8:
{cost = os.ReadInt32();break;}
case 9:
{value = os.ReadInt32();break;}
case 10:
{upAwardMoney = os.ReadInt32();break;}
case 11:
{
int newCount = os.ReadInt32();
// Unlike the list fields, attr is replaced by a new array sized from the count.
attr = new item._weightAttr[newCount];
for(int i = 0; i < newCount; i++)
{
item._weightAttr vv = new item._weightAttr();
vv.Read(os);
attr[i] = vv;                }
break;
}
}
}
}
}
[Util.PrimaryKeyAttribute]
public int id;
public TypeId type;
public string group;
public string root;
[Util.ExcelX2Attribute]
public System.Collections.Generic.List<item._level> levels = new System.Collections.Generic.List<item._level>();
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(id);
os.WriteInt32(2);
// type uses the stream's own TypeId encoding, not a plain Int32.
os.WriteTypeId(type);
os.WriteInt32(3);
os.WriteString(group);
os.WriteInt32(4);
os.WriteString(root);
os.WriteInt32(5);
// Each level writes its own tagged fields and closing 0 inside tag 5. Read appends levels to the
// existing list.
os.WriteInt32(levels.Count);
for(var i = 0; i < levels.Count; i++)
{
levels[i].Write(os);
}
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{id = os.ReadInt32();break;}
case 2:
{type = os.ReadTypeId();break;}
case 3:
{group = os.ReadString();break;}
case 4:
{root = os.ReadString();break;}
case 5:
{
int newCount = os.ReadInt32();
for(int i = 0; i < newCount; i++)
{
item._level vv = new item._level();
vv.Read(os);
levels.Add(vv);
}
break;
}
}
}
}
}
}
namespace garderel.cfg
{
public class task : Util.ISerializable
{
public enum Type
{
/// <summary>
/// Sent as its Int32 value: Daily is 0, Main is 1 and Sign is 2.
/// </summary>
Daily = 0,
Main = 1,
Sign = 2
}
[Util.PrimaryKeyAttribute]
public int id;
public task.Type type;
public int next;
public string name;
public _finish cond;
public _item drop;
public string icon;
public string des;
public string link;
public void Write(Util.IStream os)
{
os.WriteInt32(1);
os.WriteInt32(id);
os.WriteInt32(2);
os.WriteInt32((Int32)type);
os.WriteInt32(3);
os.WriteInt32(next);
os.WriteInt32(4);
os.WriteString(name);
// cond and drop are optional and written only when set. On read, an existing instance is reused
// and filled in place.
if(cond != null)
{
os.WriteInt32(5);
cond.Write(os);}
if(drop != null)
{
os.WriteInt32(6);
drop.Write(os);}
os.WriteInt32(7);
os.WriteString(icon);
os.WriteInt32(8);
os.WriteString(des);
os.WriteInt32(9);
os.WriteString(link);
os.WriteInt32(0);
}
public void Read(Util.IStream os)
{
while(true)
{
int tag = os.ReadInt32();
if(tag<=0)
break;
switch(tag)
{
case 1:
{id = os.ReadInt32();break;}
case 2:
{type = (Type)os.ReadInt32();break;}
case 3:
{next = os.ReadInt32();break;}
case 4:
{name = os.ReadString();break;}
case 5:
{
if(cond == null)
{
cond = new _finish();}
cond.Read(os);
break;
}
case 6:
{
if(drop == null)
{
drop = new _item();}
drop.Read(os);
break;
}
case 7:
{icon = os.ReadString();break;}
case 8:
{des = os.ReadString();break;}
case 9:
{link = os.ReadString();break;}
}
}
}
}
}

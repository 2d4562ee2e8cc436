/*
 * Defines message bodies exchanged between server, login and game roles, each encoding itself to
 * and from an IStream as a stream of tagged fields. Write emits an Int32 tag followed by that
 * field's value for each field, then a 0 tag. Read loops reading tags while they are positive and
 * switches on each one to fill the matching field, so the order of tags on the wire does not
 * matter and a tag that never arrives leaves its field at its default. A nested message is written
 * inline as its own tagged stream ending in its own 0, and a list is written as a count followed
 * by that many elements. Tag numbers belong to the class that declares them, so the same number
 * means different fields in different messages.
 */
using System;
using System.Collections.Generic;
using Util;

namespace garderel
{
namespace pps
{
    //SERVER<->LOGIN
    public class SrvRegRequest : ISerializable
    {
        /// <summary>
        /// Tag values are local to this class; 1 and 2 are reused with other meanings by most other
        /// messages in this namespace.
        /// </summary>
        public const int ID_ADDR = 1;
        public const int ID_TYPE = 2;
        public string addr;
        public int type;
        /// <summary>
        /// Writes both fields every time, in tag order, and ends with the terminator that stops the
        /// reader's loop.
        /// </summary>
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ADDR);
            os.WriteString(addr);
            os.WriteInt32(ID_TYPE);
            os.WriteInt32(type);
            // The 0 tag ends this message. Without it, a Read on the other side would keep reading
            // tags past the end of this message.
            os.WriteInt32(0);
        }
        /// <summary>
        /// Reads tag and value pairs until a tag of 0 or below. Each recognised tag overwrites its
        /// field, so if a tag appears twice the later value wins.
        /// </summary>
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch (idx) {
                case ID_ADDR:
                    addr = os.ReadString();
                    break;
                case ID_TYPE:
                    type = os.ReadInt32();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Reply to a registration. It holds a success flag, a 64-bit account ticket, an RSA length and
    /// two strings. All five fields are always written, so a reader sees every tag.
    /// </summary>
    public class SrvRegResponse : ISerializable
    {
        public const int ID_SUCCESS = 1;
        public const int ID_ACCOUNT_TICKET = 2;
        public const int ID_RSA_LEN = 3;
        public const int ID_PRIVATE_KEY = 4;
        /// <summary>
        /// The tag named ID_LOGIN_PUB carries the field globalSrv. Here the tag name and the field
        /// name do not match, so pair them through this constant rather than by name.
        /// </summary>
        public const int ID_LOGIN_PUB = 5;
        public bool success;
        public long accountTicket;
        public int rsaLength;
        public string privateKey;
        public string globalSrv;
        /// <summary>
        /// Emits tags 1 through 5 in order, each followed by its value: a boolean, an Int64, an
        /// Int32 and two strings. The 0 terminator comes last.
        /// </summary>
        public void Write(IStream os)
        {
            os.WriteInt32(ID_SUCCESS);
            os.WriteBoolean(success);
            os.WriteInt32(ID_ACCOUNT_TICKET);
            os.WriteInt64(accountTicket);
            os.WriteInt32(ID_RSA_LEN);
            os.WriteInt32(rsaLength);
            os.WriteInt32(ID_PRIVATE_KEY);
            os.WriteString(privateKey);
            os.WriteInt32(ID_LOGIN_PUB);
            os.WriteString(globalSrv);
            os.WriteInt32(0);
        }
        /// <summary>
        /// Each case reads with the method that matches its writer, such as ReadBoolean for
        /// WriteBoolean and ReadInt64 for WriteInt64. Pairing a tag with the wrong width would put
        /// the stream out of step for every later tag.
        /// </summary>
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch (idx) {
                case ID_SUCCESS:
                    success = os.ReadBoolean();
                    break;
                case ID_ACCOUNT_TICKET:
                    accountTicket = os.ReadInt64();
                    break;
                case ID_RSA_LEN:
                    rsaLength = os.ReadInt32();
                    break;
                case ID_PRIVATE_KEY:
                    privateKey = os.ReadString();
                    break;
                case ID_LOGIN_PUB:
                    globalSrv = os.ReadString();
                    break;
                }
            }
        }
    }

    //LOGIN
    public class AccountReceipt : ISerializable
    {
        /// <summary>
        /// Nested payload holding a 64-bit player id, an access token string and a 64-bit token
        /// expiry value, with tags 1 to 3.
        /// </summary>
        public class Result : ISerializable
        {
            public const int ID_PLAYER_ID = 1;
            public const int ID_WX_ACCESS_TOKEN = 2;
            public const int ID_WX_TOKEN_EXPIRE_TIME = 3;
            public long playerId;
            public string wxAccessToken;
            public long wxTokenExpireTime;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_PLAYER_ID);
                os.WriteInt64(playerId);
                os.WriteInt32(ID_WX_ACCESS_TOKEN);
                os.WriteString(wxAccessToken);
                os.WriteInt32(ID_WX_TOKEN_EXPIRE_TIME);
                os.WriteInt64(wxTokenExpireTime);
                os.WriteInt32(0);
            }
            public void Read(IStream os)
            {
                int idx;
                while ((idx = os.ReadInt32()) > 0) {
                    switch (idx) {
                    case ID_PLAYER_ID:
                        playerId = os.ReadInt64();
                        break;
                    case ID_WX_ACCESS_TOKEN:
                        wxAccessToken = os.ReadString();
                        break;
                    case ID_WX_TOKEN_EXPIRE_TIME:
                        wxTokenExpireTime = os.ReadInt64();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a 64-bit account ticket with a receipt byte array. AccountLoginResponse and
        /// LoginRequest embed it inline under their own ticket tags.
        /// </summary>
        public class Ticket : ISerializable
        {
            public const int ID_ACCOUNT_TICKET = 1;
            public const int ID_RECEIPT = 2;
            public long accountTicket;
            public byte[] receipt;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_ACCOUNT_TICKET);
                os.WriteInt64(accountTicket);
                os.WriteInt32(ID_RECEIPT);
                // The receipt goes out through WriteBytes and is read back by ReadBytes in the
                // matching case below.
                os.WriteBytes(receipt);
                os.WriteInt32(0);
            }
            public void Read(IStream os)
            {
                int idx;
                while ((idx = os.ReadInt32()) > 0) {
                    switch (idx) {
                    case ID_ACCOUNT_TICKET:
                        accountTicket = os.ReadInt64();
                        break;
                    case ID_RECEIPT:
                        receipt = os.ReadBytes();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Carries a password string and a 64-bit player id under tags 1 and 2.
        /// </summary>
        public class Admin : ISerializable
        {
            public const int ID_PASSWORD = 1;
            public const int ID_PLAYER_ID = 2;
            public string password;
            public long playerId;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_PASSWORD);
                os.WriteString(password);
                os.WriteInt32(ID_PLAYER_ID);
                os.WriteInt64(playerId);
                os.WriteInt32(0);
            }
            public void Read(IStream os)
            {
                int idx;
                while ((idx = os.ReadInt32()) > 0) {
                    switch (idx) {
                    case ID_PASSWORD:
                        password = os.ReadString();
                        break;
                    case ID_PLAYER_ID:
                        playerId = os.ReadInt64();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The outer AccountReceipt has no fields of its own, so its stream is only the 0
        /// terminator. Result, Ticket and Admin are separate messages that happen to be nested in
        /// it.
        /// </summary>
        public void Write(IStream os)
        {
            os.WriteInt32(0);
        }
        /// <summary>
        /// For a stream produced by Write above, the first ReadInt32 returns 0 and the loop ends at
        /// once.
        /// </summary>
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
            }
        }
    }
    /// <summary>
    /// Request that names an account and gives a credential type and a free-form param string.
    /// </summary>
    public class AccountLoginRequest : ISerializable
    {
        /// <summary>
        /// The last three names are aliases of the first three, with the values 0, 1 and 2. A value
        /// cast from the wire is therefore equal to both names of the pair, and either name can be
        /// used in comparisons.
        /// </summary>
        public enum ACType
        {
            Anonymous = 0,
            WXCode = 1,
            WXOpenId = 2,
            AC_UNICID = Anonymous, AC_WECHAT = WXCode, AC_OPEN_ID = WXOpenId,
        }
        /// <summary>
        /// Fields are declared here before the tag constants. Wire order comes only from the Write
        /// body, not from the order of declarations.
        /// </summary>
        public ACType type;
        public string account;
        public string param;
        public const int ID_TYPE = 1;
        public const int ID_ACCOUNT = 2;
        public const int ID_PARAM = 3;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_TYPE);
            // The enum goes on the wire as its underlying int and is cast back in Read. In C#, a
            // wire value outside 0..2 still casts without error and gives an ACType that has no
            // name.
            os.WriteInt32((int)type);
            os.WriteInt32(ID_ACCOUNT);
            os.WriteString(account);
            os.WriteInt32(ID_PARAM);
            os.WriteString(param);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_TYPE:
                    type = (ACType)os.ReadInt32();
                    break;
                case ID_ACCOUNT:
                    account = os.ReadString();
                    break;
                case ID_PARAM:
                    param = os.ReadString();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Reply to an account login: a result code, an address string, an optional embedded ticket and
    /// an account string.
    /// </summary>
    public class AccountLoginResponse : ISerializable
    {
        /// <summary>
        /// Members start at 1, so a freshly constructed response holds ret 0, which matches no
        /// named member. Ok shares the value of Norm and BadRequest shares the value of NoSrv.
        /// </summary>
        public enum Result
        {
            Norm = 1,
            NotExistOrMissPwd = 2,
            NoSrv = 3,
            Forbidden = 4,
            Ok = Norm, BadRequest = NoSrv,
        }
        public Result ret;
        public string ipAddr;
        public AccountReceipt.Ticket ticket;
        public string _account;
        public const int ID_RET= 1;
        public const int ID_ADDR = 2;
        public const int ID_TICKET = 3;
        public const int ID__ACCOUNT = 4;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_RET);
            os.WriteInt32((int)ret);
            os.WriteInt32(ID_ADDR);
            os.WriteString(ipAddr);
            // The ticket tag is written only when ticket is set, and a reader then leaves ticket
            // null, so callers must check it. When present it appears as 3, then 1, the account
            // ticket, 2, the receipt bytes, 0, and after that the outer tag 4 follows.
            if (ticket != null) {
                os.WriteInt32(ID_TICKET);
                ticket.Write(os);
            }
            // The double underscore in ID__ACCOUNT mirrors the field name _account.
            os.WriteInt32(ID__ACCOUNT);
            os.WriteString(_account);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_RET:
                    ret = (Result)os.ReadInt32();
                    break;
                case ID_ADDR:
                    ipAddr = os.ReadString();
                    break;
                // Reuses the ticket if one already exists, otherwise allocates one. The ticket
                // then reads its own tags up to its inner 0, and after that this loop continues
                // with the outer tags.
                case ID_TICKET:
                    if (ticket == null) {
                        ticket = new AccountReceipt.Ticket();
                    }
                    ticket.Read(os);
                    break;
                case ID__ACCOUNT:
                    _account = os.ReadString();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Login request carrying an account, an optional embedded ticket and an app id string. The
    /// ticket is written only when set, following the same pattern as AccountLoginResponse.
    /// </summary>
    public class LoginRequest : ISerializable
    {
        public string account;
        public AccountReceipt.Ticket ticket;
        public string appId;
        public const int ID_ACCOUNT = 1;
        public const int ID_TICKET = 2;
        public const int ID_APPID = 3;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ACCOUNT);
            os.WriteString(account);
            // When ticket is null, tag 2 is skipped entirely and the stream goes straight from the
            // account string to tag 3.
            if (ticket != null) {
                os.WriteInt32(ID_TICKET);
                ticket.Write(os);
            }
            os.WriteInt32(ID_APPID);
            os.WriteString(appId);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_ACCOUNT:
                    account = os.ReadString();
                    break;
                // A ticket already present on this instance is refilled rather than replaced, so
                // its fields are overwritten by whatever tags the nested stream carries.
                case ID_TICKET:
                    if (ticket == null) {
                        ticket = new AccountReceipt.Ticket();
                    }
                    ticket.Read(os);
                    break;
                case ID_APPID:
                    appId = os.ReadString();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// General reply with an int ret and a 64-bit value, both always written under tags 1 and 2.
    /// </summary>
    public class LoginResponse : ISerializable
    {
        public int ret;
        public long value;
        public const int ID_RET = 1;
        public const int ID_VALUE = 2;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_RET);
            os.WriteInt32(ret);
            os.WriteInt32(ID_VALUE);
            os.WriteInt64(value);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch (idx) {
                case ID_RET:
                    ret = os.ReadInt32();
                    break;
                case ID_VALUE:
                    value = os.ReadInt64();
                    break;
                }
            }
        }
    }

    //GAME
    public class TimeNotify : ISerializable
    {
        public long timestamp;
        public int hour, minute;
        public const int ID_TIME = 1;
        public const int ID_HOUR = 2;
        public const int ID_MINUTE = 3;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_TIME);
            os.WriteInt64(timestamp);
            os.WriteInt32(ID_HOUR);
            os.WriteInt32(hour);
            os.WriteInt32(ID_MINUTE);
            os.WriteInt32(minute);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch (idx) {
                case ID_TIME:
                    timestamp = os.ReadInt64();
                    break;
                case ID_HOUR:
                    hour = os.ReadInt32();
                    break;
                case ID_MINUTE:
                    minute = os.ReadInt32();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Player profile message with account, name and head URL strings and an invite code byte
    /// array.
    /// </summary>
    public class PlayerInfoNotify : ISerializable
    {
        public string account;
        public string name;
        public string headUrl;
        public byte[] inviteCode;
        public const int ID_ACCOUNT = 1;
        public const int ID_NAME = 2;
        public const int ID_HEAD = 3;
        /// <summary>
        /// Tags need not be contiguous. The reader matches by value, so 10 works after 3 with
        /// nothing assigned to 4 through 9.
        /// </summary>
        public const int ID_INVITE_CODE = 10;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ACCOUNT);
            os.WriteString(account);
            os.WriteInt32(ID_NAME);
            os.WriteString(name);
            os.WriteInt32(ID_HEAD);
            os.WriteString(headUrl);
            os.WriteInt32(ID_INVITE_CODE);
            os.WriteBytes(inviteCode);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                    case ID_ACCOUNT:
                        account = os.ReadString();
                        break;
                    case ID_NAME:
                        name = os.ReadString();
                        break;
                    case ID_HEAD:
                        headUrl = os.ReadString();
                        break;
                    case ID_INVITE_CODE:
                        inviteCode = os.ReadBytes();
                        break;
                }
            }
        }
    }
    public class PlayerNotify : ISerializable
    {
        /// <summary>
        /// Timed effect entry with an int type and a 64-bit endTime. It is written as a complete
        /// nested stream for each element of PlayerNotify.buffs.
        /// </summary>
        public class Buff : ISerializable
        {
            public int type;
            public long endTime;
            public const int ID_TYPE = 1;
            public const int ID_END_TIME = 2;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_TYPE);
                os.WriteInt32(type);
                os.WriteInt32(ID_END_TIME);
                os.WriteInt64(endTime);
                os.WriteInt32(0);
            }
            public void Read(IStream os)
            {
                int idx;
                while ((idx = os.ReadInt32()) > 0) {
                    switch (idx) {
                    case ID_TYPE:
                        type = os.ReadInt32();
                        break;
                    case ID_END_TIME:
                        endTime = os.ReadInt64();
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Holds continueDays and two int lists. The lists are created at construction, so Write
        /// always has a list to count, and an empty list is written as count 0 with no elements.
        /// </summary>
        public class ContinueSign : ISerializable
        {
            public int continueDays;
            public List<int> dones = new List<int>();
            public List<int> awards = new List<int>();
            public const int ID_CONTINUE = 1;
            public const int ID_DONES = 2;
            public const int ID_AWARDS = 3;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_CONTINUE);
                os.WriteInt32(continueDays);
                os.WriteInt32(ID_DONES);
                // A list is written as its tag, then its count, then each element. With dones [4,
                // 7] this emits 2, 2, 4, 7, where the first 2 is the tag and the second is the
                // count.
                os.WriteInt32(dones.Count);
                for (int i = 0; i < dones.Count; i++) {
                    os.WriteInt32(dones[i]);
                }
                os.WriteInt32(ID_AWARDS);
                os.WriteInt32(awards.Count);
                for (int i = 0; i < awards.Count; i++) {
                    os.WriteInt32(awards[i]);
                }
                os.WriteInt32(0);
            }
            /// <summary>
            /// Read appends to the lists rather than replacing them. Reading into an instance that
            /// already holds items therefore adds to them, so read into a fresh ContinueSign to get
            /// exactly the contents that were sent.
            /// </summary>
            public void Read(IStream os)
            {
                int idx;
                while ((idx = os.ReadInt32()) > 0) {
                    switch (idx) {
                    case ID_CONTINUE:
                        continueDays = os.ReadInt32();
                        break;
                    // The braces give each case its own cnt. Switch sections share one scope, so
                    // without the braces the two declarations of cnt would clash.
                    case ID_DONES: {
                        int cnt = os.ReadInt32();
                        // A count of 0, or a negative count, makes this loop run zero times and
                        // reads no elements.
                        for (int i = 0; i < cnt; ++i)
                            dones.Add(os.ReadInt32());
                        break;
                    }
                    case ID_AWARDS: {
                        int cnt = os.ReadInt32();
                        for (int i = 0; i < cnt; ++i)
                            awards.Add(os.ReadInt32());
                        break;
                    }
                    }
                }
            }
        }
        /// <summary>
        /// Pair of an int mId and an int count. PlayerNotify uses it as the element type of both
        /// specs and npcADs, each element encoded as its own nested stream.
        /// </summary>
        public class Counter : ISerializable
        {
            public int mId;
            public int count;
            public const int ID_MID = 1;
            public const int ID_COUNT = 2;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_MID);
                os.WriteInt32(mId);
                os.WriteInt32(ID_COUNT);
                os.WriteInt32(count);
                os.WriteInt32(0);
            }
            public void Read(IStream os)
            {
                int idx;
                while ((idx = os.ReadInt32()) > 0) {
                    switch (idx) {
                    case ID_MID:
                        mId = os.ReadInt32();
                        break;
                    case ID_COUNT:
                        count = os.ReadInt32();
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// act is carried as an int and cast to NotifyAction on read.
        /// </summary>
        public NotifyAction act;
        public int money, coin;
        public int totalExp, totalDay;
        /// <summary>
        /// Every list field starts empty and is always written, even with count 0. sign alone
        /// starts null and is optional on the wire.
        /// </summary>
        public List<int> expDones = new List<int>();
        public long iclock;
        public int bankCur;
        public int bankMax;
        public int bankCoinDelta;
        public long bankDrawTime;
        public List<Buff> buffs = new List<Buff>();
        public int dailyCustomer;
        public int dailyAD;
        public List<Counter> specs = new List<Counter>();
        public long lastADTime;
        public List<int> tableDirtys = new List<int>();
        public ContinueSign sign;
        public List<Counter> npcADs = new List<Counter>();
        public const int ID_ACT = 1;
        /// <summary>
        /// Tag numbers jump from 7 to 11 and from 17 to 22. Nothing depends on them being
        /// sequential, only on Write and Read using the same constants.
        /// </summary>
        public const int ID_MONEY = 2, ID_COIN = 3;
        public const int ID_TOTAL_EXP = 4, ID_TOTAL_DAY = 5;
        public const int ID_EXP_DONES = 6;
        public const int ID_ICLOCK = 7;
        public const int ID_BANK_CUR = 11;
        public const int ID_BANK_MAX = 12;
        public const int ID_BANK_DELTA = 13;
        public const int ID_BANK_DRTIME = 14;
        public const int ID_DAILY_CUSTOMER = 15;
        public const int ID_DAILY_AD = 16;
        public const int ID_LAST_AD = 17;
        public const int ID_BUFFS = 22;
        public const int ID_SPEC_COUNTERS = 23;
        public const int ID_TABLE_DIRTYS = 24;
        public const int ID_SIGN = 25;
        public const int ID_NPC_ADS = 26;
        /// <summary>
        /// Writes every scalar and list in tag order, except sign, which is skipped when null, then
        /// the 0 terminator. Buff and Counter elements each end with their own 0. A buffs list with
        /// two entries therefore emits 22, 2, and then two complete Buff streams, each finished by
        /// its inner 0 before the next begins.
        /// </summary>
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ACT);
            os.WriteInt32((int)act);
            os.WriteInt32(ID_MONEY);
            os.WriteInt32(money);
            os.WriteInt32(ID_COIN);
            os.WriteInt32(coin);
            os.WriteInt32(ID_TOTAL_EXP);
            os.WriteInt32(totalExp);
            os.WriteInt32(ID_TOTAL_DAY);
            os.WriteInt32(totalDay);
            os.WriteInt32(ID_EXP_DONES);
            os.WriteInt32(expDones.Count);
            for (int i = 0; i < expDones.Count; ++i) {
                os.WriteInt32(expDones[i]);
            }
            os.WriteInt32(ID_ICLOCK);
            os.WriteInt64(iclock);
            os.WriteInt32(ID_BANK_CUR);
            os.WriteInt32(bankCur);
            os.WriteInt32(ID_BANK_MAX);
            os.WriteInt32(bankMax);
            os.WriteInt32(ID_BANK_DELTA);
            os.WriteInt32(bankCoinDelta);
            os.WriteInt32(ID_BANK_DRTIME);
            os.WriteInt64(bankDrawTime);
            os.WriteInt32(ID_DAILY_CUSTOMER);
            os.WriteInt32(dailyCustomer);
            os.WriteInt32(ID_DAILY_AD);
            os.WriteInt32(dailyAD);
            os.WriteInt32(ID_LAST_AD);
            os.WriteInt64(lastADTime);
            os.WriteInt32(ID_BUFFS);
            os.WriteInt32(buffs.Count);
            for (int i = 0; i < buffs.Count; ++i) {
                buffs[i].Write(os);
            }
            os.WriteInt32(ID_SPEC_COUNTERS);
            os.WriteInt32(specs.Count);
            for (int i = 0; i < specs.Count; ++i) {
                specs[i].Write(os);
            }
            os.WriteInt32(ID_TABLE_DIRTYS);
            os.WriteInt32(tableDirtys.Count);
            for (int i = 0; i < tableDirtys.Count; ++i) {
                os.WriteInt32(tableDirtys[i]);
            }
            // Leaving sign out when it is null keeps a reader's sign null, instead of making the
            // reader create an empty ContinueSign.
            if (sign != null) {
                os.WriteInt32(ID_SIGN);
                sign.Write(os);
            }
            os.WriteInt32(ID_NPC_ADS);
            os.WriteInt32(npcADs.Count);
            for (int i = 0; i < npcADs.Count; ++i) {
                npcADs[i].Write(os);
            }
            os.WriteInt32(0);
        }
        /// <summary>
        /// Scalar tags overwrite their fields and list tags append to the existing lists. sign is
        /// created the first time its tag appears and reused after that, so list items inside a
        /// sign that already exists also accumulate.
        /// </summary>
        public void Read(IStream os)
        {
            // cnt is declared once at method scope and shared by every list case below.
            int cnt;
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch (idx) {
                case ID_ACT:
                    act = (NotifyAction)os.ReadInt32();
                    break;
                case ID_MONEY:
                    money = os.ReadInt32();
                    break;
                case ID_COIN:
                    coin = os.ReadInt32();
                    break;
                case ID_TOTAL_EXP:
                    totalExp = os.ReadInt32();
                    break;
                case ID_TOTAL_DAY:
                    totalDay = os.ReadInt32();
                    break;
                case ID_EXP_DONES:
                    cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        expDones.Add(os.ReadInt32());
                    }
                    break;
                case ID_ICLOCK:
                    iclock = os.ReadInt64();
                    break;
                case ID_BANK_CUR:
                    bankCur = os.ReadInt32();
                    break;
                case ID_BANK_MAX:
                    bankMax = os.ReadInt32();
                    break;
                case ID_BANK_DELTA:
                    bankCoinDelta = os.ReadInt32();
                    break;
                case ID_BANK_DRTIME:
                    bankDrawTime = os.ReadInt64();
                    break;
                case ID_DAILY_CUSTOMER:
                    dailyCustomer = os.ReadInt32();
                    break;
                case ID_DAILY_AD:
                    dailyAD = os.ReadInt32();
                    break;
                case ID_LAST_AD:
                    lastADTime = os.ReadInt64();
                    break;
                // The count says how many Buff sub-streams follow. Each Buff is allocated, filled
                // from its own tagged stream up to its 0, and then appended in wire order.
                case ID_BUFFS:
                    cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        Buff buff = new Buff();
                        buff.Read(os);
                        buffs.Add(buff);
                    }
                    break;
                case ID_SPEC_COUNTERS:
                    cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        Counter counter = new Counter();
                        counter.Read(os);
                        specs.Add(counter);
                    }
                    break;
                // tableDirtys is a plain int list, so each element is read directly with no nested
                // terminator, unlike buffs and specs.
                case ID_TABLE_DIRTYS:
                    cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        tableDirtys.Add(os.ReadInt32());
                    }
                    break;
                case ID_SIGN:
                    if (sign == null) {
                        sign = new ContinueSign();
                    }
                    sign.Read(os);
                    break;
                case ID_NPC_ADS:
                    cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        Counter counter = new Counter();
                        counter.Read(os);
                        npcADs.Add(counter);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Estate notification holding an action, a list of estate items and a make speed percent.
    /// </summary>
    public class EstateNotify : ISerializable
    {
        /// <summary>
        /// EType has three values, 1 to 3. Make and TABLE are aliases of Equip, and Game is an
        /// alias of Form, so a wire value of 1 compares equal to Equip, Make and TABLE alike.
        /// </summary>
        public enum EType
        {
            Equip = 1,
            Form = 2,
            Girl = 3,
            Make = Equip, TABLE = Equip, Game = Form,
        }
        /// <summary>
        /// One estate entry: an EType, an int mId and an int stepIdx, under tags 1 to 3.
        /// </summary>
        public class Item : ISerializable
        {
            public EType type;
            public int mId;
            public int stepIdx;
            public const int ID_TYPE = 1;
            public const int ID_MID = 2;
            public const int ID_STEP = 3;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_TYPE);
                os.WriteInt32((int)type);
                os.WriteInt32(ID_MID);
                os.WriteInt32(mId);
                os.WriteInt32(ID_STEP);
                os.WriteInt32(stepIdx);
                os.WriteInt32(0);
            }
            public void Read(IStream os)
            {
                int idx;
                while ((idx = os.ReadInt32()) > 0) {
                    switch (idx) {
                    case ID_TYPE:
                        type = (EType)os.ReadInt32();
                        break;
                    case ID_MID:
                        mId = os.ReadInt32();
                        break;
                    case ID_STEP:
                        stepIdx = os.ReadInt32();
                        break;
                    }
                }
            }
        }
        public NotifyAction act;
        public List<Item> estates = new List<Item>();
        public int makeSpeedPercent;
        public const int ID_ACT = 1;
        public const int ID_ESTATES = 2;
        /// <summary>
        /// Tag 8 follows 2, with no tags in between for this class.
        /// </summary>
        public const int ID_MAKE_SPEED_PERCENT = 8;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ACT);
            os.WriteInt32((int)act);
            os.WriteInt32(ID_ESTATES);
            os.WriteInt32(estates.Count);
            for (int i = 0; i < estates.Count; ++i) {
                estates[i].Write(os);
            }
            os.WriteInt32(ID_MAKE_SPEED_PERCENT);
            os.WriteInt32(makeSpeedPercent);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch (idx) {
                case ID_ACT:
                    act = (NotifyAction)os.ReadInt32();
                    break;
                // cnt is declared inside this case section without braces. That is legal because
                // no other section of this switch declares a variable with the same name.
                case ID_ESTATES:
                    int cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        Item item = new Item();
                        item.Read(os);
                        estates.Add(item);
                    }
                    break;
                case ID_MAKE_SPEED_PERCENT:
                    makeSpeedPercent = os.ReadInt32();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Request carrying a single int id under tag 1. Its stream is always 1, id, 0.
    /// </summary>
    public class EstateUnlockRequest : ISerializable
    {
        public int id;
        public const int ID_ID = 1;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ID);
            os.WriteInt32(id);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_ID:
                    id = os.ReadInt32();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Reply with a single int ret under tag 1.
    /// </summary>
    public class EstateUnlockResponse : ISerializable
    {
        public int ret;
        public const int ID_RET = 1;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_RET);
            os.WriteInt32(ret);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_RET:
                    ret = os.ReadInt32();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Pairs a list of int ids called done with a list of ProtoTask entries called norm. Each entry
    /// encodes itself through its own Write and Read calls.
    /// </summary>
    public class ProtoTaskInfo : ISerializable
    {
        public List<int> done = new List<int>();
        public List<ProtoTask> norm = new List<ProtoTask>();
        public const int ID_DONE = 1;
        public const int ID_NORM = 2;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_DONE);
            os.WriteInt32(done.Count);
            for (int i = 0; i < done.Count; ++i) {
                os.WriteInt32(done[i]);
            }
            os.WriteInt32(ID_NORM);
            os.WriteInt32(norm.Count);
            for (int i = 0; i < norm.Count; ++i) {
                norm[i].Write(os);
            }
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_DONE:
                    // The ID_DONE section declares cnt, and the ID_NORM section below reuses it.
                    // This works because switch sections share a scope, and that section assigns
                    // cnt before reading it.
                    int cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        done.Add(os.ReadInt32());
                    }
                    break;
                case ID_NORM:
                    cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        ProtoTask task = new ProtoTask();
                        task.Read(os);
                        norm.Add(task);
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Notification carrying act plus three optional sub-messages. Each is written only when
    /// non-null and allocated the first time its tag is read, so a notify can carry any subset of
    /// main, signContinue and dailys.
    /// </summary>
    public class TaskNotify : ISerializable
    {
        public NotifyAction act;
        public ProtoTask main;
        public ProtoTask signContinue;
        public ProtoTaskInfo dailys;
        public const int ID_ACT = 1;
        public const int ID_MAIN = 2;
        public const int ID_SIGN_CONTINUE = 3;
        public const int ID_DAILYS = 4;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ACT);
            os.WriteInt32((int)act);
            // When all three are null, the stream is just tag 1, the act value and 0.
            if (main != null) {
                os.WriteInt32(ID_MAIN);
                main.Write(os);
            }
            if (signContinue != null) {
                os.WriteInt32(ID_SIGN_CONTINUE);
                signContinue.Write(os);
            }
            if (dailys != null) {
                os.WriteInt32(ID_DAILYS);
                dailys.Write(os);
            }
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_ACT:
                    act = (NotifyAction)os.ReadInt32();
                    break;
                case ID_MAIN:
                    if (main == null) {
                        main = new ProtoTask();
                    }
                    main.Read(os);
                    break;
                case ID_SIGN_CONTINUE:
                    if (signContinue == null) {
                        signContinue = new ProtoTask();
                    }
                    signContinue.Read(os);
                    break;
                case ID_DAILYS:
                    if (dailys == null) {
                        dailys = new ProtoTaskInfo();
                    }
                    dailys.Read(os);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Request carrying a single int id under tag 1.
    /// </summary>
    public class TaskFinishRequest : ISerializable
    {
        public int id;
        public const int ID_ID = 1;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ID);
            os.WriteInt32(id);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_ID:
                    id = os.ReadInt32();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// ID_DPS is 3 here but 2 in AchieveFinishResponse. A tag only has to agree between this
    /// class's own Write and Read, not across classes.
    /// </summary>
    public class TaskFinishResponse : ISerializable
    {
        public int ret;
        /// <summary>
        /// dps is always written, as count 0 when empty. Read appends each ProtoDrop after letting
        /// it read its own stream.
        /// </summary>
        public List<ProtoDrop> dps = new List<ProtoDrop>();
        public const int ID_RET = 1;
        public const int ID_DPS = 3;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_RET);
            os.WriteInt32(ret);
            os.WriteInt32(ID_DPS);
            os.WriteInt32(dps.Count);
            for (int i = 0; i < dps.Count; ++i) {
                dps[i].Write(os);
            }
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_RET:
                    ret = os.ReadInt32();
                    break;
                case ID_DPS:
                    int cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        ProtoDrop drop = new ProtoDrop();
                        drop.Read(os);
                        dps.Add(drop);
                    }
                    break;
                }
            }
        }
    }

    public class AchieveNotify : ISerializable
    {
        /// <summary>
        /// Groups progress entries under an int type and an int field named any. progs is written
        /// as a count followed by complete Progress streams.
        /// </summary>
        public class Group : ISerializable
        {
            public int type, any;
            public List<Progress> progs = new List<Progress>();
            public const int ID_TYPE = 1, ID_ANY = 2, ID_PROGS = 3;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_TYPE);
                os.WriteInt32(type);
                os.WriteInt32(ID_ANY);
                os.WriteInt32(any);
                os.WriteInt32(ID_PROGS);
                os.WriteInt32(progs.Count);
                for (int i = 0; i < progs.Count; ++i) {
                    progs[i].Write(os);
                }
                os.WriteInt32(0);
            }
            public void Read(IStream os)
            {
                int idx;
                while ((idx = os.ReadInt32()) > 0) {
                    switch(idx) {
                    case ID_TYPE:
                        type = os.ReadInt32();
                        break;
                    case ID_ANY:
                        any = os.ReadInt32();
                        break;
                    case ID_PROGS:
                        int cnt = os.ReadInt32();
                        for (int i = 0; i < cnt; ++i) {
                            Progress prog = new Progress();
                            prog.Read(os);
                            progs.Add(prog);
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// An int mId paired with an int value, under tags ID_ID and ID_VAL.
        /// </summary>
        public class Progress : ISerializable
        {
            public int mId;
            public int value;
            public const int ID_ID = 1, ID_VAL = 2;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_ID);
                os.WriteInt32(mId);
                os.WriteInt32(ID_VAL);
                os.WriteInt32(value);
                os.WriteInt32(0);
            }
            public void Read(IStream os)
            {
                int idx;
                while ((idx = os.ReadInt32()) > 0) {
                    switch (idx) {
                    case ID_ID:
                        mId = os.ReadInt32();
                        break;
                    case ID_VAL:
                        value = os.ReadInt32();
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Doing writes its idx field under the tag ID_VAL. The tag name and the field name differ,
        /// as in SrvRegResponse.
        /// </summary>
        public class Doing : ISerializable
        {
            public int id;
            public int idx;
            public const int ID_ID = 1, ID_VAL = 2;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_ID);
                os.WriteInt32(id);
                os.WriteInt32(ID_VAL);
                os.WriteInt32(idx);
                os.WriteInt32(0);
            }
            public void Read(IStream os)
            {
                // The local id shadows the field of the same name. That is why the first case
                // assigns through this.id; a bare id there would overwrite the loop's tag variable
                // and leave the field unset.
                int id;
                while ((id = os.ReadInt32()) > 0) {
                    switch (id) {
                    case ID_ID:
                        this.id = os.ReadInt32();
                        break;
                    case ID_VAL:
                        idx = os.ReadInt32();
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Achievement notification with an action, a list of Group entries and a list of Doing
        /// entries. Both lists are always written and both are appended to on read.
        /// </summary>
        public NotifyAction act;
        public List<Group> values = new List<Group>();
        public List<Doing> doings = new List<Doing>();
        public const int ID_ACT = 1;
        public const int ID_VALUES = 2;
        public const int ID_DOINGS = 3;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ACT);
            os.WriteInt32((int)act);
            os.WriteInt32(ID_VALUES);
            os.WriteInt32(values.Count);
            for (int i = 0; i < values.Count; ++i) {
                values[i].Write(os);
            }
            os.WriteInt32(ID_DOINGS);
            os.WriteInt32(doings.Count);
            for (int i = 0; i < doings.Count; ++i) {
                doings[i].Write(os);
            }
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_ACT:
                    act = (NotifyAction)os.ReadInt32();
                    break;
                case ID_VALUES:
                    int cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        Group group = new Group();
                        group.Read(os);
                        values.Add(group);
                    }
                    break;
                case ID_DOINGS:
                    cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        Doing doing = new Doing();
                        doing.Read(os);
                        doings.Add(doing);
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Request carrying a single int id under tag 1.
    /// </summary>
    public class AchieveFinishRequest : ISerializable
    {
        public int id;
        public const int ID_ID = 1;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ID);
            os.WriteInt32(id);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_ID:
                    id = os.ReadInt32();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Reply with an int ret and a list of ProtoDrop entries under tag 2. The list is written as a
    /// count followed by each drop's own stream.
    /// </summary>
    public class AchieveFinishResponse : ISerializable
    {
        public int ret;
        public List<ProtoDrop> dps = new List<ProtoDrop>();
        public const int ID_RET = 1;
        public const int ID_DPS = 2;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_RET);
            os.WriteInt32(ret);
            os.WriteInt32(ID_DPS);
            os.WriteInt32(dps.Count);
            for (int i = 0; i < dps.Count; ++i) {
                dps[i].Write(os);
            }
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_RET:
                    ret = os.ReadInt32();
                    break;
                case ID_DPS:
                    int cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        ProtoDrop drop = new ProtoDrop();
                        drop.Read(os);
                        dps.Add(drop);
                    }
                    break;
                }
            }
        }
    }

    public class ActivityNotify : ISerializable
    {
        /// <summary>
        /// One activity entry: an int type, an int day, and an optional ProtoTaskInfo that is
        /// written only when set and allocated on first read.
        /// </summary>
        public class Norm : ISerializable
        {
            public int type;
            public int day;
            public ProtoTaskInfo info;
            public const int ID_TYPE = 1;
            public const int ID_DAY = 2;
            public const int ID_INFO = 3;
            public void Write(IStream os)
            {
                os.WriteInt32(ID_TYPE);
                os.WriteInt32(type);
                os.WriteInt32(ID_DAY);
                os.WriteInt32(day);
                if (info != null) {
                    os.WriteInt32(ID_INFO);
                    info.Write(os);
                }
                os.WriteInt32(0);
            }
            public void Read(IStream os)
            {
                int idx;
                while ((idx = os.ReadInt32()) > 0) {
                    switch(idx) {
                    case ID_TYPE:
                        type = os.ReadInt32();
                        break;
                    case ID_DAY:
                        day = os.ReadInt32();
                        break;
                    case ID_INFO:
                        if (info == null) {
                            info = new ProtoTaskInfo();
                        }
                        info.Read(os);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Activity notification: an action and a list of Norm entries, each carried as a complete
        /// nested stream.
        /// </summary>
        public NotifyAction act;
        public List<Norm> norms = new List<Norm>();
        public const int ID_ACT = 1;
        public const int ID_NORMS = 2;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_ACT);
            os.WriteInt32((int)act);
            os.WriteInt32(ID_NORMS);
            os.WriteInt32(norms.Count);
            for (int i = 0; i < norms.Count; ++i) {
                norms[i].Write(os);
            }
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_ACT:
                    act = (NotifyAction)os.ReadInt32();
                    break;
                case ID_NORMS:
                    int cnt = os.ReadInt32();
                    for (int i = 0; i < cnt; ++i) {
                        Norm norm = new Norm();
                        norm.Read(os);
                        norms.Add(norm);
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Request carrying a single int typeId under the tag ID_TID.
    /// </summary>
    public class ActivityFinishRequest : ISerializable
    {
        public int typeId;
        public const int ID_TID = 1;
        public void Write(IStream os)
        {
            os.WriteInt32(ID_TID);
            os.WriteInt32(typeId);
            os.WriteInt32(0);
        }
        public void Read(IStream os)
        {
            int idx;
            while ((idx = os.ReadInt32()) > 0) {
                switch(idx) {
                case ID_TID:
                    typeId = os.ReadInt32();
                    break;
                }
            }
        }
    }
}
}

/*
 * Turns decoded server messages into client actions. _ProtoImpls.Register maps each message type
 * to a factory lambda, and each lambda wraps the message and a meta value in a handler built on
 * IProtoTokenIdImpl<T>. That base class casts the message to T once, in its constructor, and
 * exposes it as proto. Each Process method then branches on either a ret code or a NotifyAction.
 * It routes the payload to a module singleton, a ComMsgModule message, or an error box through
 * ProtoUtil.ErrRet. Handlers keep no state between messages; every lasting effect lands in the
 * singletons they call.
 */
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Handles the account login result. Ok hands the account, ticket, address and receipt to
  /// AuthModule.AuthLogin. BadRequest opens a message box. Any other Result value falls out of the
  /// switch with nothing shown.
  /// </summary>
  public class AccountLoginResponseImpl : IProtoTokenIdImpl<AccountLoginResponse> {
  public int PId() { return 204; }
    /// <summary>
    /// The (long)value cast unboxes, so value must be a boxed long. A boxed int throws
    /// InvalidCastException and null throws NullReferenceException, before Process can run. Every
    /// handler constructor below shares this precondition.
    /// </summary>
    public AccountLoginResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    switch (proto.ret) {
    case AccountLoginResponse.Result.Ok:
      // accountTicket is cast to int. In the default unchecked context a value past Int32.MaxValue
      // wraps instead of failing; for example, 2147483648 arrives at AuthLogin as -2147483648.
      Singleton<AuthModule>.Inst().AuthLogin(proto._account, (int)proto.ticket.accountTicket, proto.ipAddr, proto.ticket.receipt);
      break;
    case AccountLoginResponse.Result.BadRequest:
      // The box text here is a fixed literal with the Mbt_Ok type, not a messageTip lookup through
      // ProtoUtil.ErrRet.
      Singleton<GuiManager>.Instance.ShowFrame<LSharpScript.MessageBoxFrame>().SetDesc("No server", LSharpScript.MsgBoxType.Mbt_Ok);
      break;
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Shows text entry 10014 when ret is 0 and sends any other ret to ProtoUtil.ErrRet. The
  /// ActivityFinish, ExpAward and TaskFinish handlers use the same two-way shape.
  /// </summary>
  public class AchieveFinishResponseImpl : IProtoTokenIdImpl<AchieveFinishResponse> {
  public int PId() { return 606; }
    public AchieveFinishResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    if (proto.ret == 0) {
      HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_SuccessGetAward), 0);
    } else {
      ProtoUtil.ErrRet(proto.ret);
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Forwards proto.values and proto.doings to AchieveModule. proto.act alone chooses Sync or
  /// Update, and a NotifyAction outside these two is dropped without a message.
  /// </summary>
  public class AchieveNotifyImpl : IProtoTokenIdImpl<AchieveNotify> {
  public int PId() { return 604; }
    public AchieveNotifyImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    switch (proto.act) {
    case NotifyAction.Sync:
      HSingleton<AchieveModule>.Inst().Sync(proto.values, proto.doings);
      break;
    case NotifyAction.Update:
      HSingleton<AchieveModule>.Inst().Update(proto.values, proto.doings);
      break;
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Same as the achievement finish handler: 0 shows entry 10014, any other ret goes to ErrRet.
  /// </summary>
  public class ActivityFinishResponseImpl : IProtoTokenIdImpl<ActivityFinishResponse> {
  public int PId() { return 609; }
    public ActivityFinishResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    if (proto.ret == 0) {
      HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_SuccessGetAward), 0);
    } else {
      ProtoUtil.ErrRet(proto.ret);
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Only proto.norms reaches ActivityModule, through DateSync for Sync and DateUpdate for Update.
  /// Other actions are ignored.
  /// </summary>
  public class ActivityNotifyImpl : IProtoTokenIdImpl<ActivityNotify> {
  public int PId() { return 607; }
    public ActivityNotifyImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    switch (proto.act) {
    case NotifyAction.Sync:
      HSingleton<garderel.ActivityModule>.Inst().DateSync(proto.norms);
      break;
    case NotifyAction.Update:
      HSingleton<garderel.ActivityModule>.Inst().DateUpdate(proto.norms);
      break;
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Never reads any field of the response; it only fires PlayerModule.onTokenUpdate for whatever
  /// listeners are attached.
  /// </summary>
  public class CheatResponseImpl : IProtoTokenIdImpl<CheatResponse> {
  public int PId() { return 104; }
    public CheatResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    HSingleton<PlayerModule>.Inst().onTokenUpdate.Fire();
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Reports combat send results. The home scene op state is reset before the result code is
  /// examined.
  /// </summary>
  public class CombatResponseImpl : IProtoTokenIdImpl<CombatResponse> {
  public int PId() { return 102; }
    public CombatResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    // ClearOps runs before ret is checked, so HomeSceneManager ops are cleared on success and on
    // failure alike.
    Singleton<HomeSceneManager>.Inst().ClearOps();
    if (proto.ret != 0) {
      ProtoUtil.ErrRet(proto.ret);
      // Logged after the error box is shown; ret 7, for example, logs "SendError7".
      Util.Logger.Instance.Error("SendError" + proto.ret, null);
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Passes the whole EstateNotify to EstateModule. An Update also reports an analytics event.
  /// </summary>
  public class EstateNotifyImpl : IProtoTokenIdImpl<EstateNotify> {
  public int PId() { return 501; }
    public EstateNotifyImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    switch (proto.act) {
    case NotifyAction.Sync:
      HSingleton<garderel.EstateModule>.Inst().Sync(proto);
      break;
    case NotifyAction.Update:
      HSingleton<garderel.EstateModule>.Inst().Update(proto);
      // Only the first estate in the list is reported, so an Update notify must carry at least one
      // estate or the index throws. For example, an estate with mId 12 at stepIdx 3 is sent as key
      // "12", value 3 under "estateBuy".
      Singleton<AnalyticsData>.Inst().OnEvent("estateBuy", new TDGAKV[] { new TDGAKV() { key = proto.estates[0].mId.ToString(), value = proto.estates[0].stepIdx } });
      break;
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Shows entry 10021 for every unlock response, without reading any field of it.
  /// </summary>
  public class EstateUnlockResponseImpl : IProtoTokenIdImpl<EstateUnlockResponse> {
  public int PId() { return 503; }
    public EstateUnlockResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_SuccessGetBuy), 0);
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Hands the whole records notify to ExchangeRMBMoudle, through Sync or Update according to
  /// proto.act.
  /// </summary>
  public class ExchangeRMBRecordsNotifyImpl : IProtoTokenIdImpl<ExchangeRMBRecordsNotify> {
  public int PId() { return 1005; }
    public ExchangeRMBRecordsNotifyImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    switch (proto.act) {
    case NotifyAction.Sync:
      HSingleton<garderel.ExchangeRMBMoudle>.Inst().Sync(proto);
      break;
    case NotifyAction.Update:
      HSingleton<garderel.ExchangeRMBMoudle>.Inst().Update(proto);
      break;
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Reports the exchange result with one of two fixed text entries.
  /// </summary>
  public class ExchangeRMBResponseImpl : IProtoTokenIdImpl<ExchangeRMBResponse> {
  public int PId() { return 1002; }
    public ExchangeRMBResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    if (proto.ret == 0) {
      HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_SuccessGetAward), 0);
    } else {
      // Unlike ErrRet, every nonzero ret shows the same entry 10018. A ret of 3 and a ret of 9
      // therefore read the same to the player.
      HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_LoseGetAward), 0);
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Same two-way result as the exchange response: 0 shows entry 10014, anything else shows entry
  /// 10018.
  /// </summary>
  public class ExchangeRMBVerifyResponseImpl : IProtoTokenIdImpl<ExchangeRMBVerifyResponse> {
  public int PId() { return 1004; }
    public ExchangeRMBVerifyResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    if (proto.ret == 0) {
      HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_SuccessGetAward), 0);
    } else {
      HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_LoseGetAward), 0);
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// 0 shows entry 10014; any other ret goes to ErrRet's table lookup.
  /// </summary>
  public class ExpAwardResponseImpl : IProtoTokenIdImpl<ExpAwardResponse> {
  public int PId() { return 613; }
    public ExpAwardResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    if (proto.ret == 0) {
      HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_SuccessGetAward), 0);
    } else {
      ProtoUtil.ErrRet(proto.ret);
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  public class FriendAddResponseImpl : IProtoTokenIdImpl<FriendAddResponse> {
  public int PId() { return 1102; }
    public FriendAddResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Only a ret of 0 reaches FriendModule.Sync. A nonzero ret is dropped with no box and no log.
  /// </summary>
  public class FriendsResponseImpl : IProtoTokenIdImpl<FriendsResponse> {
  public int PId() { return 1104; }
    public FriendsResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    if (proto.ret == 0) {
       HSingleton<FriendModule>.Inst().Sync(proto);
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Completes game login. It binds the player, moves to the main state if needed, and reports the
  /// account to analytics.
  /// </summary>
  public class LoginResponseImpl : IProtoTokenIdImpl<LoginResponse> {
  public int PId() { return 208; }
    public LoginResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {

    // The reconnect frame is hidden on every login response, before ret is checked, so it closes
    // on failure too.
    Singleton<GuiManager>.Inst().HideFrame(typeof(LSharpScript.ReconnectFrame).Name);
    if (proto.ret == 0) {
      HSingleton<PlayerModule>.Inst().BindPlayer(proto.value);
      // The state change is skipped when the state is already Main, so a repeat login does not
      // restart the main state.
      if (!(Singleton<StateManager>.Inst().state == StateType.Main)) {
        // Set before Change so the flag is already true while the Main state is entered.
        MainState.first = true;
        Singleton<StateManager>.Inst().Change(StateType.Main, null);
      }
      // Picks the last row, in table order, whose totalExp is at most the player's totalExp. With
      // rows of 0, 100 and 250 in that order and a player at 180, the row at 100 is picked. If no
      // row qualifies, FindLast returns null and lvData.lv throws at the next call.
      var lvData = CSingleton<tab.exp>.Inst().RecordList.FindLast((it) => it.totalExp <= HSingleton<PlayerModule>.Inst().totalExp);
      // Reports the account openId, the account type, the tag "login" and the looked-up level to
      // AnalyticsData.
      Singleton<AnalyticsData>.Inst().SetAccount(Singleton<AuthModule>.Inst().account.openId, Singleton<AuthModule>.Inst().account.type, "login", lvData.lv);
    } else {
      // A nonzero login ret opens the error box and leaves the state and the player binding
      // untouched.
      ProtoUtil.ErrRet(proto.ret);
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Hands the full player info message straight to PlayerModule.Sync.
  /// </summary>
  public class PlayerInfoNotifyImpl : IProtoTokenIdImpl<PlayerInfoNotify> {
  public int PId() { return 211; }
    public PlayerInfoNotifyImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    HSingleton<PlayerModule>.Inst().Sync(proto);
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Synchronizes the clock and then the player data.
  /// </summary>
  public class PlayerNotifyImpl : IProtoTokenIdImpl<PlayerNotify> {
  public int PId() { return 212; }
    public PlayerNotifyImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    // The timer is synchronized with proto.iclock before PlayerModule.Sync runs, so the clock is
    // already updated when the player data is applied.
    Singleton<Util.TimerManager>.Inst().Synchronize(proto.iclock, 0, 0);
    HSingleton<PlayerModule>.Inst().Sync(proto);
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Shows entry 10014 for every sign award response, whatever it holds.
  /// </summary>
  public class SignAwardResponseImpl : IProtoTokenIdImpl<SignAwardResponse> {
  public int PId() { return 611; }
    public SignAwardResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_SuccessGetAward), 0);
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Task finish follows the same split: 0 shows entry 10014, anything else goes to ErrRet.
  /// </summary>
  public class TaskFinishResponseImpl : IProtoTokenIdImpl<TaskFinishResponse> {
  public int PId() { return 603; }
    public TaskFinishResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    if (proto.ret == 0) {
      HSingleton<ComMsgModule>.Inst().Display(CodeStr.StrValue(ClientErrorCode.Manage_SuccessGetAward), 0);
    } else {
      ProtoUtil.ErrRet(proto.ret);
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Forwards the daily tasks, the main task and the signContinue value together to TaskModule.
  /// </summary>
  public class TaskNotifyImpl : IProtoTokenIdImpl<TaskNotify> {
  public int PId() { return 601; }
    public TaskNotifyImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    switch (proto.act) {
    case NotifyAction.Sync:
      // Sync and Update take the same three arguments; only proto.act decides which one receives
      // them.
      HSingleton<garderel.TaskModule>.Inst().Sync(proto.dailys, proto.main, proto.signContinue);
      break;
    case NotifyAction.Update:
      HSingleton<garderel.TaskModule>.Inst().Update(proto.dailys, proto.main, proto.signContinue);
      break;
    }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  public class TriggerResponseImpl : IProtoTokenIdImpl<TriggerResponse> {
  public int PId() { return 1053; }
    public TriggerResponseImpl(object proto, object value)  : base(proto, (long)value) { }
    public override void Process(string remoteAddr, string localAddr) {
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Shared base for every handler. It keeps the typed message and a long meta value and leaves
  /// Process to the subclass.
  /// </summary>
  public abstract class IProtoTokenIdImpl<T> : Net.IProto {
    /// <summary>
    /// Set once in the constructor and only read afterwards through proto.
    /// </summary>
    private T m_proto;
    public T proto { get { return m_proto; } }
    /// <summary>
    /// Holds the long passed by each subclass constructor; exposed as meta.
    /// </summary>
    private long m_value;
    public long meta { get { return m_value; } }
    /// <summary>
    /// (T)proto throws InvalidCastException when the registered factory pairs a message with the
    /// wrong handler type, so the type in Register and the T of the handler must match.
    /// </summary>
    public IProtoTokenIdImpl(object proto, long meta) { m_proto = (T)proto; m_value = meta; }
    public abstract void Process(string remoteAddr, string localAddr);
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Builds the message-type-to-handler table in ProtoImpls.manager. Each lambda receives the
  /// decoded message and its meta argument and returns a fresh handler.
  /// </summary>
  public class _ProtoImpls {
    public static void Register() {
      try {
        // All registrations go into the single manager instance, so a message type without a line
        // here gets no handler from this table.
        ProtoImpls r = ProtoImpls.manager;
        // The registration order here has no effect on dispatch. Each lambda creates a new handler
        // per message instead of reusing one.
        r.Register(typeof(TriggerResponse), (proto, arg) => { return new TriggerResponseImpl(proto, arg); });
        r.Register(typeof(CombatResponse), (proto, arg) => { return new CombatResponseImpl(proto, arg); });
        r.Register(typeof(CheatResponse), (proto, arg) => { return new CheatResponseImpl(proto, arg); });
        r.Register(typeof(AccountLoginResponse), (proto, arg) => { return new AccountLoginResponseImpl(proto, arg); });
        r.Register(typeof(LoginResponse), (proto, arg) => { return new LoginResponseImpl(proto, arg); });
        r.Register(typeof(PlayerInfoNotify), (proto, arg) => { return new PlayerInfoNotifyImpl(proto, arg); });
        r.Register(typeof(PlayerNotify), (proto, arg) => { return new PlayerNotifyImpl(proto, arg); });
        r.Register(typeof(garderel.pps.EstateNotify), (proto, arg) => { return new EstateNotifyImpl(proto, arg); });
        r.Register(typeof(garderel.pps.EstateUnlockResponse), (proto, arg) => { return new EstateUnlockResponseImpl(proto, arg); });
        r.Register(typeof(garderel.pps.TaskNotify), (proto, arg) => { return new TaskNotifyImpl(proto, arg); });
        r.Register(typeof(garderel.pps.TaskFinishResponse), (proto, arg) => { return new TaskFinishResponseImpl(proto, arg); });
        r.Register(typeof(garderel.pps.AchieveNotify), (proto, arg) => { return new AchieveNotifyImpl(proto, arg); });
        r.Register(typeof(garderel.pps.AchieveFinishResponse), (proto, arg) => { return new AchieveFinishResponseImpl(proto, arg); });
        r.Register(typeof(garderel.pps.ActivityNotify), (proto, arg) => { return new ActivityNotifyImpl(proto, arg); });
        r.Register(typeof(garderel.pps.ActivityFinishResponse), (proto, arg) => { return new ActivityFinishResponseImpl(proto, arg); });
        r.Register(typeof(garderel.pps.SignAwardResponse), (proto, arg) => { return new SignAwardResponseImpl(proto, arg); });
        r.Register(typeof(garderel.pps.ExpAwardResponse), (proto, arg) => { return new ExpAwardResponseImpl(proto, arg); });
        r.Register(typeof(garderel.pps.ExchangeRMBResponse), (proto, arg) => { return new ExchangeRMBResponseImpl(proto, arg); });
        r.Register(typeof(garderel.pps.ExchangeRMBVerifyResponse), (proto, arg) => { return new ExchangeRMBVerifyResponseImpl(proto, arg); });
        r.Register(typeof(garderel.pps.ExchangeRMBRecordsNotify), (proto, arg) => { return new ExchangeRMBRecordsNotifyImpl(proto, arg); });
        r.Register(typeof(garderel.pps.FriendAddResponse), (proto, arg) => { return new FriendAddResponseImpl(proto, arg); });
        r.Register(typeof(garderel.pps.FriendsResponse), (proto, arg) => { return new FriendsResponseImpl(proto, arg); });

      } catch (System.Exception e) {
        // Only the exception message reaches the console; the stack trace is not printed.
        System.Console.Write(e.Message);
      }
    }
  }
}
namespace garderel.pps {
  using UInt16 = System.UInt16;
  using UInt32 = System.UInt32;
  using UInt64 = System.UInt64;

  using Int16 = System.Int16;
  using Int32 = System.Int32;
  using Int64 = System.Int64;

  using Byte = System.Byte;
  using String = System.String;
  using List = System.Collections.Generic.List<object>;
  /// <summary>
  /// Shared error path used by the handlers above for nonzero result codes.
  /// </summary>
  public class ProtoUtil {
    public static void ErrRet(int ret) {
      // The box is opened before the lookup, so a description is always set on it, even when ret
      // has no table row.
      var mbox = Singleton<GuiManager>.Instance.ShowFrame<LSharpScript.MessageBoxFrame>();
      // Looks up ret in the messageTip table. A ret of 5 shows row 5's des text, and a code with
      // no row falls back to "Unknown error!".
      var it = CSingleton<tab.messageTip>.Inst().Find(ret);
      if (it != null)
        mbox.SetDesc(it.des, LSharpScript.MsgBoxType.Mbt_Ok);
      else
        mbox.SetDesc("Unknown error!", LSharpScript.MsgBoxType.Mbt_Ok);
    }
  }
}

/*
 * Friend list row. SetValue writes the friend's name and the date of timeInvite, converted by
 * Helper.FromClock and formatted with the Preson_AddFriendTime string as year, month and day. The
 * widgets are resolved by child path in OnInitialize, which must run before SetValue.
 */
using garderel.cfg;
using garderel.LSharpScript;
using garderel.pps;
using garderel.tab;
using Util;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace garderel.LSharpScript
{
    /// <summary>
    /// 玩家中心选项卡——好友item
    /// </summary>
    public class PlayerFriendItemPanel : ILSharpScript
    {
        public UnityEngine.UI.Text Name;
        public UnityEngine.UI.Text Time;

        private void __LoadComponet(UnityEngine.Transform transform)
        {
            Name = transform.Find("@Name").GetComponent<UnityEngine.UI.Text>();
            Time = transform.Find("@Time").GetComponent<UnityEngine.UI.Text>();
        }

        private void __DoInit()
        {

        }

        private void __DoUninit()
        {

        }

        private void __DoShow()
        {

        }

        private void __DoHide()
        {

        }


        public override void OnInitialize(BehaviorWrapper api)
        {
            __LoadComponet(api.transform);
            __DoInit();
            base.OnInitialize(api);
        }

        public void SetValue(FriendsResponse.Friend friend)
        {
            Name.text = friend.name;
            var time = Helper.FromClock(friend.timeInvite);
            // Only year, month and day are passed to the format, so the hour and minute of the
            // converted time are not shown.
            Time.text = CodeStr.StrValue(ClientErrorCode.Preson_AddFriendTime, time.Year, time.Month, time.Day);
        }

    }
}
//end

/*
 * Caches the friend list and count from a FriendsResponse, clearing and refilling the list on each
 * Sync and then firing onFriendSync.
 */
using garderel.pps;
using System.Collections.Generic;
using Util;

namespace garderel
{
    class FriendModule : HSingleton<FriendModule>, IModule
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

        public ParamActions onFriendSync = new ParamActions();

        public List<FriendsResponse.Friend> friends = new List<FriendsResponse.Friend>();
        /// <summary>
        /// Taken from proto.count rather than from friends.Count, so the two can differ.
        /// </summary>
        public int FriendCount;

        public void Sync(FriendsResponse proto)
        {
            this.FriendCount = proto.count;
            friends.Clear();
            for (int i = 0; i < proto.friends.Count; i++)
            {
                friends.Add(proto.friends[i]);
            }
            onFriendSync.Fire();
        }
    }
}

using UnityEngine;
using System.Collections.Generic;
using System;

public class FriendChecker
{
    public static void Check(Action<bool, bool, object> callBack = null)
    {
        GameServerFriend friends = MonoSingleton<GameServer>.Instance.friends;
        SNSFriendData friendData = MonoSingleton<SNS>.Instance.friendData;
        // Friends are added only once the server friend list has arrived and at least one installed SNS
        // friend exists.
        if (friends != null && friends.receivedInfo && friendData != null && friendData.installedCount > 0)
        {
            var needAddFriendID = new List<string>();
            foreach (var friendInfo in friendData.installedFriends)
            {
                if (!friends.HasFriend(friendInfo.Key))
                    needAddFriendID.Add(friendInfo.Key);
            }

            // The server is called only for missing IDs; otherwise callBack is invoked at once.
            if (needAddFriendID.Count > 0)
            {
                MonoSingleton<GameServer>.Instance.AddFriendList(needAddFriendID, callBack);
                return;
            }
        }

        if (callBack != null)
            callBack(false, true, null);
    }
}

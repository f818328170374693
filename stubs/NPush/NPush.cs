// 桩：代替 NPush 客户端库及其推送服务器，服务器的动态队列保存在客户端自己的进程里。
using System;
using System.Collections.Generic;

namespace NPush
{
    public static class NPushFactory
    {
        public static Passive.IMomentsClient CreateMomentsClient()
        {
            return new Passive.MomentsClient();
        }
    }
}

namespace NPush.Passive
{
    public class PushedMessage
    {
        public string OwnerID;
        public byte[] Content;
        public DateTime PushTime;
    }

    public interface IMomentsClient
    {
        event Action<Dictionary<long, PushedMessage>> MomentsPushed;
        void Login(string userID);
        void Publish(byte[] content);
        void Pull(long index, bool newer);
    }

    public class MomentsClient : IMomentsClient
    {
        private List<PushedMessage> moments = new List<PushedMessage>();
        private string userID;

        public event Action<Dictionary<long, PushedMessage>> MomentsPushed;

        public void Login(string userID)
        {
            this.userID = userID;
        }

        public void Publish(byte[] content)
        {
            moments.Add(new PushedMessage { OwnerID = userID, Content = content, PushTime = DateTime.Now });
            Pull(moments.Count - 1, false);
        }

        //推送索引不大于index的最新20条动态，最新的在前；只支持newer为false
        public void Pull(long index, bool newer)
        {
            Dictionary<long, PushedMessage> list = new Dictionary<long, PushedMessage>();
            for (long i = Math.Min(index, moments.Count - 1); i >= 0 && list.Count < 20; i--)
            {
                list.Add(i, moments[(int)i]);
            }
            MomentsPushed?.Invoke(list);
        }
    }
}

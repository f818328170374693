/*
 * Merges each pushed batch of messages, keyed by sequence number, into a stored dictionary, then
 * rebuilds the whole panel from that store and asks the client to pull older entries when the
 * highest number has jumped. The index fields persist across Load calls, so each call measures its
 * gap against the previous call's highest number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using NPush.Passive;

namespace NPush.EntranceDemo.Client
{
    public class DynamicsLoader
    {
        List<long> listIndex = new List<long>();

        private long firstIndex = -1;//队列最小索引
        public long FirstIndex
        {
            get { return firstIndex; }
            set { firstIndex = value; }
        }
        private long lastIndex = -1;//队列最大索引
        public long LastIndex
        {
            get { return lastIndex; }
            set { lastIndex = value; }
        }
        private long preLastIndex = 0;//更新前最大序号
        private long freeIndex = 0;//加载过的最后一条动态序号
        private bool isUp;//判断是拖动滚动条触发的ValueChanged事件
        public bool IsUp
        {
            get { return isUp; }
            set { isUp = value; }
        }
        Dictionary<long, PushedMessage> messageList = new Dictionary<long, PushedMessage>();
        public Dictionary<long, PushedMessage> MessageList
        {
            get { return messageList; }
            set { messageList = value; }
        }
        public void Load(Dictionary<long, PushedMessage> currentMessageList, FlowLayoutPanel flowLayoutPanel, IMomentsClient client)
        {
            // Keeps the previous highest number for the gap tests below; it starts at -1 on the
            // first call.
            preLastIndex = lastIndex;
            //遍历
            foreach (var kv in currentMessageList)
            {
                if (firstIndex < 0)
                {
                    // On the first message, assumes the batch is contiguous and ends at this key,
                    // so key 50 in a batch of 5 gives 46; the next test still lowers it if a
                    // smaller key turns up.
                    firstIndex = kv.Key - currentMessageList.Count + 1;
                }
                if (kv.Key < firstIndex)
                {
                    firstIndex = kv.Key;
                }
                if (kv.Key > lastIndex)
                {
                    lastIndex = kv.Key;
                }
                if (!messageList.ContainsKey(kv.Key))
                {
                    messageList.Add(kv.Key, kv.Value);
                }
            }

            freeIndex = lastIndex - 20;//记录索引
            //阀值保证为40，lastIndex-preLastIndex<=39,不考虑阀值因动态产生过快订阅推送延迟造成队列最大索引跳动过大30添加动态30Pull请求
            if (lastIndex - preLastIndex > 39)
            {
                //最大和最小索引重置成当前推送消息总数索引值替代，跳过上次最大记录索引-加载过的最后一条动态序号，递退
                firstIndex = lastIndex - currentMessageList.Count + 1;
                // Example: lastIndex 150 and a batch of 10 set firstIndex, preLastIndex and
                // freeIndex to 141, so the gap becomes 9 and the pull step below is skipped; the
                // history then becomes the caller's own dictionary.
                preLastIndex = firstIndex;
                freeIndex = preLastIndex;
                //清空messageList历史记录
                messageList.Clear();
                //将当前推送消息队列替代historyList
                messageList = currentMessageList;
            }

            listIndex = new List<long>(messageList.Keys);
            listIndex.Sort();

            while (flowLayoutPanel.Controls.Count > 0)//添加前清理动态列表加载面板
            {
                // Disposing a child control also removes it from Controls, which is why the loop
                // keeps taking index 0 until the panel is empty.
                flowLayoutPanel.Controls[0].Dispose();
            }
            foreach (long value in listIndex)
            {
                DynamicsControl dynamicsControl = new DynamicsControl();
                //解码推送消息内容
                dynamicsControl.Initialize(messageList[value].OwnerID, Encoding.UTF8.GetString(messageList[value].Content), messageList[value].PushTime);
                flowLayoutPanel.Controls.Add(dynamicsControl);
                // Keys are visited in ascending order and each new control is moved to position 0,
                // so the highest number ends up as Controls[0], at the top.
                flowLayoutPanel.Controls.SetChildIndex(dynamicsControl, 0);
            }
            listIndex.Clear();
            listIndex = null;
            //保持最大显示状态
            if (isUp)
            {
                // When isUp is set, the panel scrolls to the newest entry at the top; otherwise it
                // scrolls to the oldest entry at the bottom.
                if (flowLayoutPanel.Controls.Count != 0)
                {
                    flowLayoutPanel.ScrollControlIntoView(flowLayoutPanel.Controls[0]);
                }
            }
            else//保持最小显示状态
            {
                if (flowLayoutPanel.Controls.Count != 0)
                {
                    flowLayoutPanel.ScrollControlIntoView(flowLayoutPanel.Controls[flowLayoutPanel.Controls.Count - 1]);
                }
            }

            //清空动态列表时，currentMessageList.Count记录=0，保证清空动态列表不触发
            if (currentMessageList.Count == 0)
            {
                return;
            }
            //lastIndex-preLastIndex<20触发:添加动态、修改、删除
            if (lastIndex-preLastIndex <20)
            {
                return;
            }
            //freeIndex-20递减，直到preLastIndex
            do
            {
                // Example: preLastIndex 100 and lastIndex 130 give freeIndex 110, so Pull(110)
                // runs and freeIndex drops to 90, which ends the loop; the body always runs at
                // least once.
                client.Pull(freeIndex, false);
                freeIndex -= 20;
            }
            while (freeIndex > preLastIndex);
        }
    }
}

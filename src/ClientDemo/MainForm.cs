/*
 * Shows the logged-in user's moment feed. The text box and button publish UTF-8 text through
 * Program.client. Every batch the client raises through MomentsPushed is handed, on the UI thread,
 * to a DynamicsLoader together with a top-down scrolling panel. The loader also learns the last
 * scroll direction, and the form asks for the first batch when it loads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using NPush.EntranceDemo.Client;
using NPush.Passive;

namespace Client
{
    public class MainForm : Form
    {
        private TextBox contentTextBox = new TextBox();
        private Button publishButton = new Button();
        private FlowLayoutPanel dynamicsPanel = new FlowLayoutPanel();
        private DynamicsLoader dynamicsLoader = new DynamicsLoader();

        public MainForm()
        {
            Text = "动态 - " + Program.userID;
            ClientSize = new Size(420, 480);
            contentTextBox.SetBounds(12, 12, 310, 20);
            publishButton.SetBounds(332, 10, 75, 23);
            publishButton.Text = "发布";
            publishButton.Click += publishButton_Click;
            dynamicsPanel.SetBounds(12, 45, 396, 423);
            dynamicsPanel.FlowDirection = FlowDirection.TopDown;
            dynamicsPanel.WrapContents = false;
            dynamicsPanel.AutoScroll = true;
            // IsUp becomes true when the scroll value decreased, meaning the user scrolled toward
            // the top; it starts out true before any scrolling.
            dynamicsPanel.Scroll += (sender, e) => dynamicsLoader.IsUp = e.NewValue < e.OldValue;
            Controls.Add(contentTextBox);
            Controls.Add(publishButton);
            Controls.Add(dynamicsPanel);
            AcceptButton = publishButton;
            dynamicsLoader.IsUp = true;
            // The handler is attached before the Load pull, so a reply raised during Pull itself
            // is not missed.
            Program.client.MomentsPushed += client_MomentsPushed;
            Load += (sender, e) => Program.client.Pull(long.MaxValue, false);
        }

        //推送可能来自其他线程或Load中的Pull，故用BeginInvoke排队加载
        private void client_MomentsPushed(Dictionary<long, PushedMessage> list)
        {
            BeginInvoke(new Action(() => dynamicsLoader.Load(list, dynamicsPanel, Program.client)));
        }

        private void publishButton_Click(object sender, EventArgs e)
        {
            //Mono按Enter会把焦点移到按钮
            contentTextBox.Focus();
            if (contentTextBox.Text.Length == 0)
            {
                return;
            }
            Program.client.Publish(Encoding.UTF8.GetBytes(contentTextBox.Text));
            contentTextBox.Clear();
        }
    }
}

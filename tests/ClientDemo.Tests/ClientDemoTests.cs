/*
 * Drives the forms and DynamicsLoader without a user. One test logs in and publishes through the
 * factory client; the other feeds the loader fixed batches through a client that only records pull
 * indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Client;
using NPush;
using NPush.EntranceDemo.Client;
using NPush.Passive;
using Xunit;

namespace ClientDemo.Tests
{
    public class ClientDemoTests
    {
        [Fact]
        public void LoginThenPublishShowsNewestFirst()
        {
            Program.client = NPushFactory.CreateMomentsClient();
            LoginForm loginForm = new LoginForm();
            loginForm.Show();
            loginForm.Controls.OfType<TextBox>().Single().Text = "alice";
            loginForm.Controls.OfType<Button>().Single().PerformClick();
            Assert.Equal(DialogResult.OK, loginForm.DialogResult);
            Assert.Equal("alice", Program.userID);
            loginForm.Dispose();

            MainForm mainForm = new MainForm();
            // Show creates the window handle that MainForm's BeginInvoke needs, and it raises
            // Load, which issues the first pull.
            mainForm.Show();
            TextBox contentTextBox = mainForm.Controls.OfType<TextBox>().Single();
            Button publishButton = mainForm.Controls.OfType<Button>().Single();
            // The empty string is ignored by publishButton_Click, so only two moments get
            // published.
            foreach (string content in new[] { "first", "second", "" })
            {
                contentTextBox.Text = content;
                publishButton.PerformClick();
            }
            // Pushed batches are queued with BeginInvoke, so DoEvents runs them before the panel
            // is read.
            Application.DoEvents();
            Control.ControlCollection moments = mainForm.Controls.OfType<FlowLayoutPanel>().Single().Controls;
            Assert.Equal(2, moments.Count);
            // Newest first: the first control holds "second" in its content label, and the second
            // shows owner "alice" in its title.
            Assert.Equal("second", moments[0].Controls[1].Text);
            Assert.StartsWith("alice", moments[1].Controls[0].Text);
            mainForm.Dispose();
        }

        private class RecordingClient : IMomentsClient
        {
            public List<long> Pulls = new List<long>();
            public event Action<Dictionary<long, PushedMessage>> MomentsPushed;
            public void Login(string userID) { }
            public void Publish(byte[] content) { }
            public void Pull(long index, bool newer) { Pulls.Add(index); }
        }

        /// <summary>
        /// Builds 20 empty moments keyed downward from newest; for example, 24 gives keys 24 down
        /// to 5.
        /// </summary>
        private static Dictionary<long, PushedMessage> Moments(long newest)
        {
            return Enumerable.Range(0, 20).ToDictionary(i => newest - i, i => new PushedMessage { Content = new byte[0] });
        }

        [Fact]
        public void LoaderPullsTheGapOnlyOnceAndDropsAStaleList()
        {
            RecordingClient client = new RecordingClient();
            DynamicsLoader loader = new DynamicsLoader();
            FlowLayoutPanel panel = new FlowLayoutPanel();
            loader.Load(Moments(24), panel, client);
            Assert.Equal(20, panel.Controls.Count);
            Control oldMoment = panel.Controls[0];
            // The oldest key shown is 5, so the one expected pull is index 4, the next older
            // moment.
            Assert.Equal(new long[] { 4 }, client.Pulls);
            loader.Load(Moments(25), panel, client);
            Assert.True(oldMoment.IsDisposed);
            // A batch of 25 to 6 must replace the old controls without pulling index 4 a second
            // time.
            Assert.Equal(new long[] { 4 }, client.Pulls);
            Dictionary<long, PushedMessage> jump = Moments(70);
            // Keys 70 to 51 lie outside the shown range; afterwards MessageList must hold exactly
            // these keys.
            loader.Load(jump, panel, client);
            Assert.Equal(jump.Keys, loader.MessageList.Keys);
        }
    }
}

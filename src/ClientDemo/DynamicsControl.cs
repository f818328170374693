/*
 * Displays one moment as two auto-sized labels, with the title above the content, filled in by
 * Initialize.
 */
using System;
using System.Windows.Forms;

namespace NPush.EntranceDemo.Client
{
    public class DynamicsControl : UserControl
    {
        private Label titleLabel = new Label();
        private Label contentLabel = new Label();

        public DynamicsControl()
        {
            titleLabel.AutoSize = true;
            contentLabel.AutoSize = true;
            contentLabel.Top = 20;
            // The title is added first, so Controls[0] is the title and Controls[1] the content,
            // which is the order the tests read by index.
            Controls.Add(titleLabel);
            Controls.Add(contentLabel);
            AutoSize = true;
        }

        public void Initialize(string ownerID, string content, DateTime pushTime)
        {
            titleLabel.Text = ownerID + "  " + pushTime;
            contentLabel.Text = content;
        }
    }
}

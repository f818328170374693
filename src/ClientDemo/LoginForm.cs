/*
 * Asks for a user ID. On a non-blank entry it logs the shared Program.client in, stores the ID in
 * Program.userID and sets DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    public class LoginForm : Form
    {
        private TextBox userIDTextBox = new TextBox();
        private Button loginButton = new Button();

        public LoginForm()
        {
            Text = "登录";
            ClientSize = new Size(270, 45);
            userIDTextBox.SetBounds(12, 12, 160, 20);
            loginButton.SetBounds(182, 10, 75, 23);
            loginButton.Text = "登录";
            loginButton.Click += loginButton_Click;
            Controls.Add(userIDTextBox);
            Controls.Add(loginButton);
            AcceptButton = loginButton;
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            //Mono按Enter会把焦点移到按钮
            userIDTextBox.Focus();
            // Surrounding whitespace is trimmed, so an ID of only spaces counts as empty and the
            // form stays open after the warning.
            string userID = userIDTextBox.Text.Trim();
            if (userID.Length == 0)
            {
                MessageBox.Show("请输入用户ID！");
                return;
            }
            Program.client.Login(userID);
            Program.userID = userID;
            // Setting DialogResult closes the form when it was opened with ShowDialog.
            DialogResult = DialogResult.OK;
        }
    }
}

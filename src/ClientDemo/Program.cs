/*
 * Creates the shared moments client, shows the login dialog and starts the main window only when
 * the dialog returns OK.
 */
using System;
using System.Windows.Forms;
using NPush;
using NPush.Passive;

namespace Client
{
    static class Program
    {
        /// <summary>
        /// Public static fields shared by the forms; client is set in Main before any form is
        /// shown.
        /// </summary>
        public static IMomentsClient client= null;
        public static string userID = null;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            client = NPushFactory.CreateMomentsClient();
            LoginForm loginForm = new LoginForm();
            DialogResult rst = loginForm.ShowDialog();
            if (rst != DialogResult.OK)
            {
                return;
            }
            Application.Run(new MainForm());
        }
    }
}

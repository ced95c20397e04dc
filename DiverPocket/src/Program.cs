using System;
using System.Windows.Forms;
using DiverPocket.Gui;

namespace DiverPocket
{
    /// <summary>
    /// Entry point: the splash screen stays up while the main form builds its controllers, and
    /// frmPDA closes it when it has loaded.
    /// </summary>
    public class Program
    {
        [STAThread]
        static void Main()
        {
            frmSplashScreen splash = new frmSplashScreen();
            splash.Show();
            Application.DoEvents();
            frmPDA mainForm = new frmPDA();
            mainForm.Splash = splash;
            Application.Run(mainForm);
        }
    }
}

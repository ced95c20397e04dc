using System.Windows.Forms;

namespace Telnetia.CompactFramework.Controls
{
    /// <summary>
    /// Folder picker for the project folder. The handheld's framework has none, so the program
    /// carries its own; on this platform the framework's dialog does the work.
    /// </summary>
    public class FolderBrowserDialog
    {
        private readonly System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();

        public bool ShowNewFolderButton
        {
            get { return dialog.ShowNewFolderButton; }
            set { dialog.ShowNewFolderButton = value; }
        }

        public string SelectedPath
        {
            get { return dialog.SelectedPath; }
        }

        public DialogResult ShowDialog()
        {
            return dialog.ShowDialog();
        }
    }
}

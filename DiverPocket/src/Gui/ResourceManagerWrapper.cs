/*
 * Picks the product's window and message-box titles from the version flags in
 * ApplicationController and shows error dialogs built from localized AppStrings texts. Every
 * dialog uses the same OK button, asterisk icon and first default button, with MessageBoxTitle as
 * caption.
 */
using System.Windows.Forms;

using DiverPocket.BL;

namespace DiverPocket.Gui
{
    public class ResourceManagerWrapper
    {
        private ResourceManagerWrapper()
        { 
        }

        /// <summary>
        /// A pro version shows the Fetch title when field work plans are supported and the Pro
        /// title otherwise; any non-pro version shows the Basic title, with the field work plan
        /// flag never read.
        /// </summary>
        public static string MessageBoxTitle
        {
            get
            {
                if (ApplicationController.IsProVersion)
                {
                    if (ApplicationController.IsSupportFieldWorkPlan)
                        return AppStrings.appMsgboxTitleFetch;
                    else
                        return AppStrings.appMsgboxTitlePro;
                }
                else
                    return AppStrings.appMsgboxTitleBasic;
            }
        }
        
        /// <summary>
        /// Same choice as MessageBoxTitle: pro with field work plans gives Fetch, pro alone gives
        /// Manager, otherwise Reader.
        /// </summary>
        public static string ApplicationTitle
        {
            get
            {
                if (ApplicationController.IsProVersion)
                {
                     if (ApplicationController.IsSupportFieldWorkPlan)
                        return AppStrings.appTitleFetch;
                     else
                        return AppStrings.appTitleManager;
                }
                else
                    return AppStrings.appTitleReader;
            }
        }

        public static void ShowCommunicationError(string errorMsg)
        {
            string message = AppStrings.appMsgCommunicationError;
            MessageBox.Show(message, MessageBoxTitle, MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Shows the caller's text itself as the message, rather than a fixed localized string.
        /// </summary>
        public static void ShowCustomError(string errorMsg)
        {          
            MessageBox.Show(errorMsg, MessageBoxTitle, MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        public static void ShowDBError(string errorMsg)
        {
            string message = AppStrings.appMsgDBError;
            MessageBox.Show(message, MessageBoxTitle, MessageBoxButtons.OK, 
                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        public static void ShowCommonError(string errorMsg)
        {
            string message = AppStrings.appMsgCommonError;
            MessageBox.Show(message, MessageBoxTitle, MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        public static void ShowDataFileError(string errorMsg)
        {
            string message = AppStrings.appMsgReadDataError;     
            // Appends the detail in parentheses, e.g. a detail of "bad header" shows as the
            // read-error text followed by " (bad header) ".
            MessageBox.Show(message + " (" + errorMsg + ") ", MessageBoxTitle, MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);    
        }
    }
}

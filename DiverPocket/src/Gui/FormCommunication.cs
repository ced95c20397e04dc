/*
 * Lets the user choose the port used to talk to the diver. The constructor fills a combo box with
 * the serial port names from the PDA singleton plus a USB entry, each keyed by the first number in
 * its name, and preselects the entry whose number equals the PDA's stored port number. On HP WM6
 * devices a port name saved in a file takes over when it matches an entry. OK stores the chosen
 * number and a USB flag in the PDA object and, on HP WM6, writes the name back to that file;
 * Cancel closes without changes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
namespace DiverPocket.Gui
{
    public class FormCommunication : System.Windows.Forms.Form
    {
        #region Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label labelCOMPort;
        private System.Windows.Forms.ComboBox comboBoxPort;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        #endregion

        #region Constructor
        public FormCommunication()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            // PopulatePortName already selects by the stored port number; the file-based lookup
            // after it overrides that choice when it finds a match.
            this.PopulatePortName(BL.PDA.GetInstance().GetAllSeirialPorts());

            if (BL.DeviceInfoController.IsHPWM6() && BL.DeviceInfoController.HPPortFileExist())
            {
                string comName = BL.DeviceInfoController.ReadFiles(BL.DeviceInfoController.HPWM6PortFileFullName);
                this.LocateSelectedPort(comName);
            }
        }
        #endregion
        #region PopulatePortName
        private void PopulatePortName(string[] portNames)
        {
            Dictionary<int, string> portDictionary = this.GetPortDictionary(portNames);
            comboBoxPort.Items.Clear();
            int portCount = portDictionary.Count;
            if (portCount > 0)
            {
                foreach (int digitalPortNumber in portDictionary.Keys)
                {
                    comboBoxPort.Items.Add(portDictionary[digitalPortNumber]);
                }
            }
            //also locate the last selected port { if exist any }
            this.LocateSelectedPort();

        }

        /// <summary>
        /// The USB entry goes in first, then each port name, keyed by ParseDigital; Dictionary.Add
        /// throws on a repeated key, such as two names with the same number or two names with no
        /// digits, which both map to -1.
        /// </summary>
        private Dictionary<int, string> GetPortDictionary(string[] portName)
        {
            Dictionary<int, string> dicPortDictionary = new Dictionary<int, string>();
            dicPortDictionary.Add(ParseDigital(BL.AppStrings.appCommunicationUSB), BL.AppStrings.appCommunicationUSB);
            for (int i = 0; i < portName.Length; i++)
            {
               dicPortDictionary.Add(ParseDigital(portName[i]), portName[i]);
            }
           return dicPortDictionary;
        }

        /// <summary>
        /// Splits on runs of non-digits and parses the first non-empty piece: "COM12:" splits into
        /// "", "12", "" and gives 12. A name with no digits gives -1, and a digit run too large for
        /// int makes int.Parse throw.
        /// </summary>
        private int ParseDigital(string inputString)
        {
            System.Text.RegularExpressions.Regex rNonDigital = new Regex(@"[^0-9]+");
            string[] strArray = rNonDigital.Split(inputString);

            for (int i = 0; i < strArray.Length; i++)
            {
                if (strArray[i].Length > 0)
                   return int.Parse(strArray[i]);
            }
            return -1;
        }

        #endregion
        #region Locate Selected Port
        /// <summary>
        /// Compares numbers, not names; with no break the last matching item is selected, and the
        /// selection is untouched if none matches.
        /// </summary>
        private void LocateSelectedPort()
        {
            int length = comboBoxPort.Items.Count;
            for (int i = 0; i < length; i++)
            {
                string comPort = comboBoxPort.Items[i].ToString();
                if (this.ParseDigital(comPort) == BL.PDA.GetInstance().SelectedPortNumber)
                {
                    comboBoxPort.SelectedIndex = i;
                }

            }
        }

        /// <summary>
        /// Matches names ignoring case; the message appears only on HP WM6 when no item matches.
        /// </summary>
        private void LocateSelectedPort(string selectedPortName)
        {
            bool comPortFound = false;
            int length = comboBoxPort.Items.Count;
            for (int i = 0; i < length; i++)
            {
                string comPort = comboBoxPort.Items[i].ToString();
                if (string.Compare(comPort.ToLower(), selectedPortName.ToLower(), true) == 0)
                {
                    comboBoxPort.SelectedIndex = i;
                    comPortFound = true;
                }
            }
            if (comPortFound == false && BL.DeviceInfoController.IsHPWM6() == true)
            {
                MessageBox.Show(BL.AppStrings.appMsgHPWM6SelectedPort, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }

        #endregion


        #region Events
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // With no selection the PDA settings are left as they were and the form just closes.
            string selectedPort  = comboBoxPort.SelectedItem != null ? comboBoxPort.SelectedItem.ToString() : string.Empty;
            if (selectedPort != string.Empty)
            {
                BL.PDA.GetInstance().SelectedPortNumber = ParseDigital(selectedPort);
                // USB is recognised by a case-insensitive match with the USB entry's text, not by
                // its number.
                if (string.Compare(selectedPort,BL.AppStrings.appCommunicationUSB,true) == 0)
                {
                    BL.PDA.GetInstance().USBPortSelected = true;
                }
                else
                {
                    BL.PDA.GetInstance().USBPortSelected = false; 
                }
                if (BL.DeviceInfoController.IsHPWM6())
                {
                    // Saving the name lets the constructor reselect it through
                    // LocateSelectedPort(string) the next time the form opens.
                    BL.DeviceInfoController.WriteFile(BL.DeviceInfoController.HPWM6PortFileFullName, selectedPort);
                }
            }
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCommunication));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.labelCOMPort = new System.Windows.Forms.Label();
            this.comboBoxPort = new System.Windows.Forms.ComboBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // labelCOMPort
            resources.ApplyResources(this.labelCOMPort, "labelCOMPort");
            this.labelCOMPort.Name = "labelCOMPort";
            // comboBoxPort
            resources.ApplyResources(this.comboBoxPort, "comboBoxPort");
            this.comboBoxPort.Name = "comboBoxPort";
            // buttonOk
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // buttonCancel
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // FormCommunication
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.comboBoxPort);
            this.Controls.Add(this.labelCOMPort);
            this.Menu = this.mainMenu1;
            this.Name = "FormCommunication";
            this.ResumeLayout(false);
        }
        #endregion
    }
}

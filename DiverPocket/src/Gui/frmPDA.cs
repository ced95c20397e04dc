/*
 * Drives the main screen of the handheld application: a tab control with project settings, an
 * optional fieldwork plan, the connected diver (logger) and stored data series, all backed by
 * singleton controllers fetched in the constructor. The constructor wires controller events and
 * localisation. frmPDA_Load then closes the splash, checks the licence, binds and restores the
 * project list, and starts the keep-alive timer. Project controls write straight into
 * projectController.TempProject, while logger controls are filled by ReadLoggerSettings and
 * written back by ProgramDiver. Programmatic changes to the project combo are made with its
 * SelectedIndexChanged handler detached, and long operations or wireless use clear the PDA
 * keep-alive flag.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;

using DiverPocket.BL;
using System.Globalization;
using System.Drawing;
using System.Collections.Generic;

namespace DiverPocket.Gui
{

	/// <summary>
	/// Summary description for frmPDA.
	/// </summary>
	public class frmPDA : UII
	{

		private const int DeselectedIndexOfComboBoxProjectName = -1;
        /// <summary>
        /// Interval of the keep-alive timer in milliseconds, so a tick arrives every 30 seconds
        /// while the timer runs.
        /// </summary>
        private const int KEEPPROGRAMEALIVE = 30000;

		/// <summary>
		/// Singleton controllers fetched once in the constructor. The form keeps these references
		/// for its whole life and subscribes to events on some of them.
		/// </summary>
		private ProjectController projectController;
		private LoggerController loggerController;
		private DataController dataController;
		private ApplicationController appController;
		private SamplingMethodController samplingMethodController;
        private ZigBeeController zigBeeController;
        /// <summary>
        /// Six signal-strength images from embedded resources, indexed 0 to 5 by
        /// zigBeeController_DiverListComing. Slot 0 is also the fallback when the selected diver is
        /// not in an incoming list.
        /// </summary>
        private Bitmap[] m_signalBitmaps;
        /// <summary>
        /// Set by Activated and cleared by Deactivate. It starts false, so diver-list updates are
        /// ignored until the form is first activated.
        /// </summary>
        private bool m_showSignal;
        /// <summary>
        /// Holds the most recently created plot form so that frmPDA_Closing can close it when the
        /// main form closes.
        /// </summary>
        private frmPlot theFormPlot = null;

		private System.Windows.Forms.Button btnLoggerSettings;
		private System.Windows.Forms.Button btnLoggerMethod;
		private System.Windows.Forms.TextBox tbLoggerPercent;
		private System.Windows.Forms.TextBox tbLoggerAltitudeValue;
		private System.Windows.Forms.Label lblLoggerAltitude;
		private System.Windows.Forms.Label lblLoggerPressureRange;
		private System.Windows.Forms.Label lblLoggerBattery;
		private System.Windows.Forms.Label lblLoggerMemoryLeft;
		private System.Windows.Forms.Label lblLoggerPercent;
		private System.Windows.Forms.Label lblLoggerRate;
		private System.Windows.Forms.Label lblLoggerMethod;
		private System.Windows.Forms.Label lblLoggerType;
		private System.Windows.Forms.Label lblLoggerSerialNo;
		private System.Windows.Forms.TextBox tbLoggerLocation;
		private System.Windows.Forms.Label lblLoggerLocation;
		private System.Windows.Forms.Label lblLoggerStatus;
		private System.Windows.Forms.ComboBox cboLoggerRateUnit;
		private System.Windows.Forms.ComboBox cboLoggerMethod;
		private System.Windows.Forms.StatusBar statusBarLogger;
		private System.Windows.Forms.TextBox tbLoggerRateValue;
		private System.Windows.Forms.ColumnHeader chSerialNo;
		private System.Windows.Forms.ColumnHeader chDataSeriesID;
		private System.Windows.Forms.ColumnHeader chDataLogger;
		private System.Windows.Forms.ColumnHeader chDataDateTime;
		private System.Windows.Forms.DataGridTextBoxColumn dgdStationY;
		private System.Windows.Forms.ProgressBar barProcess;
		private System.Windows.Forms.DataGridTextBoxColumn dgdStationLocation;
		private System.Windows.Forms.DataGridTextBoxColumn dgdStationX;
		private System.Windows.Forms.ColumnHeader chDataSelect;
		private System.Windows.Forms.CheckBox ckbDataSelectAll;
		private System.Windows.Forms.Button btnDataPlot;
		private System.Windows.Forms.Button btnDataDelete;
		private System.Windows.Forms.Button btnLoggerProgram;
		private System.Windows.Forms.Button btnLoggerData;
		private System.Windows.Forms.Button btnDataExport;
		private System.Windows.Forms.Button btnLoggerPlot;
		/// <summary>
		/// Checkbox list of data series for the current project, filled by PopulateLoggerListView.
		/// Its column order matches the sub-item order that the Data tab handlers read back by
		/// index.
		/// </summary>
		private System.Windows.Forms.ListView lviDataLogger;
		private System.Windows.Forms.Button btnLoggerStartStop;
		private System.Windows.Forms.MenuItem mnuApplicationExit;
		private System.Windows.Forms.MenuItem mnuReadSettingsData;
		private System.Windows.Forms.MenuItem mnuSettingsOnly;
		private System.Windows.Forms.MenuItem mnuSperator;
		private System.Windows.Forms.MenuItem mnuReadActualData;
		private System.Windows.Forms.MenuItem mnuApplicationSeperator2;
		private System.Windows.Forms.Button btnProjectFolderBrowser;
		private System.Windows.Forms.Button btnProjectNew;
		private System.Windows.Forms.TabControl tabControlSettings;
		private System.Windows.Forms.TabPage tabPageProject;
		private System.Windows.Forms.Label lblDefaultSettings;
		private System.Windows.Forms.Button btnProjectDelete;
		private System.Windows.Forms.Button btnProjectSave;
		/// <summary>
		/// Bound in InitialComboBoxProject to a name-sorted view of the project table.
		/// SelectedValue is the project ID and the shown text is the project name.
		/// </summary>
		private System.Windows.Forms.ComboBox cboProjectName;
		private System.Windows.Forms.Label lblProjectName;
		private System.Windows.Forms.ComboBox cboNameFormat3;
		private System.Windows.Forms.ComboBox cboNameFormat2;
		private System.Windows.Forms.ComboBox cboNameFormat1;
		private System.Windows.Forms.ComboBox cboPort;
		private System.Windows.Forms.ComboBox cboFileType;
		private System.Windows.Forms.Label lblProjectFolder;
		private System.Windows.Forms.TextBox tbProjectFolder;
		private System.Windows.Forms.CheckBox ckbAutoExport;
		private System.Windows.Forms.Label lblFileType;
		private System.Windows.Forms.Label lblFileName;
		private System.Windows.Forms.TabPage tabPageLogger;
		private System.Windows.Forms.Label lblLoggerAltitudeUnitValue;
		private System.Windows.Forms.Label lblLoggerSeiralNoValue;
		private System.Windows.Forms.Label lblLoggerPressureRangeValue;
		private System.Windows.Forms.Label lblLoggerBatteryValue;
		private System.Windows.Forms.Label lblLoggerMemoryLeftValue;
		private System.Windows.Forms.Button btnLoggerActual;
		private System.Windows.Forms.Button btnLoggerCalibrate;
		private System.Windows.Forms.TabPage tabPageData;
		private System.Windows.Forms.MenuItem mnuApplicationAbout;
		private System.Windows.Forms.MenuItem mnuApplicationCompactDB;
		private System.Windows.Forms.MenuItem mnuApplicationSeperator1;
		private System.Windows.Forms.MenuItem mnuApplication;
		private System.Windows.Forms.DataGridTableStyle dgdStationTableStyle;
		private System.Windows.Forms.ContextMenu cmnuRead;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.Label lblLoggerPressureRangeUnit;
		private System.Windows.Forms.MenuItem mnuUnits;
        private System.Windows.Forms.Button btnWireless;
        /// <summary>
        /// Shows the signal image chosen from m_signalBitmaps. It is made visible only while
        /// wireless is in use.
        /// </summary>
        private System.Windows.Forms.PictureBox picSignalStrength;
		private MenuItem menuItemLanguage;
		/// <summary>
		/// Holds the fast sample rate controls. cboLoggerMethodValueChanged shows it only for
		/// averaging sampling methods.
		/// </summary>
		private Panel panelFastRate;
		private ComboBox comboBoxFastRateUnit;
		private TextBox textBoxFastRateValue;
		private Label labelFastSampleRate;
		/// <summary>
		/// Logger action buttons. ReadDataOnly hides the whole panel during a download, so no other
		/// diver action can be started meanwhile.
		/// </summary>
		private Panel panelButtons;
		private Panel panelControls;
		private Label lblRecordInterval;
		private PictureBox picFennovik;
		private MenuItem menuItemCommunication;
		private Button buttonShowDiverList;
		private RadioButton radioButtonSummerTime;
		private RadioButton radioButtonWinterTime;
		private RadioButton radioButtonSystemTime;
		private Label labelProjectTimeSettings;
        /// <summary>
        /// Placed at run time under the progress bar by ReadDataOnly, and shown only while a
        /// download is running.
        /// </summary>
        private Button btnCancelDataDownload;
		/// <summary>
		/// Builds the controls, drops the fieldwork plan tab when that feature is off, fetches the
		/// controllers and subscribes to their events, then applies the current language. Any
		/// exception is reported in a message box and construction still completes, so the form can
		/// open with parts left unset.
		/// </summary>
		public frmPDA()
		{

			// The wait cursor covers controller start-up and language loading. The finally block
			// puts the default cursor back even when an error is shown.
			Cursor.Current = Cursors.WaitCursor;

			try
			{
                checkScreenSize();


				//
				// Required for Windows Form Designer support
				//



				InitializeComponent();

                btnWireless.Visible = false;
                // Any exception from the tab removal is swallowed here, so a failure leaves the
                // tab in place and construction carries on.
                try
                {
                    // check whether support fieldwork plan  , if not, remove it firstly for missing resource file.
                    if (!ApplicationController.IsSupportFieldWorkPlan)
                    {
                        // The handler is detached while the fieldwork plan tab is removed, so the
                        // index change does not run tab logic during construction.
                        tabControlSettings.SelectedIndexChanged -= new EventHandler(tabControlSettings_SelectedIndexChanged);
                        // GetIndexOfTabPage returns -1 for a page that is not present, and
                        // RemoveAt(-1) then throws into the empty catch below.
                        tabControlSettings.TabPages.RemoveAt(GetIndexOfTabPage(tabPageFWP));
                        tabControlSettings.SelectedIndexChanged += new EventHandler(tabControlSettings_SelectedIndexChanged);
                    }
                }
                catch (Exception)
                {
                }

                // It stays detached until frmPDA_Load has filled the combo box and restored the
                // last project.
                this.cboProjectName.SelectedIndexChanged -= new EventHandler(this.cboProjectName_SelectedIndexChanged);

                // The wireless controller and the signal images are prepared here, before any code
                // subscribes to DiverListComing, so the handler finds the bitmaps already loaded.
                zigBeeController = DiverPocket.BL.ZigBeeController.GetInstance();
                LoadSignalBitmaps();

				projectController = ProjectController.GetInstance();
				// All three handlers share the one event, and each reacts only to its own flag on
				// the arguments (Modified, IsNew or IsInvalidFolder). They run in the order added.
				// The first two pass the user's choice back through e.PDADialogResult.
				projectController.EventProject += new ProjectEventHandler(this.OnProjectChanging_Changed);
				projectController.EventProject += new ProjectEventHandler(this.OnProjectChanging_New);
				projectController.EventProject += new ProjectEventHandler(this.OnProjectChanging_Saving);

				loggerController = LoggerController.GetInstance();

				// Download progress from both the logger and the data controller drives the same
				// barProcess control.
				loggerController.Downloading += new DownloadEventHandler(this.loggerController_EventProcessBar);

				dataController = DataController.GetInstance();
				dataController.Downloading += new DownloadEventHandler(this.dataController_EventProcessBar);

				appController = ApplicationController.GetInstance();

				samplingMethodController = SamplingMethodController.GetInstance();							

				
				// The language list is loaded before the current language is asked for. The menus,
				// column headers and tabs are registered before updateLanguage so that the
				// localised texts can be applied to them.
				LoadLanguageList();
				Language lan =LanguageController.GetInstance().GetCurrentLanguage();
				this.AddMenusToDictionary();
				this.AddColumnHeadersToDictionary();
				this.AddTabsToDictionary();
				// With a null language, AddLanguageMenus still adds one item per language but
				// checks none, and the culture below is not changed.
				AddLanguageMenus(lan);
                if (lan != null)
                {
                    AppStrings.Culture = new CultureInfo(lan.Extension);
                    updateLanguage(lan.Extension);
                }

				// Fetched after the language set-up. The load, download, delete and close paths
				// call RefreshProjectSettings on it.
				timeSeriesController = TimeSeriesSychController.GetInstance();

                // The nearly-full database warning only informs; start-up continues whatever the
                // user clicks.
                if (appController.isDBAlmostFull())
                {
                    string strMsg = AppStrings.appMsgDatabase90reached;
                   
                    MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                }

			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
				// Construction errors are shown by kind, from the most specific exception type to
				// the general one, and the form is still handed back to its creator.
				ResourceManagerWrapper.ShowCommunicationError(cex.Message);				
			}

			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}

			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);				
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

        /// <summary>
        /// Handles each diver list pushed by the wireless controller and shows the signal strength
        /// of the currently selected diver.
        /// </summary>
        private void zigBeeController_DiverListComing(object sender, UnpackedDiverListEventArgs e)
                {
            try
            {
                    // Signal updates are ignored while the form is deactivated (see
                    // frmPDA_Deactivate and frmPDA_Activated).
                    if (!m_showSignal)
                    {
                        return;
                    }

                    // Lists that arrive while wireless is not in use leave the picture unchanged.
                    if (zigBeeController.IsZigBeeInUse())
                    {
                        // Falls back to the empty-signal bitmap when the selected diver is missing
                        // from the incoming list or the list is empty.
                        Bitmap signalBitmap = m_signalBitmaps[0];
                        if (e.DiverList.Length > 0)
                        {
                            int lenghtOfDivers = e.DiverList.Length;
                            for (int i = 0; i < lenghtOfDivers; ++i)
                            {
                                string addressIEEE = e.DiverList[i].AddressIEEE;
                                // IEEE addresses are compared case-insensitively. If the address
                                // appears more than once, the last match wins.
                                if (String.Compare(addressIEEE, zigBeeController.SelectedUnpackedRadioDiverPair.AddressIEEE, true) == 0)
                                {
                                    int strength = e.DiverList[i].StrengthOfSignal;

                                    // Maps signal strength onto the six bitmaps in 20-point steps,
                                    // rounding up. 0 gives 0, 1..20 give 1, 45 gives 64/20 = 3,
                                    // 81..100 give 5. Values above 100 would index past the array.
                                    signalBitmap = m_signalBitmaps[(strength + 19) / 20]; // completly up to the 20er ranges
                                }
                            }
                        }

                        // The chosen image can be the empty-signal one. RefreshSingnalPicture does
                        // the thread marshalling, so this handler may be entered on any thread.
                        RefreshSingnalPicture(signalBitmap);
                    }
            }
            catch (Telnetia.Exceptions.BL.CommunicationException cex)
            {
                ResourceManagerWrapper.ShowCommunicationError(cex.Message);
            }

            catch (Telnetia.Exceptions.BL.DataBLException dex)
            {
                ResourceManagerWrapper.ShowDBError(dex.Message);
            }

            catch (Exception ex)
            {
                ResourceManagerWrapper.ShowCommonError(ex.Message);
            }
		}

		/// <summary>
		/// Loads the Strength-0 to Strength-5 bitmaps from the assembly's embedded resources. Each
		/// resource name is the assembly's simple name followed by .BL.Pictures.Strength-N.bmp. A
		/// missing resource makes GetManifestResourceStream return null and the Bitmap constructor
		/// fail; the error is shown and the slots after it stay null.
		/// </summary>
		private void LoadSignalBitmaps()
		{
			try
			{
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // The array is allocated before any image is read, so it has six slots even when a
                // load fails part way.
                m_signalBitmaps = new Bitmap[6];                
                m_signalBitmaps[0] = new Bitmap(assembly.GetManifestResourceStream(assembly.GetName().Name + ".BL.Pictures.Strength-0.bmp"));                
                m_signalBitmaps[1] = new Bitmap(assembly.GetManifestResourceStream(assembly.GetName().Name + ".BL.Pictures.Strength-1.bmp"));                
                m_signalBitmaps[2] = new Bitmap(assembly.GetManifestResourceStream(assembly.GetName().Name + ".BL.Pictures.Strength-2.bmp"));                
                m_signalBitmaps[3] = new Bitmap(assembly.GetManifestResourceStream(assembly.GetName().Name + ".BL.Pictures.Strength-3.bmp"));                
                m_signalBitmaps[4] = new Bitmap(assembly.GetManifestResourceStream(assembly.GetName().Name + ".BL.Pictures.Strength-4.bmp"));                
                m_signalBitmaps[5] = new Bitmap(assembly.GetManifestResourceStream(assembly.GetName().Name + ".BL.Pictures.Strength-5.bmp"));
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
		}

        private void RefreshSingnalPicture(Bitmap signalBitmap)
        {
            try
            {
                // The diver list event can be raised off the UI thread, so the picture update is
                // marshalled back through Invoke.
                if (this.InvokeRequired)
                {
                    // The method group becomes a delegate that re-enters this method on the UI
                    // thread, where InvokeRequired is false and the image is set. Invoke waits
                    // until that is done.
                    RefreshSignalPictureDelegate refreshPicture = RefreshSingnalPicture;
                    base.Invoke(refreshPicture, signalBitmap);
                }
                else
                {
                    picSignalStrength.Image = signalBitmap;
                }

            }
            catch (Exception ex)
            {
                ResourceManagerWrapper.ShowCommonError(ex.Message);
            }
        }
		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				// Painting is suppressed while the splash screen is still assigned, so the form
				// does not draw over it.
				if (splash != null)
				{
					return;
				}
				// After CloseSplash clears the field, normal painting resumes on the next paint
				// message.
				base.OnPaint (e);
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
		}

		/// <summary>
		/// Background counterpart of OnPaint, with the same splash check, so neither layer is drawn
		/// over the splash.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			try
			{
				if (splash != null)
				{
					return;
				} 
				base.OnPaintBackground (e);
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
		}

        /// <summary>
        /// Set from outside through the Splash property and cleared by CloseSplash. OnPaint and
        /// OnPaintBackground skip drawing while it is non-null.
        /// </summary>
        private frmSplashScreen splash = null;
        /// <summary>
        /// Fetched in the constructor. It is asked to reload project settings after downloads,
        /// deletions, project restore and closing.
        /// </summary>
        private TimeSeriesSychController timeSeriesController;
        /// <summary>
        /// Created in frmPDA_Load after the licence check and project restore. When the licence
        /// check closes the form, no timer is created.
        /// </summary>
        private Timer m_keepProgramAlive;

        /// <summary>
        /// Write-only. The form reads the splash only through the field.
        /// </summary>
        public frmSplashScreen Splash
        {
            set {splash = value;}
        }

        /// <summary>
        /// Closes the splash screen once. A second call finds the field null and returns.
        /// </summary>
        private void CloseSplash()
        {
            if (splash == null)
            {
                return;
            }
            // KillMe is invoked on the splash screen's own thread before it is disposed.
            splash.Invoke(new EventHandler(splash.KillMe));
            // Invoke waits until KillMe has run on the splash thread, so Dispose comes after the
            // splash has finished.
            splash.Dispose();
            splash = null;
        }

		/// <summary>
		/// Runs the start-up sequence once the form loads: splash, device ID file, licence, project
		/// list and last project, logger method list, keep-alive timer, and the fieldwork plan
		/// view. The project combo is bound and restored with its handler detached and only then
		/// re-attached, so restoring the selection does not load the project through the handler as
		/// well.
		/// </summary>
		private void frmPDA_Load(object sender, System.EventArgs e)
        {
            
            // The splash is closed first, so that OnPaint and OnPaintBackground draw the form
            // again.
            CloseSplash();

            Cursor.Current = Cursors.Default;

			// The device ID file is written once and kept on later starts.
			string path = DeviceInfoController.GetAppPath() + "\\UUIDInformation.txt";

			if (!File.Exists(path))
			{
				// write into file
				string ids = DeviceInfoController.GetDeviceID();
				DeviceInfoController.WriteFile(path,ids);
			}
            
            // Without a valid licence in the registry, the licence dialog decides whether start-up
            // continues. The return skips everything below, including the timer.
            LicenseController controller = LicenseController.GetInstance();
            if (!controller.HasValidLicenseInRegistry())
            {
                frmLicense licenseForm = new frmLicense();
                DialogResult result = licenseForm.ShowDialog();
                licenseForm.Dispose();
                // Any result other than Yes (a valid key) closes the application.
                if (result != DialogResult.Yes)
                {
                    this.Close();
                    return;
                }
            }
            
            this.Text = ResourceManagerWrapper.ApplicationTitle;
                        
            // Removing a handler that is not attached does nothing, so this second detach holds
            // whatever state the constructor left.
            cboProjectName.SelectedIndexChanged -= new EventHandler(this.cboProjectName_SelectedIndexChanged);

			// Binding the data source selects the first row by itself. With the handler detached,
			// that selection does not load a project.
			InitialComboBoxProject();

			int lastProjectID = appController.GetLastProjectID();
			if (lastProjectID >= 0)
			{
				// Restores the last used project only when a valid ID was stored.
				cboProjectName.SelectedValue = lastProjectID;
			}
			
			cboProjectName.SelectedIndexChanged += new EventHandler(this.cboProjectName_SelectedIndexChanged);        

			tabControlSettings.SelectedIndex = this.GetIndexOfTabPage(this.tabPageProject);
			// The project tab is already selected, so setting the index raises no event; the tab logic
			// is run here to load the restored project, or to ask for one when there is none.
			tabControlSettings_SelectedIndexChanged(this, EventArgs.Empty);
			
			// Until a diver is read, the method list holds the category None; ReadLoggerSettings
			// swaps in the list for the connected diver's category. Rows show gui_name and carry
			// short_name as SelectedValue.
			cboLoggerMethod.DataSource =  samplingMethodController.LoadMethodList(MethodListCategory.None);				
			cboLoggerMethod.DisplayMember = "gui_name";			
			cboLoggerMethod.ValueMember = "short_name";

            // Run after the project restore, so the time series controller sees the selected
            // project.
            timeSeriesController.RefreshProjectSettings();

            // create the timer that keeps backlight alive, even though we cannot send notify message to the program.
            m_keepProgramAlive = new Timer();
            m_keepProgramAlive.Enabled = true;
            m_keepProgramAlive.Interval = KEEPPROGRAMEALIVE;
            // The timer keeps ticking for the life of the form. Whether a tick does anything is
            // decided by the PDA flag in m_keepProgramAlive_Tick.
            m_keepProgramAlive.Tick += new EventHandler(this.m_keepProgramAlive_Tick);
			// Non-pro builds get the logger write controls disabled here. SetControlsForVersion
			// can only turn controls off.
			this.SetControlsForVersion(ApplicationController.IsProVersion);

            // Subscribed to a singleton; frmPDA_Closing removes the same handler again.
            DiverPocket.BL.IncompleteDataController.GetInstance().AskForTypeId += new IncompleteDataController.DoAskForTypeIdEvent(frmPDA_AskForTypeId);

            // The communication menu is enabled only on the device types tested here, and the flag
            // is also stored on the wireless controller.
            zigBeeController.MenuItemCommunicationNeeded = DeviceInfoController.IsHPWM6() || DeviceInfoController.IsArcher();
            this.menuItemCommunication.Enabled = this.zigBeeController.MenuItemCommunicationNeeded;
                       
            if (ApplicationController.IsSupportFieldWorkPlan)
            {
                this.picFennovik.Image = this.imageListMain.Images[1];
                this.picFennovik.BringToFront();
                this.picFennovik.Visible = true;
                // Both DoEvents calls let the cursor change be drawn around the location list
                // fill.
                if (FieldWorkPlanController.Instance().ExistFieldWorkPlan)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    Application.DoEvents();
                    FieldWorkPlanController.Instance().PopulateLocationOfFieldWorkPlan(this.listViewLocation, this.imageListLocation);
                    Cursor.Current = Cursors.Default;
                    Application.DoEvents();
                }
                else
                {
                    // Without a fieldwork plan, navigation and report export are disabled.
                    if (!FieldWorkPlanController.Instance().CreateFieldWorkPlan())
                    {
                        buttonNext.Enabled = false;
                        this.buttonExportCSV.Enabled = false;
                        this.buttonExportDawaco.Enabled = false;
                    }
                }
            }
            else
            {
                this.picFennovik.Image = this.imageListMain.Images[0];
                this.picFennovik.BringToFront();
                this.picFennovik.Visible = true;
            }
		}


        /// <summary>
        /// Shows the user-type dialog when IncompleteDataController raises AskForTypeId, with the
        /// main form sent to the back so the modal dialog is on top. The dialog is disposed in
        /// finally, so it is released even when ShowDialog throws.
        /// </summary>
        private void frmPDA_AskForTypeId()
        {
            Language lan = LanguageController.GetInstance().GetCurrentLanguage();
            FormAskForUser formAskUserType = new FormAskForUser(lan.Extension);
            try
            {
                this.SendToBack();
                // DoEvents lets the z-order change take effect before the dialog is brought
                // forward and shown.
                Application.DoEvents();
                formAskUserType.BringToFront();
                formAskUserType.ShowDialog();
            }
            catch (Telnetia.Exceptions.BL.CustomBLExpcetion cex)
            {
                ResourceManagerWrapper.ShowCustomError(cex.Message);
            }
            catch (Exception ex)
            {
                ResourceManagerWrapper.ShowCommonError(ex.Message);
            }
            finally
            {
                formAskUserType.Dispose();
                Cursor.Current = Cursors.Default;
            }
        }


        /// <summary>
        /// Runs every KEEPPROGRAMEALIVE milliseconds. Exports, downloads and wireless use clear
        /// CouldRunKeepProgramAlive, so the keep-alive call is skipped while they are active.
        /// </summary>
        private void m_keepProgramAlive_Tick(object sender, System.EventArgs e)
        {
            try
            {
                if (PDA.GetInstance().CouldRunKeepProgramAlive)
                {
                    PDA.KeepProgramAlive();
                }
            }
            catch (Exception ex)
            {
                ResourceManagerWrapper.ShowCommonError(ex.Message);
            }
        }
        
		/// <summary>
		/// Tells the user there is no project and opens the new project dialog. CreateNewProject
		/// returns without the dialog when CheckProject fails, and the dialog can be left without a
		/// name, so the list may still be empty afterwards.
		/// </summary>
		private void AutoCreateProject()
		{			
			string strMsg = AppStrings.appMsgNoProject;							
			MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);	
          						
			this.CreateNewProject();
			// If the user creates no project, the project UI is still filled from the current
			// temporary project.
			if (cboProjectName.Items.Count == 0)
			{
				this.FillProjectUI();
			}
		}		
		private int GetIndexOfTabPage(TabPage tabPage)
		{
			// Pages are matched by name, and -1 is returned when the page is not present, for
			// example after the fieldwork plan tab is removed.
			int nIndex = -1;
			int nMax = tabControlSettings.TabPages.Count;
			for (int i = 0; i < nMax; ++i)
			{
				// The loop has no break, so if two pages shared a name the later index would be
				// returned. The designer gives each page its own name.
				if (tabControlSettings.TabPages[i].Name == tabPage.Name)
				{
					nIndex = i;
				}
			}

			return nIndex;
		}

		/// <summary>
		/// Gates every tab except Project on a loaded project. Leaving for Logger, Data or the
		/// fieldwork plan tab needs CheckProject to pass and at least one project in the list.
		/// Otherwise the user is asked to create one when there is none, and the selection is
		/// pushed back to the project tab. Entering the project tab loads the selected project, or
		/// starts project creation if the list is empty.
		/// </summary>
		private void tabControlSettings_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				int nIndex = tabControlSettings.SelectedIndex;
				if (nIndex == this.GetIndexOfTabPage(this.tabPageProject))
				{
					// Project Tab
					if (cboProjectName.Items.Count == 0)
					{
						this.AutoCreateProject();							
					}
					else
					{
						LoadProjectSettings();	
					}

				}
				else
				{
					if (nIndex == this.GetIndexOfTabPage(this.tabPageLogger))
					{
						// Logger Tab
						if (projectController.CheckProject() && cboProjectName.Items.Count != 0)
						{
							// Opening the logger tab shows it empty. Values appear only after the
							// diver is read with one of the logger buttons.
							this.ClearLoggerTab();
						}
						else
						{
							if (cboProjectName.Items.Count == 0)
							{
								this.AutoCreateProject();							
							}
							// Falls back to the project tab without re-entering this handler.
							tabControlSettings.SelectedIndexChanged -= new EventHandler(tabControlSettings_SelectedIndexChanged);
							// Index 0 is the project tab, the first page added in
							// InitializeComponent.
							tabControlSettings.SelectedIndex = 0;
							tabControlSettings.SelectedIndexChanged += new EventHandler(tabControlSettings_SelectedIndexChanged);
						}
					}
					else
					{
						if (nIndex == this.GetIndexOfTabPage(this.tabPageData))
						{
							// Data Tab
							if (projectController.CheckProject() && cboProjectName.Items.Count != 0)
							{
								// ResetTabData reloads the series list for the current project
								// from the database and clears all check marks.
								this.ResetTabData();
							}
							else
							{
								if (cboProjectName.Items.Count == 0)
								{
									this.AutoCreateProject();							
								}
								tabControlSettings.SelectedIndexChanged -= new EventHandler(tabControlSettings_SelectedIndexChanged);
								tabControlSettings.SelectedIndex = 0;
								tabControlSettings.SelectedIndexChanged += new EventHandler(tabControlSettings_SelectedIndexChanged);
							}
						}
							
						else
						{
							// When the fieldwork plan tab was removed in the constructor, this
							// index is -1. It never equals SelectedIndex, so the branch does not
							// match.
							if (nIndex == this.GetIndexOfTabPage(this.tabPageFWP))
							{
								if (projectController.CheckProject() && cboProjectName.Items.Count != 0)
								{
									if (FieldWorkPlanController.Instance().ExistFieldWorkPlan)
									{
										FieldWorkPlanController.Instance().PopulateLocationOfFieldWorkPlan(this.listViewLocation, this.imageListLocation);
									}
									else
									{
										// Without a plan the Next button is disabled, as
										// frmPDA_Load does when plan creation fails.
										buttonNext.Enabled = false;
									}
								}
								else
								{
									if (cboProjectName.Items.Count == 0)
									{
										this.AutoCreateProject();
									}
									tabControlSettings.SelectedIndexChanged -= new EventHandler(tabControlSettings_SelectedIndexChanged);
									tabControlSettings.SelectedIndex = 0;
									tabControlSettings.SelectedIndexChanged += new EventHandler(tabControlSettings_SelectedIndexChanged);
								}
							}

						}

					}
				}
			
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
		}

		/// <summary>
		/// Exports every checked series after a Yes answer. Free space is checked before each item,
		/// so a shortage stops the loop with earlier exports kept. An exception also ends the loop,
		/// and the finally block hides the status bar and allows keep-alive again.
		/// </summary>
		private void btnDataExport_Click(object sender, System.EventArgs e)
		{
			string strMsg = AppStrings.appMsgExport;
			DialogResult answer = MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question  , MessageBoxDefaultButton.Button1);

			// This return comes before the keep-alive flag is cleared, so a No answer leaves the
			// flag untouched.
			if (answer != DialogResult.Yes)
			{
				return;	
			}
            // Keep-alive is suspended during the export and re-enabled in finally.
            DiverPocket.BL.PDA.GetInstance().CouldRunKeepProgramAlive = false; 	

			strMsg = AppStrings.appStatusBarExporting;
			statusBarLogger.Text = strMsg;
			statusBarLogger.BringToFront();
			statusBarLogger.Visible = true;

			try
			{	
				foreach (ListViewItem clvItem in lviDataLogger.Items) 
				{
					if (dataController.HasEnoughSpace() == false)
					{
						strMsg = AppStrings.appMsgNotEnoughSpace;
						MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information  , MessageBoxDefaultButton.Button1);
						break;
					}
					if (clvItem.Checked)
					{
						// Sub-item 4 is the data series ID. Sub-item 0 is the empty checkbox text,
						// followed by name, date/time and serial number (see
						// PopulateLoggerListView).
						int intDataSeriesID = Convert.ToInt32(clvItem.SubItems[4].Text, 10);
						// The bar restarts at 0 for each series and is hidden again after it.
						barProcess.Value = 0;
						barProcess.BringToFront();
						barProcess.Visible = true;						
						dataController.ExportDataSeries(intDataSeriesID);
						barProcess.Visible = false;
					}
				}
			}
			catch (Telnetia.Exceptions.BL.CustomBLExpcetion cex)
			{
				ResourceManagerWrapper.ShowCustomError(cex.Message);						
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);		
	
			}
			finally
			{
				statusBarLogger.Visible = false;
                DiverPocket.BL.PDA.GetInstance().CouldRunKeepProgramAlive = true; 	
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Starts or stops the diver. The action is chosen by comparing the button text with the
		/// localised start string that ReadLoggerSettings put on it. Either way the settings are
		/// read back afterwards, which refreshes the status, the button text and tbLoggerLocation.
		/// A start or stop note is then added to the fieldwork plan with that location and the
		/// serial number.
		/// </summary>
		private void btnLoggerStartStop_Click(object sender, System.EventArgs e)
		{			
			try
			{	
				// Guards against a different diver having been connected since the settings shown
				// were read.
				if (loggerController.GetSerialNumber().Equals(this.lblLoggerSeiralNoValue.Text) == false)
				{
					string strMsg = AppStrings.appMsgDifferentDiver;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				}
				else
				{
				    if (btnLoggerStartStop.Text == AppStrings.appBtnLoggerStart)
				    {
						// The unit check happens before the start dialog opens, so a rejected unit
						// never reaches frmStartLogger.
						if (!samplingMethodController.IsValidSamplingUnit(this.loggerController.SampleRate, this.loggerController.IsCTDDiver()))
						{
							string strMsg = AppStrings.appMsgIsValidSamplingUnitCTDDiver;
							MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
						}
						else
						{
							Language lan =LanguageController.GetInstance().GetCurrentLanguage();
							frmStartLogger frmStart = new frmStartLogger(lan.Extension);
							if (frmStart.ShowDialog() == DialogResult.OK)
							{
								this.ReadLoggerSettings();
                                // ReadLoggerSettings resets the cursor in its finally block, so
                                // the wait cursor is set again for the note. The outer finally
                                // restores it.
                                Cursor.Current = Cursors.WaitCursor;
                                FieldWorkPlanController.Instance().AddStartStopNote(AppStrings.appLblLoggerStatusStarted.ToLower(), this.tbLoggerLocation.Text.Trim(), loggerController.GetSerialNumber());
							}
							// The start dialog is disposed after either answer.
							frmStart.Dispose();
						}
				    }
				    else
				    {
					    string strMsg = AppStrings.appMsgStopLogger;
					    DialogResult answer = MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question  , MessageBoxDefaultButton.Button1);
					    if (answer == DialogResult.Yes)
					    {
						    loggerController.StopLogger();
						    this.ReadLoggerSettings();
                            Cursor.Current = Cursors.WaitCursor;
                            FieldWorkPlanController.Instance().AddStartStopNote(AppStrings.appLblLoggerStatusStopped.ToLower(), this.tbLoggerLocation.Text.Trim(), loggerController.GetSerialNumber());

					    }
				    }
				}				
			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
				ResourceManagerWrapper.ShowCommunicationError(cex.Message);				
			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);		
	
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Binds the project combo to a view of the project table sorted by name. Column 0 supplies
		/// the value (project ID) and column 1 the shown name. Index 0 is therefore the first
		/// project in name order, which btnProjectDelete_Click selects after a delete.
		/// </summary>
		private void InitialComboBoxProject()
		{
			DataTable dt = projectController.GetProjectList();
			
			DataView dvProject  = new DataView(dt);
			dvProject.Sort = dt.Columns[1].ColumnName;

			cboProjectName.ValueMember = dt.Columns[0].ToString();
			cboProjectName.DisplayMember = dt.Columns[1].ToString();
			cboProjectName.DataSource = dvProject;
		}	


		/// <summary>
		/// Reads the diver's settings, makes sure the logger location is in the fieldwork plan,
		/// then downloads its data. The &amp;&amp; short-circuits, so a failed read skips both the
		/// plan update and the download.
		/// </summary>
		private void btnLoggerData_Click(object sender, System.EventArgs e)
		{					
			try
			{
                // Keep-alive is suspended during the read and download.
                DiverPocket.BL.PDA.GetInstance().CouldRunKeepProgramAlive = false; 
				if (this.ReadLoggerSettings() && RunOrNotForFieldWorkPlan())
				{
					ReadDataOnly();	
				}
                DiverPocket.BL.PDA.GetInstance().CouldRunKeepProgramAlive = true; 
			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
				ResourceManagerWrapper.ShowCommunicationError(cex.Message);				
			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}
			catch (FileContentErrorException fileError)
			{
				ResourceManagerWrapper.ShowDataFileError(fileError.PartOfError);
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);		
	
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Adds the logger location as a monitoring point when a fieldwork plan exists and has no
		/// point of that name. bRun is never changed, so the caller's condition depends on the
		/// settings read alone.
		/// </summary>
		private bool RunOrNotForFieldWorkPlan()
		{
			bool bRun = true;
			if (ApplicationController.IsSupportFieldWorkPlan && FieldWorkPlanController.Instance().ExistFieldWorkPlan)
			{
				string loggerLocation = this.tbLoggerLocation.Text.Trim();
				if (FieldWorkPlanController.Instance().GetMonitoringPointByName(loggerLocation) == null)
				{
					FieldWorkPlanController.Instance().AddMonitoringPoint2WorkPlan(loggerLocation);
				}
			}

			return bRun;
		}

		/// <summary>
		/// Loads the project the user picked, or starts project creation when the list is empty,
		/// then makes sure a fieldwork plan exists and re-reads it. LoadProjectSettings can put the
		/// selection back to the current project when loading is refused.
		/// </summary>
		private void cboProjectName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (cboProjectName.Items.Count == 0)
			{
				this.CreateNewProject();										
			}
			else
			{
				this.LoadProjectSettings();												
			}

            if (ApplicationController.IsSupportFieldWorkPlan && !FieldWorkPlanController.Instance().ExistFieldWorkPlan)
            {
                FieldWorkPlanController.Instance().CreateFieldWorkPlan();
            }

            // The location list is emptied before the plan is re-read, so entries from the
            // previous project do not remain.
            this.listViewLocation.Items.Clear();
            FieldWorkPlanController.Instance().ReadFieldWorkPlan();
		}

		/// <summary>
		/// Opens the new project dialog once CheckProject allows it. The name comes back through
		/// the dialog's Creating event, handled by frmNewProject_eventProjectName, which does the
		/// actual creating and saving.
		/// </summary>
		private void CreateNewProject()
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{				
				// Detached while CheckProject runs, so a change of the combo selection during the
				// check does not load a project.
				cboProjectName.SelectedIndexChanged -= new EventHandler(this.cboProjectName_SelectedIndexChanged);
			
				if (!projectController.CheckProject())
				{
					// Re-attached before returning, so a refused check leaves the combo handler in
					// place.
					cboProjectName.SelectedIndexChanged += new EventHandler(this.cboProjectName_SelectedIndexChanged);
					return;
				}

				cboProjectName.SelectedIndexChanged += new EventHandler(this.cboProjectName_SelectedIndexChanged);

                Language lan =LanguageController.GetInstance().GetCurrentLanguage();
                frmNewProjectName newProject = new frmNewProjectName(lan.Extension);
				newProject.Creating += new NewProjectNameEventHandler(frmNewProject_eventProjectName);
				newProject.ShowDialog();
				newProject.Dispose();
			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
				ResourceManagerWrapper.ShowCommunicationError(cex.Message);				
			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Receives the name from the new project dialog. An empty name only refreshes the project
		/// controls. Otherwise the project is created, saved (which selects it in the combo) and
		/// loaded, with the combo handler detached until the end.
		/// </summary>
		private void frmNewProject_eventProjectName(string strProjectName)
		{

			// An empty name means no project was created.
			if (strProjectName.Equals(""))
			{
				this.FillProjectUI();
			}
			else
			{
				// Kept detached so that selecting the new project in SaveProject does not reload
				// the settings a second time.
				cboProjectName.SelectedIndexChanged -= new EventHandler(this.cboProjectName_SelectedIndexChanged);

				// CreateProject is followed by SaveProject, which on success refreshes the combo
				// and selects the current project ID.
				projectController.CreateProject(strProjectName);	
				this.SaveProject();	

				this.LoadProjectSettings();												

				cboProjectName.SelectedIndexChanged += new EventHandler(this.cboProjectName_SelectedIndexChanged);
			}
		}
		/// <summary>
		/// Warns about an unusable project folder when the save event reports one. Other events
		/// pass through untouched.
		/// </summary>
		private void OnProjectChanging_Saving(object sender, ProjectEventArgs e)
		{
			if (e.IsInvalidFolder)
			{
				string strMsg = AppStrings.appMsgInvalidFolder;
				MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
			}
		}		

		/// <summary>
		/// Asks about unsaved changes when the event reports a modified project. Each button maps
		/// to the matching UIDialogResult. For an unmodified project, e.PDADialogResult is left as
		/// it was.
		/// </summary>
		private void OnProjectChanging_Changed(object sender, ProjectEventArgs e)
		{
			if (e.Modified)
			{
				string strMsg = AppStrings.appMsgUnsavedProject;
				DialogResult answer = MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if (answer == DialogResult.Yes)
				{
					// The answer is passed back to the project controller through the event args.
					e.PDADialogResult = ProjectEventArgs.UIDialogResult.Yes;
				}
				if (answer == DialogResult.No)
				{
					e.PDADialogResult = ProjectEventArgs.UIDialogResult.No;
				}
				if (answer == DialogResult.Cancel)
				{
					e.PDADialogResult = ProjectEventArgs.UIDialogResult.Cancel;
				}
			}
		}

		/// <summary>
		/// Same pattern as OnProjectChanging_Changed, for events that flag a new project.
		/// </summary>
		private void OnProjectChanging_New(object sender, ProjectEventArgs e)
		{
			if (e.IsNew)
			{
				string strMsg = AppStrings.appMsgNewProjectOnNew;
				DialogResult answer = MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if (answer == DialogResult.Yes)
				{
					e.PDADialogResult = ProjectEventArgs.UIDialogResult.Yes;
				}
				if (answer == DialogResult.No)
				{
					e.PDADialogResult = ProjectEventArgs.UIDialogResult.No;
				}
				if (answer == DialogResult.Cancel)
				{
					e.PDADialogResult = ProjectEventArgs.UIDialogResult.Cancel;
				}
			}
		}
		
		/// <summary>
		/// Moves the progress bar to the reported percentage. e.Percent must lie within the bar's
		/// Minimum..Maximum range or the assignment throws. DoEvents repaints the bar and lets
		/// pending clicks, such as the cancel button, be handled while the caller is still busy.
		/// </summary>
		private void loggerController_EventProcessBar(object sender, ProcessEventArgs e)
		{
			barProcess.Value = e.Percent;
			Application.DoEvents();
                
		}

		/// <summary>
		/// Same handler shape for data controller progress, sharing barProcess with the logger
		/// controller.
		/// </summary>
		private void dataController_EventProcessBar(object sender, ProcessEventArgs e)
		{
			barProcess.Value = e.Percent;
			Application.DoEvents();
		}

		/// <summary>
		/// Deletes the project currently held in TempProject after a Yes answer. It then selects
		/// and loads the first remaining project by name, or refreshes the controls from
		/// TempProject when no project is left.
		/// </summary>
		private void btnProjectDelete_Click(object sender, System.EventArgs e)
		{			
			Cursor.Current = Cursors.WaitCursor;
			try
			{	
				string strMsg = AppStrings.appMsgDeleteProject;				
				DialogResult answer = MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if (answer == DialogResult.Yes)
				{
					// Kept detached so that refreshing and reselecting after the delete does not
					// prompt about unsaved changes.
					cboProjectName.SelectedIndexChanged -= new EventHandler(this.cboProjectName_SelectedIndexChanged);				

					projectController.DeleteProject(projectController.TempProject);
					TimeSeriesSychController.GetInstance().RefreshProjectSettings();
					
					cboProjectName.Refresh();
					if (cboProjectName.Items.Count != 0)
					{
						cboProjectName.SelectedIndex = 0;
						LoadProjectSettings();
					}
					else
					{
						FillProjectUI();
					}
					
					cboProjectName.SelectedIndexChanged += new EventHandler(this.cboProjectName_SelectedIndexChanged);

				}
			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
				ResourceManagerWrapper.ShowCommunicationError(cex.Message);				
			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Reads every setting from the connected diver and fills the logger tab. The tab is
		/// cleared first, buttons and method lists are set by diver type, and the writable controls
		/// follow the running state. It returns false when the controller reports a failed read, or
		/// when a business, communication or wireless exception is handled here. Any other
		/// exception goes to the caller, which is why callers keep their own catch blocks.
		/// </summary>
		private bool ReadLoggerSettings()
		{
			string strLogType;
			string strSerialNo;
			string strLocation;
			int	intSampleRateUnit;
			string strSampleRateValue;
			string strSamplingMethodShortName;
			string strPercent;
			LoggerStatus intLoggerStatus;
			string strMemoryLeft;
			int intAltitude;
			string strAltitudeUnit;
			double dblPressureRange;
			string strPressureRangeUnit;
			int intBatteryhealth;
            bool isLowBattery;
            int intFastRateUnit;
            string strFastRateValue;

			bool bSuccessful = false;
			// The tab is cleared first, so a failed read leaves empty fields and the logger
			// buttons disabled.
			this.ClearLoggerTab();

			try
			{
				// Fetched again from the singleton; this is the same instance the constructor
				// stored.
				loggerController = LoggerController.GetInstance(); 	
				bSuccessful = loggerController.ReadSettings(out strLogType,
					out strSerialNo,
					out strLocation,
					out intSampleRateUnit,
					out strSampleRateValue, 
					out strSamplingMethodShortName, 
					out strPercent,					
					out intLoggerStatus,
					out strMemoryLeft, 
					out intAltitude, 
					out strAltitudeUnit,
					out dblPressureRange,
					out strPressureRangeUnit,
					out intBatteryhealth,
                    out isLowBattery,
                    out intFastRateUnit,
                    out strFastRateValue);
                // A failed read returns with the tab still cleared. The finally block still resets
                // the cursor.
                if (!bSuccessful)
                {
                    return false;
                }
                

                if (isLowBattery)
                {
                    string strMsg = AppStrings.appMsgLowBattery;
                    MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

				// Any state other than Stopped, including a future start, blocks programming the
				// diver.
				if (intLoggerStatus != LoggerStatus.Stopped)
				{
					btnLoggerStartStop.Text = AppStrings.appBtnLoggerStop;
					AllowWritingLogger(false);
				}
				else
				{
					btnLoggerStartStop.Text = AppStrings.appBtnLoggerStart;
					AllowWritingLogger(true);
				}
				
				switch (intLoggerStatus)
				{
					case LoggerStatus.Started :
						lblLoggerStatus.ForeColor = Color.Green;
						this.lblLoggerStatus.Text = AppStrings.appLblLoggerStatusStarted;
						break;
					case LoggerStatus.Stopped :
						lblLoggerStatus.ForeColor = Color.Red;
						this.lblLoggerStatus.Text = AppStrings.appLblLoggerStatusStopped;
						break;
					case LoggerStatus.FutureStart :
						lblLoggerStatus.ForeColor = Color.Orange;
						this.lblLoggerStatus.Text = AppStrings.appLblLoggerStatusFutureStart;
						break;						
				}

				// Calibration is offered for the two CTD types tested here. The method list button
				// is offered for Micro or Cera divers and for the 17 CTD type.
				if (loggerController.Is12CTDDiver() || loggerController.Is17CTDDiver())
				{
					this.btnLoggerCalibrate.Enabled = true;
				}
				else
				{
					this.btnLoggerCalibrate.Enabled = false;
				}

				if (loggerController.IsMicroOrCeraDiver() || loggerController.Is17CTDDiver())
				{
					this.btnLoggerMethod.Enabled = true;
				}
				else
				{
					this.btnLoggerMethod.Enabled = false;
				}

				// set sample rate unit ctd or non ctd
				setSampleRateCTD(loggerController.IsCTDDiver() && !(intSampleRateUnit == (int)LoggerSampleRateUnit.AquinoEvent));

				// From here on, the assignments can fire change handlers such as
				// tbLoggerLocation_TextChanged and cboLoggerMethod_SelectedValueChanged, which
				// call DisableStartButton. The start button is enabled only after all of them.
				this.lblLoggerType.Text = strLogType;
				this.tbLoggerLocation.Text = strLocation;
				// Must come after setSampleRateCTD, which rebuilds the unit items and would
				// otherwise drop this selection.
				this.cboLoggerRateUnit.SelectedIndex = intSampleRateUnit;
				this.tbLoggerRateValue.Text = strSampleRateValue;
				// When the index changes, comboBoxFastRateUnit_SelectedValueChanged shows or hides
				// the fast value box through SetFastRateValue.
				this.comboBoxFastRateUnit.SelectedIndex = intFastRateUnit;
				this.textBoxFastRateValue.Text = strFastRateValue;
				MethodListCategory mlCat = loggerController.GetMethodCategory();
				// The method list is reloaded for this diver's category before its value is
				// selected. Otherwise the short name might not be in the list.
				cboLoggerMethod.DataSource =  samplingMethodController.LoadMethodList(mlCat);
				this.cboLoggerMethod.SelectedValue = strSamplingMethodShortName;
				// Called directly, so the rate, fast rate and label controls match the method
				// whether or not the assignment above raised SelectedValueChanged.
				this.cboLoggerMethodValueChanged();				
				this.tbLoggerPercent.Text = strPercent;
				// SetLoggerPercent runs after the percent text is set, because for methods that
				// are not event based it clears that text and hides the box.
				this.SetLoggerPercent();
				// SetRateValue hides and clears the rate value when the unit is the event unit.
				this.SetRateValue();
				this.tbLoggerAltitudeValue.Text = intAltitude.ToString();
				this.lblLoggerAltitudeUnitValue.Text = strAltitudeUnit;
				this.lblLoggerSeiralNoValue.Text = strSerialNo;
				// Three decimals in the current culture: a range of 10.5 shows as 10.500.
				this.lblLoggerPressureRangeValue.Text = dblPressureRange.ToString("F3");
				this.lblLoggerPressureRangeUnit.Text = strPressureRangeUnit;
				this.lblLoggerMemoryLeftValue.Text = strMemoryLeft;
				// Battery health is shown as a whole percentage; for example, 80 becomes 80%.
				this.lblLoggerBatteryValue.Text = intBatteryhealth.ToString() + "%";

				// This is the only place the start button is re-enabled. Any edit to a setting
				// disables it until the settings are read back from the diver.
				this.btnLoggerStartStop.Enabled = true;				
				// In a non-pro build this turns the start button and the other write controls off
				// again right after they were enabled.
				SetControlsForVersion(ApplicationController.IsProVersion);
				bSuccessful = true;
			}
			catch (Telnetia.Exceptions.BL.CustomBLExpcetion cex)
			{
				ResourceManagerWrapper.ShowCustomError(cex.Message);							
			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
                ResourceManagerWrapper.ShowCommunicationError(cex.Message);		
			}
			catch (Telnetia.Exceptions.BL.ZigBeeDownloadException)
			{
                // A wireless download failure shuts the dongle down and reports the error. The
                // method then returns false.
                ShutDownWirelessForException();
			}
			catch (Exception ex)
			{
				throw ex;	
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}

			return bSuccessful;
		}

		/// <summary>
		/// Empties and locks the logger tab. AllowWritingLogger(false) disables the write controls
		/// and sets altitude visibility from the previous diver. ShowAltitude(true) then makes the
		/// altitude fields visible again, so a cleared tab shows them. The method list falls back
		/// to the None category with nothing selected.
		/// </summary>
		private void ClearLoggerTab()
		{	
			this.AllowWritingLogger(false);
			this.btnLoggerStartStop.Enabled = false;
			this.btnLoggerProgram.Enabled = false;
			this.btnLoggerPlot.Enabled = false;
			this.btnLoggerMethod.Enabled = false;
			this.btnLoggerCalibrate.Enabled = false;
			this.lblLoggerType.Text = "";
			this.lblLoggerSeiralNoValue.Text = "";
			this.tbLoggerLocation.Text = "";
			// Index 0 exists because the unit combo has three or four items in the designer list
			// and in each list setSampleRateCTD builds.
			this.cboLoggerRateUnit.SelectedIndex = 0;
			this.tbLoggerRateValue.Text = "";
			this.comboBoxFastRateUnit.SelectedIndex = 0;
			this.textBoxFastRateValue.Text = "";
			this.cboLoggerMethod.DataSource =  samplingMethodController.LoadMethodList(MethodListCategory.None);				
			this.cboLoggerMethod.SelectedIndex = -1;
			this.tbLoggerPercent.Text = "";
			this.lblLoggerStatus.Text = "";
			this.lblLoggerMemoryLeftValue.Text = "";
			this.tbLoggerAltitudeValue.Text = "";
			this.lblLoggerAltitudeUnitValue.Text = "";
			this.lblLoggerPressureRangeValue.Text = "";
			this.lblLoggerPressureRangeUnit.Text = "";
			this.lblLoggerBatteryValue.Text = "";
			this.ShowAltitude(true);
			this.tbLoggerRateValue.Visible = true;
			this.lblLoggerPercent.Visible = true;
			this.tbLoggerPercent.Visible = true;
			// DoEvents lets the cleared tab repaint before the caller continues.
			Application.DoEvents();
		}

		/// <summary>
		/// With bProVersion true, every line leaves the control's state as it was. With false, the
		/// logger write, method, calibration and start/stop controls all end disabled.
		/// </summary>
		private void SetControlsForVersion(bool bProVersion)
		{
			// This can only disable controls, never enable them, because it ANDs with the current
			// state. Callers must set the intended state first.
			btnLoggerCalibrate.Enabled = bProVersion && btnLoggerCalibrate.Enabled;
			btnLoggerMethod.Enabled= bProVersion && btnLoggerMethod.Enabled;
			btnLoggerProgram.Enabled = bProVersion && btnLoggerProgram.Enabled;
			btnLoggerStartStop.Enabled = bProVersion && btnLoggerStartStop.Enabled;
			tbLoggerLocation.Enabled = bProVersion && tbLoggerLocation.Enabled;
			cboLoggerMethod.Enabled = bProVersion && cboLoggerMethod.Enabled;
			tbLoggerPercent.Enabled = bProVersion && tbLoggerPercent.Enabled;
			tbLoggerRateValue.Enabled = bProVersion && tbLoggerRateValue.Enabled;
			cboLoggerRateUnit.Enabled = bProVersion && cboLoggerRateUnit.Enabled;
			textBoxFastRateValue.Enabled = bProVersion && textBoxFastRateValue.Enabled;
			comboBoxFastRateUnit.Enabled = bProVersion && comboBoxFastRateUnit.Enabled;
			tbLoggerAltitudeValue.Enabled = bProVersion && tbLoggerAltitudeValue.Enabled;
		}
		/// <summary>
		/// Enables or disables the editable logger fields and the program button. It does not
		/// itself set the start/stop, plot, method or calibration buttons. The version restriction
		/// runs last, so a non-pro build ends with all of these fields disabled whatever bEnable
		/// was.
		/// </summary>
		private void AllowWritingLogger(bool bEnable)
		{			
			btnLoggerProgram.Enabled = bEnable;
			tbLoggerLocation.Enabled = bEnable;
			cboLoggerMethod.Enabled = bEnable;
			tbLoggerPercent.Enabled = bEnable;
			tbLoggerRateValue.Enabled = bEnable;
			cboLoggerRateUnit.Enabled = bEnable;
			textBoxFastRateValue.Enabled = bEnable;
			comboBoxFastRateUnit.Enabled = bEnable;
			tbLoggerAltitudeValue.Enabled = bEnable;
			// Altitude is shown only for divers that report one, regardless of writeability.
			ShowAltitude (loggerController.HasAltitude());
			bool isPRoVersion = ApplicationController.IsProVersion;
			SetControlsForVersion(isPRoVersion);		
		}

		private void ShowAltitude(bool bVisible)
		{					
			this.tbLoggerAltitudeValue.Visible = bVisible;
			this.lblLoggerAltitude.Visible = bVisible;
			this.lblLoggerAltitudeUnitValue.Visible = bVisible; 
		}

		/// <summary>
		/// Loads the selected project into the controller and fills the project controls from it.
		/// SelectedValue is turned into text and parsed as base 10, so a stored ID of 7 becomes "7"
		/// and then 7.
		/// </summary>
		private void LoadProjectSettings()
		{
			bool bSuccessful = projectController.Load(Convert.ToInt32((((Object)cboProjectName.SelectedValue).ToString()), 10));
			if (bSuccessful)
			{
				FillProjectUI();
			}
			else
			{
				cboProjectName.SelectedIndexChanged -= new EventHandler(this.cboProjectName_SelectedIndexChanged);
				// Loading failed or was cancelled, so the selection is put back to the current
				// project without re-triggering this handler.
				cboProjectName.SelectedValue = projectController.GetCurrentProjectID();																
				cboProjectName.SelectedIndexChanged += new EventHandler(this.cboProjectName_SelectedIndexChanged);
			}
		}

		/// <summary>
		/// Copies TempProject into the project controls. Each assignment can fire that control's
		/// change handler, which writes the same value back into TempProject. The three name-part
		/// combos each call SetNameFormat, so the format string passes through intermediate values,
		/// for example from 000000 to 010000, 010200 and finally 010203.
		/// </summary>
		private void FillProjectUI()
		{
			cboPort.SelectedIndex = projectController.TempProject.PortNumber;
			tbProjectFolder.Text = projectController.TempProject.ProjectFolder;
			// The format is read into a local first, because the combo assignments below rewrite
			// TempProject.FileNameFormat through SetNameFormat before all three parts are taken.
			string strNameFormat = projectController.TempProject.FileNameFormat as string;							
			// FileNameFormat is six digits, two per name-part combo box. For example "010203"
			// selects indices 1, 2 and 3. A shorter string makes Substring throw.
			cboNameFormat1.SelectedIndex = Convert.ToInt32(strNameFormat.Substring(0, 2),10);
			cboNameFormat2.SelectedIndex = Convert.ToInt32(strNameFormat.Substring(2, 2),10);
			cboNameFormat3.SelectedIndex = Convert.ToInt32(strNameFormat.Substring(4, 2),10);
			// The combo order must match the ExportFileType values, since this cast and
			// cboFileType_SelectedIndexChanged both rely on it.
			cboFileType.SelectedIndex = (int) projectController.TempProject.ExportFileTypeID;
			ckbAutoExport.Checked = projectController.TempProject.ExportOnDownload;
			// Checking one radio button unchecks the others in its container, and
			// radioButton_CheckedChanged writes the type back. A time type outside the three
			// leaves the buttons as they were.
			if (projectController.TempProject.ProjectTimeType == ProjectTimeType.SystemTime)
			{
				this.radioButtonSystemTime.Checked = true;
			}
			else if (projectController.TempProject.ProjectTimeType == ProjectTimeType.WinterTime)
			{
				this.radioButtonWinterTime.Checked = true;
			}
			else if (projectController.TempProject.ProjectTimeType == ProjectTimeType.SummerTime)
			{
				this.radioButtonSummerTime.Checked = true;
			}
		}

		/// <summary>
		/// Deletes every checked series after confirmation, then rebuilds the list. Database rows
		/// are removed while the ListView items are read, but the list itself changes only in
		/// ResetTabData after the loop. An exception stops the loop with earlier deletions kept.
		/// </summary>
		private void btnDataDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				string strMsg = AppStrings.appMsgDeleteDataSeries;
				DialogResult answer = MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question  , MessageBoxDefaultButton.Button1);

				if (answer == DialogResult.Yes)
				{
					foreach (ListViewItem clvItem in lviDataLogger.Items) 
					{
						if (clvItem.Checked)
						{
							int intDataSeriesID = Convert.ToInt32(clvItem.SubItems[4].Text, 10);
							dataController.DeleteDataSeries(intDataSeriesID);
							// The time series controller's project settings are refreshed after
							// each single deletion.
							TimeSeriesSychController.GetInstance().RefreshProjectSettings();
						}
					}
					this.ResetTabData();
				}			
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
		}		

		/// <summary>
		/// Plots the first checked series. The plot button is enabled only with exactly one series
		/// checked, so that first one is normally the only one.
		/// </summary>
		private void btnDataPlot_Click(object sender, System.EventArgs e)
		{
			try
			{
				int intDataSeriesID = -1;
				foreach (ListViewItem clvItem in lviDataLogger.Items) 
				{
					if (clvItem.Checked)
					{
						intDataSeriesID = Convert.ToInt32(clvItem.SubItems[4].Text, 10);
						break;
					}
				}
				// No series is checked, so there is nothing to plot.
				if (intDataSeriesID == -1)
				{
					return;
				}

				Language lan =LanguageController.GetInstance().GetCurrentLanguage();
				this.theFormPlot = new frmPlot(lan.Extension);
				// The plot form is disposed after ShowIt returns. The field keeps the reference
				// for frmPDA_Closing.
				this.theFormPlot.ShowIt(intDataSeriesID);					
				this.theFormPlot.Dispose();
			}
			catch (Telnetia.Exceptions.BL.CustomBLExpcetion cex)
			{
				ResourceManagerWrapper.ShowCustomError(cex.Message);			
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;			
			}
		}

		/// <summary>
		/// Shuts the wireless dongle down when it is in use, then closes the form, which runs
		/// frmPDA_Closing.
		/// </summary>
		private void mnuApplicationExit_Click(object sender, System.EventArgs e)
		{
            if (zigBeeController.IsZigBeeInUse())
            {
                zigBeeController.ShutdownDongle();
            }
			this.Close();
		}

		/// <summary>
		/// Rebuilds the series list for the current project. Table columns are read as 0 = ID
		/// (int), 1 = name, 2 = serial number and 3 = date and time. A row such as 12, W1, S9, date
		/// becomes the item texts "", W1, date, S9, 12. The casts throw for a database null in any
		/// of these columns.
		/// </summary>
		private void PopulateLoggerListView()
		{
			DataTable dt = dataController.GetDataSeriesList(projectController.GetCurrentProjectID());
			lviDataLogger.Items.Clear();

			foreach(DataRow row in dt.Rows ) 
			{
				ListViewItem item = new ListViewItem();

				ListViewItem.ListViewSubItem subItemSeriesID = new ListViewItem.ListViewSubItem();
				ListViewItem.ListViewSubItem subItemName = new ListViewItem.ListViewSubItem();
				ListViewItem.ListViewSubItem subItemDateTime = new ListViewItem.ListViewSubItem();
				ListViewItem.ListViewSubItem subItemSerialNo = new ListViewItem.ListViewSubItem();
				subItemSeriesID.Text = ((int) row[0]).ToString();
				subItemName.Text = ((string) row[1]).Trim();
				subItemDateTime.Text = ((DateTime) row[3]).ToString();
				subItemSerialNo.Text = ((string) row[2]).Trim();
				item.SubItems.Add(subItemName);
				item.SubItems.Add(subItemDateTime);
				item.SubItems.Add(subItemSerialNo);
				// The order of these Add calls fixes the sub-item indices the Data tab reads back.
				// The series ID must stay at index 4.
				item.SubItems.Add(subItemSeriesID);	
				// Sub-item 0 is the checkbox column, left blank.
				item.Text = "";
				lviDataLogger.Items.Add(item);
			}		
		}

		/// <summary>
		/// Keeps the Data tab buttons and the select-all box in line with the check marks. Worked
		/// case: three items, one already checked, and the user checks a second. That gives
		/// bAtLeastOne and bMore true with one item unchecked, so delete and export are enabled,
		/// plot is disabled and select-all is cleared.
		/// </summary>
		private void lviDataLogger_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// Update ListView
			bool toBeChecked = true;
			bool bAtLeastOne = false;
			bool bMore = false;
			bool isChecked;
			foreach (ListViewItem vlvItem in lviDataLogger.Items) 
			{
				if (e.Index == vlvItem.Index)
				{
					// ItemCheck fires before the item's Checked state changes, so the clicked
					// item's new state is taken from e.NewValue and the other items are read as
					// they are.
					if (CheckState.Checked == e.NewValue)
					{
						isChecked = true;
					}
					else
					{
						isChecked = false;
					}
				}
				else
				{
					isChecked = vlvItem.Checked;					
				}

				if (!isChecked)
				{
					toBeChecked = false; // For SelectAll Checkbox
				}	
				else
				{
					if (bAtLeastOne)
					{
						bMore =true;
					}
					bAtLeastOne = true;
				}
			}

			if (bAtLeastOne)
			{
				this.btnDataDelete.Enabled = true;				
				this.btnDataExport.Enabled = true;
				// Plot needs exactly one checked series. Delete and export accept any number.
				if (bMore)
				{
					this.btnDataPlot.Enabled = false;
				}
				else
				{
					this.btnDataPlot.Enabled = true;
				}
			}
			else
			{
				this.btnDataDelete.Enabled = false;								
				this.btnDataPlot.Enabled = false;
				this.btnDataExport.Enabled = false;
			}
			// Setting Checked from code does not raise the checkbox's Click event, so this does
			// not run CheckDataSelectAll and overwrite the item marks.
			this.ckbDataSelectAll.Checked = toBeChecked;	
					
		}

		/// <summary>
		/// Handled on Click rather than on a checked-state change, so only the user's click checks
		/// or unchecks every item.
		/// </summary>
		private void ckbDataSelectAll_Click(object sender, System.EventArgs e)
		{
			CheckDataSelectAll();
		}

		/// <summary>
		/// Puts the Data tab back to nothing selected and reloads the list. New items start
		/// unchecked, matching the disabled buttons.
		/// </summary>
		private void ResetTabData()
		{	
			ckbDataSelectAll.Checked = false;
			btnDataDelete.Enabled = false;
			btnDataPlot.Enabled = false;
			btnDataExport.Enabled = false;
			PopulateLoggerListView();
		}

		/*
		 * Percent should be Enabled, If the method
		 * is an Event Based Method
		 * 
		 */ 
		private void SetLoggerPercent()
		{
			// When the method is event based, the box follows the method combo's enabled state, so
			// a running diver or a non-pro build keeps it read-only.
			if (DiverPocket.BL.SamplingMethodController.IsEventBase((string)cboLoggerMethod.SelectedValue))
			{
				tbLoggerPercent.Enabled = cboLoggerMethod.Enabled;
				this.lblLoggerPercent.Visible = true;
				this.tbLoggerPercent.Visible = true;
			}
			else
			{
				tbLoggerPercent.Enabled = false;
				tbLoggerPercent.Text = "";
				tbLoggerPercent.Visible = false;
				this.lblLoggerPercent.Visible = false;
			}
		}

		/// <summary>
		/// Plots the series stored by the last download from the connected diver, or asks the user
		/// to download first.
		/// </summary>
		private void btnLoggerPlot_Click(object sender, System.EventArgs e)
		{			
			try
			{
				if (this.loggerController.HasDataSeries() == false)
				{
					string strMsg = AppStrings.appMsgDownloadDataFirst;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information  , MessageBoxDefaultButton.Button1);
					return;
				}

				Language lan =LanguageController.GetInstance().GetCurrentLanguage();
				this.theFormPlot = new frmPlot(lan.Extension);
				this.theFormPlot.ShowIt(loggerController.DataSeriesID);					
				this.theFormPlot.Dispose();
			}
			catch (Telnetia.Exceptions.BL.CustomBLExpcetion cex)
			{
				ResourceManagerWrapper.ShowCustomError(cex.Message);				
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;			
			}
		}	

		/// <summary>
		/// Downloads the diver's data, saves it, and exports it when the project asks for it. The
		/// UI is locked for the duration: the button panel is hidden, the wireless button disabled
		/// and a cancel button shown, with DoEvents calls letting these changes draw before the
		/// blocking download. The finally block undoes them on each exit path.
		/// </summary>
		private void ReadDataOnly()
		{
			try
			{
				string strMsg;
				// A lack of space ends the method before any control changes. The finally block
				// still runs, and it leaves the controls as they were.
				if (!dataController.HasEnoughSpace())
				{
					strMsg = AppStrings.appMsgNotEnoughSpace;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information  , MessageBoxDefaultButton.Button1);
					return;
				}
				statusBarLogger.BringToFront();
		    	statusBarLogger.Visible = true;
				
				strMsg = AppStrings.appStatusBarDownloading;
                
				statusBarLogger.Text = strMsg;
				barProcess.Value = 0;
				barProcess.BringToFront();
		    	barProcess.Visible = true;

                btnCancelDataDownload.BringToFront();
                // Centres the cancel button under the progress bar, 6 pixels below it. For a bar
                // at x=10, width 200, and a button 80 wide: 10 + 100 - 40 = 70.
                double xPos = barProcess.Location.X + barProcess.Size.Width / 2 - btnCancelDataDownload.Size.Width / 2;
                int xPos1 = (int)Math.Round (xPos, 0);
                int yPos =  barProcess.Location.Y + barProcess.Size.Height + 6;

                btnCancelDataDownload.Location = new Point(xPos1, yPos);
                btnCancelDataDownload.Visible = true;

                if (this.zigBeeController.IsZigBeeInUse())
                {
                    // During a wireless download the settings fields are made writable for its
                    // duration. The finally block restores them.
                    this.AllowWritingLogger(true);
                }

                this.btnWireless.Enabled = false;

                this.panelButtons.Visible = false;
				
		    	Application.DoEvents();

                // The single-read error flag is reset before each download, so a failure from an
                // earlier wireless read does not keep frmPDA_Activated from re-reading afterwards.
                this.zigBeeController.IsSingleReadError = false;
                // DownloadData returns the downloaded data as a string. When Cancel was pressed
                // during it, CancelReadData is set and the string is not used.
                string comingData = loggerController.DownloadData();
                barProcess.Visible = false;
                // A user cancel skips saving, exporting and the plot-button update. The flag is
                // reset in finally for the next download.
                if (!loggerController.CancelReadData)
                {
                    btnCancelDataDownload.Visible = false;

                    strMsg = AppStrings.appStatusBarSaving;
                    
                    statusBarLogger.Text = strMsg;
                    Application.DoEvents();
                    barProcess.Value = 0;
                    barProcess.BringToFront();
                    barProcess.Visible = true;
                    Application.DoEvents();

                    string fileNameWithComment = string.Empty;
                    // When the downloaded data fails the filter, only the log is shown and nothing
                    // is saved. When it passes, the data is saved and any log text is still shown.
                    if (!LoggerDataFile.FriskFilter(comingData, out fileNameWithComment))
                    {
                        frmShowLog frmLog = new frmShowLog(fileNameWithComment);
                        frmLog.Show();
                    }
                    else
                    {
                        loggerController.SaveToDB(comingData, false);
                        if (!fileNameWithComment.Equals(string.Empty))
                        {
                            frmShowLog frmLog = new frmShowLog(fileNameWithComment);
                            frmLog.Show();
                        }
                    }

                    // Project settings are refreshed after saving, before the optional export.
                    this.timeSeriesController.RefreshProjectSettings();
                    
                    barProcess.Visible = false;
                    // Auto-export runs only when the project asks for it and the download produced
                    // a series.
                    if (projectController.TempProject.ExportOnDownload && loggerController.HasDataSeries())
                    {
                        strMsg = AppStrings.appStatusBarExporting;
                        statusBarLogger.Text = strMsg;
                        barProcess.Value = 0;
                        barProcess.BringToFront();
                        barProcess.Visible = true;
                        Application.DoEvents();
                        dataController.ExportDataSeries(loggerController.DataSeriesID);
                        barProcess.Visible = false;
                    }

                    // The plot button is enabled only if the download produced a data series.
                    if (loggerController.HasDataSeries())
                    {
                        btnLoggerPlot.Enabled = true;
                    }
                    else
                    {
                        btnLoggerPlot.Enabled = false;
                    }
                }
			}
			catch (Telnetia.Exceptions.BL.CustomBLExpcetion cex)
			{
				ResourceManagerWrapper.ShowCustomError(cex.Message);				
			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
				ResourceManagerWrapper.ShowCommunicationError(cex.Message);				
			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}
			catch (Telnetia.Exceptions.BL.ZigBeeDownloadException)
			{
                ShutDownWirelessForException();
			}
			catch (Exception ex)
			{
                // A generic failure while the database is nearly full is reported as a full
                // database rather than as the raw message.
                if (ApplicationController.GetInstance().isDBAlmostFull())
                {
                    string strMsg = AppStrings.appMsgDatabaseFullMessage;

                    MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                }
                else
                {
				    ResourceManagerWrapper.ShowCommonError(ex.Message);	
                }
			}
			finally
			{
                loggerController.CancelReadData = false;
                barProcess.Visible = false;
				statusBarLogger.Visible = false;
                btnCancelDataDownload.Visible = false;
                if(this.zigBeeController.IsZigBeeInUse())
                {
                    // Writeability is restored from the status label text, so the label must still
                    // hold the localized "stopped" string.
                    this.AllowWritingLogger(this.lblLoggerStatus.Text == AppStrings.appLblLoggerStatusStopped);
                }

                // The panel and the wireless button come back on every exit, including the early
                // return for lack of space.
                this.panelButtons.Visible = true;
                this.btnWireless.Enabled = true;
				Cursor.Current = Cursors.Default;			
			}
		}

		/// <summary>
		/// Opens the new project dialog, then makes sure a fieldwork plan exists and re-reads it,
		/// as cboProjectName_SelectedIndexChanged does after a selection.
		/// </summary>
		private void btnProjectNew_Click(object sender, System.EventArgs e)
		{
			this.CreateNewProject();


            if (ApplicationController.IsSupportFieldWorkPlan && !FieldWorkPlanController.Instance().ExistFieldWorkPlan)
            {
                FieldWorkPlanController.Instance().CreateFieldWorkPlan();
            }

            this.listViewLocation.Items.Clear();
            FieldWorkPlanController.Instance().ReadFieldWorkPlan();
		}

		/// <summary>
		/// Saves TempProject and, on success, selects its ID in the combo. When the combo handler
		/// is attached and that ID is on a different row, the assignment fires
		/// cboProjectName_SelectedIndexChanged, which loads the project again.
		/// frmNewProject_eventProjectName detaches the handler first to avoid that.
		/// </summary>
		private void SaveProject()
		{
			try
			{
				if (projectController.Save())
				{
					cboProjectName.Refresh();
					cboProjectName.SelectedValue = projectController.GetCurrentProjectID();
				}
			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void btnProjectSave_Click(object sender, System.EventArgs e)
		{
			this.SaveProject();
		}

		/// <summary>
		/// Writes the edited settings to the diver and, only on success, reads them back, which is
		/// what enables the start button again.
		/// </summary>
		private void btnLoggerProgram_Click(object sender, System.EventArgs e)
		{		
			try
			{
				if (ProgramDiver())
				{
					ReadLoggerSettings();		

				}
			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
				ResourceManagerWrapper.ShowCommunicationError(cex.Message);				
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Validates the logger tab and writes it to the diver. Checks run in a fixed order: same
		/// diver, location, percent, sampling unit, rate, altitude, then fast rate. The first
		/// failure shows its message and returns false with nothing written. The writes follow in
		/// order; if one throws, the earlier ones stay on the diver and false is returned.
		/// </summary>
		private bool ProgramDiver()
		{
			bool bSuccessfull = false;
			try
			{                
				if (loggerController.GetSerialNumber().Equals(this.lblLoggerSeiralNoValue.Text) == false)
				{
					string strMsg = AppStrings.appMsgDifferentDiver;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
					return false;
				}
				
				if (loggerController.IsValidLocation(tbLoggerLocation.Text) == false)
				{
					string strMsg = AppStrings.appMsgLocation;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
					return false;
				}
				
				if (samplingMethodController.IsValidPercent((string) this.cboLoggerMethod.SelectedValue, tbLoggerPercent.Text) == false)
				{
					string strMsg = AppStrings.appMsgPercentageRange;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
					return false;
				}
				
				if (!samplingMethodController.IsValidSamplingUnit(this.loggerController.SampleRate, this.loggerController.IsCTDDiver()))
				{
					string strMsg = AppStrings.appMsgIsValidSamplingUnitCTDDiver;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
					return false;
				}

				if (loggerController.IsValidSampleRate(tbLoggerRateValue.Text, (LoggerSampleRateUnit)cboLoggerRateUnit.SelectedIndex) == false)
				{
					string strMsg = AppStrings.appMsgSampleRateRange;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
					return false;
				}
				if (loggerController.IsValidAltitude(tbLoggerAltitudeValue.Text, this.lblLoggerAltitudeUnitValue.Text) == false)
				{
					string strMsg = AppStrings.appMsgAltitudeRange;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
					return false;
				}
                
                if (samplingMethodController.IsAveragingSampleMethod((string)cboLoggerMethod.SelectedValue))
                {
                    String retVal = loggerController.IsValidFastSampleRate(textBoxFastRateValue.Text, (LoggerSampleRateUnit)comboBoxFastRateUnit.SelectedIndex, tbLoggerRateValue.Text, (LoggerSampleRateUnit)cboLoggerRateUnit.SelectedIndex);
                    // An empty string means the fast rate is valid. Any other text is the message
                    // to show.
                    if (retVal != "")
                    {
                        MessageBox.Show(retVal, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                    // Averaging methods are written with the fast rate and its unit. All other
                    // methods are written with the percent text, which is empty for methods that
                    // are not event based.
                    loggerController.WriteSampleMethod((string)cboLoggerMethod.SelectedValue, textBoxFastRateValue.Text, (LoggerSampleRateUnit)comboBoxFastRateUnit.SelectedIndex);
                }
                else
                {
                    loggerController.WriteSampleMethod((string)cboLoggerMethod.SelectedValue, tbLoggerPercent.Text);
                }

				// Write Data;
				loggerController.WriteSampleRate(tbLoggerRateValue.Text, (LoggerSampleRateUnit)cboLoggerRateUnit.SelectedIndex);
				loggerController.WriteLocation(tbLoggerLocation.Text);
				loggerController.WriteAltitude(tbLoggerAltitudeValue.Text, this.lblLoggerAltitudeUnitValue.Text);

                // Pumping-test clusters and their display name are written only to Micro or Cera
                // divers.
                if (loggerController.IsMicroOrCeraDiver() && samplingMethodController.IsPumpingTest((string)(cboLoggerMethod.SelectedValue)))
                {
                    // The method is looked up by short name first, so that TempMethod holds its
                    // clusters for the write below.
                    samplingMethodController.SetTempMethodByShortName((string)(cboLoggerMethod.SelectedValue));
                    loggerController.WriteNewSamplingMethodClusters(samplingMethodController.TempMethod.MethodClusters.Values);
                    loggerController.WriteNewSamplingMethodDisplayName(cboLoggerMethod.Text);
                }

				bSuccessfull = true;
			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
				ResourceManagerWrapper.ShowCommunicationError(cex.Message);				
			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}

			return bSuccessfull;
		}

		/// <summary>
		/// Applies the select-all box to every item and sets the buttons to match. With the box
		/// checked and exactly one item, plot is enabled along with delete and export. With two or
		/// more items, plot stays disabled.
		/// </summary>
		private void CheckDataSelectAll()
		{
			bool boolData;
			if (this.ckbDataSelectAll.Checked)
			{
				boolData = true;
			}
			else
			{
				boolData = false;
			}

			if (boolData)
			{
				this.btnDataDelete.Enabled = true;
				this.btnDataExport.Enabled = true;				
				// Select-all enables plotting only when the list holds exactly one series.
				if (lviDataLogger.Items.Count == 1)
				{
					this.btnDataPlot.Enabled = true;
				}
				else
				{
					this.btnDataPlot.Enabled = false;
				}
			}
			else
			{
				this.btnDataDelete.Enabled = false;				
				this.btnDataExport.Enabled = false;
				this.btnDataPlot.Enabled = false;
			}
			

			foreach (ListViewItem clvItem in lviDataLogger.Items) 
			{
				clvItem.Checked = boolData;
			}
		}

		/// <summary>
		/// Every keystroke updates TempProject; nothing is stored until the project is saved.
		/// </summary>
		private void tbProjectFolder_TextChanged(object sender, System.EventArgs e)
		{			
			projectController.TempProject.ProjectFolder = tbProjectFolder.Text;
		}

		private void cboNameFormat1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.SetNameFormat();
		}

		private void cboNameFormat2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.SetNameFormat();
		}

		private void cboNameFormat3_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.SetNameFormat();			
		}

		/// <summary>
		/// Two digits per part cover indices 0 to 99; the combos have three or four items.
		/// </summary>
		private void SetNameFormat()
		{

			// Builds the inverse of FillProjectUI's parsing. Indices 1, 0 and 2 become "010002".
			projectController.TempProject.FileNameFormat = 
				this.cboNameFormat1.SelectedIndex.ToString("D2")+ 
				this.cboNameFormat2.SelectedIndex.ToString("D2")+ 
				this.cboNameFormat3.SelectedIndex.ToString("D2");
			
		}

		private void ckbAutoExport_CheckStateChanged(object sender, System.EventArgs e)
		{
			projectController.TempProject.ExportOnDownload = ckbAutoExport.Checked;
		}

		/// <summary>
		/// The combo index is cast to ExportFileType, so item order and enum values must agree.
		/// </summary>
		private void cboFileType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			projectController.TempProject.ExportFileTypeID = (ExportFileType) this.cboFileType.SelectedIndex;
		}

		/// <summary>
		/// A unit change invalidates the read-back settings and can show or hide the rate value
		/// box.
		/// </summary>
		private void cboLoggerRateUnit_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.DisableStartButton();
			this.SetRateValue();
		}

		private void SetRateValue()
		{			
			// The event unit has no numeric rate, so the value box is hidden and cleared.
			if (this.cboLoggerRateUnit.SelectedIndex == (int)LoggerSampleRateUnit.AquinoEvent)
			{
				this.tbLoggerRateValue.Enabled = false;
				this.tbLoggerRateValue.Visible = false;
				this.tbLoggerRateValue.Text = "";
			}
			else
			{
                // Outside the event unit, the value box is enabled only when the unit combo is, so
                // the pumping-test lock and read-only states carry over.
                this.tbLoggerRateValue.Enabled = this.cboLoggerRateUnit.Enabled;
				this.tbLoggerRateValue.Visible = true;
			}
		}
        
        /// <summary>
        /// Fast rate counterpart of SetRateValue, run when the fast unit changes.
        /// </summary>
        private void SetFastRateValue()
        {
            if (this.comboBoxFastRateUnit.SelectedIndex == (int)LoggerSampleRateUnit.AquinoEvent)
            {
                this.textBoxFastRateValue.Enabled = false;
                this.textBoxFastRateValue.Visible = false;
                this.textBoxFastRateValue.Text = "";
            }
            else
            {
                this.textBoxFastRateValue.Enabled = this.comboBoxFastRateUnit.Enabled;
                this.textBoxFastRateValue.Visible = true;
            }
        }

		/// <summary>
		/// For a saved project, shuts the dongle down if it is in use and stores the project ID. It
		/// then closes an open plot form, refreshes the time series settings and unsubscribes from
		/// IncompleteDataController. Errors are shown, but e.Cancel is not set, so the form still
		/// closes.
		/// </summary>
		private void frmPDA_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// The last project ID is stored only for a saved project, one with a positive ID.
				if (projectController.TempProject.ProjectID > 0)
				{
                    if (zigBeeController.IsZigBeeInUse())
                    {
                        zigBeeController.ShutdownDongle();
                    }
					// frmPDA_Load reads this ID back through GetLastProjectID on the next start.
					appController.UpdateLastProjectID(projectController.TempProject.ProjectID);
				}
				if (this.theFormPlot != null)
				{
					this.theFormPlot.Close();
				}

				timeSeriesController.RefreshProjectSettings();

                // The controller is a singleton, so the handler must be removed or it would keep
                // this form referenced.
                DiverPocket.BL.IncompleteDataController.GetInstance().AskForTypeId -= new IncompleteDataController.DoAskForTypeIdEvent(frmPDA_AskForTypeId);
			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Compacts the database on request behind a wait cursor. Errors are reported in a message
		/// box.
		/// </summary>
		private void mnuApplicationCompactDB_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{	
				appController.CompactDB();

			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
	
	
		}

		/// <summary>
		/// The port index, 0 to 9 across the ten designer items, becomes TempProject.PortNumber.
		/// FillProjectUI uses it as the index again.
		/// </summary>
		private void cboPort_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			projectController.TempProject.PortNumber = cboPort.SelectedIndex;
		}

		private void mnuApplicationAbout_Click(object sender, System.EventArgs e)
		{			
			Language lan =LanguageController.GetInstance().GetCurrentLanguage();

			frmAbout frmAbout = new frmAbout(lan.Extension);
			frmAbout.ShowDialog();			
			frmAbout.Dispose();
		}

		/// <summary>
		/// Opens the method list dialog, then reads the diver again so the method combo is
		/// reloaded. Exceptions rethrown by ReadLoggerSettings land in the catch here.
		/// </summary>
		private void btnLoggerMethod_Click(object sender, System.EventArgs e)
		{
			try
			{

				Language lan =LanguageController.GetInstance().GetCurrentLanguage();

				frmMethodList frmMethodList = new frmMethodList(lan.Extension);
				frmMethodList.ShowDialog();
				frmMethodList.Dispose();
				ReadLoggerSettings();
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
		}

		/// <summary>
		/// Re-reads the diver. It is also called from frmPDA_Activated while wireless is in use.
		/// </summary>
		private void btnLoggerSettings_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				this.ReadLoggerSettings();
			}
			catch (Telnetia.Exceptions.BL.CustomBLExpcetion cex)
			{
				ResourceManagerWrapper.ShowCustomError(cex.Message);				
			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
				ResourceManagerWrapper.ShowCommunicationError(cex.Message);				
			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}

			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			
		}

		/// <summary>
		/// A method change makes the start button wait for a program and read-back, then adjusts
		/// the dependent controls.
		/// </summary>
		private void cboLoggerMethod_SelectedValueChanged(object sender, System.EventArgs e)
		{
			DisableStartButton();
			cboLoggerMethodValueChanged();
		}
		/// <summary>
		/// Adapts the rate, fast rate, label and percent controls to the selected method. For a
		/// pumping test, the method's base rate is split into unit and value. The starting Minute
		/// and empty string are passed by ref and replaced by GetUnitAndValueFromSampleRate.
		/// </summary>
		private void cboLoggerMethodValueChanged()
		{
			// Pumping tests fix the record interval to the method's base rate. The rate controls
			// are locked and filled from that rate.
			if (samplingMethodController.IsPumpingTest ((string)(cboLoggerMethod.SelectedValue)))
			{				
				this.cboLoggerRateUnit.Enabled = false;
				this.tbLoggerRateValue.Enabled = false;
				samplingMethodController.SetTempMethodByShortName((string)(cboLoggerMethod.SelectedValue));
				
				// Initiate LoggerSampleRateUnit and Value from BaseLogInt
				string strLogValue = "";
				LoggerSampleRateUnit unit = LoggerSampleRateUnit.Minute;
				SamplingMethod.GetUnitAndValueFromSampleRate(samplingMethodController.TempMethod.BaseSampleRate, ref unit, ref strLogValue);
				// Setting the unit index fires cboLoggerRateUnit_SelectedIndexChanged, which
				// disables the start button and runs SetRateValue.
				this.cboLoggerRateUnit.SelectedIndex =(int)unit;
				this.tbLoggerRateValue.Text = strLogValue;
			}
			else
			{
				this.cboLoggerRateUnit.Enabled = this.cboLoggerMethod.Enabled ;
				this.tbLoggerRateValue.Enabled = this.cboLoggerMethod.Enabled ;
			}

            this.panelFastRate.Visible = samplingMethodController.IsAveragingSampleMethod((string)cboLoggerMethod.SelectedValue);
            if (panelFastRate.Visible)
            {
                this.panelFastRate.BringToFront();
            }
            
            // Event-based methods label the rate as the logger rate. Other methods show the record
            // interval label instead.
            if (!samplingMethodController.IsEventBasedSampleMethod((string)(cboLoggerMethod.SelectedValue)))
            {
                this.lblLoggerRate.Visible = false;
                this.lblRecordInterval.Visible = true;
            }
            else
            {
                this.lblLoggerRate.Visible = true;
                this.lblRecordInterval.Visible = false;
            }

			this.SetLoggerPercent();
		}

		/// <summary>
		/// Opens the calibration dialog for the displayed diver. A diver that is not stopped only
		/// triggers an informational message; the dialog still opens and is told the stopped state.
		/// </summary>
		private void btnLoggerCalibrate_Click(object sender, System.EventArgs e)
		{
			try
			{
				
				if (loggerController.GetSerialNumber().Equals(this.lblLoggerSeiralNoValue.Text) == false)
				{
					string strMsg = AppStrings.appMsgDifferentDiver;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
					return;
				}
				
				bool bLoggerStopped = loggerController.IsLoggerStopped();
				
				if (bLoggerStopped == false)
				{
					string strMsg = AppStrings.appMsgCalibrationStopDiver;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
				}
					
				
				
				
				Language lan =LanguageController.GetInstance().GetCurrentLanguage();

				frmCalibration frmCali = new frmCalibration(bLoggerStopped, lan.Extension);
				frmCali.ShowDialog();
				frmCali.Dispose();
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Lets the user pick a project folder. Setting the text box fires
		/// tbProjectFolder_TextChanged, which stores the path in TempProject. The fieldwork plan is
		/// then created if missing and re-read.
		/// </summary>
		private void btnProjectFolderBrowser_Click(object sender, System.EventArgs e)
		{
            Telnetia.CompactFramework.Controls.FolderBrowserDialog fl = new Telnetia.CompactFramework.Controls.FolderBrowserDialog();
			fl.ShowNewFolderButton = true;
			if (DialogResult.OK == fl.ShowDialog())
			{
				this.tbProjectFolder.Text = fl.SelectedPath;
                if (ApplicationController.IsSupportFieldWorkPlan && !FieldWorkPlanController.Instance().ExistFieldWorkPlan)
                {
                    FieldWorkPlanController.Instance().CreateFieldWorkPlan();
                }

                this.listViewLocation.Items.Clear();
                FieldWorkPlanController.Instance().ReadFieldWorkPlan();
			}
		}

		/// <summary>
		/// Shows live values from the diver. The settings are read first only when the displayed
		/// serial number differs from the connected diver's. The dialog opens only after a
		/// successful read and the fieldwork plan step.
		/// </summary>
		private void ShowActualValues()
		{
			try
			{
				
				bool bReadSettings = true;
				if (loggerController.GetSerialNumber().Equals(this.lblLoggerSeiralNoValue.Text) == false)
				{
					if (this.ReadLoggerSettings() == false)
					{
						bReadSettings = false;
					}
				}
				
				if (bReadSettings && RunOrNotForFieldWorkPlan())
				{
					Language lan =LanguageController.GetInstance().GetCurrentLanguage();

					frmActualData frmActualData = new frmActualData(lan.Extension);
					frmActualData.ShowDialog();
					frmActualData.Dispose();
				}	
			}
			catch (Telnetia.Exceptions.BL.CommunicationException cex)
			{
				ResourceManagerWrapper.ShowCommunicationError(cex.Message);				
			}
			catch (Telnetia.Exceptions.BL.DataBLException dex)
			{
				ResourceManagerWrapper.ShowDBError(dex.Message);				
			}
			catch (Telnetia.Exceptions.BL.CustomBLExpcetion cex)
			{
				ResourceManagerWrapper.ShowCustomError(cex.Message);
			}

			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
		
		private void btnLoggerActual_Click(object sender, System.EventArgs e)
		{					
			ShowActualValues();
		}

		/// <summary>
		/// Opens the units dialog in the current language.
		/// </summary>
		private void mnuUnits_Click(object sender, System.EventArgs e)
		{
			try
			{
				Language lan =LanguageController.GetInstance().GetCurrentLanguage();

				frmUnits frmUnits = new frmUnits(lan.Extension);
				frmUnits.ShowDialog();
				frmUnits.Dispose();
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}		
		}

        /// <summary>
        /// Toggles wireless. When wireless is in use, it unsubscribes, shuts the dongle down and
        /// allows keep-alive again; if that throws, the error is shown and execution continues
        /// below, opening the wireless dialog. Otherwise the tab is cleared and frmZigBee runs. If
        /// wireless is in use afterwards, the signal handler is subscribed and keep-alive is
        /// suspended.
        /// </summary>
        private void btnWireless_Click(object sender, System.EventArgs e)
        {
            if (this.zigBeeController.IsZigBeeInUse())
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    this.picSignalStrength.Visible = false;
                    this.zigBeeController.DiverListComing -= new UnpackedDiverListeEventHandler(this.zigBeeController_DiverListComing);
                    this.zigBeeController.ShutdownDongle();
                    // The return still runs the finally block, which resets the button text.
                    PDA.GetInstance().CouldRunKeepProgramAlive = true; 
                    return;
                }
                catch (Telnetia.Exceptions.BL.CommunicationException cex)
                {
                    ResourceManagerWrapper.ShowCommunicationError(cex.Message);
                }
                catch (Exception ex)
                {
                    ResourceManagerWrapper.ShowCommonError(ex.Message);
                }
                finally
                {
                    this.btnWireless.Text = AppStrings.appZigBeeStartWireless;
                    Cursor.Current = Cursors.Default;
                }
            }
            
            ClearLoggerTab();
            Language lan = LanguageController.GetInstance().GetCurrentLanguage();
            frmZigBee frmZigBee = new frmZigBee(lan.Extension);
            frmZigBee.ShowDialog();
            frmZigBee.Dispose();
            
            if (this.zigBeeController.IsZigBeeInUse())
            {
                this.zigBeeController.DiverListComing += new UnpackedDiverListeEventHandler(this.zigBeeController_DiverListComing);
                this.btnWireless.Text = AppStrings.appZigBeeTurnOffWireless;
                this.picSignalStrength.Visible = true;
                // The keep-alive timer is suspended while wireless is on and resumed when it is
                // turned off.
                PDA.GetInstance().CouldRunKeepProgramAlive = false; 
            }
        }

        /// <summary>
        /// Pauses signal picture updates while another window is active.
        /// </summary>
        private void frmPDA_Deactivate(object sender, System.EventArgs e)
        {
            this.m_showSignal = false;
        }

        private void frmPDA_Activated(object sender, System.EventArgs e)
        {
            this.m_showSignal = true;
            // Reactivating the form re-reads the wireless diver, unless the last single read
            // failed.
            if (this.zigBeeController.IsZigBeeInUse() && !this.zigBeeController.IsSingleReadError)               
            {
                // Sender and arguments are passed through unchanged; btnLoggerSettings_Click does
                // not use them.
                this.btnLoggerSettings_Click(sender, e);
            }
             
        }

		#region OnChangeEnableStartButton

		private void tbLoggerLocation_TextChanged(object sender, System.EventArgs e)
		{
			this.DisableStartButton();
		}

		/// <summary>
		/// Start is blocked after any unsaved edit, so a diver can only be started with settings
		/// that were programmed and re-read.
		/// </summary>
		private void DisableStartButton()
		{
			btnLoggerStartStop.Enabled = false;
		}

		private void tbLoggerPercent_TextChanged(object sender, System.EventArgs e)
		{
			this.DisableStartButton();
		}

		private void tbLoggerRateValue_TextChanged(object sender, System.EventArgs e)
		{
			this.DisableStartButton();
		}

		private void tbLoggerAltitudeValue_TextChanged(object sender, System.EventArgs e)
		{
			this.DisableStartButton();
		}
		#endregion

		/// <summary>
		/// Refills the rate unit list from the same resource keys as the designer. A CTD diver gets
		/// the first three units and other divers all four. Items.Clear drops the selection, so
		/// callers set SelectedIndex afterwards. Item order must match LoggerSampleRateUnit,
		/// because indices are cast to it.
		/// </summary>
		private void setSampleRateCTD(bool isCTD)
		{
			cboLoggerRateUnit.Items.Clear();
			if (isCTD)
			{
				cboLoggerRateUnit.Items.Add(ReMa.GetString("cboLoggerRateUnit.Items", CuInfo));                
				cboLoggerRateUnit.Items.Add(ReMa.GetString("cboLoggerRateUnit.Items1", CuInfo));                
				cboLoggerRateUnit.Items.Add(ReMa.GetString("cboLoggerRateUnit.Items2", CuInfo));

			}
			else
			{
                cboLoggerRateUnit.Items.Add(ReMa.GetString("cboLoggerRateUnit.Items", CuInfo));
                cboLoggerRateUnit.Items.Add(ReMa.GetString("cboLoggerRateUnit.Items1", CuInfo));
                cboLoggerRateUnit.Items.Add(ReMa.GetString("cboLoggerRateUnit.Items2", CuInfo));
                cboLoggerRateUnit.Items.Add(ReMa.GetString("cboLoggerRateUnit.Items3", CuInfo));
			}
		}

		private void menuItemLanguage_Click(object sender, System.EventArgs e)
		{			
			Language lan =LanguageController.GetInstance().GetCurrentLanguage();

			frmUnits frmUnits = new frmUnits(lan.Extension);
			frmUnits.ShowDialog();		
			frmUnits.Dispose();
		}

		/// <summary>
		/// Loads the language list into the language controller before any current language is
		/// requested.
		/// </summary>
		private static void LoadLanguageList()
		{
			LanguageController.GetInstance().LoadLanguageList();
			Language lan =LanguageController.GetInstance().GetCurrentLanguage();
			if (lan != null)
			{
				CultureInfo cultureInfo = new CultureInfo(lan.Extension);
			}
		}

		/// <summary>
		/// Adds one menu item per known language under the language menu, all sharing
		/// menuItem_CheckedChanged. The item whose name equals the current language is checked.
		/// </summary>
		private void AddLanguageMenus(Language lan)
		{
			IEnumerable<Language> allLanguages = LanguageController.GetInstance().GetAllLanguages;
			int itemCount = 0;

			foreach(Language language in allLanguages)
			{
				
				// Create a new Menu item:
				MenuItem menuItem = new MenuItem();

				// Set the text of the MenuItem:
				menuItem.Text = language.Name;
				
				if (lan != null)
				{
					if (lan.Name == language.Name)
					{
						menuItem.Checked = true;
					}
					else
					{
						menuItem.Checked = false;
					}
				}
				menuItem.Click += new EventHandler(menuItem_CheckedChanged);				
				this.menuItemLanguage .MenuItems.Add(menuItem);
				itemCount++;

			}
		}

		/// <summary>
		/// Runs when a language menu item is clicked. The item text is used to look the language
		/// up, so it must equal the language name that AddLanguageMenus put there.
		/// </summary>
		private void menuItem_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Clicking the language that is already checked does nothing.
				if (((MenuItem) sender).Checked == false)
				{
					Language lan =LanguageController.GetInstance().GetLanguage(((MenuItem) sender).Text);
					UpdateCurrentLanguage(lan);
					UncheckedAllLanguageMenuItem(lan.Name);				
				}				
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
		}

		/// <summary>
		/// Leaves each item whose text equals languageName checked and unchecks all others.
		/// </summary>
		private void UncheckedAllLanguageMenuItem(string languageName)
		{
			foreach (MenuItem menuItem in menuItemLanguage.MenuItems)
			{
				if (!languageName.Equals(menuItem.Text))
				{
					menuItem.Checked  = false;
				}
				else
				{
					menuItem.Checked  = true;
				}
			}
		}

		/// <summary>
		/// Switches the application language and relabels the form. If the logger tab is showing a
		/// method list, that list is reloaded in the new language and the old index is reselected,
		/// which assumes the same order. The status label is then localised again from
		/// loggerController.GetLoggerStatus.
		/// </summary>
		private void UpdateCurrentLanguage(Language language)
		{
			// The index is kept before the language switch because reloading the data source
			// resets the selection.
			int currentLoggerMethodIndex = cboLoggerMethod.SelectedIndex;

			bool isSplittedSuccess = LanguageController.GetInstance().UpdateCurrentLanguage(language.Id);
			if(isSplittedSuccess)
			{
				AppStrings.Culture = new CultureInfo(language.Extension);
				updateLanguage(language.Extension);
				if (cboLoggerMethod.Items.Count != 0 && tabControlSettings.SelectedIndex == GetIndexOfTabPage(tabPageLogger))
				{
					MethodListCategory mlCat = loggerController.GetMethodCategory();
					cboLoggerMethod.DataSource =  samplingMethodController.LoadMethodList(mlCat);
					cboLoggerMethod.SelectedIndex = currentLoggerMethodIndex;
					cboLoggerMethodValueChanged();
					// The status is relabelled only when it had text, that is, after settings were
					// read.
					if (lblLoggerStatus.Text !=  string.Empty)
					{
						switch (loggerController.GetLoggerStatus())
						{
							case LoggerStatus.Started :
								// A diver reporting Started whose clock is still before its start
								// time is shown as a future start.
								if (loggerController.GetClock() < loggerController.GetStartTime())
								{
									lblLoggerStatus.ForeColor = Color.Orange;
									this.lblLoggerStatus.Text = AppStrings.appLblLoggerStatusFutureStart;
								}
								else
								{
									lblLoggerStatus.ForeColor = Color.Green;
									this.lblLoggerStatus.Text = AppStrings.appLblLoggerStatusStarted;
								}
								break;
							case LoggerStatus.Stopped :
								lblLoggerStatus.ForeColor = Color.Red;
								this.lblLoggerStatus.Text = AppStrings.appLblLoggerStatusStopped;
								break;
							case LoggerStatus.FutureStart :
								lblLoggerStatus.ForeColor = Color.Orange;
								this.lblLoggerStatus.Text = AppStrings.appLblLoggerStatusFutureStart;
								break;
						}
					}
				}
			}

		}

		/// <summary>
		/// Registers the menus with their resource keys for localisation.
		/// </summary>
		protected override void AddMenusToDictionary()
		{
			AddMenuToDictionary(mnuApplication, "mnuApplication");
			AddMenuToDictionary(mnuApplicationCompactDB, "mnuApplicationCompactDB");
			AddMenuToDictionary(mnuApplicationExit, "mnuApplicationExit");
			AddMenuToDictionary(mnuReadActualData, "mnuReadActualData");
			AddMenuToDictionary(mnuApplicationAbout, "mnuApplicationAbout");	
			AddMenuToDictionary(menuItemLanguage, "menuItemLanguage");		
			AddMenuToDictionary(mnuReadSettingsData, "mnuReadSettingsData");	
			AddMenuToDictionary(mnuSettingsOnly, "mnuSettingsOnly");	
			AddMenuToDictionary(mnuUnits, "mnuUnits");	
		}
		/// <summary>
		/// Only the project, logger and data tabs are registered; the fieldwork plan tab is not in
		/// this list.
		/// </summary>
		protected override void AddTabsToDictionary()
		{
			AddTabToDictionary(tabPageData,tabPageData.Name);
			AddTabToDictionary(tabPageLogger,tabPageLogger.Name);
			AddTabToDictionary(tabPageProject,tabPageProject.Name);
		}

		protected override void AddColumnHeadersToDictionary()
		{
			AddColumnHeaderToDictionary(chDataDateTime, "chDataDateTime");	
			AddColumnHeaderToDictionary(chDataLogger, "chDataLogger");	
			AddColumnHeaderToDictionary(chDataSelect, "chDataSelect");	
			AddColumnHeaderToDictionary(chDataSeriesID, "chDataSeriesID");	
		}

        /// <summary>
        /// Sets the cancel flag that ReadDataOnly checks after DownloadData returns, and hides the
        /// button so it is pressed once.
        /// </summary>
        private void btnCancelDataDownload_Click(object sender, EventArgs e)
        {
            this.loggerController.CancelReadData = true;
            this.btnCancelDataDownload.Visible = false;
        }




		/// <summary>
		/// A fast unit change disables start and updates the fast value box.
		/// </summary>
		private void comboBoxFastRateUnit_SelectedValueChanged(object sender, EventArgs e)
		{
			DisableStartButton();
			this.SetFastRateValue();
		}

		private void textBoxFastRateValue_TextChanged(object sender, EventArgs e)
		{
			DisableStartButton();
		}
		
		/// <summary>
		/// Opens the communication settings dialog. The menu item is enabled only on the device
		/// types chosen in frmPDA_Load.
		/// </summary>
		private void menuItemCommunication_Click(object sender, EventArgs e)
		{
			FormCommunication formCommunication = new FormCommunication();
			formCommunication.ShowDialog();
			formCommunication.Dispose();
		}

		/// <summary>
		/// Opens the wireless diver list, then sets the wireless button, signal picture and
		/// keep-alive flag to match whether wireless is in use afterwards.
		/// </summary>
		private void buttonShowDiverList_Click(object sender, EventArgs e)
		{			
			ClearLoggerTab();
			Language lan = LanguageController.GetInstance().GetCurrentLanguage();
			frmZigBee frmZigBee = new frmZigBee(lan.Extension, true);
			frmZigBee.ShowDialog();
			frmZigBee.Dispose();
			if (zigBeeController.IsZigBeeInUse())
			{
				this.zigBeeController.DiverListComing += new UnpackedDiverListeEventHandler(this.zigBeeController_DiverListComing);
				this.btnWireless.Text = AppStrings.appZigBeeTurnOffWireless;
				this.picSignalStrength.Visible = true;
				PDA.GetInstance().CouldRunKeepProgramAlive = false;
			}
			else
			{
				this.btnWireless.Text = AppStrings.appZigBeeStartWireless;
				this.picSignalStrength.Visible = false;
				PDA.GetInstance().CouldRunKeepProgramAlive = true;
			}
		}

		/// <summary>
		/// Shared by the three time radio buttons. A switch also fires the event for the button
		/// being unchecked; the guard skips that call, so the time type is written once per switch.
		/// </summary>
		private void radioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (((RadioButton)sender).Checked)
			{
				if (this.radioButtonSystemTime.Checked)
				{
					projectController.TempProject.ProjectTimeType = ProjectTimeType.SystemTime;
				}
				else if (this.radioButtonWinterTime.Checked)
				{
					projectController.TempProject.ProjectTimeType = ProjectTimeType.WinterTime;
				}
				else if (this.radioButtonSummerTime.Checked)
				{
					projectController.TempProject.ProjectTimeType = ProjectTimeType.SummerTime;
				}
			}
		}

        /// <summary>
        /// Handles a failed wireless read. It blocks automatic re-reads, shuts the dongle down if
        /// it is in use, resets the wireless button, and reports a communication error with an
        /// empty message.
        /// </summary>
        private void ShutDownWirelessForException()
        {
            // The flag stops frmPDA_Activated from re-reading the diver while the error dialog
            // returns focus. It is cleared again only if the dongle shuts down without throwing.
            this.zigBeeController.IsSingleReadError = true;

            if (zigBeeController.IsZigBeeInUse())
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    this.picSignalStrength.Visible = false;
                    // The diver-list handler is detached before the shutdown, so no further list
                    // updates reach the signal picture.
                    this.zigBeeController.DiverListComing -= new UnpackedDiverListeEventHandler(this.zigBeeController_DiverListComing);
                    this.zigBeeController.ShutdownDongle();
                    this.zigBeeController.IsSingleReadError = false; 
                    PDA.GetInstance().CouldRunKeepProgramAlive = true; 
                }
                catch (Telnetia.Exceptions.BL.CommunicationException cex)
                {
                    ResourceManagerWrapper.ShowCommunicationError(cex.Message);
                }
                catch (Exception ex)
                {
                    ResourceManagerWrapper.ShowCommonError(ex.Message);
                }
                finally
                {
                    this.btnWireless.Text = AppStrings.appZigBeeStartWireless;
                    Cursor.Current = Cursors.Default;
                }
            }

            // The communication error is always shown, whether or not wireless was in use.
            ResourceManagerWrapper.ShowCommunicationError(String.Empty);
        }

        /// <summary>
        /// Opens the action list for the single selected location. If the user chose diver data
        /// there, the logger tab is selected, which runs the tab gate. Otherwise the location list
        /// is rebuilt to show the changes.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            int selectedCount = this.listViewLocation.SelectedIndices.Count;
            // Actions apply to exactly one selected location.
            if (selectedCount == 1)
            {
                // The location is selected by its list item text, so the item text must match the
                // name the plan uses.
                FieldWorkPlanController.Instance().CurrentFieldWorkPlan.SelectLocation(this.listViewLocation.Items[this.listViewLocation.SelectedIndices[0]].Text);
                
                Language lan = LanguageController.GetInstance().GetCurrentLanguage();
                DiverPocket.Gui.FormListOfActions listOfActions = new DiverPocket.Gui.FormListOfActions(lan.Extension);
                listOfActions.ShowDialog();
                listOfActions.Dispose();
                if (FieldWorkPlanController.Instance().ClickedDiverData)
                {
                    int indexOfTabPage = this.GetIndexOfTabPage(this.tabPageLogger);
                    this.tabControlSettings.SelectedIndex = indexOfTabPage;
                    // The flag is reset so that the next location does not switch tabs again.
                    FieldWorkPlanController.Instance().ClickedDiverData = false;
                }
                else
                {
                    FieldWorkPlanController.Instance().PopulateLocationOfFieldWorkPlan(this.listViewLocation, this.imageListLocation);
                }
            }            
        }

        /// <summary>
        /// Exports the fieldwork plan as CSV when a plan exists. Success or failure is reported in
        /// a message titled with the form text.
        /// </summary>
        private void buttonExportCSV_Click(object sender, EventArgs e)
        {
            if (ApplicationController.IsSupportFieldWorkPlan && FieldWorkPlanController.Instance().ExistFieldWorkPlan)
            {
                try
                {
                    if (FieldWorkPlanController.Instance().ExportCSVReport())
                    {
                        MessageBox.Show(AppStrings.appFieldWorkPlanExportSuccessful, this.Text);
                    }
                    else
                    {
                        MessageBox.Show(AppStrings.appFieldWorkPlanExportFail, this.Text);
                    }
                }
                catch (Exception ex)
                {
                    ResourceManagerWrapper.ShowCommonError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Same as buttonExportCSV_Click, for the DAWACO report.
        /// </summary>
        private void buttonExportDAWACO_Click(object sender, EventArgs e)
        {
            if (ApplicationController.IsSupportFieldWorkPlan  && FieldWorkPlanController.Instance().ExistFieldWorkPlan)
            {
                try
                {
                    if (FieldWorkPlanController.Instance().ExportDAWACOReport())
                    {
                        MessageBox.Show(AppStrings.appFieldWorkPlanDawacoExportSuccessful, this.Text);
                    }
                    else
                    {
                        MessageBox.Show(AppStrings.appFieldWorkPlanDawacoExportFail, this.Text);
                    }
                }
                catch (Exception ex)
                {
                    ResourceManagerWrapper.ShowCommonError(ex.Message);
                }
            }
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on an explicit dispose, before the base form
			// cleans up.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        
        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Removed from the tab control in the constructor when the fieldwork plan is not
        /// supported. Its controls are still created.
        /// </summary>
        private TabPage tabPageFWP;
        private Button button1;
        private Button buttonExportDawaco;
        private Button buttonExportCSV;
        private ListView listViewLocation;
        private Button buttonNext;
        private Label labelLocatioin;
        private ImageList imageListLocation;
        /// <summary>
        /// Holds the two header images. frmPDA_Load shows image 1 with fieldwork plan support and
        /// image 0 without.
        /// </summary>
        private ImageList imageListMain;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPDA));
            this.btnLoggerSettings = new System.Windows.Forms.Button();
            this.btnLoggerMethod = new System.Windows.Forms.Button();
            this.tbLoggerPercent = new System.Windows.Forms.TextBox();
            this.tbLoggerAltitudeValue = new System.Windows.Forms.TextBox();
            this.lblLoggerAltitude = new System.Windows.Forms.Label();
            this.lblLoggerPressureRange = new System.Windows.Forms.Label();
            this.lblLoggerBattery = new System.Windows.Forms.Label();
            this.lblLoggerMemoryLeft = new System.Windows.Forms.Label();
            this.lblLoggerPercent = new System.Windows.Forms.Label();
            this.lblLoggerRate = new System.Windows.Forms.Label();
            this.lblLoggerMethod = new System.Windows.Forms.Label();
            this.lblLoggerType = new System.Windows.Forms.Label();
            this.lblLoggerSerialNo = new System.Windows.Forms.Label();
            this.tbLoggerLocation = new System.Windows.Forms.TextBox();
            this.lblLoggerLocation = new System.Windows.Forms.Label();
            this.lblLoggerStatus = new System.Windows.Forms.Label();
            this.cboLoggerRateUnit = new System.Windows.Forms.ComboBox();
            this.cboLoggerMethod = new System.Windows.Forms.ComboBox();
            this.statusBarLogger = new System.Windows.Forms.StatusBar();
            this.tbLoggerRateValue = new System.Windows.Forms.TextBox();
            this.chSerialNo = new System.Windows.Forms.ColumnHeader();
            this.chDataSeriesID = new System.Windows.Forms.ColumnHeader();
            this.chDataLogger = new System.Windows.Forms.ColumnHeader();
            this.chDataDateTime = new System.Windows.Forms.ColumnHeader();
            this.dgdStationY = new System.Windows.Forms.DataGridTextBoxColumn();
            this.barProcess = new System.Windows.Forms.ProgressBar();
            this.dgdStationLocation = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dgdStationX = new System.Windows.Forms.DataGridTextBoxColumn();
            this.chDataSelect = new System.Windows.Forms.ColumnHeader();
            this.ckbDataSelectAll = new System.Windows.Forms.CheckBox();
            this.btnDataPlot = new System.Windows.Forms.Button();
            this.btnDataDelete = new System.Windows.Forms.Button();
            this.btnLoggerProgram = new System.Windows.Forms.Button();
            this.btnLoggerData = new System.Windows.Forms.Button();
            this.btnDataExport = new System.Windows.Forms.Button();
            this.btnLoggerPlot = new System.Windows.Forms.Button();
            this.lviDataLogger = new System.Windows.Forms.ListView();
            this.btnLoggerStartStop = new System.Windows.Forms.Button();
            this.mnuApplicationExit = new System.Windows.Forms.MenuItem();
            this.mnuReadSettingsData = new System.Windows.Forms.MenuItem();
            this.mnuSettingsOnly = new System.Windows.Forms.MenuItem();
            this.mnuSperator = new System.Windows.Forms.MenuItem();
            this.mnuReadActualData = new System.Windows.Forms.MenuItem();
            this.mnuApplicationSeperator2 = new System.Windows.Forms.MenuItem();
            this.btnProjectFolderBrowser = new System.Windows.Forms.Button();
            this.btnProjectNew = new System.Windows.Forms.Button();
            this.tabControlSettings = new System.Windows.Forms.TabControl();
            this.tabPageProject = new System.Windows.Forms.TabPage();
            this.radioButtonSummerTime = new System.Windows.Forms.RadioButton();
            this.radioButtonWinterTime = new System.Windows.Forms.RadioButton();
            this.radioButtonSystemTime = new System.Windows.Forms.RadioButton();
            this.labelProjectTimeSettings = new System.Windows.Forms.Label();
            this.lblDefaultSettings = new System.Windows.Forms.Label();
            this.btnProjectDelete = new System.Windows.Forms.Button();
            this.btnProjectSave = new System.Windows.Forms.Button();
            this.cboProjectName = new System.Windows.Forms.ComboBox();
            this.cboNameFormat3 = new System.Windows.Forms.ComboBox();
            this.cboNameFormat2 = new System.Windows.Forms.ComboBox();
            this.cboNameFormat1 = new System.Windows.Forms.ComboBox();
            this.cboPort = new System.Windows.Forms.ComboBox();
            this.cboFileType = new System.Windows.Forms.ComboBox();
            this.lblProjectFolder = new System.Windows.Forms.Label();
            this.tbProjectFolder = new System.Windows.Forms.TextBox();
            this.ckbAutoExport = new System.Windows.Forms.CheckBox();
            this.lblFileType = new System.Windows.Forms.Label();
            this.lblFileName = new System.Windows.Forms.Label();
            this.lblProjectName = new System.Windows.Forms.Label();
            this.tabPageFWP = new System.Windows.Forms.TabPage();
            this.buttonExportDawaco = new System.Windows.Forms.Button();
            this.buttonExportCSV = new System.Windows.Forms.Button();
            this.listViewLocation = new System.Windows.Forms.ListView();
            this.imageListLocation = new System.Windows.Forms.ImageList();
            this.buttonNext = new System.Windows.Forms.Button();
            this.labelLocatioin = new System.Windows.Forms.Label();
            this.tabPageLogger = new System.Windows.Forms.TabPage();
            this.btnCancelDataDownload = new System.Windows.Forms.Button();
            this.panelControls = new System.Windows.Forms.Panel();
            this.buttonShowDiverList = new System.Windows.Forms.Button();
            this.lblRecordInterval = new System.Windows.Forms.Label();
            this.picSignalStrength = new System.Windows.Forms.PictureBox();
            this.btnWireless = new System.Windows.Forms.Button();
            this.lblLoggerPressureRangeUnit = new System.Windows.Forms.Label();
            this.lblLoggerAltitudeUnitValue = new System.Windows.Forms.Label();
            this.lblLoggerSeiralNoValue = new System.Windows.Forms.Label();
            this.lblLoggerPressureRangeValue = new System.Windows.Forms.Label();
            this.lblLoggerBatteryValue = new System.Windows.Forms.Label();
            this.lblLoggerMemoryLeftValue = new System.Windows.Forms.Label();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnLoggerActual = new System.Windows.Forms.Button();
            this.btnLoggerCalibrate = new System.Windows.Forms.Button();
            this.panelFastRate = new System.Windows.Forms.Panel();
            this.comboBoxFastRateUnit = new System.Windows.Forms.ComboBox();
            this.textBoxFastRateValue = new System.Windows.Forms.TextBox();
            this.labelFastSampleRate = new System.Windows.Forms.Label();
            this.tabPageData = new System.Windows.Forms.TabPage();
            this.picFennovik = new System.Windows.Forms.PictureBox();
            this.mnuApplicationAbout = new System.Windows.Forms.MenuItem();
            this.mnuApplicationCompactDB = new System.Windows.Forms.MenuItem();
            this.mnuApplicationSeperator1 = new System.Windows.Forms.MenuItem();
            this.mnuApplication = new System.Windows.Forms.MenuItem();
            this.mnuUnits = new System.Windows.Forms.MenuItem();
            this.menuItemLanguage = new System.Windows.Forms.MenuItem();
            this.menuItemCommunication = new System.Windows.Forms.MenuItem();
            this.dgdStationTableStyle = new System.Windows.Forms.DataGridTableStyle();
            this.cmnuRead = new System.Windows.Forms.ContextMenu();
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.button1 = new System.Windows.Forms.Button();
            this.imageListMain = new System.Windows.Forms.ImageList();
            this.tabControlSettings.SuspendLayout();
            this.tabPageProject.SuspendLayout();
            this.tabPageFWP.SuspendLayout();
            this.tabPageLogger.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panelFastRate.SuspendLayout();
            this.tabPageData.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnLoggerSettings
            // 
            resources.ApplyResources(this.btnLoggerSettings, "btnLoggerSettings");
            this.btnLoggerSettings.Name = "btnLoggerSettings";
            this.btnLoggerSettings.Click += new System.EventHandler(this.btnLoggerSettings_Click);
            // 
            // btnLoggerMethod
            // 
            resources.ApplyResources(this.btnLoggerMethod, "btnLoggerMethod");
            this.btnLoggerMethod.Name = "btnLoggerMethod";
            this.btnLoggerMethod.Click += new System.EventHandler(this.btnLoggerMethod_Click);
            // 
            // tbLoggerPercent
            // 
            resources.ApplyResources(this.tbLoggerPercent, "tbLoggerPercent");
            this.tbLoggerPercent.Name = "tbLoggerPercent";
            this.tbLoggerPercent.TextChanged += new System.EventHandler(this.tbLoggerPercent_TextChanged);
            // 
            // tbLoggerAltitudeValue
            // 
            resources.ApplyResources(this.tbLoggerAltitudeValue, "tbLoggerAltitudeValue");
            this.tbLoggerAltitudeValue.Name = "tbLoggerAltitudeValue";
            this.tbLoggerAltitudeValue.TextChanged += new System.EventHandler(this.tbLoggerAltitudeValue_TextChanged);
            // 
            // lblLoggerAltitude
            // 
            resources.ApplyResources(this.lblLoggerAltitude, "lblLoggerAltitude");
            this.lblLoggerAltitude.Name = "lblLoggerAltitude";
            // 
            // lblLoggerPressureRange
            // 
            resources.ApplyResources(this.lblLoggerPressureRange, "lblLoggerPressureRange");
            this.lblLoggerPressureRange.Name = "lblLoggerPressureRange";
            // 
            // lblLoggerBattery
            // 
            resources.ApplyResources(this.lblLoggerBattery, "lblLoggerBattery");
            this.lblLoggerBattery.Name = "lblLoggerBattery";
            // 
            // lblLoggerMemoryLeft
            // 
            resources.ApplyResources(this.lblLoggerMemoryLeft, "lblLoggerMemoryLeft");
            this.lblLoggerMemoryLeft.Name = "lblLoggerMemoryLeft";
            // 
            // lblLoggerPercent
            // 
            resources.ApplyResources(this.lblLoggerPercent, "lblLoggerPercent");
            this.lblLoggerPercent.Name = "lblLoggerPercent";
            // 
            // lblLoggerRate
            // 
            resources.ApplyResources(this.lblLoggerRate, "lblLoggerRate");
            this.lblLoggerRate.Name = "lblLoggerRate";
            // 
            // lblLoggerMethod
            // 
            resources.ApplyResources(this.lblLoggerMethod, "lblLoggerMethod");
            this.lblLoggerMethod.Name = "lblLoggerMethod";
            // 
            // lblLoggerType
            // 
            resources.ApplyResources(this.lblLoggerType, "lblLoggerType");
            this.lblLoggerType.Name = "lblLoggerType";
            // 
            // lblLoggerSerialNo
            // 
            resources.ApplyResources(this.lblLoggerSerialNo, "lblLoggerSerialNo");
            this.lblLoggerSerialNo.Name = "lblLoggerSerialNo";
            // 
            // tbLoggerLocation
            // 
            resources.ApplyResources(this.tbLoggerLocation, "tbLoggerLocation");
            this.tbLoggerLocation.Name = "tbLoggerLocation";
            this.tbLoggerLocation.TextChanged += new System.EventHandler(this.tbLoggerLocation_TextChanged);
            // 
            // lblLoggerLocation
            // 
            resources.ApplyResources(this.lblLoggerLocation, "lblLoggerLocation");
            this.lblLoggerLocation.Name = "lblLoggerLocation";
            // 
            // lblLoggerStatus
            // 
            resources.ApplyResources(this.lblLoggerStatus, "lblLoggerStatus");
            this.lblLoggerStatus.Name = "lblLoggerStatus";
            // 
            // cboLoggerRateUnit
            // 
            this.cboLoggerRateUnit.Items.Add(resources.GetString("cboLoggerRateUnit.Items"));
            this.cboLoggerRateUnit.Items.Add(resources.GetString("cboLoggerRateUnit.Items1"));
            this.cboLoggerRateUnit.Items.Add(resources.GetString("cboLoggerRateUnit.Items2"));
            this.cboLoggerRateUnit.Items.Add(resources.GetString("cboLoggerRateUnit.Items3"));
            resources.ApplyResources(this.cboLoggerRateUnit, "cboLoggerRateUnit");
            this.cboLoggerRateUnit.Name = "cboLoggerRateUnit";
            this.cboLoggerRateUnit.SelectedIndexChanged += new System.EventHandler(this.cboLoggerRateUnit_SelectedIndexChanged);
            // 
            // cboLoggerMethod
            // 
            resources.ApplyResources(this.cboLoggerMethod, "cboLoggerMethod");
            this.cboLoggerMethod.Name = "cboLoggerMethod";
            this.cboLoggerMethod.SelectedValueChanged += new System.EventHandler(this.cboLoggerMethod_SelectedValueChanged);
            // 
            // statusBarLogger
            // 
            resources.ApplyResources(this.statusBarLogger, "statusBarLogger");
            this.statusBarLogger.Name = "statusBarLogger";
            // 
            // tbLoggerRateValue
            // 
            resources.ApplyResources(this.tbLoggerRateValue, "tbLoggerRateValue");
            this.tbLoggerRateValue.Name = "tbLoggerRateValue";
            this.tbLoggerRateValue.TextChanged += new System.EventHandler(this.tbLoggerRateValue_TextChanged);
            // 
            // chSerialNo
            // 
            resources.ApplyResources(this.chSerialNo, "chSerialNo");
            // 
            // chDataSeriesID
            // 
            resources.ApplyResources(this.chDataSeriesID, "chDataSeriesID");
            // 
            // chDataLogger
            // 
            resources.ApplyResources(this.chDataLogger, "chDataLogger");
            // 
            // chDataDateTime
            // 
            resources.ApplyResources(this.chDataDateTime, "chDataDateTime");
            // 
            // dgdStationY
            // 
            this.dgdStationY.Format = "";
            resources.ApplyResources(this.dgdStationY, "dgdStationY");
            // 
            // barProcess
            // 
            resources.ApplyResources(this.barProcess, "barProcess");
            this.barProcess.Name = "barProcess";
            // 
            // dgdStationLocation
            // 
            this.dgdStationLocation.Format = "";
            resources.ApplyResources(this.dgdStationLocation, "dgdStationLocation");
            // 
            // dgdStationX
            // 
            this.dgdStationX.Format = "";
            resources.ApplyResources(this.dgdStationX, "dgdStationX");
            // 
            // chDataSelect
            // 
            resources.ApplyResources(this.chDataSelect, "chDataSelect");
            // 
            // ckbDataSelectAll
            // 
            resources.ApplyResources(this.ckbDataSelectAll, "ckbDataSelectAll");
            this.ckbDataSelectAll.Name = "ckbDataSelectAll";
            this.ckbDataSelectAll.Click += new System.EventHandler(this.ckbDataSelectAll_Click);
            // 
            // btnDataPlot
            // 
            resources.ApplyResources(this.btnDataPlot, "btnDataPlot");
            this.btnDataPlot.Name = "btnDataPlot";
            this.btnDataPlot.Click += new System.EventHandler(this.btnDataPlot_Click);
            // 
            // btnDataDelete
            // 
            resources.ApplyResources(this.btnDataDelete, "btnDataDelete");
            this.btnDataDelete.Name = "btnDataDelete";
            this.btnDataDelete.Click += new System.EventHandler(this.btnDataDelete_Click);
            // 
            // btnLoggerProgram
            // 
            resources.ApplyResources(this.btnLoggerProgram, "btnLoggerProgram");
            this.btnLoggerProgram.Name = "btnLoggerProgram";
            this.btnLoggerProgram.Click += new System.EventHandler(this.btnLoggerProgram_Click);
            // 
            // btnLoggerData
            // 
            resources.ApplyResources(this.btnLoggerData, "btnLoggerData");
            this.btnLoggerData.Name = "btnLoggerData";
            this.btnLoggerData.Click += new System.EventHandler(this.btnLoggerData_Click);
            // 
            // btnDataExport
            // 
            resources.ApplyResources(this.btnDataExport, "btnDataExport");
            this.btnDataExport.Name = "btnDataExport";
            this.btnDataExport.Click += new System.EventHandler(this.btnDataExport_Click);
            // 
            // btnLoggerPlot
            // 
            resources.ApplyResources(this.btnLoggerPlot, "btnLoggerPlot");
            this.btnLoggerPlot.Name = "btnLoggerPlot";
            this.btnLoggerPlot.Click += new System.EventHandler(this.btnLoggerPlot_Click);
            // 
            // lviDataLogger
            // 
            this.lviDataLogger.CheckBoxes = true;
            this.lviDataLogger.Columns.Add(this.chDataSelect);
            this.lviDataLogger.Columns.Add(this.chDataLogger);
            this.lviDataLogger.Columns.Add(this.chDataDateTime);
            this.lviDataLogger.Columns.Add(this.chSerialNo);
            this.lviDataLogger.Columns.Add(this.chDataSeriesID);
            this.lviDataLogger.FullRowSelect = true;
            resources.ApplyResources(this.lviDataLogger, "lviDataLogger");
            this.lviDataLogger.Name = "lviDataLogger";
            this.lviDataLogger.View = System.Windows.Forms.View.Details;
            this.lviDataLogger.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lviDataLogger_ItemCheck);
            // 
            // btnLoggerStartStop
            // 
            resources.ApplyResources(this.btnLoggerStartStop, "btnLoggerStartStop");
            this.btnLoggerStartStop.Name = "btnLoggerStartStop";
            this.btnLoggerStartStop.Click += new System.EventHandler(this.btnLoggerStartStop_Click);
            // 
            // mnuApplicationExit
            // 
            resources.ApplyResources(this.mnuApplicationExit, "mnuApplicationExit");
            this.mnuApplicationExit.Click += new System.EventHandler(this.mnuApplicationExit_Click);
            // 
            // mnuReadSettingsData
            // 
            resources.ApplyResources(this.mnuReadSettingsData, "mnuReadSettingsData");
            // 
            // mnuSettingsOnly
            // 
            resources.ApplyResources(this.mnuSettingsOnly, "mnuSettingsOnly");
            // 
            // mnuSperator
            // 
            resources.ApplyResources(this.mnuSperator, "mnuSperator");
            // 
            // mnuReadActualData
            // 
            resources.ApplyResources(this.mnuReadActualData, "mnuReadActualData");
            // 
            // mnuApplicationSeperator2
            // 
            resources.ApplyResources(this.mnuApplicationSeperator2, "mnuApplicationSeperator2");
            // 
            // btnProjectFolderBrowser
            // 
            resources.ApplyResources(this.btnProjectFolderBrowser, "btnProjectFolderBrowser");
            this.btnProjectFolderBrowser.Name = "btnProjectFolderBrowser";
            this.btnProjectFolderBrowser.Click += new System.EventHandler(this.btnProjectFolderBrowser_Click);
            // 
            // btnProjectNew
            // 
            resources.ApplyResources(this.btnProjectNew, "btnProjectNew");
            this.btnProjectNew.Name = "btnProjectNew";
            this.btnProjectNew.Click += new System.EventHandler(this.btnProjectNew_Click);
            // 
            // tabControlSettings
            // 
            this.tabControlSettings.Controls.Add(this.tabPageProject);
            this.tabControlSettings.Controls.Add(this.tabPageFWP);
            this.tabControlSettings.Controls.Add(this.tabPageLogger);
            this.tabControlSettings.Controls.Add(this.tabPageData);
            resources.ApplyResources(this.tabControlSettings, "tabControlSettings");
            this.tabControlSettings.Name = "tabControlSettings";
            this.tabControlSettings.SelectedIndex = 0;
            this.tabControlSettings.SelectedIndexChanged += new System.EventHandler(this.tabControlSettings_SelectedIndexChanged);
            // 
            // tabPageProject
            // 
            this.tabPageProject.Controls.Add(this.radioButtonSummerTime);
            this.tabPageProject.Controls.Add(this.radioButtonWinterTime);
            this.tabPageProject.Controls.Add(this.radioButtonSystemTime);
            this.tabPageProject.Controls.Add(this.labelProjectTimeSettings);
            this.tabPageProject.Controls.Add(this.btnProjectFolderBrowser);
            this.tabPageProject.Controls.Add(this.btnProjectNew);
            this.tabPageProject.Controls.Add(this.lblDefaultSettings);
            this.tabPageProject.Controls.Add(this.btnProjectDelete);
            this.tabPageProject.Controls.Add(this.btnProjectSave);
            this.tabPageProject.Controls.Add(this.cboProjectName);
            this.tabPageProject.Controls.Add(this.cboNameFormat3);
            this.tabPageProject.Controls.Add(this.cboNameFormat2);
            this.tabPageProject.Controls.Add(this.cboNameFormat1);
            this.tabPageProject.Controls.Add(this.cboPort);
            this.tabPageProject.Controls.Add(this.cboFileType);
            this.tabPageProject.Controls.Add(this.lblProjectFolder);
            this.tabPageProject.Controls.Add(this.tbProjectFolder);
            this.tabPageProject.Controls.Add(this.ckbAutoExport);
            this.tabPageProject.Controls.Add(this.lblFileType);
            this.tabPageProject.Controls.Add(this.lblFileName);
            this.tabPageProject.Controls.Add(this.lblProjectName);
            resources.ApplyResources(this.tabPageProject, "tabPageProject");
            this.tabPageProject.Name = "tabPageProject";
            // 
            // radioButtonSummerTime
            // 
            resources.ApplyResources(this.radioButtonSummerTime, "radioButtonSummerTime");
            this.radioButtonSummerTime.Name = "radioButtonSummerTime";
            this.radioButtonSummerTime.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonWinterTime
            // 
            resources.ApplyResources(this.radioButtonWinterTime, "radioButtonWinterTime");
            this.radioButtonWinterTime.Name = "radioButtonWinterTime";
            this.radioButtonWinterTime.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonSystemTime
            // 
            resources.ApplyResources(this.radioButtonSystemTime, "radioButtonSystemTime");
            this.radioButtonSystemTime.Name = "radioButtonSystemTime";
            this.radioButtonSystemTime.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // labelProjectTimeSettings
            // 
            resources.ApplyResources(this.labelProjectTimeSettings, "labelProjectTimeSettings");
            this.labelProjectTimeSettings.Name = "labelProjectTimeSettings";
            // 
            // lblDefaultSettings
            // 
            resources.ApplyResources(this.lblDefaultSettings, "lblDefaultSettings");
            this.lblDefaultSettings.Name = "lblDefaultSettings";
            // 
            // btnProjectDelete
            // 
            resources.ApplyResources(this.btnProjectDelete, "btnProjectDelete");
            this.btnProjectDelete.Name = "btnProjectDelete";
            this.btnProjectDelete.Click += new System.EventHandler(this.btnProjectDelete_Click);
            // 
            // btnProjectSave
            // 
            resources.ApplyResources(this.btnProjectSave, "btnProjectSave");
            this.btnProjectSave.Name = "btnProjectSave";
            this.btnProjectSave.Click += new System.EventHandler(this.btnProjectSave_Click);
            // 
            // cboProjectName
            // 
            resources.ApplyResources(this.cboProjectName, "cboProjectName");
            this.cboProjectName.Name = "cboProjectName";
            this.cboProjectName.SelectedIndexChanged += new System.EventHandler(this.cboProjectName_SelectedIndexChanged);
            // 
            // cboNameFormat3
            // 
            this.cboNameFormat3.Items.Add(resources.GetString("cboNameFormat3.Items"));
            this.cboNameFormat3.Items.Add(resources.GetString("cboNameFormat3.Items1"));
            this.cboNameFormat3.Items.Add(resources.GetString("cboNameFormat3.Items2"));
            resources.ApplyResources(this.cboNameFormat3, "cboNameFormat3");
            this.cboNameFormat3.Name = "cboNameFormat3";
            this.cboNameFormat3.SelectedIndexChanged += new System.EventHandler(this.cboNameFormat3_SelectedIndexChanged);
            // 
            // cboNameFormat2
            // 
            this.cboNameFormat2.Items.Add(resources.GetString("cboNameFormat2.Items"));
            this.cboNameFormat2.Items.Add(resources.GetString("cboNameFormat2.Items1"));
            this.cboNameFormat2.Items.Add(resources.GetString("cboNameFormat2.Items2"));
            this.cboNameFormat2.Items.Add(resources.GetString("cboNameFormat2.Items3"));
            resources.ApplyResources(this.cboNameFormat2, "cboNameFormat2");
            this.cboNameFormat2.Name = "cboNameFormat2";
            this.cboNameFormat2.SelectedIndexChanged += new System.EventHandler(this.cboNameFormat2_SelectedIndexChanged);
            // 
            // cboNameFormat1
            // 
            this.cboNameFormat1.Items.Add(resources.GetString("cboNameFormat1.Items"));
            this.cboNameFormat1.Items.Add(resources.GetString("cboNameFormat1.Items1"));
            this.cboNameFormat1.Items.Add(resources.GetString("cboNameFormat1.Items2"));
            this.cboNameFormat1.Items.Add(resources.GetString("cboNameFormat1.Items3"));
            resources.ApplyResources(this.cboNameFormat1, "cboNameFormat1");
            this.cboNameFormat1.Name = "cboNameFormat1";
            this.cboNameFormat1.SelectedIndexChanged += new System.EventHandler(this.cboNameFormat1_SelectedIndexChanged);
            // 
            // cboPort
            // 
            this.cboPort.Items.Add(resources.GetString("cboPort.Items"));
            this.cboPort.Items.Add(resources.GetString("cboPort.Items1"));
            this.cboPort.Items.Add(resources.GetString("cboPort.Items2"));
            this.cboPort.Items.Add(resources.GetString("cboPort.Items3"));
            this.cboPort.Items.Add(resources.GetString("cboPort.Items4"));
            this.cboPort.Items.Add(resources.GetString("cboPort.Items5"));
            this.cboPort.Items.Add(resources.GetString("cboPort.Items6"));
            this.cboPort.Items.Add(resources.GetString("cboPort.Items7"));
            this.cboPort.Items.Add(resources.GetString("cboPort.Items8"));
            this.cboPort.Items.Add(resources.GetString("cboPort.Items9"));
            resources.ApplyResources(this.cboPort, "cboPort");
            this.cboPort.Name = "cboPort";
            this.cboPort.SelectedIndexChanged += new System.EventHandler(this.cboPort_SelectedIndexChanged);
            // 
            // cboFileType
            // 
            this.cboFileType.Items.Add(resources.GetString("cboFileType.Items"));
            this.cboFileType.Items.Add(resources.GetString("cboFileType.Items1"));
            this.cboFileType.Items.Add(resources.GetString("cboFileType.Items2"));
            resources.ApplyResources(this.cboFileType, "cboFileType");
            this.cboFileType.Name = "cboFileType";
            this.cboFileType.SelectedIndexChanged += new System.EventHandler(this.cboFileType_SelectedIndexChanged);
            // 
            // lblProjectFolder
            // 
            resources.ApplyResources(this.lblProjectFolder, "lblProjectFolder");
            this.lblProjectFolder.Name = "lblProjectFolder";
            // 
            // tbProjectFolder
            // 
            resources.ApplyResources(this.tbProjectFolder, "tbProjectFolder");
            this.tbProjectFolder.Name = "tbProjectFolder";
            this.tbProjectFolder.TextChanged += new System.EventHandler(this.tbProjectFolder_TextChanged);
            // 
            // ckbAutoExport
            // 
            this.ckbAutoExport.Checked = true;
            this.ckbAutoExport.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.ckbAutoExport, "ckbAutoExport");
            this.ckbAutoExport.Name = "ckbAutoExport";
            this.ckbAutoExport.CheckStateChanged += new System.EventHandler(this.ckbAutoExport_CheckStateChanged);
            // 
            // lblFileType
            // 
            resources.ApplyResources(this.lblFileType, "lblFileType");
            this.lblFileType.Name = "lblFileType";
            // 
            // lblFileName
            // 
            resources.ApplyResources(this.lblFileName, "lblFileName");
            this.lblFileName.Name = "lblFileName";
            // 
            // lblProjectName
            // 
            resources.ApplyResources(this.lblProjectName, "lblProjectName");
            this.lblProjectName.Name = "lblProjectName";
            // 
            // tabPageFWP
            // 
            this.tabPageFWP.Controls.Add(this.buttonExportDawaco);
            this.tabPageFWP.Controls.Add(this.buttonExportCSV);
            this.tabPageFWP.Controls.Add(this.listViewLocation);
            this.tabPageFWP.Controls.Add(this.buttonNext);
            this.tabPageFWP.Controls.Add(this.labelLocatioin);
            resources.ApplyResources(this.tabPageFWP, "tabPageFWP");
            this.tabPageFWP.Name = "tabPageFWP";
            // 
            // buttonExportDawaco
            // 
            resources.ApplyResources(this.buttonExportDawaco, "buttonExportDawaco");
            this.buttonExportDawaco.Name = "buttonExportDawaco";
            this.buttonExportDawaco.Click += new System.EventHandler(this.buttonExportDAWACO_Click);
            // 
            // buttonExportCSV
            // 
            resources.ApplyResources(this.buttonExportCSV, "buttonExportCSV");
            this.buttonExportCSV.Name = "buttonExportCSV";
            this.buttonExportCSV.Click += new System.EventHandler(this.buttonExportCSV_Click);
            // 
            // listViewLocation
            // 
            this.listViewLocation.LargeImageList = this.imageListLocation;
            resources.ApplyResources(this.listViewLocation, "listViewLocation");
            this.listViewLocation.Name = "listViewLocation";
            this.listViewLocation.SmallImageList = this.imageListLocation;
            this.listViewLocation.View = System.Windows.Forms.View.List;
            // 
            // imageListLocation
            // 
            this.imageListLocation.Images.Clear();
            this.imageListLocation.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
            this.imageListLocation.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource1"))));
            this.imageListLocation.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.imageListLocation.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource3"))));
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // labelLocatioin
            // 
            resources.ApplyResources(this.labelLocatioin, "labelLocatioin");
            this.labelLocatioin.Name = "labelLocatioin";
            // 
            // tabPageLogger
            // 
            this.tabPageLogger.Controls.Add(this.btnCancelDataDownload);
            this.tabPageLogger.Controls.Add(this.panelControls);
            this.tabPageLogger.Controls.Add(this.panelButtons);
            this.tabPageLogger.Controls.Add(this.panelFastRate);
            resources.ApplyResources(this.tabPageLogger, "tabPageLogger");
            this.tabPageLogger.Name = "tabPageLogger";
            // 
            // btnCancelDataDownload
            // 
            resources.ApplyResources(this.btnCancelDataDownload, "btnCancelDataDownload");
            this.btnCancelDataDownload.Name = "btnCancelDataDownload";
            this.btnCancelDataDownload.Click += new System.EventHandler(this.btnCancelDataDownload_Click);
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.buttonShowDiverList);
            this.panelControls.Controls.Add(this.tbLoggerRateValue);
            this.panelControls.Controls.Add(this.lblRecordInterval);
            this.panelControls.Controls.Add(this.picSignalStrength);
            this.panelControls.Controls.Add(this.btnWireless);
            this.panelControls.Controls.Add(this.lblLoggerPressureRangeUnit);
            this.panelControls.Controls.Add(this.lblLoggerAltitudeUnitValue);
            this.panelControls.Controls.Add(this.lblLoggerSeiralNoValue);
            this.panelControls.Controls.Add(this.lblLoggerPressureRangeValue);
            this.panelControls.Controls.Add(this.lblLoggerBatteryValue);
            this.panelControls.Controls.Add(this.lblLoggerMemoryLeftValue);
            this.panelControls.Controls.Add(this.tbLoggerPercent);
            this.panelControls.Controls.Add(this.tbLoggerAltitudeValue);
            this.panelControls.Controls.Add(this.lblLoggerAltitude);
            this.panelControls.Controls.Add(this.lblLoggerPressureRange);
            this.panelControls.Controls.Add(this.lblLoggerBattery);
            this.panelControls.Controls.Add(this.lblLoggerMemoryLeft);
            this.panelControls.Controls.Add(this.lblLoggerPercent);
            this.panelControls.Controls.Add(this.lblLoggerStatus);
            this.panelControls.Controls.Add(this.cboLoggerRateUnit);
            this.panelControls.Controls.Add(this.cboLoggerMethod);
            this.panelControls.Controls.Add(this.lblLoggerRate);
            this.panelControls.Controls.Add(this.lblLoggerMethod);
            this.panelControls.Controls.Add(this.lblLoggerType);
            this.panelControls.Controls.Add(this.lblLoggerSerialNo);
            this.panelControls.Controls.Add(this.tbLoggerLocation);
            this.panelControls.Controls.Add(this.lblLoggerLocation);
            resources.ApplyResources(this.panelControls, "panelControls");
            this.panelControls.Name = "panelControls";
            // 
            // buttonShowDiverList
            // 
            resources.ApplyResources(this.buttonShowDiverList, "buttonShowDiverList");
            this.buttonShowDiverList.Name = "buttonShowDiverList";
            this.buttonShowDiverList.Click += new System.EventHandler(this.buttonShowDiverList_Click);
            // 
            // lblRecordInterval
            // 
            resources.ApplyResources(this.lblRecordInterval, "lblRecordInterval");
            this.lblRecordInterval.Name = "lblRecordInterval";
            // 
            // picSignalStrength
            // 
            this.picSignalStrength.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picSignalStrength, "picSignalStrength");
            this.picSignalStrength.Name = "picSignalStrength";
            // 
            // btnWireless
            // 
            resources.ApplyResources(this.btnWireless, "btnWireless");
            this.btnWireless.Name = "btnWireless";
            this.btnWireless.Click += new System.EventHandler(this.btnWireless_Click);
            // 
            // lblLoggerPressureRangeUnit
            // 
            resources.ApplyResources(this.lblLoggerPressureRangeUnit, "lblLoggerPressureRangeUnit");
            this.lblLoggerPressureRangeUnit.Name = "lblLoggerPressureRangeUnit";
            // 
            // lblLoggerAltitudeUnitValue
            // 
            resources.ApplyResources(this.lblLoggerAltitudeUnitValue, "lblLoggerAltitudeUnitValue");
            this.lblLoggerAltitudeUnitValue.Name = "lblLoggerAltitudeUnitValue";
            // 
            // lblLoggerSeiralNoValue
            // 
            resources.ApplyResources(this.lblLoggerSeiralNoValue, "lblLoggerSeiralNoValue");
            this.lblLoggerSeiralNoValue.Name = "lblLoggerSeiralNoValue";
            // 
            // lblLoggerPressureRangeValue
            // 
            resources.ApplyResources(this.lblLoggerPressureRangeValue, "lblLoggerPressureRangeValue");
            this.lblLoggerPressureRangeValue.Name = "lblLoggerPressureRangeValue";
            // 
            // lblLoggerBatteryValue
            // 
            resources.ApplyResources(this.lblLoggerBatteryValue, "lblLoggerBatteryValue");
            this.lblLoggerBatteryValue.Name = "lblLoggerBatteryValue";
            // 
            // lblLoggerMemoryLeftValue
            // 
            resources.ApplyResources(this.lblLoggerMemoryLeftValue, "lblLoggerMemoryLeftValue");
            this.lblLoggerMemoryLeftValue.Name = "lblLoggerMemoryLeftValue";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnLoggerActual);
            this.panelButtons.Controls.Add(this.btnLoggerCalibrate);
            this.panelButtons.Controls.Add(this.btnLoggerSettings);
            this.panelButtons.Controls.Add(this.btnLoggerMethod);
            this.panelButtons.Controls.Add(this.btnLoggerData);
            this.panelButtons.Controls.Add(this.btnLoggerProgram);
            this.panelButtons.Controls.Add(this.btnLoggerPlot);
            this.panelButtons.Controls.Add(this.btnLoggerStartStop);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // btnLoggerActual
            // 
            resources.ApplyResources(this.btnLoggerActual, "btnLoggerActual");
            this.btnLoggerActual.Name = "btnLoggerActual";
            this.btnLoggerActual.Click += new System.EventHandler(this.btnLoggerActual_Click);
            // 
            // btnLoggerCalibrate
            // 
            resources.ApplyResources(this.btnLoggerCalibrate, "btnLoggerCalibrate");
            this.btnLoggerCalibrate.Name = "btnLoggerCalibrate";
            this.btnLoggerCalibrate.Click += new System.EventHandler(this.btnLoggerCalibrate_Click);
            // 
            // panelFastRate
            // 
            this.panelFastRate.Controls.Add(this.comboBoxFastRateUnit);
            this.panelFastRate.Controls.Add(this.textBoxFastRateValue);
            this.panelFastRate.Controls.Add(this.labelFastSampleRate);
            resources.ApplyResources(this.panelFastRate, "panelFastRate");
            this.panelFastRate.Name = "panelFastRate";
            // 
            // comboBoxFastRateUnit
            // 
            this.comboBoxFastRateUnit.Items.Add(resources.GetString("comboBoxFastRateUnit.Items"));
            this.comboBoxFastRateUnit.Items.Add(resources.GetString("comboBoxFastRateUnit.Items1"));
            this.comboBoxFastRateUnit.Items.Add(resources.GetString("comboBoxFastRateUnit.Items2"));
            this.comboBoxFastRateUnit.Items.Add(resources.GetString("comboBoxFastRateUnit.Items3"));
            resources.ApplyResources(this.comboBoxFastRateUnit, "comboBoxFastRateUnit");
            this.comboBoxFastRateUnit.Name = "comboBoxFastRateUnit";
            this.comboBoxFastRateUnit.SelectedValueChanged += new System.EventHandler(this.comboBoxFastRateUnit_SelectedValueChanged);
            // 
            // textBoxFastRateValue
            // 
            resources.ApplyResources(this.textBoxFastRateValue, "textBoxFastRateValue");
            this.textBoxFastRateValue.Name = "textBoxFastRateValue";
            this.textBoxFastRateValue.TextChanged += new System.EventHandler(this.textBoxFastRateValue_TextChanged);
            // 
            // labelFastSampleRate
            // 
            resources.ApplyResources(this.labelFastSampleRate, "labelFastSampleRate");
            this.labelFastSampleRate.Name = "labelFastSampleRate";
            // 
            // tabPageData
            // 
            this.tabPageData.Controls.Add(this.ckbDataSelectAll);
            this.tabPageData.Controls.Add(this.btnDataPlot);
            this.tabPageData.Controls.Add(this.btnDataDelete);
            this.tabPageData.Controls.Add(this.btnDataExport);
            this.tabPageData.Controls.Add(this.lviDataLogger);
            resources.ApplyResources(this.tabPageData, "tabPageData");
            this.tabPageData.Name = "tabPageData";
            // 
            // picFennovik
            // 
            resources.ApplyResources(this.picFennovik, "picFennovik");
            this.picFennovik.BackColor = System.Drawing.SystemColors.Control;
            this.picFennovik.Name = "picFennovik";
            // 
            // mnuApplicationAbout
            // 
            resources.ApplyResources(this.mnuApplicationAbout, "mnuApplicationAbout");
            this.mnuApplicationAbout.Click += new System.EventHandler(this.mnuApplicationAbout_Click);
            // 
            // mnuApplicationCompactDB
            // 
            resources.ApplyResources(this.mnuApplicationCompactDB, "mnuApplicationCompactDB");
            this.mnuApplicationCompactDB.Click += new System.EventHandler(this.mnuApplicationCompactDB_Click);
            // 
            // mnuApplicationSeperator1
            // 
            resources.ApplyResources(this.mnuApplicationSeperator1, "mnuApplicationSeperator1");
            // 
            // mnuApplication
            // 
            this.mnuApplication.MenuItems.Add(this.mnuUnits);
            this.mnuApplication.MenuItems.Add(this.mnuApplicationCompactDB);
            this.mnuApplication.MenuItems.Add(this.menuItemLanguage);
            this.mnuApplication.MenuItems.Add(this.menuItemCommunication);
            this.mnuApplication.MenuItems.Add(this.mnuApplicationSeperator1);
            this.mnuApplication.MenuItems.Add(this.mnuApplicationAbout);
            this.mnuApplication.MenuItems.Add(this.mnuApplicationSeperator2);
            this.mnuApplication.MenuItems.Add(this.mnuApplicationExit);
            resources.ApplyResources(this.mnuApplication, "mnuApplication");
            // 
            // mnuUnits
            // 
            resources.ApplyResources(this.mnuUnits, "mnuUnits");
            this.mnuUnits.Click += new System.EventHandler(this.mnuUnits_Click);
            // 
            // menuItemLanguage
            // 
            resources.ApplyResources(this.menuItemLanguage, "menuItemLanguage");
            // 
            // menuItemCommunication
            // 
            resources.ApplyResources(this.menuItemCommunication, "menuItemCommunication");
            this.menuItemCommunication.Click += new System.EventHandler(this.menuItemCommunication_Click);
            // 
            // dgdStationTableStyle
            // 
            this.dgdStationTableStyle.GridColumnStyles.Add(this.dgdStationLocation);
            this.dgdStationTableStyle.GridColumnStyles.Add(this.dgdStationX);
            this.dgdStationTableStyle.GridColumnStyles.Add(this.dgdStationY);
            // 
            // cmnuRead
            // 
            this.cmnuRead.MenuItems.Add(this.mnuReadSettingsData);
            this.cmnuRead.MenuItems.Add(this.mnuSettingsOnly);
            this.cmnuRead.MenuItems.Add(this.mnuSperator);
            this.cmnuRead.MenuItems.Add(this.mnuReadActualData);
            // 
            // mnuMain
            // 
            this.mnuMain.MenuItems.Add(this.mnuApplication);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            // 
            // imageListMain
            // 
            this.imageListMain.Images.Clear();
            this.imageListMain.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this.imageListMain.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            // 
            // frmPDA
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.picFennovik);
            this.Controls.Add(this.tabControlSettings);
            this.Controls.Add(this.barProcess);
            this.Controls.Add(this.statusBarLogger);
            this.Menu = this.mnuMain;
            this.MinimizeBox = false;
            this.Name = "frmPDA";
            this.Activated += new System.EventHandler(this.frmPDA_Activated);
            this.Load += new System.EventHandler(this.frmPDA_Load);
            this.Deactivate += new System.EventHandler(this.frmPDA_Deactivate);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmPDA_Closing);
            this.tabControlSettings.ResumeLayout(false);
            this.tabPageProject.ResumeLayout(false);
            this.tabPageFWP.ResumeLayout(false);
            this.tabPageLogger.ResumeLayout(false);
            this.panelControls.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panelFastRate.ResumeLayout(false);
            this.tabPageData.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Signature used by RefreshSingnalPicture to call itself again through Invoke.
        /// </summary>
        private delegate void RefreshSignalPictureDelegate(Bitmap signalBitmap);
	}
}

/*
 * Runs the radio search dialog. It starts the dongle through the shared ZigBeeController, lists
 * the Divers it finds with their signal strength, and lets the user connect to one, change its
 * radio password, or download from several at once on a background thread. Scan results go into a
 * DataTable and are copied into a checkbox ListView; the user's selection lives only in those
 * check marks, so each rebuild reads them first and restores them by IEEE address. Controller
 * events and timers can fire off the UI thread, so any work on controls from them goes through
 * Invoke with the delegates held in fields. Closing the form undoes the setup: it stops the
 * timers, unsubscribes from controller events, stops and waits for any running multi-download, and
 * then may shut the dongle down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DiverPocket.BL;
using Telnetia.Exceptions.BL;
using System.Collections;
using System.Threading;

namespace DiverPocket.Gui
{

	/// <summary>
	/// Extends UII, which declares the AddDGTBCSoDictionary and AddColumnHeadersToDictionary
	/// overrides registered in Construct.
	/// </summary>
	public class frmZigBee : UII
	{
		/// <summary>
		/// Sentinel meaning "no row". It is compared with DataGrid.CurrentRowIndex and returned by
		/// GetIndexFromSelectedDivers when nothing matches.
		/// </summary>
		const int m_invalidIndex = -1;
		/// <summary>
		/// Scan results with columns ieee_address, location and signal_strength. UpdateDiverList
		/// rebuilds it whole each time, and UpdateDiverListDownload1 copies it row by row into the
		/// ListView.
		/// </summary>
		DataTable dataSourceOfDiverList;
		ZigBeeController zigBeeController;
		/// <summary>
		/// IEEE address remembered from the last grid click, so that UpdateDiverList can find that
		/// row again after a rebuild.
		/// </summary>
		string selectedIeeeAddress;

		//this field is used to show the radio that last selected.
		//when the form of zigbee is reload,we can find the raido last selected.
		int m_rowIndexOfLastSelectedRadio;
		/// <summary>
		/// True only while the form is active; zigBeeController_DiverListComing drops incoming
		/// lists while it is false.
		/// </summary>
		bool showSingal;
		string currentLanguage;
		/// <summary>
		/// One-shot 30 second timer started after a successful scan. When it fires, the Search
		/// button turns into Rescan; UpdateDiverList disposes it early once Divers arrive.
		/// </summary>
		System.Threading.Timer m_timeoutScan;
		/// <summary>
		/// Marshals ButtonControl onto the UI thread, because the timeout callback and controller
		/// events may run on other threads.
		/// </summary>
		private delegate void ButtonScanControl(bool timeout);
		private ButtonScanControl m_buttonScanControl;
		/// <summary>
		/// 500 ms timer that animates labelWirelessSignal while scanning.
		/// </summary>
		private System.Windows.Forms.Timer m_refreshWirelessMark;
		private int m_countForWirelessMark;

		/// <summary>
		/// Holds the list returned by zigBeeController.SelectedDivers at construction;
		/// buttonDownloadData_Click appends the checked loggers to it.
		/// </summary>
		ArrayList selectDivers;
		// MULTI-UPLOADING
		private bool m_showDiverList;	// 本Form用于多路下载还能显示所搜索的DIVER列表 ----ShowDiverList
		private delegate void DownloadFromMultiDiversDelegate();
		/// <summary>
		/// Runs DownloadFromMultiDivers so the multi-download does not block the UI thread.
		/// </summary>
		private Thread m_threadOfDownloadFromMultiDivers;
		/// <summary>
		/// Progress rows shown during multi-download; same schema as dataSourceOfDiverList, but the
		/// signal column holds each SelectedDiver's Percent.
		/// </summary>
		private DataTable dataSourceOfDiverListDownload;
		private delegate void RefreshListDelegate();
		private delegate void RefreshDownloadListDelegate();
		/// <summary>
		/// Created on each multi-download start with a 5 second interval; stopped and disposed by
		/// zigBeeController_MultiDownloadFinish or by Closing.
		/// </summary>
		private System.Windows.Forms.Timer m_refreshDiverList;
		private Thread m_threadOfManualStop;
		private bool m_onceUseMultiDownload;
		private delegate void MultiDownloadButtonControl(int flag);
		/// <summary>
		/// Marshals FuncMultiDownloadButtonControl, whose integer flag selects one of the button
		/// and label states 0 to 8.
		/// </summary>
		private MultiDownloadButtonControl m_multiDownloadButtonControl;

		private delegate void UpdateDiverList1();
		/// <summary>
		/// Wraps UpdateDiverListDownload1 so UpdateDiverList can run it on the UI thread through
		/// Invoke.
		/// </summary>
		private UpdateDiverList1 m_updateDiverList;

		/// <summary>
		/// Closing reads these two flags to decide whether it must shut the dongle down even while
		/// the controller reports it in use.
		/// </summary>
		bool m_isClickingClose = false;
		bool m_isClickingConnect = false;

#region  Designer


		#region Constructor,Initialize
		/// <summary>
		/// Leaves m_showDiverList false, so Load runs a scan as soon as the form appears.
		/// </summary>
		public frmZigBee(string language)
		{
			Construct(language);
		}

		/// <summary>
		/// m_showDiverList is set after Construct; it is only read in Load, which runs later.
		/// </summary>
		public frmZigBee(string language, bool showDiverList)
		{
			Construct(language);
			this.m_showDiverList = showDiverList;
		}

		/// <summary>
		/// Shared setup for both constructors. InitializeComponent must run before anything touches
		/// a control. The DiverListComing subscription made here is removed in frmZigBee_Closing;
		/// without that, the singleton controller would keep calling into a closed form.
		/// </summary>
		void Construct(string language)
		{
			checkScreenSize();
			InitializeComponent();
			// Singleton, so scan state, selected divers and dongle state outlive this form and are
			// seen by every other form that uses it.
			zigBeeController = ZigBeeController.GetInstance();
			zigBeeController.DiverListComing += new UnpackedDiverListeEventHandler(this.zigBeeController_DiverListComing);
			this.dataSourceOfDiverList = new DataTable();
			this.dataSourceOfDiverList.Columns.Add("ieee_address", typeof(string));
			this.dataSourceOfDiverList.Columns.Add("location", typeof(string));
			this.dataSourceOfDiverList.Columns.Add("signal_strength", typeof(int));
			// The grid is bound directly to the table, so row changes show without copying.
			this.dgdDiverList.DataSource = this.dataSourceOfDiverList;
			// MULTI-DOWNLOAD
			this.dataSourceOfDiverListDownload = new DataTable();
			this.dataSourceOfDiverListDownload.Columns.Add("ieee_address", typeof(string));
			this.dataSourceOfDiverListDownload.Columns.Add("location", typeof(string));
			this.dataSourceOfDiverListDownload.Columns.Add("signal_strength", typeof(int));

			AddDGTBCSoDictionary();
			AddColumnHeadersToDictionary();

			// the language para is pass by ZigBeeDownload form and come form radioZigBeeDownload.language
			// but updateLangurage methond only need the radioZigBeeDownload.language
			if (language != "" && language != null)
			{
				// Applied only for a non-empty language; otherwise currentLanguage stays null and
				// is passed that way to frmChangeRadioPassword.
				updateLanguage(language);
				this.currentLanguage = language;
			}

			this.m_buttonScanControl = new ButtonScanControl(ButtonControl);
			this.m_refreshWirelessMark = new System.Windows.Forms.Timer();
			this.m_refreshWirelessMark.Tick += new System.EventHandler(this.m_refreshWirelessMark_Tick);
			// Each tick advances one of three frames, so the animation repeats every 1.5 seconds.
			this.m_refreshWirelessMark.Interval = 500;

			this.m_updateDiverList = new UpdateDiverList1(this.UpdateDiverListDownload1);

			this.selectDivers = zigBeeController.SelectedDivers;
			this.m_multiDownloadButtonControl = new MultiDownloadButtonControl(this.FuncMultiDownloadButtonControl);
			// Stays disabled until a logger is checked; listViewDiversItemCheck and
			// listViewDivers_ItemCheck enable it through flag 2.
			this.buttonDownloadData.Enabled = false;
			this.textBoxSaveToDB.Visible = false;
			this.zigBeeController.IsSingleReadError = false;
		}
		#endregion Constructor,Initialize

		/// <summary>
		/// Runs every 5 seconds during multi-download. It passes null, so no diver counts as found
		/// and every selected diver is listed with its progress.
		/// </summary>
		private void m_refreshDiverList_Tick(object sender, System.EventArgs e)
		{
			UpdateDiverListDownload(null);
		}
		private void m_refreshWirelessMark_Tick(object sender, System.EventArgs e)
		{
			this.RefreshWirelessMark();
		}

		/// <summary>
		/// Lists that arrive while the form is inactive are dropped, not queued, so the table keeps
		/// its last contents until the next list arrives while the form is active.
		/// </summary>
		private void zigBeeController_DiverListComing(object sender, UnpackedDiverListEventArgs e)
		{
			// Controll the Fomr for wireless Singal show in or hidden
			if (!this.showSingal)
			{
				return;
			}
			this.UpdateDiverList(e.DiverList);
		}

		/// <summary>
		/// Setting DataSource to null and then back forces the DataGrid to re-read the table. The
		/// row found by UpdateDiverList is then restored as the current row, if there is one.
		/// </summary>
		private void RefreshList()
		{
			// RefreshList are called to show the wireless signal 
			// the progress of connect to radio(initialized and get the divers)
			// deliver list and it's singal
			try
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new RefreshListDelegate(RefreshList));
					return;
				}
				this.dgdDiverList.DataSource = null;
				this.dgdDiverList.DataSource = this.dataSourceOfDiverList;
				if (this.m_rowIndexOfLastSelectedRadio != m_invalidIndex)
				{
					this.dgdDiverList.CurrentRowIndex = this.m_rowIndexOfLastSelectedRadio;
				}
				this.dgdDiverList.Refresh();
			}
			catch (Exception exc)
			{
				string info = exc.ToString();
				MessageBox.Show(info);
			}
		}

		private void RefreshDownloadList()
		{
			try
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new RefreshDownloadListDelegate(RefreshDownloadList));
					return;
				}
			}
			catch (Exception exc)
			{
				string info = exc.ToString();
				MessageBox.Show(info);
			}
		}

		// CONNECT button
		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Set before Close runs frmZigBee_Closing, so that Closing does not treat this
				// exit as a Close-button exit.
				m_isClickingConnect = true;
				// True only when exactly one logger is checked in the ListView.
				if (SetSelectedUnpackedRadioDiverPairInController() )
				{
					zigBeeController.ConnectRadio(zigBeeController.SelectedUnpackedRadioDiverPair.AddressIEEE);
					// Closing will shut the dongle down only if the controller no longer reports
					// ZigBee in use.
					this.Close();
				}
			}
			catch (Telnetia.Exceptions.BL.CommunicationException exc)
			{
				ResourceManagerWrapper.ShowCommunicationError(exc.Message);
			}
			catch (Exception exc)
			{
				ResourceManagerWrapper.ShowCommonError(exc.Message);
			}

		}

		// UpdateDiverList
		private void UpdateDiverList(UnpackedRadioDiverPair[] diverList)
		{
			// Reset before the rebuild, so if the remembered address is not in the new list no row
			// is restored.
			this.m_rowIndexOfLastSelectedRadio = m_invalidIndex;

			// Rows are cleared and refilled, and AcceptChanges at the end marks them all
			// unchanged. For example, if the remembered address is the third element,
			// m_rowIndexOfLastSelectedRadio ends as 2.
			dataSourceOfDiverList.Rows.Clear();
			if (diverList != null)
			{
				int index = 0;
				foreach (UnpackedRadioDiverPair diverPair in diverList)
				{
					DataRow row = this.dataSourceOfDiverList.NewRow();
					row["ieee_address"] = diverPair.AddressIEEE;
					row["location"] = diverPair.LocationOfConnectedLogger;
					row["signal_strength"] = diverPair.StrengthOfSignal;
					if (this.selectedIeeeAddress != "" && this.selectedIeeeAddress != null && diverPair.AddressIEEE == this.selectedIeeeAddress)
					{
						this.m_rowIndexOfLastSelectedRadio = index;
					}
					index++;

					this.dataSourceOfDiverList.Rows.Add(row);
				}
			}

			// This is called to receive the divers list after click search button 
			// and get or update the divers'singal on searh page
			if (!zigBeeController.IsMultiDownloading)
				this.btnChangePassword.Invoke(m_updateDiverList);

			// This method is called to receive the divers from searh or refresh page of this form 
			// it is used to change ui when we find Divers or rescan .
			// and can keep control the  panel of Dualdownload button and edit.text for sigle one
			if (diverList != null && diverList.Length > 0)
			{
				// A non-empty list means the scan produced Divers. Search is re-enabled with
				// false, so its label is not switched to Rescan, and the 30 second timeout is
				// disposed so it cannot fire later.
				object[] args = new object[] { false };
				this.tbPassword.Invoke(m_buttonScanControl, args);
				if (this.m_timeoutScan != null) { this.m_timeoutScan.Dispose(); }
			}
			this.dataSourceOfDiverList.AcceptChanges();
		}

		// method to update button.text---- appMultiDownload or appMultiDownloadStop 
		private void UpdateDiverListDownload1()
		{
			// Rebuilds the ListView from the scan table, but only when no multi-download is
			// running; during a download UpdateDiverListDownload owns the list.
			if (!zigBeeController.IsMultiDownloading)
			{
				// Read before Clear, because the check marks exist only on the ListView items
				// being discarded.
				List<string> selectedLoggers = this.SelectedDiversInListView();
				listViewDivers.Items.Clear();
				listViewDivers.Columns[2].Text = AppStrings.appMsgSignal;

				foreach (DataRow row in this.dataSourceOfDiverList.Rows)
				{
					ListViewItem lvItem = new ListViewItem();
					ListViewItem.ListViewSubItem lvSubItem0 = new ListViewItem.ListViewSubItem();
					ListViewItem.ListViewSubItem lvSubItem1 = new ListViewItem.ListViewSubItem();
					ListViewItem.ListViewSubItem lvSubItem2 = new ListViewItem.ListViewSubItem();
					ListViewItem.ListViewSubItem lvSubItem3 = new ListViewItem.ListViewSubItem();

					// Sub-item 0 is the item's own Text, left empty for the checkbox column.
					// Adding location, signal and address puts them at indexes 1, 2 and 3,
					// matching the column headers; the rest of the form reads IEEE addresses from
					// SubItems[3].
					lvSubItem0.Text = row["ieee_address"].ToString();
					lvSubItem1.Text = row["location"].ToString();
					lvSubItem2.Text = row["signal_strength"].ToString();

					lvItem.SubItems.Add(lvSubItem1);
					lvItem.SubItems.Add(lvSubItem2);
					lvItem.SubItems.Add(lvSubItem0);
					lvItem.Text = "";

					listViewDivers.Items.Add(lvItem);

					// A logger checked before the rebuild is checked again when its IEEE address
					// reappears.
					if (selectedLoggers.Contains(lvSubItem0.Text)) {
						lvItem.Checked = true;
						listViewDivers.Items[listViewDivers.Items.Count - 1].Checked = true;
					}
				}
				listViewDivers.Refresh();

				// Recomputes the Download, Connect and Change Password button states from the
				// restored check marks.
				listViewDiversItemCheck();
			}
		}


		/// <summary>
		/// Progress view used during multi-download. It lists each selected diver that is not in
		/// diverList, showing its Percent, and colours each row by state: green when DataEnd is
		/// set, red when manually stopped and ended, yellow when started and not ended, and no
		/// colour otherwise.
		/// </summary>
		private void UpdateDiverListDownload(UnpackedRadioDiverPair[] diverList)
		{
			this.m_rowIndexOfLastSelectedRadio = m_invalidIndex;

			dataSourceOfDiverListDownload.Rows.Clear();
			// When no multi-download is running, the table stays empty and the ListView ends up
			// cleared.
			if (zigBeeController.IsMultiDownloading)
			{
				// if the divers is not search now, we need display the selected divers that is not find now
				foreach (SelectedDiver sDiver in zigBeeController.SelectedDivers)
				{
					if (!IsDiverInReturnedDiverList(sDiver.IEEEAddr,diverList))
					{
						DataRow row = this.dataSourceOfDiverListDownload.NewRow();
						row["ieee_address"] = sDiver.IEEEAddr;
						row["location"] = sDiver.LocationCode;
						row["signal_strength"] = sDiver.Percent;
						dataSourceOfDiverListDownload.Rows.Add(row);
					}
				}
			}

			this.dataSourceOfDiverListDownload.AcceptChanges();
			List<string> selectedLoggers = this.SelectedDiversInListView();
			listViewDivers.Items.Clear();
			// The third column now shows download progress instead of signal strength.
			listViewDivers.Columns[2].Text = AppStrings.appMsgProgress;
			foreach (DataRow row in dataSourceOfDiverListDownload.Rows)
			{
				ListViewItem lvItem = new ListViewItem();
				ListViewItem.ListViewSubItem lvSubItem0 = new ListViewItem.ListViewSubItem();
				ListViewItem.ListViewSubItem lvSubItem1 = new ListViewItem.ListViewSubItem();
				ListViewItem.ListViewSubItem lvSubItem2 = new ListViewItem.ListViewSubItem();
				ListViewItem.ListViewSubItem lvSubItem3 = new ListViewItem.ListViewSubItem();

				lvSubItem0.Text = row["ieee_address"].ToString();
				lvSubItem1.Text = row["location"].ToString();
				lvSubItem2.Text = row["signal_strength"].ToString();

				lvItem.SubItems.Add(lvSubItem1);
				lvItem.SubItems.Add(lvSubItem2);
				lvItem.SubItems.Add(lvSubItem0);
				lvItem.Text = "";

				SelectedDiver selectDiver = zigBeeController.GetSelectedDiverFromDivers(lvSubItem0.Text.Trim());
				// A check mark survives the rebuild only if the user had it checked and the diver
				// was not manually stopped.
				if (selectedLoggers.Contains(lvSubItem0.Text.Trim()) && !selectDiver.ManuallyStop)
				{
					lvItem.Checked = true;
				}

				if (selectDiver != null)
				{
					// DataEnd is tested first, so a diver whose data finished shows green even if
					// ManuallyStop is also set.
					if (selectDiver.DataEnd)
					{
						lvItem.BackColor = Color.LightGreen;
					}
					else if (selectDiver.ManuallyStop && selectDiver.IsEnd)
					{
						lvItem.BackColor = Color.Red;
					}
					else if (selectDiver.IsStarted && !selectDiver.IsEnd)
					{
						lvItem.BackColor = Color.Yellow;
					}
				}
				listViewDivers.Items.Add(lvItem);
			}
			listViewDivers.Refresh();
			listViewDiversItemCheck();

		}

		/// <summary>
		/// Returns the trimmed IEEE addresses (SubItems[3]) of the checked items, in list order;
		/// the list is empty when nothing is checked.
		/// </summary>
		private List<string> SelectedDiversInListView()
		{
			List<string> selectedDiversInLogger = new List<string>();
			int count = this.listViewDivers.Items.Count;
			for (int i = 0; i < count; i++)
			{
				ListViewItem lis = listViewDivers.Items[i];
				if (lis.Checked)
				{
					selectedDiversInLogger.Add(lis.SubItems[3].Text.Trim());
				}
			}
			return selectedDiversInLogger;
		}

		/// <summary>
		/// Linear search with ordinal string equality. A null diverList yields false, so every
		/// selected diver counts as not found.
		/// </summary>
		private bool IsDiverInReturnedDiverList(string sIEEEaddr, UnpackedRadioDiverPair[] diverList)
		{
			bool result = false;
			if (diverList != null) 
			{
				foreach (UnpackedRadioDiverPair diverPair in diverList)	
				{
					if (sIEEEaddr.Equals(diverPair.AddressIEEE))
					{
						result = true;
						break;
					} 
				}
			}
			return result;
		}

		// This method is called to close the form
		private void frmZigBee_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Timers are stopped and unsubscribed first, so no tick runs while the form is being
			// torn down.
			this.m_refreshWirelessMark.Enabled = false;
			this.m_refreshWirelessMark.Tick -= new System.EventHandler(this.m_refreshWirelessMark_Tick);
			if (this.m_timeoutScan != null) { this.m_timeoutScan.Dispose(); }
			if (this.m_refreshDiverList != null)
			{
				this.m_refreshDiverList.Enabled = false;
				this.m_refreshDiverList.Tick -= new System.EventHandler(this.m_refreshDiverList_Tick);
			}
			labelWirelessSignal.Text = "";
			// Lets the cleared label repaint before the steps below, which can block.
			Application.DoEvents();
			// Matches the subscription made in Construct.
			zigBeeController.DiverListComing -= new UnpackedDiverListeEventHandler(zigBeeController_DiverListComing);
			if (zigBeeController.IsMultiDownloading)
			{
				if (zigBeeController.IsStartedDownloadFromMultiDivers)
				{
					// Every diver that has not ended is flagged to stop. The UI thread then blocks
					// on AutoManuallyStopEvent until the controller sets it, so Closing does not
					// go on while the download is still running.
					zigBeeController.ManuallyStopForClose = true;
					for (int i = 0; i < zigBeeController.SelectedDivers.Count; i++)
					{
						if (!(zigBeeController.SelectedDivers[i] as SelectedDiver).IsEnd && zigBeeController.IsStartedDownloadFromMultiDivers)
						{
							(zigBeeController.SelectedDivers[i] as SelectedDiver).ManuallyStop = true;
						}
					}

					//shut down dongle when finish multi-downloading in the reader thread
					zigBeeController.AutoManuallyStopEvent.WaitOne();
				}
			}

			// Every exit except Connect, including Close-button and system closes, counts as a
			// close click, which forces the dongle shutdown below.
			if (!m_isClickingConnect)
			{
				m_isClickingClose = true;
			}

			// After Connect, the dongle is shut down only when the controller reports ZigBee not
			// in use, so it stays up for the connected radio.
			if (!zigBeeController.IsZigBeeInUse() || m_isClickingClose)
			{
				labelScanning.Text = AppStrings.appMsgShuttingDownDXD;
				Application.DoEvents();
				this.ShutdownDongle();
			}

			if (m_refreshWirelessMark != null)
			{
				m_refreshWirelessMark.Dispose();
			}

			if (m_refreshDiverList != null)
			{
				// it's added to fix bug not enable to scan when reload this window
				// after clicked "update status" for multi-downloading
				m_refreshDiverList.Dispose();
			}
		}

		private void StopMultiDownloading()
		{
			if (zigBeeController.IsMultiDownloading)
			{
			}
		}

		/// <summary>
		/// Errors are shown to the user and not rethrown, so callers go on after a failed shutdown;
		/// the finally block always restores the cursor.
		/// </summary>
		private void ShutdownDongle()
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				zigBeeController.ShutdownDongle();
			}
			catch (Telnetia.Exceptions.BL.CommunicationException exc)
			{
				ResourceManagerWrapper.ShowCommunicationError(exc.Message);
			}
			catch (Exception exc)
			{
				ResourceManagerWrapper.ShowCommonError(exc.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		// SEARCH button
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// dxtFinded becomes true only after InitializeDongle succeeds; the finally block uses
			// it to choose between the scanning state and the idle state.
			Cursor.Current = Cursors.WaitCursor;
			bool dxtFinded = false;
			try
			{
				// The password is pushed to the controller before the dongle is started, so
				// InitializeDongle and UpdateWirelesspassword use the typed value.
				zigBeeController.CurrentPassword = this.tbPassword.Text;
				zigBeeController.UpdateWirelesspassword();

				labelScanning.Text = AppStrings.appMsgStartingDXD;

				m_refreshWirelessMark.Enabled = false;
				this.labelWirelessSignal.Text = "";
				Application.DoEvents();

				// Buttons stay disabled for the scan. The finally block re-enables Close; Search
				// comes back at once only on failure, and otherwise only through ButtonControl.
				btnChangePassword.Enabled = false;
				btnConnect.Enabled = false;
				btnSearch.Enabled = false;
				btnSearch.Text = AppStrings.appButtonNameScan;
				btnClose.Enabled = false;

				// On a rescan with the dongle already running, old results are cleared and the
				// dongle is shut down before it is initialised again.
				if (zigBeeController.DongleStarted)
				{
					m_rowIndexOfLastSelectedRadio = m_invalidIndex;
					this.dataSourceOfDiverList.Rows.Clear();
					this.dataSourceOfDiverList.AcceptChanges();
					this.listViewDivers.Items.Clear();
					this.ShutdownDongle();
				}

				// Port setup for HPWM6 devices. If the port file exists, text equal to
				// appCommunicationUSB (ignoring case) selects USB; any other text is passed to
				// ParseDigital to get a port number.
				if (zigBeeController.MenuItemCommunicationNeeded && DeviceInfoController.IsHPWM6()) 
				{
					if (!PDA.GetInstance().USBPortSelected && PDA.GetInstance().SelectedPortNumber >= 0) 
					{
						zigBeeController.SetSelectedPortNumber(true, PDA.GetInstance().SelectedPortNumber);
					}

					if (DeviceInfoController.HPPortFileExist()) 
					{
						string info = DeviceInfoController.ReadFiles(DeviceInfoController.HPWM6PortFileFullName);
						if (string.Compare(info, AppStrings.appCommunicationUSB, true) == 0) 
						{
							PDA.GetInstance().USBPortSelected = true;
						} 
						else 
						{
							PDA.GetInstance().USBPortSelected = false;
							PDA.GetInstance().SelectedPortNumber = DeviceInfoController.ParseDigital(info);
							zigBeeController.SetSelectedPortNumber(true, PDA.GetInstance().SelectedPortNumber);
						}
					}
				}

				// If initialisation fails, the dongle is shut down and the user told. The return
				// still runs the finally block, with dxtFinded false, which resets the labels and
				// re-enables Search.
				if (!zigBeeController.InitializeDongle(this.tbPassword.Text, ckbUseBackupPassword.Checked))
				{
					zigBeeController.ShutdownDongle();
					MessageBox.Show(AppStrings.appMsgZigBeeCanNotStartDongle,
						ResourceManagerWrapper.MessageBoxTitle,
						MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
					this.labelScanning.Text = "";
					m_refreshWirelessMark.Enabled = false;
					this.labelWirelessSignal.Text = "";
					return;
				}
				dxtFinded = true;
				// Fetches the first list at once instead of waiting for a DiverListComing event.
				UnpackedRadioDiverPair[] diverList = zigBeeController.GetDiverList();
				this.UpdateDiverList(diverList);
				btnChangePassword.Enabled = true;
				btnConnect.Enabled = true;
			}
			catch (Telnetia.Exceptions.BL.CommunicationException exc)
			{
				// HPWM6 devices get the fixed "cannot start dongle" message; other devices get the
				// exception text.
				if (DeviceInfoController.IsHPWM6()) 
				{
					MessageBox.Show(AppStrings.appMsgZigBeeCanNotStartDongle,
						ResourceManagerWrapper.MessageBoxTitle,
						MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
				}else
				{
					ResourceManagerWrapper.ShowCommunicationError(exc.Message);
				}
			}
			catch (Exception exc)
			{
				// The general catch also shows the fixed message on Archer devices.
				if (DeviceInfoController.IsHPWM6() || DeviceInfoController.IsArcher())
				{
					MessageBox.Show(AppStrings.appMsgZigBeeCanNotStartDongle,
						ResourceManagerWrapper.MessageBoxTitle,
						MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
				} 
				else
				{
					ResourceManagerWrapper.ShowCommunicationError(exc.Message);
				}
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				btnClose.Enabled = true;
				if (dxtFinded)
				{
					labelScanning.Text = AppStrings.appMsgScanningDXT;
					this.m_refreshWirelessMark.Enabled = true;
					Application.DoEvents();
					// Due in 30000 ms with period Infinite, so ScanDXTTimeOut fires once unless
					// UpdateDiverList disposes the timer first.
					this.m_timeoutScan = new System.Threading.Timer(new TimerCallback(ScanDXTTimeOut), null, 30000, System.Threading.Timeout.Infinite);
				}
				else
				{
					this.labelScanning.Text = "";
					this.m_refreshWirelessMark.Enabled = false;
					this.btnSearch.Enabled = true;
				}
			}

		}

		// Change password
		private void btnChangePassword_Click(object sender, System.EventArgs e)
		{
			// Opens the dialog modally only when exactly one logger is checked, then disposes it.
			if(SetSelectedUnpackedRadioDiverPairInController())
			{
				frmChangeRadioPassword change = new frmChangeRadioPassword(this.currentLanguage);
				change.ShowDialog();
				change.Dispose();
			}
		}

		/// <summary>
		/// Builds the controller's selected pair from the single checked row. It returns false when
		/// the list is empty or the checked count is not exactly 1; for example, rows 0 and 2
		/// checked gives a count of 2 and returns false. Convert.ToInt32 with base 10 throws if the
		/// signal text is not an integer.
		/// </summary>
		private bool SetSelectedUnpackedRadioDiverPairInController()
		{
			if (this.listViewDivers.Items.Count <= 0)
			{
				return false;
			}

			int selectedItemsCounts = 0;
			// find the selected diver
			int selectedIndex = -1;
			for (int i = 0; i < this.listViewDivers.Items.Count; i++)
			{
				if (this.listViewDivers.Items[i].Checked)
				{
					selectedItemsCounts ++;
					selectedIndex = i;
				}
			}
			if (selectedItemsCounts != 1) 
			{
				return false;	
			} 
			// Columns are read by sub-item index: 3 is the IEEE address, 1 the location and 2 the
			// signal.
			string ieeeAddress = this.listViewDivers.Items[selectedIndex].SubItems[3].Text.Trim();				
			string location = this.listViewDivers.Items[selectedIndex].SubItems[1].Text.Trim();
			int signalStrength = Convert.ToInt32(this.listViewDivers.Items[selectedIndex].SubItems[2].Text.Trim(),10);



			UnpackedRadioDiverPair diverPair = new UnpackedRadioDiverPair(ieeeAddress, location, signalStrength);
			zigBeeController.SelectedUnpackedRadioDiverPair = diverPair;
			return true;
		}

		// CLOSE button
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// Forces dongle shutdown in Closing even if the controller still reports ZigBee in
			// use.
			this.m_isClickingClose = true;
			this.Close();
		}

		private void dgdDiverList_Click(object sender, System.EventArgs e)
		{
			// Column index 2 of the current row is remembered, so UpdateDiverList can restore that
			// row after a rebuild.
			if (this.dgdDiverList.CurrentRowIndex != m_invalidIndex)
			{
				selectedIeeeAddress = this.dgdDiverList[this.dgdDiverList.CurrentRowIndex, 2].ToString();
			}
		}


		/// <summary>
		/// Enables handling of incoming diver lists while the form is in front.
		/// </summary>
		private void frmZigBee_Activated(object sender, System.EventArgs e)
		{
			// Show Singal of wirless
			this.showSingal = true;
		}

		/// <summary>
		/// Incoming diver lists are ignored until the form is activated again.
		/// </summary>
		private void frmZigBee_Deactivate(object sender, System.EventArgs e)
		{
			// hidden Singal of wirless
			this.showSingal = false;
		}

		/// <summary>
		/// Registers the three DataGrid columns with the base class under their field names.
		/// </summary>
		protected override void AddDGTBCSoDictionary()
		{
			AddDataGridTextBoxColumnToDictionary(dgdDiverLocation, "dgdDiverLocation");
			AddDataGridTextBoxColumnToDictionary(dgdDiverRadioAddress, "dgdDiverRadioAddress");
			AddDataGridTextBoxColumnToDictionary(dgdDiverSignalStrength, "dgdDiverSignalStrength");
		}

		/// <summary>
		/// Runs once when the form is shown. The Download button text is set to appMultiDownload
		/// here because buttonDownloadData_Click reads that text to decide whether to start or
		/// stop. The form then either runs a scan or shows the controller's current list.
		/// </summary>
		private void frmZigBee_Load(object sender, System.EventArgs e)
		{
			// TO AVOID MAIN FORM ON TOP
			this.BringToFront();
			Application.DoEvents();
			buttonDownloadData.Text = AppStrings.appMultiDownload;
			tbPassword.Text = this.zigBeeController.CurrentPassword;
			Application.DoEvents();
			try
			{
				if (!m_showDiverList)
				{
					btnSearch_Click(sender, e);
				}
				else
				{
					UnpackedRadioDiverPair[] diverList = zigBeeController.GetDiverList();
					this.UpdateDiverList(diverList);
					btnChangePassword.Enabled = true;
					btnConnect.Enabled = true;
				}
			}
			catch { }
		}

		/// <summary>
		/// Runs on a thread-pool thread, so ButtonControl(true) is marshalled onto the UI thread
		/// through tbPassword.Invoke.
		/// </summary>
		private void ScanDXTTimeOut(object state)
		{
			object[] args = new object[] { true };
			this.tbPassword.Invoke(this.m_buttonScanControl, args);
		}

		/// <summary>
		/// Re-enables Search. Only a timeout relabels it Rescan; the call from UpdateDiverList
		/// passes false and leaves the text unchanged.
		/// </summary>
		private void ButtonControl(bool timeout)
		{
			this.btnSearch.Enabled = true;
			if (timeout)
			{
				this.btnSearch.Text = AppStrings.appButtonNameRescan;
			}
		}

		/// <summary>
		/// Cycles three frames. Counter 0 shows "•" and becomes 1, 1 shows "(•)" and becomes 2, 2
		/// shows "((•))" and becomes 3, and 3 % 3 = 0 shows "•" again and becomes 1.
		/// </summary>
		private void RefreshWirelessMark()
		{
			int flag = this.m_countForWirelessMark % 3;
			switch (flag)
			{
				case 0: this.labelWirelessSignal.Text = "•"; break;
				case 1: this.labelWirelessSignal.Text = "(•)"; break;
				case 2: this.labelWirelessSignal.Text = "((•))"; break;
			}
			this.m_countForWirelessMark = flag + 1;
		}

		private void tbPassword_TextChanged(object sender, System.EventArgs e)
		{
			// Stores the trimmed text and keeps Search disabled while a multi-download runs.
			this.zigBeeController.CurrentPassword = this.tbPassword.Text.Trim();
			if (!zigBeeController.IsMultiDownloading)
			{
				this.btnSearch.Enabled = true;
			}
		}

		/// <summary>
		/// The button's text doubles as its state: appMultiDownload starts a download,
		/// appMultiDownloadStop requests a stop. The controller later switches the text through
		/// flag 0 (to Stop) and flag 1 (back to Download).
		/// </summary>
		private void buttonDownloadData_Click(object sender, System.EventArgs e)
		{
			// multi-down
			if (buttonDownloadData.Text.Equals(AppStrings.appMultiDownload))
			{
				// Called before any loggers are added to selectDivers.
				zigBeeController.InitializeMultiDownloading();

				int numItems = this.listViewDivers.Items.Count;
				// Detached while the loop unchecks the copied rows, so those programmatic unchecks
				// do not run the button-state logic in listViewDivers_ItemCheck.
				this.listViewDivers.ItemCheck -= new System.Windows.Forms.ItemCheckEventHandler(this.listViewDivers_ItemCheck);
				for (int i = 0; i < numItems; i++)
				{
					if (listViewDivers.Items[i].Checked)
					{
						SelectedDiver selDiver = new SelectedDiver();
						// The logger is read from list item i itself: IEEE address (3) and
						// location (1).
						selDiver.IEEEAddr = listViewDivers.Items[i].SubItems[3].Text.Trim();
						selDiver.LocationCode = listViewDivers.Items[i].SubItems[1].Text.Trim();
						selectDivers.Add(selDiver);

						this.listViewDivers.Items[i].Checked = false;
					}
				}
				this.listViewDivers.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewDivers_ItemCheck);
				// Set before the refresh timer and thread start, so UpdateDiverListDownload and
				// UpdateDiverListDownload1 already see multi-download mode.
				zigBeeController.IsMultiDownloading = true;
				// Subscribed on every start; zigBeeController_MultiDownloadFinish removes it
				// again, so repeated runs do not stack handlers.
				zigBeeController.MultiDownloadFinish += new MultiDownloadFinishEventHandler(zigBeeController_MultiDownloadFinish);
				this.m_refreshDiverList = new System.Windows.Forms.Timer();
				this.m_refreshDiverList.Tick += new System.EventHandler(this.m_refreshDiverList_Tick);
				this.m_refreshDiverList.Interval = 5000;
				this.m_refreshDiverList.Enabled = true;

				// The download runs on its own thread; its results come back through the
				// controller events subscribed here.
				m_threadOfDownloadFromMultiDivers = new System.Threading.Thread(new System.Threading.ThreadStart(this.DownloadFromMultiDivers));
				m_threadOfDownloadFromMultiDivers.Start();
				zigBeeController.MultiDownloadButtonControl += new MultiDownloadButtonControlEventHandler(this.zigBeeController_MultiDownloadButtonControl);
				// Controls stay disabled until the controller sends flag 0 (Stop enabled) or flag
				// 1 (download ended).
				this.buttonDownloadData.Enabled = false;
				btnConnect.Enabled = false;
				btnClose.Enabled = false;
				btnSearch.Enabled = false;
				this.btnChangePassword.Enabled = false;
				Application.DoEvents();
			}
			else if (buttonDownloadData.Text.Equals(AppStrings.appMultiDownloadStop))
			{
				// if not ManuallyStop, click the multi-down button,stop and save records which have read off
				for (int i = 0; i < this.listViewDivers.Items.Count; i++)
				{
					// Pairs ListView row i with SelectedDivers entry i; checked entries that have
					// not ended are flagged ManuallyStop while the download is running.
					if (this.listViewDivers.Items[i].Checked)
					{
						if (!(this.zigBeeController.SelectedDivers[i] as SelectedDiver).IsEnd && zigBeeController.IsStartedDownloadFromMultiDivers)
						{
							(zigBeeController.SelectedDivers[i] as SelectedDiver).ManuallyStop = true;
						}
					}
				}
			}
			// Set on every click, whichever branch ran.
			this.m_onceUseMultiDownload = true;
		}

		/// <summary>
		/// Handler for the controller's button event, also called directly by this form. Invoke
		/// runs the change on the UI thread whichever thread calls it.
		/// </summary>
		private void zigBeeController_MultiDownloadButtonControl(int flag)
		{
			object[] args = new object[] { flag };
			this.tbPassword.Invoke(this.m_multiDownloadButtonControl, args);
		}

		/// <summary>
		/// Flag table. 0 switches the button to Stop; 1 restores the idle state and unsubscribes
		/// its own event so the next start can subscribe again cleanly; 2 and 3 enable or disable
		/// Download; 4 clears every check mark; 5 and 6 show or hide the saving notice; 7 and 8
		/// enable or disable Connect and Change Password.
		/// </summary>
		private void FuncMultiDownloadButtonControl(int flag)
		{
			switch (flag)
			{
				case 0:	// Start Multi Download
				{
					this.buttonDownloadData.Enabled = true;
					this.buttonDownloadData.Text = AppStrings.appMultiDownloadStop;
					this.labelScanning.Text = AppStrings.appMsgMultiDownloading;
					break;
				}
				case 1:	// End Multi Download
				{
					this.buttonDownloadData.Enabled = true;
					this.buttonDownloadData.Text = AppStrings.appMultiDownload;
					this.btnClose.Enabled = true;
					btnConnect.Enabled = true;
					btnSearch.Enabled = true;
					btnChangePassword.Enabled = true;
					this.labelScanning.Text = AppStrings.appMsgScanningDXT;
					this.zigBeeController.MultiDownloadButtonControl -= new MultiDownloadButtonControlEventHandler(this.zigBeeController_MultiDownloadButtonControl);
					break;
				}
				case 2:	// Online Button Enabled
				{
					this.buttonDownloadData.Enabled = true;
					break;
				}
				case 3:	// Online Button Disable
				{
					this.buttonDownloadData.Enabled = false;
					break;
				}
				case 4:	// Loggers checked Disable
				{
					int len = this.listViewDivers.Items.Count;
					for (int i = 0; i < len; i++) 
					{
						this.listViewDivers.Items[i].Checked = false;
					}
					this.btnClose.Enabled = true;
					break;
				}
				case 5:	// Show the "Saving" info of TextBox
				{
					this.textBoxSaveToDB.Visible = true;
					this.textBoxSaveToDB.BringToFront();
					Cursor.Current = Cursors.WaitCursor;

					break;
				}
				case 6:	// Hidden the "Saving" info of TextBox
				{
					this.textBoxSaveToDB.SendToBack();
					this.textBoxSaveToDB.Visible = false;
					Cursor.Current = Cursors.Default;

					break;
				}
				case 7:	// Enable Button InOn SelectedIndexChanged and btnChangeRadioPassword
				{
					this.btnConnect.Enabled = true;
					this.btnChangePassword.Enabled = true;	
					break;
				}
				case 8:	// Disable Button InOn SelectedIndexChanged and btnChangeRadioPassword
				{
					this.btnConnect.Enabled = false;
					this.btnChangePassword.Enabled = false;
					break;
				}
			}
		}
		
		/// <summary>
		/// Cleanup run when the download finishes or fails. It stops and disposes the 5 second
		/// refresh timer, removes its own subscription (added again on the next start), and clears
		/// all check marks with flag 4.
		/// </summary>
		private void zigBeeController_MultiDownloadFinish()
		{
			if (this.m_refreshDiverList != null)
			{
				this.m_refreshDiverList.Enabled = false;
				this.m_refreshDiverList.Tick -= new System.EventHandler(this.m_refreshDiverList_Tick);
				this.m_refreshDiverList.Dispose();
			}
			this.zigBeeController.MultiDownloadFinish -= new MultiDownloadFinishEventHandler(this.zigBeeController_MultiDownloadFinish);
			zigBeeController_MultiDownloadButtonControl(4);	// For set checked to false, only avoid a fault of display divers still checked after save logger
		}

		/// <summary>
		/// Thread body. On any exception it runs the finish cleanup on the UI thread, restores the
		/// idle buttons with flag 1, and then shows the error message.
		/// </summary>
		private void DownloadFromMultiDivers()
		{
			try
			{
				this.zigBeeController.DownloadDataFromDivers();
			}
			catch (Exception)
			{
				this.tbPassword.Invoke(new DownloadFromMultiDiversDelegate(this.zigBeeController_MultiDownloadFinish));
				this.zigBeeController_MultiDownloadButtonControl(1);
				MessageBox.Show(AppStrings.appErrorMultiDownload);
			}
		}

		/// <summary>
		/// Linear search of selectDivers. Because the loop does not stop at the first match,
		/// duplicates yield the last matching index; no match yields m_invalidIndex.
		/// </summary>
		private int GetIndexFromSelectedDivers(string ieeeAddr)
		{
			int result = m_invalidIndex;
			int count = this.selectDivers.Count;
			for (int i = 0; i < count; i++)
			{
				if ((this.selectDivers[i] as SelectedDiver).IEEEAddr.Equals(ieeeAddr))
				{
					result = i;
				}
			}
			return result;
		}

		/// <summary>
		/// ItemCheck fires before the state changes, so e.CurrentValue is the old state and
		/// newChecked is the state about to be applied. checkedItems counts the new check plus at
		/// most one other checked row (the loop breaks at the first), so a value above 1 means at
		/// least two rows will be checked. For example, checking row 1 while row 3 is checked gives
		/// 2, which disables Connect and Change Password.
		/// </summary>
		private void listViewDivers_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			int checkedItems = 0;
			Boolean online = false;
			Boolean newChecked = false;

			// This is called to know the old item is whether check or not;
			if (e.CurrentValue == CheckState.Checked)
			{
				newChecked = false;
				// No check
			}
			else
			{
				newChecked = true;	// ChangedCheckValue
				checkedItems++;
			}

			int currentIndex = e.Index;		// The item which is triggered for the event
			bool checkedItem = false;
			int numCount = listViewDivers.Items.Count;
			for (int i = 0; i < numCount; i++)
			{
				if (i != currentIndex && listViewDivers.Items[i].Checked)
				{
					checkedItem = true;	// other check
					checkedItems++;
					break;
				}
			}
			// Download is enabled if the row is being checked or any other row is already checked.
			online = newChecked ? true : checkedItem;
			if (online)
			{	// Enable btnDL.enabled = true
				this.zigBeeController_MultiDownloadButtonControl(2);
			}
			else
			{
				this.zigBeeController_MultiDownloadButtonControl(3);
			}
				
			if (checkedItems > 1)
			{
				this.btnConnect.Enabled = false;
				this.btnChangePassword.Enabled = false;
				return;
			}
			// Connect and Change Password are re-enabled here only outside multi-download, and
			// only when at most one row is checked.
			if (!zigBeeController.IsMultiDownloading)
			{
				btnConnect.Enabled = true;
				btnChangePassword.Enabled = true;	// permit to change a diver password if it chose
			}
		}

		// Only for control the button Control when the items are created in the ListView
		private void listViewDiversItemCheck()
		{
			// some methods for handle enable and disable
			bool online = false;
			int len = this.listViewDivers.Items.Count;
			bool checkedDivers = false;

			if (len == 0)
			{
				this.zigBeeController_MultiDownloadButtonControl(3);
				this.zigBeeController_MultiDownloadButtonControl(8);
				return;
			}

			int checkedItems = 0;
			for(int i=0; i<len; i++) 
			{
				if (listViewDivers.Items[i].Checked)
				{	
					checkedDivers = true;
					checkedItems++;
				}
			}
			
			// handle button Online Enable
			if (checkedDivers)
			{	// Enable btnDL.enabled = true
				this.zigBeeController_MultiDownloadButtonControl(2);

				// handle button Change Password and Update status
				if (checkedItems == 1)
				{	
					zigBeeController_MultiDownloadButtonControl(7);
				}
				else
				{
					zigBeeController_MultiDownloadButtonControl(8);
				}
			}
			else
			{
				this.zigBeeController_MultiDownloadButtonControl(3);
				this.zigBeeController_MultiDownloadButtonControl(8);
			}
		}

		/// <summary>
		/// Flags every selected diver that has not ended for a manual stop, like Closing does, but
		/// without waiting for the reader thread.
		/// </summary>
		private void ThreadManualStopMultiDownloading()
		{
			zigBeeController.ManuallyStopForClose = true;
			for (int i = 0; i < zigBeeController.SelectedDivers.Count; i++)
			{
				if (!(zigBeeController.SelectedDivers[i] as SelectedDiver).IsEnd && zigBeeController.IsStartedDownloadFromMultiDivers)
				{
					(zigBeeController.SelectedDivers[i] as SelectedDiver).ManuallyStop = true;
				}
			}
		}

		/// <summary>
		/// Registers the four ListView column headers with the base class under their field names.
		/// </summary>
		protected override void AddColumnHeadersToDictionary()
		{
			AddColumnHeaderToDictionary(this.chDiverSelect, "chDiverSelect");
			AddColumnHeaderToDictionary(this.chDiverLocation, "chDiverLocation");
			AddColumnHeaderToDictionary(this.chDiverSignal, "chDiverSignal");
			AddColumnHeaderToDictionary(this.chDiverIEEE, "chDiverIEEE");
		}

#endregion

#region  Release Resources

		/// <summary>
		/// Disposes the designer component container before the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region New Windows Form Designer Generated Code

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mnuDummy;
		private System.Windows.Forms.DataGrid dgdDiverList;
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.DataGridTableStyle dgdDiverListTableStyle;
		private System.Windows.Forms.DataGridTextBoxColumn dgdDiverLocation;
		private System.Windows.Forms.DataGridTextBoxColumn dgdDiverSignalStrength;
		private System.Windows.Forms.DataGridTextBoxColumn dgdDiverRadioAddress;
		private System.Windows.Forms.Button btnSearch;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.CheckBox ckbUseBackupPassword;
		private System.Windows.Forms.Button btnChangePassword;
		private System.Windows.Forms.Label labelScanning;
		private System.Windows.Forms.Label labelWirelessSignal;
		private System.Windows.Forms.Button buttonDownloadData;
		private System.Windows.Forms.ListView listViewDivers;
		private System.Windows.Forms.ColumnHeader chDiverSelect;
		private System.Windows.Forms.ColumnHeader chDiverLocation;
		private System.Windows.Forms.ColumnHeader chDiverSignal;
		private System.Windows.Forms.ColumnHeader chDiverIEEE;
		private System.Windows.Forms.TextBox textBoxSaveToDB;


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiverPocket.Gui.frmZigBee));
			this.mnuDummy = new System.Windows.Forms.MainMenu();
			this.dgdDiverList = new System.Windows.Forms.DataGrid();
			this.dgdDiverListTableStyle = new System.Windows.Forms.DataGridTableStyle();
			this.dgdDiverLocation = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgdDiverSignalStrength = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgdDiverRadioAddress = new System.Windows.Forms.DataGridTextBoxColumn();
			this.btnConnect = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnSearch = new System.Windows.Forms.Button();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.ckbUseBackupPassword = new System.Windows.Forms.CheckBox();
			this.btnChangePassword = new System.Windows.Forms.Button();
			this.labelScanning = new System.Windows.Forms.Label();
			this.labelWirelessSignal = new System.Windows.Forms.Label();
			this.buttonDownloadData = new System.Windows.Forms.Button();
			this.listViewDivers = new System.Windows.Forms.ListView();
			this.chDiverSelect = new System.Windows.Forms.ColumnHeader();
			this.chDiverLocation = new System.Windows.Forms.ColumnHeader();
			this.chDiverSignal = new System.Windows.Forms.ColumnHeader();
			this.chDiverIEEE = new System.Windows.Forms.ColumnHeader();
			this.textBoxSaveToDB = new System.Windows.Forms.TextBox();
				this.SuspendLayout();
			// 
			// dgdDiverList
			// 
			this.dgdDiverList.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(128)));
			resources.ApplyResources(this.dgdDiverList, "dgdDiverList");
			this.dgdDiverList.Name = "dgdDiverList";
			this.dgdDiverList.TableStyles.Add(this.dgdDiverListTableStyle);
			this.dgdDiverList.Click += new System.EventHandler(this.dgdDiverList_Click);
			// 
			// dgdDiverListTableStyle
			// 
			this.dgdDiverListTableStyle.GridColumnStyles.Add(this.dgdDiverLocation);
			this.dgdDiverListTableStyle.GridColumnStyles.Add(this.dgdDiverSignalStrength);
			this.dgdDiverListTableStyle.GridColumnStyles.Add(this.dgdDiverRadioAddress);
			// 
			// dgdDiverLocation
			// 
			resources.ApplyResources(this.dgdDiverLocation, "dgdDiverLocation");
			// 
			// dgdDiverSignalStrength
			// 
			resources.ApplyResources(this.dgdDiverSignalStrength, "dgdDiverSignalStrength");
			// 
			// dgdDiverRadioAddress
			// 
			resources.ApplyResources(this.dgdDiverRadioAddress, "dgdDiverRadioAddress");
			// 
			// btnConnect
			// 
			resources.ApplyResources(this.btnConnect, "btnConnect");
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.Name = "btnClose";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnSearch
			// 
			resources.ApplyResources(this.btnSearch, "btnSearch");
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// tbPassword
			// 
			resources.ApplyResources(this.tbPassword, "tbPassword");
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.TextChanged += new System.EventHandler(this.tbPassword_TextChanged);
			// 
			// lblPassword
			// 
			resources.ApplyResources(this.lblPassword, "lblPassword");
			this.lblPassword.Name = "lblPassword";
			// 
			// ckbUseBackupPassword
			// 
			resources.ApplyResources(this.ckbUseBackupPassword, "ckbUseBackupPassword");
			this.ckbUseBackupPassword.Name = "ckbUseBackupPassword";
			// 
			// btnChangePassword
			// 
			resources.ApplyResources(this.btnChangePassword, "btnChangePassword");
			this.btnChangePassword.Name = "btnChangePassword";
			this.btnChangePassword.Click += new System.EventHandler(this.btnChangePassword_Click);
			// 
			// labelScanning
			// 
			resources.ApplyResources(this.labelScanning, "labelScanning");
			this.labelScanning.Name = "labelScanning";
			// 
			// labelWirelessSignal
			// 
			resources.ApplyResources(this.labelWirelessSignal, "labelWirelessSignal");
			this.labelWirelessSignal.Name = "labelWirelessSignal";
			// 
			// buttonDownloadData
			// 
			resources.ApplyResources(this.buttonDownloadData, "buttonDownloadData");
			this.buttonDownloadData.Name = "buttonDownloadData";
			this.buttonDownloadData.Click += new System.EventHandler(this.buttonDownloadData_Click);
			// 
			// listViewDivers
			// 
			this.listViewDivers.CheckBoxes = true;
			this.listViewDivers.Columns.Add(this.chDiverSelect);
			this.listViewDivers.Columns.Add(this.chDiverLocation);
			this.listViewDivers.Columns.Add(this.chDiverSignal);
			this.listViewDivers.Columns.Add(this.chDiverIEEE);
			this.listViewDivers.FullRowSelect = true;
			resources.ApplyResources(this.listViewDivers, "listViewDivers");
			this.listViewDivers.Name = "listViewDivers";
			this.listViewDivers.View = System.Windows.Forms.View.Details;
			this.listViewDivers.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewDivers_ItemCheck);
			// 
			// chDiverSelect
			// 
			resources.ApplyResources(this.chDiverSelect, "chDiverSelect");
			// 
			// chDiverLocation
			// 
			resources.ApplyResources(this.chDiverLocation, "chDiverLocation");
			// 
			// chDiverSignal
			// 
			resources.ApplyResources(this.chDiverSignal, "chDiverSignal");
			// 
			// chDiverIEEE
			// 
			resources.ApplyResources(this.chDiverIEEE, "chDiverIEEE");
			// 
			// textBoxSaveToDB
			// 
			this.textBoxSaveToDB.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.textBoxSaveToDB, "textBoxSaveToDB");
			this.textBoxSaveToDB.ForeColor = System.Drawing.SystemColors.Highlight;
			this.textBoxSaveToDB.Name = "textBoxSaveToDB";
			// 
			// frmZigBee
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.listViewDivers);
			this.Controls.Add(this.buttonDownloadData);
			this.Controls.Add(this.labelWirelessSignal);
			this.Controls.Add(this.labelScanning);
			this.Controls.Add(this.btnChangePassword);
			this.Controls.Add(this.ckbUseBackupPassword);
			this.Controls.Add(this.tbPassword);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnConnect);
			this.Controls.Add(this.dgdDiverList);
			this.Controls.Add(this.textBoxSaveToDB);
			this.Menu = this.mnuDummy;
			this.MinimizeBox = false;
			this.Name = "frmZigBee";
			this.Activated += new System.EventHandler(this.frmZigBee_Activated);
			this.Load += new System.EventHandler(this.frmZigBee_Load);
			this.Deactivate += new System.EventHandler(this.frmZigBee_Deactivate);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmZigBee_Closing);
				this.ResumeLayout(false);

		}
		#endregion
#endregion
	}
}

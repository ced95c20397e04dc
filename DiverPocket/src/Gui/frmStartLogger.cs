using System;
using System.ComponentModel;
using System.Windows.Forms;
using DiverPocket.BL;
using Telnetia.Exceptions.BL;

namespace DiverPocket.Gui
{
	/// <summary>
	/// Starts the connected Diver now or at a time in the future. The Diver's clock is set to the
	/// project time first, so the start time and the logged times are in project time.
	/// DialogResult is OK only after the Diver was started.
	/// </summary>
	public class frmStartLogger : UII
	{
		#region Variables and Properties

		private LoggerController loggerController;
		private ProjectController projectController;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.RadioButton rbStartNow;
		private System.Windows.Forms.RadioButton rbStartInFuture;
		private System.Windows.Forms.DateTimePicker dtpFutureDate;
		private System.Windows.Forms.DateTimePicker dtpFutureTime;
		private System.Windows.Forms.Label lblSyncClock;
		private System.Windows.Forms.Button btnStart;

		#endregion

		#region Constructors and Destructor

		public frmStartLogger(string language)
		{
			checkScreenSize();
			InitializeComponent();

			loggerController = LoggerController.GetInstance();
			projectController = ProjectController.GetInstance();

			if (language != "" && language != null)
			{
				updateLanguage(language);
			}
		}

		#endregion

		#region Control Events

		/// <summary>
		/// Proposes the smart future start time, which continues the time grid of the data already
		/// in the Diver; without logged data it is the current time.
		/// </summary>
		private void frmStartLogger_Load(object sender, EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				DateTime dtFutureStart = loggerController.GetSmartFutureStartTime();
				dtpFutureDate.Value = dtFutureStart.Date;
				dtpFutureTime.Value = dtFutureStart;
			}
			catch (CommunicationException ex)
			{
				ResourceManagerWrapper.ShowCommunicationError(ex.Message);
			}
			catch (Exception ex)
			{
				ResourceManagerWrapper.ShowCommonError(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			SetFutureStartEnabled();
		}

		private void rbStartInFuture_CheckedChanged(object sender, EventArgs e)
		{
			SetFutureStartEnabled();
		}

		/// <summary>
		/// A future start time that is not later than the project time is refused and the form
		/// stays open. Otherwise the clock is set and the Diver started, and the form closes with
		/// OK.
		/// </summary>
		private void btnStart_Click(object sender, EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				DateTime dtProjectTime = projectController.GetProjectTime();
				DateTime dtFutureStart = dtpFutureDate.Value.Date + dtpFutureTime.Value.TimeOfDay;

				if (rbStartInFuture.Checked && dtFutureStart <= dtProjectTime)
				{
					Cursor.Current = Cursors.Default;
					string strMsg = AppStrings.appMsgFutureStartTimeInThePast;
					MessageBox.Show(strMsg, ResourceManagerWrapper.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
					return;
				}

				loggerController.SyncClock(dtProjectTime);
				if (rbStartInFuture.Checked)
				{
					loggerController.StartLoggerInFuture(dtFutureStart);
				}
				else
				{
					loggerController.StartLogger();
				}

				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			catch (CommunicationException ex)
			{
				ResourceManagerWrapper.ShowCommunicationError(ex.Message);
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

		#endregion

		#region General Methods

		/// <summary>
		/// The date and time can only be changed for a start in the future.
		/// </summary>
		private void SetFutureStartEnabled()
		{
			dtpFutureDate.Enabled = rbStartInFuture.Checked;
			dtpFutureTime.Enabled = rbStartInFuture.Checked;
		}

		#endregion

		#region Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmStartLogger));
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.rbStartNow = new System.Windows.Forms.RadioButton();
			this.rbStartInFuture = new System.Windows.Forms.RadioButton();
			this.dtpFutureDate = new System.Windows.Forms.DateTimePicker();
			this.dtpFutureTime = new System.Windows.Forms.DateTimePicker();
			this.lblSyncClock = new System.Windows.Forms.Label();
			this.btnStart = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rbStartNow
			// 
			resources.ApplyResources(this.rbStartNow, "rbStartNow");
			this.rbStartNow.Checked = true;
			this.rbStartNow.Name = "rbStartNow";
			// 
			// rbStartInFuture
			// 
			resources.ApplyResources(this.rbStartInFuture, "rbStartInFuture");
			this.rbStartInFuture.Name = "rbStartInFuture";
			this.rbStartInFuture.CheckedChanged += new System.EventHandler(this.rbStartInFuture_CheckedChanged);
			// 
			// dtpFutureDate
			// 
			resources.ApplyResources(this.dtpFutureDate, "dtpFutureDate");
			this.dtpFutureDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpFutureDate.Name = "dtpFutureDate";
			// 
			// dtpFutureTime
			// 
			resources.ApplyResources(this.dtpFutureTime, "dtpFutureTime");
			this.dtpFutureTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.dtpFutureTime.ShowUpDown = true;
			this.dtpFutureTime.Name = "dtpFutureTime";
			// 
			// lblSyncClock
			// 
			resources.ApplyResources(this.lblSyncClock, "lblSyncClock");
			this.lblSyncClock.Name = "lblSyncClock";
			// 
			// btnStart
			// 
			resources.ApplyResources(this.btnStart, "btnStart");
			this.btnStart.Name = "btnStart";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// frmStartLogger
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnStart);
			this.Controls.Add(this.lblSyncClock);
			this.Controls.Add(this.dtpFutureTime);
			this.Controls.Add(this.dtpFutureDate);
			this.Controls.Add(this.rbStartInFuture);
			this.Controls.Add(this.rbStartNow);
			this.Menu = this.mnuMain;
			this.MinimizeBox = false;
			this.Name = "frmStartLogger";
			this.Load += new System.EventHandler(this.frmStartLogger_Load);
			this.ResumeLayout(false);
		}

		#endregion
		#endregion
	}
}

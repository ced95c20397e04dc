/*
 * Carries one question from ProjectController to the UI and the answer back. The controller sets a
 * flag such as IsNew, Modified or IsInvalidFolder before raising, and the handler stores its reply
 * in PDADialogResult.
 */
using System;

namespace DiverPocket.BL
{
	public class ProjectEventArgs : System.EventArgs
	{
		private bool modified;
		private bool isNew;
		private bool isIDChanged;
		private bool isInvalidFolder;
		private UIDialogResult pdaDialogResult;

		public ProjectEventArgs()
		{
			modified = false;
			isNew = false;
			isIDChanged = false;
			isInvalidFolder = false;
			pdaDialogResult = UIDialogResult.NoAnswer;
		}

		public bool IsInvalidFolder
		{
			get
			{
				return isInvalidFolder;
			}
			set
			{
				isInvalidFolder = value;
			}
		}

		public bool IsIDChanged
		{
			get
			{
				return isIDChanged;
			}
			set
			{
				isIDChanged = value;
			}
		}

		public bool IsNew
		{
			get
			{
				return isNew;
			}
			set
			{
				isNew = value;
			}
		}

		public bool Modified
		{
			get
			{
				return modified;
			}
			set
			{
				modified = value;
			}
		}

		public UIDialogResult PDADialogResult
		{
			get
			{
				return pdaDialogResult;
			}
			set
			{
				pdaDialogResult = value;
			}
		}
	
		/// <summary>
		/// NoAnswer is the constructor's default, and ProjectController lets the operation go ahead
		/// on it, while Cancel stops it.
		/// </summary>
		public enum UIDialogResult
		{
			Yes,
			No,
			Cancel,
			NoAnswer,
		}
	}
}

// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the handheld's soft input panel (the
// on-screen keyboard) that the forms switch on while a text box needs typing. There is no soft
// keyboard here, so the component only keeps whether it is switched on.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel : System.ComponentModel.Component
	{
		private bool enabled;

		/// <summary>
		/// True while the soft keyboard is shown.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
	}
}

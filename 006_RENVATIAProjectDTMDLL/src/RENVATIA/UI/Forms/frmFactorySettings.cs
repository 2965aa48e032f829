/*
 * Shows a fixed-size modal dialog before a reset to factory settings and reports whether the user
 * confirmed and whether the device's values are to be uploaded afterwards. The private constructor
 * builds each control by hand and takes every caption through ToolFunctions.GetLabel from the
 * DTM's resources, with an English fallback text. Callers can only use the static ShowDialog,
 * which creates, shows and disposes the form in one call.
 */
using System.Drawing;
using System.Windows.Forms;

using SELBERO.DTM.General;
using SELBERO.DTM.UDC;

namespace SELBERO.DTM.UI.Forms
{
	/// <summary>
	/// The dialog before a reset to factory settings: whether the device's values are uploaded after it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class frmFactorySettings : Form
	{
		#region members
		/// <summary>
		/// Passed as the scope with each text key given to GetLabel.
		/// </summary>
		private const string CLNG_SCOPE = "frmFactorySettings";

		private Label lblText;
		private CheckBox chkUploadAfterReset;
		private Button btOk;
		private Button btCancel;
		#endregion

		#region construction
		private frmFactorySettings(DtmMain dtm)
		{
			lblText = new Label();
			chkUploadAfterReset = new CheckBox();
			btOk = new Button();
			btCancel = new Button();

			lblText.Location = new Point(12, 12);
			lblText.Size = new Size(296, 40);
			lblText.Text = ToolFunctions.GetLabel(dtm.Resource, CLNG_SCOPE, "Text", "The device is reset to its factory settings.");
			chkUploadAfterReset.Location = new Point(12, 56);
			chkUploadAfterReset.Size = new Size(296, 24);
			chkUploadAfterReset.Name = "chkUploadAfterReset";
			chkUploadAfterReset.Text = ToolFunctions.GetLabel(dtm.Resource, CLNG_SCOPE, "UploadAfterReset", "Upload the device's values after the reset");
			btOk.Location = new Point(152, 92);
			btOk.Size = new Size(75, 24);
			btOk.Text = ToolFunctions.GetLabel(dtm.Resource, CLNG_SCOPE, "Ok", "OK");
			// Setting DialogResult on the buttons closes the modal form with that result, so no
			// click handlers are needed; AcceptButton and CancelButton below map Enter and Esc to
			// these buttons.
			btOk.DialogResult = DialogResult.OK;
			btCancel.Location = new Point(233, 92);
			btCancel.Size = new Size(75, 24);
			btCancel.Text = ToolFunctions.GetLabel(dtm.Resource, CLNG_SCOPE, "Cancel", "Cancel");
			btCancel.DialogResult = DialogResult.Cancel;

			Text = ToolFunctions.GetLabel(dtm.Resource, CLNG_SCOPE, "Caption", "Factory settings");
			ClientSize = new Size(320, 128);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			AcceptButton = btOk;
			CancelButton = btCancel;
			Controls.AddRange(new Control[] { lblText, chkUploadAfterReset, btOk, btCancel });
		}
		#endregion

		#region dialog
		/// <summary>
		/// Shows the dialog; false when it is cancelled.
		/// </summary>
		/// <param name="uploadAfterReset">Whether the device's values are uploaded after the reset.</param>
		/// <param name="dtm">The DTM whose texts the dialog shows.</param>
		public static bool ShowDialog(out bool uploadAfterReset, DtmMain dtm)
		{
			using (frmFactorySettings form = new frmFactorySettings(dtm))
			{
				bool ok = form.ShowDialog() == DialogResult.OK;
				// The checkbox counts only when OK was pressed: a cancelled or closed dialog
				// yields false even if the box was ticked.
				uploadAfterReset = ok && form.chkUploadAfterReset.Checked;
				return ok;
			}
		}
		#endregion
	}
}

/*
 * Hands out observer ids from one static counter starting at 1, and describes a label observer as
 * a variable name, an id from that same counter and the delegate to call for label updates.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LanmeVik.GenericControl
{
	[ComVisible(false)]
		public class SDKComponentObserverDesc
	{
		/// <summary>
		/// GetNextId and the constructor both take the next value from this counter, giving 1, 2, 3
		/// and so on in call order.
		/// </summary>
		static int IdCount = 1;
		public static int GetNextId()
		{
			return IdCount++;
		}

		public BaseControl.OnLabelUpdateDelegate LabelObserverDlgt
		{
			get
			{
				return m_LabelObserveDlgt;
			}
		}
		public int Id
		{
			get
			{
				return m_Id;
			}
		}
		public string VariableName
		{
			get
			{
				return m_VariableName;
			}
		}
		public SDKComponentObserverDesc(string variablename, BaseControl.OnLabelUpdateDelegate labelobserverdlgt)
		{
			m_VariableName = variablename;
			m_Id = IdCount++;
			m_LabelObserveDlgt = labelobserverdlgt;
		}
		//---------------------------------------------------------------------
		//---------------------------------------------------------------------
		// private region
		//---------------------------------------------------------------------
		private string m_VariableName;
		private int m_Id;
		private BaseControl.OnLabelUpdateDelegate m_LabelObserveDlgt;
	}
}

/*
 * Pairs a variable name with the control that shows its value and the control that shows its
 * label. The name is fixed at construction, while either control can be replaced later through its
 * property.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LanmeVik.GenericControl
{
	[ComVisible(false)]
		public class SDKComponentDesc
	{
		public Control ValueControl
		{
			set
			{
				m_ValueControl = value;
			}
			get
			{
				return m_ValueControl;
			}
		}
		public Control LabelControl
		{
			set
			{
				m_LabelControl = value;
			}
			get
			{
				return m_LabelControl;
			}
		}
		public string VariableName
		{
			get
			{
				return m_VariableName;
			}
		}
		/// <summary>
		/// Either control may be passed as null; nothing here checks them.
		/// </summary>
		public SDKComponentDesc(string variablename, Control valuectrl, Control labelctrl)
		{
			m_VariableName = variablename;
			m_ValueControl = valuectrl;
			m_LabelControl = labelctrl;
		}

		//---------------------------------------------------------------------
		//---------------------------------------------------------------------
		// private region
		//---------------------------------------------------------------------
		private string m_VariableName;
		private Control m_ValueControl;
		private Control m_LabelControl;
	}
}

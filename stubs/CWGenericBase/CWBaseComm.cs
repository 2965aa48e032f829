// Stand-in for the CodeWrights framework's communication module: the DTM's connection to its device
// through the channel the frame hands it, with the protocol's XML converter.
using CWBaseDefinitions;

namespace CWGenericBase
{
	public abstract class CWBaseComm
	{
		private CWTracer m_Tracer = new CWTracer();
		private CWBaseDTM m_Dtm;
		private CWBaseXMLConverter m_Converter;
		private string m_CommRef = "";

		public CWTracer Tracer { get { return m_Tracer; } }
		public CWBaseDTM DTMModule { get { return m_Dtm; } }
		public CWCustomBusinessObject BOModule { get { return m_Dtm.BOModule; } }

		/// <summary>The reference of the open connection, or "".</summary>
		public string CommunicationReference { get { return m_CommRef; } }

		protected CWBaseXMLConverter SetXMLConverter
		{
			set
			{
				m_Converter = value;
				value.CommModule = this;
			}
		}

		/// <summary>Closes the connection; false when there is none.</summary>
		public bool DisconnectRequest()
		{
			if (m_CommRef == "") return false;
			m_CommRef = "";
			return true;
		}

		protected virtual void OnInitialized()
		{
		}

		protected virtual void OnRelease()
		{
		}

		internal void Initialize(CWBaseDTM dtm)
		{
			m_Dtm = dtm;
			OnInitialized();
		}
	}

	public class CWBaseDeviceComm : CWBaseComm
	{
		public CWBaseDeviceComm(bool isChannel)
		{
		}
	}
}

// Stand-in for the device side: a UC-PROG1 sensor on RS232, the channel that carries the DTM's
// UC-PROG1 documents to it, and the parent communication DTM that owns the channel. The sensor answers
// the commands from its own state: what is written is read back, and its measurement changes over time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using Jigfdt.Fdt100;

namespace UCPROG1Device
{
	/// <summary>The sensor. Its settings are public fields; Answer gives its reply to a command.</summary>
	public class UCPROG1Sensor
	{
		/// <summary>What the sensor answers to ID; a setting, to try a wrong device.</summary>
		public string DeviceId = "ECP10";
		public string PartNumber = "ECP10SG13CI4IOL32";
		public string SoftwareVersion = "1.2.0";
		/// <summary>How long the sensor takes to answer, in ms.</summary>
		public int ResponseDelay = 5;
		/// <summary>Locked keys: the sensor refuses the reset to factory settings.</summary>
		public bool Locked;

		private const int CDEF_TEACHON = 40;
		private const int CDEF_HYSTERESIS = 5;
		private const string CDEF_PROGRAM = "1";
		private const int CDEF_MODE = 0;

		private int m_TeachOnPoint = CDEF_TEACHON;
		private int m_Hysteresis = CDEF_HYSTERESIS;
		private string m_Program = CDEF_PROGRAM;
		private int m_OperatingMode = CDEF_MODE;
		private bool m_ProcessData;
		private DateTime m_Start = DateTime.Now;

		public int TeachOnPoint { get { return m_TeachOnPoint; } set { m_TeachOnPoint = value; } }
		public int Hysteresis { get { return m_Hysteresis; } set { m_Hysteresis = value; } }
		public string Program { get { return m_Program; } set { m_Program = value; } }
		public int OperatingMode { get { return m_OperatingMode; } set { m_OperatingMode = value; } }
		public bool ProcessDataOn { get { return m_ProcessData; } }

		/// <summary>The amplitude of the echo at a time: it rises and falls over eight seconds.</summary>
		public int Amplitude(DateTime time)
		{
			double seconds = (time - m_Start).TotalSeconds;
			return (int)Math.Round(50 + 45 * Math.Sin(2 * Math.PI * seconds / 8));
		}

		/// <summary>0 air, 1 single sheet, 2 double sheet, from the amplitude and the switching thresholds.</summary>
		public int Result(int amplitude)
		{
			return amplitude > m_TeachOnPoint + m_Hysteresis ? 0 : amplitude > m_TeachOnPoint / 2 ? 1 : 2;
		}

		/// <summary>The reply to a command, a read when request is null; null for a command the sensor does not know.</summary>
		public string Answer(string cmd, string request)
		{
			lock (this)
			{
				int amplitude = Amplitude(DateTime.Now);
				switch (cmd)
				{
					case "ID": return DeviceId;
					case "IDP": return PartNumber;
					case "DA": return SoftwareVersion;
					case "PD0": return ReadWrite(ref m_TeachOnPoint, request);
					case "PDH": return ReadWrite(ref m_Hysteresis, request);
					case "PS": return ReadWrite(ref m_OperatingMode, request);
					case "PT":
						if (request != null) m_Program = request;
						return m_Program;
					case "QA": return amplitude.ToString(CultureInfo.InvariantCulture);
					case "QR": return Result(amplitude).ToString(CultureInfo.InvariantCulture);
					case "QF": return (1 << Result(amplitude)).ToString(CultureInfo.InvariantCulture);
					case "SCA":
						m_ProcessData = true;
						return ProcessData();
					case "SCX":
						m_ProcessData = false;
						return "";
					case "XPR":
						if (Locked) return "-";
						m_TeachOnPoint = CDEF_TEACHON;
						m_Hysteresis = CDEF_HYSTERESIS;
						m_Program = CDEF_PROGRAM;
						m_OperatingMode = CDEF_MODE;
						return "+";
					default:
						return null;
				}
			}
		}

		/// <summary>Reads a number or writes it; a write that is not a number is refused with "-".</summary>
		private static string ReadWrite(ref int value, string request)
		{
			int written;
			if (request == null) return value.ToString(CultureInfo.InvariantCulture);
			if (!int.TryParse(request, NumberStyles.Integer, CultureInfo.InvariantCulture, out written)) return "-";
			value = written;
			return request;
		}

		/// <summary>A header line, then a line a sample of the last five seconds: amplitude 1, amplitude 2, temperature, mean.</summary>
		private string ProcessData()
		{
			StringBuilder lines = new StringBuilder("AMP1\tAMP2\tTEM\tAMP\r");
			DateTime now = DateTime.Now;
			for (int i = 50; i > 0; i--)
			{
				int first = Amplitude(now.AddMilliseconds(-100 * i));
				int second = Amplitude(now.AddMilliseconds(-100 * i - 1000));
				lines.Append(first + "\t" + second + "\t25\t" + (first + second) / 2 + "\r");
			}
			return lines.ToString();
		}
	}

	/// <summary>The RS232 channel of the communication DTM: it carries UC-PROG1 documents to the sensor and back.</summary>
	public class UCPROG1Channel : IFdtCommunication
	{
		private const string CPROTOCOL = "A12EA18C-3799-40B6-80F9-36A9E4CE51C3";
		private const string CSTART = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<FDT xmlns=\"x-schema:FDTUCPROG1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";

		private readonly UCPROG1Sensor m_Sensor;
		private readonly Dictionary<string, IFdtCommunicationEvents> m_Connections = new Dictionary<string, IFdtCommunicationEvents>();

		public UCPROG1Channel(UCPROG1Sensor sensor)
		{
			m_Sensor = sensor;
		}

		/// <summary>Whether the sensor is plugged in.</summary>
		public bool Plugged = true;

		public bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
		{
			if (protocolId != CPROTOCOL) return false;
			string commRef = Guid.NewGuid().ToString();
			lock (m_Connections) m_Connections.Add(commRef, callBack);
			Later(delegate
			{
				callBack.OnConnectResponse(invokeId, CSTART + (Plugged ? "<ConnectResponse communicationReference=\"" + commRef + "\"/>"
					: "<fdt:CommunicationError communicationError=\"noConnection\"/>") + "</FDT>");
			});
			return true;
		}

		public bool DisconnectRequest(string invokeId, string fieldbusFrame)
		{
			string commRef = Attribute(Parse(fieldbusFrame), "communicationReference");
			IFdtCommunicationEvents callBack;
			lock (m_Connections)
			{
				if (commRef == null || !m_Connections.TryGetValue(commRef, out callBack)) return false;
				m_Connections.Remove(commRef);
			}
			Later(delegate { callBack.OnDisconnectResponse(invokeId, CSTART + "<DisconnectResponse communicationReference=\"" + commRef + "\"/></FDT>"); });
			return true;
		}

		/// <summary>
		/// Passes a DataExchangeRequest to the sensor. A sensor slower than the request's timeout, unplugged
		/// or not knowing the command is answered with a communication error.
		/// </summary>
		public bool TransactionRequest(string invokeId, string fieldbusFrame)
		{
			XmlElement request = Parse(fieldbusFrame);
			string commRef = Attribute(request, "communicationReference");
			IFdtCommunicationEvents callBack;
			lock (m_Connections)
			{
				if (commRef == null || !m_Connections.TryGetValue(commRef, out callBack)) return false;
			}
			string cmd = Attribute(request, "cmd");
			string data = Attribute(request, "cmdrequestdata");
			int timeout = int.Parse(Attribute(request, "timeout") ?? "0", CultureInfo.InvariantCulture);
			Later(delegate
			{
				string answer = Plugged ? m_Sensor.Answer(cmd, data) : null;
				string error = !Plugged ? "noConnection" : timeout > 0 && m_Sensor.ResponseDelay > timeout ? "timeout" : answer == null ? "dtmSpecific" : null;
				callBack.OnTransactionResponse(invokeId, CSTART + (error != null ? "<fdt:CommunicationError communicationError=\"" + error + "\"/>"
					: "<DataExchangeResponse communicationReference=\"" + commRef + "\" cmd=\"" + cmd + "\""
					+ (data != null ? " cmdrequestdata=\"" + Escape(data) + "\"" : "") + " cmdresponsedata=\"" + Escape(answer) + "\"/>") + "\n</FDT>");
			});
			return true;
		}

		/// <summary>Answers after the sensor's delay, from another thread, as a serial line does.</summary>
		private void Later(WaitCallback answer)
		{
			int delay = m_Sensor.ResponseDelay;
			ThreadPool.QueueUserWorkItem(delegate(object state)
			{
				Thread.Sleep(delay);
				answer(state);
			});
		}

		private static XmlElement Parse(string document)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(document);
			return doc.SelectSingleNode("/*/*[local-name()='DataExchangeRequest' or local-name()='DisconnectRequest']") as XmlElement;
		}

		private static string Attribute(XmlElement element, string name)
		{
			return element != null && element.HasAttribute(name) ? element.GetAttribute(name) : null;
		}

		/// <summary>Escapes for an attribute, keeping tabs and line breaks as character references.</summary>
		private static string Escape(string text)
		{
			return SecurityElement.Escape(text).Replace("\t", "&#9;").Replace("\r", "&#13;").Replace("\n", "&#10;");
		}
	}

	/// <summary>The parent communication DTM: its version and its channel to the sensor.</summary>
	public class UCPROG1CommDtm : IDtmParameter
	{
		/// <summary>The DTM's version, a setting.</summary>
		public string Version = "1.1.0";
		public readonly UCPROG1Sensor Sensor = new UCPROG1Sensor();
		public readonly UCPROG1Channel Channel;

		public UCPROG1CommDtm()
		{
			Channel = new UCPROG1Channel(Sensor);
		}

		public string GetParameters(string parameterPath)
		{
			return "<FDT xmlns=\"x-schema:DTMParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><fdt:DtmDeviceType>"
				+ "<fdt:VersionInformation name=\"UC-PROG1 Communication\" vendor=\"Stand-in\" version=\"" + SecurityElement.Escape(Version) + "\"/>"
				+ "</fdt:DtmDeviceType></FDT>";
		}

		public bool SetParameters(string parameterPath, string xmlDocument)
		{
			return false;
		}
	}
}

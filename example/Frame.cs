// The frame stand-in: it does the host's part for the RenvaTia DTM. It creates DtmMain the way an FDT
// frame does (there is no COM here, so the class is created directly) on its own GUI thread, calls the
// DTM's FDT interfaces for the typed commands, one a line, prints what the DTM returns and its events,
// and answers its questions. It hands the DTM the channel of a stand-in communication DTM with a
// stand-in UC-PROG1 sensor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using CWBaseDefinitions;
using CWGenericBase;
using Jigfdt.Fdt100;
using SDKTYPELIBLib;
using SELBERO.DTM.UDC;
using UCPROG1Device;

namespace RenvaTia.Frame
{
	/// <summary>
	/// The frame the DTM gets in Environment: it receives the DTM's events, answers its dialogs and
	/// names its parent in the topology. Commands are read on the calling thread, and everything
	/// that touches the DTM or a window runs on the GUI thread.
	/// </summary>
	public class Frame : IFdtContainer, IDtmEvents, IFdtDialog, IFdtTopology, IFdtActiveX
	{
		private const string CSYSTEMTAG = "RenvaTia1";
		private const string CPARENTTAG = "UCPROG1Comm1";
		/// <summary>
		/// Milliseconds Wait gives a request's finishing event: 10000 ms is 10 s.
		/// </summary>
		private const int CWAIT = 10000;

		private readonly TextReader m_Input;
		private readonly TextWriter m_Output;
		private readonly Form m_Host;
		private readonly ApplicationContext m_Context = new ApplicationContext();
		private DtmMain m_Dtm;
		private UCPROG1CommDtm m_Parent = new UCPROG1CommDtm();
		private bool m_ParentSet;
		private readonly AutoResetEvent m_Finished = new AutoResetEvent(false);
		private string m_Waiting;
		private readonly object m_Lock = new object();
		private bool m_Reading;
		private bool m_Asking;
		private string m_Answer;
		private readonly AutoResetEvent m_Answered = new AutoResetEvent(false);

		/// <summary>Starts the frame's GUI thread, where the DTM lives and the frame's calls run.</summary>
		public Frame(TextReader input, TextWriter output)
		{
			m_Input = input;
			// Events print from the GUI thread while the input thread prints too, so writes go
			// through one synchronized writer.
			m_Output = TextWriter.Synchronized(output);
			ManualResetEvent ready = new ManualResetEvent(false);
			Form host = null;
			Thread gui = new Thread(delegate()
			{
				host = new Form();
				// Reading Handle makes the window handle exist on this thread, so m_Host.Invoke
				// from other threads can marshal to it.
				host.CreateControl();
				IntPtr handle = host.Handle;
				// Set only once the handle exists, so the constructor returns with m_Host ready
				// for Invoke.
				ready.Set();
				// The context has no main form, so closing a window does not end the loop. Only
				// Close ends it, with ExitThread.
				Application.Run(m_Context);
			});
			// Windows Forms controls expect a single-threaded apartment.
			gui.SetApartmentState(ApartmentState.STA);
			// A background thread does not keep the process alive once Main returns.
			gui.IsBackground = true;
			gui.Start();
			ready.WaitOne();
			m_Host = host;
		}

		public DtmMain Dtm { get { return m_Dtm; } }

		/// <summary>The stand-in communication DTM and its sensor.</summary>
		public UCPROG1CommDtm Parent { get { return m_Parent; } }

		public static void Main(string[] args)
		{
			if (args.Length > 1 && args[0] == "--data") CWBaseDTM.DataPath = args[1];
			Frame frame = new Frame(Console.In, Console.Out);
			frame.m_Output.WriteLine("RenvaTia frame stand-in; type help for the commands.");
			frame.Run();
			frame.Close();
		}

		/// <summary>Carries out the typed commands until quit; a line typed while a question of a screen is open answers it.</summary>
		public void Run()
		{
			while (true)
			{
				// Tells UserDialog, under the lock, that this thread is blocked in ReadLine and
				// will receive the next line.
				lock (m_Lock) m_Reading = true;
				string line = m_Input.ReadLine();
				lock (m_Lock)
				{
					m_Reading = false;
					// A dialog asked while this thread was reading, so this line is its answer,
					// not a command. End of input (null) is handed on too and answers no.
					if (m_Asking)
					{
						m_Answer = line;
						m_Asking = false;
						m_Answered.Set();
						continue;
					}
				}
				// End of input ends the loop like quit.
				if (line == null || line.Trim() == "quit") return;
				Execute(line);
			}
		}

		/// <summary>Runs code on the frame's GUI thread.</summary>
		public void Invoke(MethodInvoker code)
		{
			// Control.Invoke blocks until the code has run and throws its exceptions here, where
			// Execute prints them.
			m_Host.Invoke(code);
		}

		/// <summary>Closes the DTM's windows, releases the DTM and ends the GUI thread.</summary>
		public void Close()
		{
			Invoke(delegate
			{
				// OpenForms is copied first because closing a form removes it from the collection.
				// m_Host stays open as the Invoke target.
				Form[] windows = new Form[Application.OpenForms.Count];
				((System.Collections.ICollection)Application.OpenForms).CopyTo(windows, 0);
				foreach (Form window in windows) if (window != m_Host) window.Close();
				// The GUIs are closed before the DTM is released, so each gets PrepareToRelease
				// while its DTM still exists.
				Release();
				m_Context.MainForm = m_Host;  // Mono ends the loop of the main form's thread, else only the first GUI thread's
				Application.ExitThread();
			});
		}

		/// <summary>Carries out one typed command and prints its result.</summary>
		public void Execute(string line)
		{
			// Splits at the first space only: the rest, spaces included, is one argument (a file
			// name, or a variable and its value).
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string argument = words.Length > 1 ? words[1].Trim() : "";
			try
			{
				switch (words[0])
				{
					case "": break;
					case "help": Print(Help); break;
					// These end by an event. Only the request runs on the GUI thread, and the
					// waiting happens on this thread, so the GUI loop keeps running meanwhile.
					case "connect": Wait("connect", delegate { return m_Dtm.CommModule.ConnectRequest(); }); break;
					// A new invoke id for each request. The finishing event is matched by name
					// only, not by this id.
					case "upload": Wait("upload", delegate { return ((IDtmOnlineParameter)Loaded).UploadRequest(Guid.NewGuid().ToString(), ""); }); break;
					case "download": Wait("download", delegate { return ((IDtmOnlineParameter)Loaded).DownloadRequest(Guid.NewGuid().ToString(), ""); }); break;
					default: Invoke(delegate { Call(words[0], argument); }); break;
				}
			}
			catch (Exception e)
			{
				// Register calls methods by reflection, which wraps their exceptions in
				// TargetInvocationException; the inner message is the one that says something.
				Print("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
			}
		}

		private const string Help =
			"info                 the DTM's information and device types\n" +
			"new [device type]    a new DTM instance (the first device type if none)\n" +
			"functions            the DTM's functions\n" +
			"parameters           the DTM's parameters\n" +
			"tag <text>           sets the tag\n" +
			"doc <function id>    the documentation of a function\n" +
			"invoke <function id> invokes a function (190 help, 200 export)\n" +
			"open <function id>   opens the GUI of a function in a window (100 configuration, 120 measurement, 300 about)\n" +
			"save <file>          saves the instance data\n" +
			"load <file>          loads a new instance from saved data\n" +
			"register             runs the DTM's COM registration functions\n" +
			"unregister           runs the DTM's COM unregistration functions\n" +
			"comm [version]       sets the communication under a communication DTM of that version (1.1.0)\n" +
			"uncomm               releases the communication\n" +
			"connect              connects to the sensor and waits until it is online or refused\n" +
			"disconnect           disconnects from the sensor\n" +
			"upload               reads the sensor's values into the DTM\n" +
			"download             writes the DTM's values to the sensor\n" +
			"write <var> <value>  writes a DTM variable as a GUI does\n" +
			"value <var>          the value of a DTM variable\n" +
			"sensor <setting> <v> sets the sensor stand-in: id, delay (ms), locked (true/false), plugged (true/false)\n" +
			"sensor               the sensor stand-in's values\n" +
			"quit";

		private void Call(string command, string argument)
		{
			switch (command)
			{
				// Without an instance this creates a DTM with its environment but without InitNew,
				// and keeps it as the instance.
				case "info": Print(((IDtmInformation)(m_Dtm != null ? m_Dtm : Start())).GetInformation("")); break;
				case "new": Print(Create(argument) ? "created " + m_Dtm.DtmDeviceName : "not created"); break;
				case "functions": Print(Loaded.GetFunctions("")); break;
				case "parameters": Print(((IDtmParameter)Loaded).GetParameters("")); break;
				case "tag": Print(SetTag(argument)); break;
				case "doc": Print(((IDtmDocumentation)Loaded).GetDocumentation(FunctionCall(argument))); break;
				// Prints only whether the request was accepted; the result comes with
				// OnInvokedFunctionFinished.
				case "invoke": Print("invoked: " + Loaded.InvokeFunctionRequest(Guid.NewGuid().ToString(), FunctionCall(argument))); break;
				case "open": Print(Open(argument)); break;
				case "save": File.WriteAllText(argument, ((IPersistXML)Loaded).Save()); Print("saved " + argument); break;
				case "load": Print(Load(argument) ? "loaded " + m_Dtm.DtmDeviceName : "not loaded"); break;
				case "register": Print(Register(typeof(ComRegisterFunctionAttribute))); break;
				case "unregister": Print(Register(typeof(ComUnregisterFunctionAttribute))); break;
				case "comm": Print("communication set: " + SetCommunication(argument)); break;
				// The parent is dropped from the topology whatever SetCommunication returns.
				case "uncomm": Print("communication released: " + Loaded.SetCommunication(null)); m_ParentSet = false; break;
				case "disconnect": Print("disconnected: " + m_Dtm.CommModule.DisconnectRequest()); break;
				case "write": Print("written: " + Write(argument)); break;
				case "value": Print(argument + " = " + Variable(argument).String); break;
				case "sensor": Print(SetSensor(argument)); break;
				default: Print("unknown command: " + command); break;
			}
		}

		private IDtm Loaded
		{
			get
			{
				if (m_Dtm == null) throw new InvalidOperationException("no DTM instance: use new or load");
				return m_Dtm;
			}
		}

		private void Print(string text)
		{
			m_Output.WriteLine(text);
		}

		/// <summary>Starts a request on the GUI thread and waits for its end, told by the DTM's event of that name.</summary>
		private void Wait(string name, Func<bool> request)
		{
			bool started = false;
			// Name and reset come before the request starts, so an event raised during the request
			// itself is not lost. The reset also clears a Set left by a late event of an earlier
			// request.
			m_Waiting = name;
			m_Finished.Reset();
			Invoke(delegate { started = request(); });
			if (!started) Print(name + " not started");
			else if (!m_Finished.WaitOne(CWAIT)) Print(name + " did not finish");
		}

		/// <summary>Creates the DTM as a frame does: the class, its environment, then its data.</summary>
		private IDtm Start()
		{
			// Any earlier instance is released first, so new, load and info without an instance
			// replace it.
			Release();
			m_Dtm = new DtmMain();
			IDtm dtm = m_Dtm;
			dtm.Environment(CSYSTEMTAG, this);
			return dtm;
		}

		private bool Create(string deviceType)
		{
			IDtm dtm = Start();
			// With no device type given, the name of the first DtmDeviceType in the information is
			// used, or "" when there is none.
			if (deviceType == "")
			{
				System.Xml.XmlNode name = new XmlSeeker(((IDtmInformation)dtm).GetInformation(""))
					.SelectSingleNode("//fdt:DtmDeviceType/fdt:VersionInformation/@name");
				deviceType = name != null ? name.Value : "";
			}
			return dtm.InitNew(deviceType);
		}

		private bool Load(string file)
		{
			// The file is read before Start, so a missing file throws before the current instance
			// is released.
			string data = File.ReadAllText(file);
			return ((IPersistXML)Start()).Load(data);
		}

		private string SetTag(string tag)
		{
			// The tag is escaped so quotes, < and & stay inside the attribute.
			string document = "<FDT xmlns=\"x-schema:DTMParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">"
				+ "<DtmDevice fdt:tag=\"" + SecurityElement.Escape(tag) + "\"/></FDT>";
			return ((IDtmParameter)Loaded).SetParameters("", document) ? ((IDtmParameter)m_Dtm).GetParameters("") : "not set";
		}

		private static string FunctionCall(string functionId)
		{
			// int.Parse throws FormatException on a non-number, which Execute prints, and keeps
			// the argument from changing the XML: "100" gives functionId="100".
			return "<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\"><FunctionCall functionId=\"" + int.Parse(functionId) + "\"/></FDT>";
		}

		/// <summary>
		/// Opens the GUI of a function as a frame does: it creates the class that carries the function's ProgId,
		/// shows it in a window and initialises it with the DTM. Closing the window releases the GUI.
		/// </summary>
		private string Open(string functionId)
		{
			System.Xml.XmlNode progId = new XmlSeeker(Loaded.GetFunctions(""))
				.SelectSingleNode("//x:Function[@functionId='" + int.Parse(functionId) + "']/@progId");
			// The first type of the DTM's assembly whose ProgIdAttribute equals the function's
			// progId.
			Type type = progId == null ? null : Array.Find(typeof(DtmMain).Assembly.GetTypes(), delegate(Type t)
			{
				ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute));
				return attribute != null && attribute.Value == progId.Value;
			});
			if (type == null) return "no GUI for function " + functionId;
			// The type must be both a Control and an IDtmActiveXControl, or the cast throws and
			// Execute prints the error.
			Control gui = (Control)Activator.CreateInstance(type);
			IDtmActiveXControl activeX = (IDtmActiveXControl)gui;
			Form window = new Form();
			window.Text = progId.Value;
			// The window takes the control's size before Dock.Fill makes the control follow the
			// window.
			window.ClientSize = gui.Size;
			gui.Dock = DockStyle.Fill;
			window.Controls.Add(gui);
			// Runs for every way the window closes: by the user, by Close, after a failed Init or
			// at the DTM's request.
			window.FormClosed += delegate
			{
				activeX.PrepareToRelease();
				gui.Dispose();
				Print("closed " + progId.Value);
			};
			// The invoke id doubles as the window's name, which is how CloseActiveXControlRequest
			// finds the window.
			window.Name = Guid.NewGuid().ToString();
			window.Show();
			if (!activeX.Init(window.Name, FunctionCall(functionId), m_Dtm))
			{
				// Closing runs the FormClosed handler above, so a GUI whose Init failed is still
				// prepared and disposed.
				window.Close();
				return "not opened: " + progId.Value;
			}
			return "opened " + progId.Value;
		}

		/// <summary>
		/// Runs the registration functions of the DTM's assembly, as the COM registration tool does: it writes
		/// the class's key first, then calls the function with the key's name or the class.
		/// </summary>
		private static string Register(Type attribute)
		{
			List<string> done = new List<string>();
			foreach (Type type in typeof(DtmMain).Assembly.GetTypes())
			{
				// Only types with a GuidAttribute are registered.
				GuidAttribute guid = (GuidAttribute)Attribute.GetCustomAttribute(type, typeof(GuidAttribute));
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (guid != null && method.IsDefined(attribute, false))
					{
						if (attribute == typeof(ComRegisterFunctionAttribute))
						{
							// Writes HKEY_CLASSES_ROOT\CLSID\{guid} with the type's full name as
							// its default value, before the function runs. This needs rights to
							// write that hive.
							using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@"CLSID\{" + guid.Value + "}"))
							{
								key.SetValue("", type.FullName);
							}
						}
						method.Invoke(null, new object[] { method.GetParameters()[0].ParameterType == typeof(Type)
							? (object)type : @"HKEY_CLASSES_ROOT\CLSID\{" + guid.Value + "}" });
						done.Add(type.FullName);
					}
				}
			}
			return (attribute == typeof(ComRegisterFunctionAttribute) ? "registered: " : "unregistered: ") + string.Join(", ", done.ToArray());
		}

		/// <summary>Puts the DTM under the communication DTM in the project and hands it the channel.</summary>
		private bool SetCommunication(string version)
		{
			// An empty version means 1.1.0.
			m_Parent.Version = version != "" ? version : "1.1.0";
			// Set before the call, because the DTM may ask GetParentNodes for its parent during
			// SetCommunication. Afterwards it keeps the call's result.
			m_ParentSet = true;
			bool set = Loaded.SetCommunication(m_Parent.Channel);
			m_ParentSet = set;
			return set;
		}

		/// <summary>A variable of the DTM by its name, as the DTM's business object keeps it.</summary>
		private CWGenericDataType Variable(string name)
		{
			// Requires the DTM to be a CWBaseDTM.
			CWCustomBusinessObject bo = ((CWBaseDTM)Loaded).BOModule;
			CWGenericDataType variable = bo.GetObject(DATASET.COMPLETE, bo.GetIdByName(DATASET.COMPLETE, name));
			if (variable == null) throw new ArgumentException("no variable " + name);
			return variable;
		}

		/// <summary>Writes a value through the DTM's SDK manager, as a GUI control does.</summary>
		private bool Write(string argument)
		{
			string[] words = argument.Split(new[] { ' ' }, 2);
			ISDKManager manager = (ISDKManager)((CWBaseDTM)Loaded).Components.GetComponent("SDKManager");
			VelmeVel.CWBaseAsyncStatus status = new VelmeVel.CWBaseAsyncStatus(0, null);
			manager.DDProcessing.ExecuteMenuObject(null, manager.GetObjectID(enumSDKAccessType.AT_MONITORING, words[0]), words.Length > 1 ? words[1] : "", status);
			// Checked right after the call, so only a write that completes synchronously counts as
			// written.
			return status.Status == enumSDKAsyncStatus.COMPLETED;
		}

		private string SetSensor(string argument)
		{
			UCPROG1Sensor sensor = m_Parent.Sensor;
			string[] words = argument.Split(new[] { ' ' }, 2);
			string value = words.Length > 1 ? words[1] : "";
			// An empty setting changes nothing and only prints the values. Bad numbers or booleans
			// throw, and Execute prints the error.
			switch (words[0])
			{
				case "": break;
				case "id": sensor.DeviceId = value; break;
				case "delay": sensor.ResponseDelay = int.Parse(value); break;
				case "locked": sensor.Locked = bool.Parse(value); break;
				case "plugged": m_Parent.Channel.Plugged = bool.Parse(value); break;
				default: throw new ArgumentException("no sensor setting " + words[0]);
			}
			return "sensor: id " + sensor.DeviceId + ", program " + sensor.Program + ", teach on " + sensor.TeachOnPoint
				+ ", hysteresis " + sensor.Hysteresis + ", mode " + sensor.OperatingMode + ", delay " + sensor.ResponseDelay
				+ ", locked " + sensor.Locked + ", plugged " + m_Parent.Channel.Plugged;
		}

		private void Release()
		{
			// With no instance this only leaves m_Dtm null.
			if (m_Dtm != null) ((IDtm)m_Dtm).ReleaseDtm();
			m_Dtm = null;
		}

		#region the frame's interfaces

		void IDtmEvents.OnErrorMessage(string systemTag, string errorMessage)
		{
			Print("message: " + errorMessage);
		}

		void IDtmEvents.OnParameterChanged(string systemTag, string parameterPath)
		{
			Print("parameters changed");
		}

		void IDtmEvents.OnInvokedFunctionFinished(string invokeId, bool success)
		{
			Print("function finished: " + success);
		}

		void IDtmEvents.OnUploadFinished(string invokeId, bool success)
		{
			Print("upload finished: " + success);
			Finished("upload");
		}

		void IDtmEvents.OnDownloadFinished(string invokeId, bool success)
		{
			Print("download finished: " + success);
			Finished("download");
		}

		void IDtmEvents.OnOnlineStateChanged(string systemTag, bool online)
		{
			Print("online: " + online);
			// Either online state ends a connect wait, so a refusal ends it as well as success.
			Finished("connect");
		}

		private void Finished(string name)
		{
			// Only the pending request's event releases Wait. The events of other requests only
			// print.
			if (m_Waiting == name) m_Finished.Set();
		}

		/// <summary>Asks the user: the next input line, y for yes; the input loop hands it on when it is already waiting for a line.</summary>
		bool IFdtDialog.UserDialog(string systemTag, string question)
		{
			Print(question + " (y/n)");
			bool asking;
			// If the input loop is blocked in ReadLine, the next line reaches it, so it is asked
			// to hand that line on. Otherwise the line is read here. The wait has no timeout.
			lock (m_Lock) asking = m_Asking = m_Reading;
			string answer = asking && m_Answered.WaitOne() ? m_Answer : m_Input.ReadLine();
			// y, Y or any answer starting with y means yes. Anything else, or end of input, means
			// no.
			return answer != null && answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The DTM's parent is the communication DTM once the communication is set.</summary>
		string[] IFdtTopology.GetParentNodes(string systemTag)
		{
			// Only this DTM has a parent, and only once SetCommunication has run.
			return systemTag == CSYSTEMTAG && m_ParentSet ? new[] { CPARENTTAG } : new string[0];
		}

		object IFdtTopology.GetDtmForSystemTag(string systemTag)
		{
			return systemTag == CPARENTTAG ? m_Parent : null;
		}

		/// <summary>
		/// m_Parent lives as long as the frame, so nothing is released here.
		/// </summary>
		void IFdtTopology.ReleaseDtmForSystemTag(string systemTag)
		{
		}

		/// <summary>Closes the window of the GUI of that invoke id, after the DTM's current call.</summary>
		bool IFdtActiveX.CloseActiveXControlRequest(string invokeId)
		{
			foreach (Form window in Application.OpenForms)
			{
				if (window.Name == invokeId)
				{
					// BeginInvoke closes the window after the DTM's current call returns, not
					// inside it, and leaves OpenForms unchanged during this loop.
					window.BeginInvoke(new MethodInvoker(window.Close));
					return true;
				}
			}
			return false;
		}

		#endregion
	}
}

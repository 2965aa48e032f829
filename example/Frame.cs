// The frame stand-in: it does the host's part for the RenvaTia DTM. It creates DtmMain the way an FDT
// frame does (there is no COM here, so the class is created directly), calls its FDT interfaces for the
// typed commands, one a line, prints what the DTM returns and its events, and answers its questions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using CWGenericBase;
using Jigfdt.Fdt100;
using SELBERO.DTM.UDC;

namespace RenvaTia.Frame
{
	public class Frame : IFdtContainer, IDtmEvents, IFdtDialog
	{
		private const string CSYSTEMTAG = "RenvaTia1";

		private readonly TextReader m_Input;
		private readonly TextWriter m_Output;
		private DtmMain m_Dtm;

		public Frame(TextReader input, TextWriter output)
		{
			m_Input = input;
			m_Output = output;
		}

		public DtmMain Dtm { get { return m_Dtm; } }

		public static void Main(string[] args)
		{
			if (args.Length > 1 && args[0] == "--data") CWBaseDTM.DataPath = args[1];
			Frame frame = new Frame(Console.In, Console.Out);
			frame.m_Output.WriteLine("RenvaTia frame stand-in; type help for the commands.");
			string line;
			while ((line = frame.m_Input.ReadLine()) != null && line.Trim() != "quit")
			{
				frame.Execute(line);
			}
			frame.Release();
		}

		/// <summary>Carries out one typed command and prints its result.</summary>
		public void Execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string argument = words.Length > 1 ? words[1].Trim() : "";
			try
			{
				switch (words[0])
				{
					case "": break;
					case "help": Print(Help); break;
					case "info": Print(((IDtmInformation)(m_Dtm != null ? m_Dtm : Start())).GetInformation("")); break;
					case "new": Print(Create(argument) ? "created " + m_Dtm.DtmDeviceName : "not created"); break;
					case "functions": Print(Loaded.GetFunctions("")); break;
					case "parameters": Print(((IDtmParameter)Loaded).GetParameters("")); break;
					case "tag": Print(SetTag(argument)); break;
					case "doc": Print(((IDtmDocumentation)Loaded).GetDocumentation(FunctionCall(argument))); break;
					case "invoke": Print("invoked: " + Loaded.InvokeFunctionRequest(Guid.NewGuid().ToString(), FunctionCall(argument))); break;
					case "save": File.WriteAllText(argument, ((IPersistXML)Loaded).Save()); Print("saved " + argument); break;
					case "load": Print(Load(argument) ? "loaded " + m_Dtm.DtmDeviceName : "not loaded"); break;
					case "register": Print(Register(typeof(ComRegisterFunctionAttribute))); break;
					case "unregister": Print(Register(typeof(ComUnregisterFunctionAttribute))); break;
					default: Print("unknown command: " + words[0]); break;
				}
			}
			catch (Exception e)
			{
				Print("error: " + e.Message);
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
			"save <file>          saves the instance data\n" +
			"load <file>          loads a new instance from saved data\n" +
			"register             runs the DTM's COM registration functions\n" +
			"unregister           runs the DTM's COM unregistration functions\n" +
			"quit";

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

		/// <summary>Creates the DTM as a frame does: the class, its environment, then its data.</summary>
		private IDtm Start()
		{
			Release();
			m_Dtm = new DtmMain();
			IDtm dtm = m_Dtm;
			dtm.Environment(CSYSTEMTAG, this);
			return dtm;
		}

		private bool Create(string deviceType)
		{
			IDtm dtm = Start();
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
			return ((IPersistXML)Start()).Load(File.ReadAllText(file));
		}

		private string SetTag(string tag)
		{
			string document = "<FDT xmlns=\"x-schema:DTMParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">"
				+ "<DtmDevice fdt:tag=\"" + SecurityElement.Escape(tag) + "\"/></FDT>";
			return ((IDtmParameter)Loaded).SetParameters("", document) ? ((IDtmParameter)m_Dtm).GetParameters("") : "not set";
		}

		private static string FunctionCall(string functionId)
		{
			return "<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\"><FunctionCall functionId=\"" + int.Parse(functionId) + "\"/></FDT>";
		}

		/// <summary>Runs the registration functions of the DTM's assembly, as the COM registration tool does.</summary>
		private static string Register(Type attribute)
		{
			List<string> done = new List<string>();
			foreach (Type type in typeof(DtmMain).Assembly.GetTypes())
			{
				GuidAttribute guid = (GuidAttribute)Attribute.GetCustomAttribute(type, typeof(GuidAttribute));
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (guid != null && method.IsDefined(attribute, false))
					{
						method.Invoke(null, new object[] { @"HKEY_CLASSES_ROOT\CLSID\{" + guid.Value + "}" });
						done.Add(type.FullName);
					}
				}
			}
			return (attribute == typeof(ComRegisterFunctionAttribute) ? "registered: " : "unregistered: ") + string.Join(", ", done.ToArray());
		}

		private void Release()
		{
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
		}

		void IDtmEvents.OnDownloadFinished(string invokeId, bool success)
		{
			Print("download finished: " + success);
		}

		/// <summary>Asks the user: the next input line, y for yes.</summary>
		bool IFdtDialog.UserDialog(string systemTag, string question)
		{
			Print(question + " (y/n)");
			string answer = m_Input.ReadLine();
			return answer != null && answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase);
		}

		#endregion
	}
}

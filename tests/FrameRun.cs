using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using CWBaseDefinitions;
using CWGenericBase;
using FrameStandIn = RenvaTia.Frame.Frame;
using SELBERO.DTM.UDC;

namespace RenvaTia.Tests
{
	/// <summary>The frame stand-in with typed commands, the user's answers and its printed output.</summary>
	public class FrameRun
	{
		private readonly StringWriter m_Output = new StringWriter();
		private readonly Queue<string> m_Answers = new Queue<string>();
		public readonly FrameStandIn Frame;

		private class Answers : TextReader
		{
			private readonly Queue<string> m_Queue;

			public Answers(Queue<string> queue)
			{
				m_Queue = queue;
			}

			public override string ReadLine()
			{
				return m_Queue.Count > 0 ? m_Queue.Dequeue() : null;
			}
		}

		public FrameRun()
		{
			CWBaseDTM.DataPath = null;
			Frame = new FrameStandIn(new Answers(m_Answers), m_Output);
		}

		public DtmMain Dtm { get { return Frame.Dtm; } }

		/// <summary>The user's answers to the next questions.</summary>
		public FrameRun Answer(params string[] answers)
		{
			foreach (string answer in answers) m_Answers.Enqueue(answer);
			return this;
		}

		/// <summary>Types a command and returns what the frame printed for it.</summary>
		public string Exec(string command)
		{
			m_Output.GetStringBuilder().Clear();
			Frame.Execute(command);
			return m_Output.ToString();
		}

		public CWGenericDataType this[VAR var] { get { return Dtm.BOModule.GetObject(DATASET.COMPLETE, (int)var); } }

		/// <summary>While a window opens, acts on it once (a dialog's modal loop runs the timer).</summary>
		public static void OnWindow(Func<Form, bool> act)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (act(form))
					{
						timer.Dispose();
						return;
					}
				}
			};
			timer.Start();
		}

		/// <summary>All controls inside a control.</summary>
		public static IEnumerable<Control> Controls(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandchild in Controls(child)) yield return grandchild;
			}
		}

		/// <summary>Puts an xdg-open on the PATH that writes the file it is asked to open into the returned file.</summary>
		public static string FakeOpener()
		{
			string dir = Path.Combine(Path.GetTempPath(), "renvatia-opener-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string opened = Path.Combine(dir, "opened");
			string script = Path.Combine(dir, "xdg-open");
			File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
			Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
			Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
			return opened;
		}
	}
}

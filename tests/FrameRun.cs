using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CWBaseDefinitions;
using CWGenericBase;
using FrameStandIn = RenvaTia.Frame.Frame;
using SELBERO.DTM.UDC;
using Xunit;

namespace RenvaTia.Tests
{
	/// <summary>The frame stand-in with typed commands, the user's answers and its printed output.</summary>
	public class FrameRun : IDisposable
	{
		private readonly StringWriter m_Output = new StringWriter();
		private int m_Mark;
		private readonly Queue<string> m_Answers = new Queue<string>();
		private readonly Answers m_Input;
		public readonly FrameStandIn Frame;

		private class Answers : TextReader
		{
			private readonly Queue<string> m_Queue;
			public bool Typed;

			public Answers(Queue<string> queue)
			{
				m_Queue = queue;
			}

			/// <summary>The next answer; once lines are typed, it waits for one. One reader at a time, as on the console.</summary>
			public override string ReadLine()
			{
				// The outer lock keeps to one reader at a time. The inner lock is the one Type
				// pulses, and Wait releases it so Type can enqueue while a reader waits.
				lock (this)
				{
					lock (m_Queue)
					{
						while (Typed && m_Queue.Count == 0) System.Threading.Monitor.Wait(m_Queue);
						return m_Queue.Count > 0 ? m_Queue.Dequeue() : null;
					}
				}
			}
		}

		public FrameRun()
		{
			// DataPath is static and TestDtm sets it, so it is cleared here to keep an earlier
			// test's path out of this frame.
			CWBaseDTM.DataPath = null;
			m_Input = new Answers(m_Answers);
			Frame = new FrameStandIn(m_Input, m_Output);
		}

		public DtmMain Dtm { get { return Frame.Dtm; } }

		/// <summary>The user's answers to the next questions.</summary>
		public FrameRun Answer(params string[] answers)
		{
			foreach (string answer in answers) Type(answer);
			return this;
		}

		/// <summary>Runs the frame's own input loop on a thread of its own; its lines are then typed with Type.</summary>
		public void Loop()
		{
			// Typed is set before the thread starts, so the loop's first read waits for a line
			// instead of taking the empty queue as end of input.
			m_Input.Typed = true;
			new System.Threading.Thread(Frame.Run) { IsBackground = true }.Start();
		}

		/// <summary>Types a line on the frame's input.</summary>
		public void Type(string line)
		{
			lock (m_Answers)
			{
				m_Answers.Enqueue(line);
				System.Threading.Monitor.PulseAll(m_Answers);
			}
		}

		/// <summary>Types a command and returns what the frame printed for it.</summary>
		public string Exec(string command)
		{
			// The mark is taken before Execute, so Since also covers output that other threads
			// print after the command.
			lock (m_Output) m_Mark = m_Output.GetStringBuilder().Length;
			Frame.Execute(command);
			return Since();
		}

		/// <summary>What the frame printed since the last command.</summary>
		public string Since()
		{
			lock (m_Output) return m_Output.ToString().Substring(m_Mark);
		}

		/// <summary>Waits until the frame printed a text after the last command; what it printed since then.</summary>
		public string WaitFor(string text)
		{
			// This polls up to 100 times at 100 ms, about 10 s, then asserts so that a timeout
			// fails with the printed text shown.
			for (int i = 0; i < 100 && !Since().Contains(text); i++) System.Threading.Thread.Sleep(100);
			Assert.Contains(text, Since());
			return Since();
		}

		public void Dispose()
		{
			Frame.Close();
		}

		public CWGenericDataType this[VAR var] { get { return Dtm.BOModule.GetObject(DATASET.COMPLETE, (int)var); } }

		/// <summary>When a window of the frame opens, acts on it once; true from the action when it acted.</summary>
		public void OnWindow(Func<Form, bool> act)
		{
			// The WinForms timer is created on the GUI thread, so Tick and the action run there.
			// It polls every 100 ms until the action returns true, and disposing it then makes the
			// action run once; while nothing matches, it keeps ticking.
			Frame.Invoke(delegate
			{
				Timer timer = new Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
					{
						if (form.Visible && act(form))
						{
							timer.Dispose();
							return;
						}
					}
				};
				timer.Start();
			});
		}

		/// <summary>Reads on the frame's GUI thread.</summary>
		public T Get<T>(Func<T> read)
		{
			T value = default(T);
			Frame.Invoke(delegate { value = read(); });
			return value;
		}

		/// <summary>Waits until a condition, read on the frame's GUI thread, holds.</summary>
		public void Eventually(Func<bool> condition)
		{
			// This waits up to 100 × 50 ms, about 5 s; the final read runs the condition once more
			// so the assertion sees its current value.
			for (int i = 0; i < 100 && !Get(condition); i++) System.Threading.Thread.Sleep(50);
			Assert.True(Get(condition));
		}

		/// <summary>The open window of that title, or null; on the GUI thread.</summary>
		public static Form Window(string title)
		{
			// Application.OpenForms is read here, so this must run on the GUI thread. The first
			// window with a matching title wins.
			foreach (Form form in Application.OpenForms)
			{
				if (form.Text == title) return form;
			}
			return null;
		}

		/// <summary>The texts of a window's controls, read on the GUI thread.</summary>
		public List<string> Texts(string window)
		{
			return Get(() => Controls(Window(window)).Select(c => c.Text).ToList());
		}

		/// <summary>The first control of a kind in a window that the condition picks.</summary>
		public T Find<T>(string window, Func<T, bool> which) where T : Control
		{
			// First throws when no control of that kind passes the condition.
			return Get(() => Controls(Window(window)).OfType<T>().First(which));
		}

		/// <summary>Clicks the button of that text in a window.</summary>
		public static bool Click(Form form, string text)
		{
			foreach (Control control in Controls(form))
			{
				Button button = control as Button;
				if (button != null && button.Text == text)
				{
					button.PerformClick();
					return true;
				}
			}
			return false;
		}

		/// <summary>All controls inside a control.</summary>
		public static IEnumerable<Control> Controls(Control parent)
		{
			// The walk is depth first: each control comes before its own children.
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandchild in Controls(child)) yield return grandchild;
			}
		}

		/// <summary>Puts an xdg-open on the PATH that writes the file it is asked to open into the returned file.</summary>
		public static string FakeOpener()
		{
			// A fresh directory per call keeps runs from sharing the recorded file. Each call
			// prepends another directory to the process-wide PATH, so the latest opener wins.
			string dir = Path.Combine(Path.GetTempPath(), "renvatia-opener-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string opened = Path.Combine(dir, "opened");
			string script = Path.Combine(dir, "xdg-open");
			File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
			// The script needs the executable bit, which relies on sh and chmod being on the
			// system.
			Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
			Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
			return opened;
		}
	}
}

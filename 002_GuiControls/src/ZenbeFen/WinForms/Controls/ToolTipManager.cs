using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ZenbeFen.WinForms.Controls
{
	/// <summary>
	/// Where a static tooltip stands beside its control.
	/// </summary>
	public enum ToolTipStaticPosition
	{
		Bottom
	}

	/// <summary>
	/// The text of a tooltip; Empty hides it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ToolTipInfo
	{
		public static readonly ToolTipInfo Empty = new ToolTipInfo("");

		private string m_Text;

		public ToolTipInfo(string text)
		{
			m_Text = text;
		}

		public string Text
		{
			get { return m_Text; }
		}
	}

	/// <summary>
	/// Tooltips that stay beside a control until they are taken away, as hints while a value is edited.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ToolTipManager : Component
	{
		private ToolTip m_ToolTip;
		private int m_MaxWidth = 0;

		/// <summary>
		/// With a container, both the inner ToolTip and this manager join it, so disposing the
		/// container disposes both. Without one, Dispose must be called.
		/// </summary>
		public ToolTipManager(IContainer container)
		{
			m_ToolTip = (container != null) ? new ToolTip(container) : new ToolTip();
			if (container != null)
			{
				container.Add(this);
			}
		}

		public int AutoPopDelay
		{
			get { return m_ToolTip.AutoPopDelay; }
			set { m_ToolTip.AutoPopDelay = value; }
		}

		public int InitialDelay
		{
			get { return m_ToolTip.InitialDelay; }
			set { m_ToolTip.InitialDelay = value; }
		}

		public int ReshowDelay
		{
			get { return m_ToolTip.ReshowDelay; }
			set { m_ToolTip.ReshowDelay = value; }
		}

		public bool IsBalloon
		{
			get { return m_ToolTip.IsBalloon; }
			set { m_ToolTip.IsBalloon = value; }
		}

		/// <summary>
		/// The widest line of a tooltip in pixels; longer lines wrap at words. 0 for no limit.
		/// </summary>
		public int MaxWidth
		{
			get { return m_MaxWidth; }
			set { m_MaxWidth = value; }
		}

		/// <summary>
		/// Shows a tooltip at the position beside the control until the next call; ToolTipInfo.Empty hides it.
		/// </summary>
		public void SetStaticToolTip(Control control, ToolTipInfo info, ToolTipStaticPosition position)
		{
			// A null info or empty text hides the tooltip instead of showing an empty one.
			if (info == null || info.Text == "")
			{
				m_ToolTip.Hide(control);
			}
			else
			{
				// Shown at the control's left edge just below it, and it stays until hidden or
				// replaced.
				m_ToolTip.Show(Wrap(info.Text, control.Font), control, 0, control.Height);
			}
		}

		/// <summary>
		/// Splits only on single spaces and breaks only between words, so a word wider than
		/// MaxWidth still gets a line of its own. The first word of a line is never moved on, so no
		/// line is empty.
		/// </summary>
		private string Wrap(string text, Font font)
		{
			if (m_MaxWidth <= 0)
			{
				return text;
			}
			StringBuilder wrapped = new StringBuilder();
			string line = "";
			foreach (string word in text.Split(' '))
			{
				string longer = line == "" ? word : line + " " + word;
				if (line != "" && TextRenderer.MeasureText(longer, font).Width > m_MaxWidth)
				{
					wrapped.Append(line).Append('\n');
					line = word;
				}
				else
				{
					line = longer;
				}
			}
			return wrapped.Append(line).ToString();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_ToolTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

// Stand-in for the CodeWrights framework's data object: a typed value with its validity, status and handling.
using System;
using System.Globalization;
using CWBaseDefinitions;

namespace CWGenericBase
{
	public delegate void ObjectChanged(CWGenericDataType Changed);

	public class CWGenericDataType
	{
		private string m_Name;
		private string m_Unit;
		private PERSISTENT m_Persistent;
		private DATATYPES m_DataType = DATATYPES.STRING;
		private object m_Value;
		private object m_InitValue;
		private bool m_Validity = true;
		private OBJECT_STATUS m_Status = OBJECT_STATUS.VALUE_ACCEPTED;
		private HANDLING m_Handling = HANDLING.READ_WRITE;
		private int m_ID;
		internal ObjectChanged m_Changed;

		/// <summary>Raised when the value, validity, status or handling changes.</summary>
		public event ObjectChanged AttributeChanged;

		/// <summary>The data type follows the type of the default value.</summary>
		public CWGenericDataType(string name, object defvalue, string unit, PERSISTENT persistent)
		{
			m_Name = name;
			m_Unit = unit;
			m_Persistent = persistent;
			if (defvalue is int) m_DataType = DATATYPES.INTEGER;
			else if (defvalue is float || defvalue is double) m_DataType = DATATYPES.FLOAT;
			else if (defvalue is bool) m_DataType = DATATYPES.BOOLEAN;
			else if (defvalue is byte) m_DataType = DATATYPES.BYTE;
			m_Value = m_InitValue = ToDataType(defvalue);
		}

		/// <summary>Setting a different value calls the object's changed callback. A value is kept in the object's
		/// data type when it converts to it, else as it is given.</summary>
		public object Value
		{
			get { return m_Value; }
			set
			{
				object val = ToDataType(value);
				if (!Equals(val, m_Value))
				{
					m_Value = val;
					if (m_Changed != null) m_Changed(this);
					OnAttributeChanged();
				}
			}
		}

		/// <summary>The value the object was initialised with (defaults, imported data); setting it sets the value too.</summary>
		public object InitValue
		{
			get { return m_InitValue; }
			set
			{
				Value = value;
				m_InitValue = m_Value;
			}
		}

		public string String
		{
			get { return Convert.ToString(m_Value, CultureInfo.InvariantCulture) ?? ""; }
		}

		public int Int
		{
			get
			{
				try { return (int)Math.Round(Convert.ToDouble(m_Value, CultureInfo.InvariantCulture)); }
				catch (Exception) { return 0; }
			}
		}

		public float Float
		{
			get
			{
				try { return Convert.ToSingle(m_Value, CultureInfo.InvariantCulture); }
				catch (Exception) { return 0; }
			}
		}

		public bool Validity
		{
			get { return m_Validity; }
			set
			{
				if (m_Validity == value) return;
				m_Validity = value;
				OnAttributeChanged();
			}
		}

		public OBJECT_STATUS Status
		{
			get { return m_Status; }
			set
			{
				if (m_Status == value) return;
				m_Status = value;
				OnAttributeChanged();
			}
		}

		public HANDLING Handling
		{
			get { return m_Handling; }
			set
			{
				if (m_Handling == value) return;
				m_Handling = value;
				OnAttributeChanged();
			}
		}

		public DATATYPES DataType { get { return m_DataType; } }
		public string Unit { get { return m_Unit; } }
		public string Name { get { return m_Name; } }
		public PERSISTENT Persistent { get { return m_Persistent; } }

		public int ID
		{
			get { return m_ID; }
			internal set { m_ID = value; }
		}

		private void OnAttributeChanged()
		{
			ObjectChanged changed = AttributeChanged;
			if (changed != null) changed(this);
		}

		private object ToDataType(object value)
		{
			try
			{
				return ToType(value);
			}
			catch (Exception)
			{
				return value;
			}
		}

		private object ToType(object value)
		{
			if (value == null) return m_DataType == DATATYPES.STRING ? null : m_Value;
			IFormatProvider inv = CultureInfo.InvariantCulture;
			string text = value as string;
			switch (m_DataType)
			{
				case DATATYPES.INTEGER:
					return text != null ? int.Parse(text.Trim(), NumberStyles.Integer, inv) : Convert.ToInt32(value, inv);
				case DATATYPES.FLOAT:
					return Convert.ToSingle(text != null ? text.Trim().Replace(',', '.') : value, inv);
				case DATATYPES.BOOLEAN:
					return text != null ? (text.Trim() == "1" || string.Equals(text.Trim(), "true", StringComparison.OrdinalIgnoreCase)) : Convert.ToBoolean(value, inv);
				case DATATYPES.BYTE:
					return Convert.ToByte(value, inv);
				default:
					return Convert.ToString(value, inv);
			}
		}
	}
}

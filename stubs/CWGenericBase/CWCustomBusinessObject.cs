// Stand-in for the CodeWrights framework's business object: the DTM's data set of CWGenericDataType objects.
using System.Collections.Generic;
using CWBaseDefinitions;

namespace CWGenericBase
{
	/// <summary>The objects of a business object, by id and by name.</summary>
	public class CWBaseDataSet
	{
		internal readonly SortedDictionary<int, CWGenericDataType> m_Objects = new SortedDictionary<int, CWGenericDataType>();
		internal readonly Dictionary<string, int> m_Ids = new Dictionary<string, int>();
	}

	public abstract class CWCustomBusinessObject
	{
		private CWTracer m_Tracer = new CWTracer();
		private CWBaseDataSet m_DataSet = new CWBaseDataSet();
		private CWBaseDTM m_Dtm;

		public CWTracer Tracer { get { return m_Tracer; } }
		public CWBaseDTM DTMModule { get { return m_Dtm; } }
		public CWBaseComm CommModule { get { return m_Dtm.CommModule; } }

		/// <summary>Sets the set that holds the objects; the DTM keeps all its data sets in one.</summary>
		protected void SetDataSet(CWBaseDataSet parameterSet, CWBaseDataSet dataSet)
		{
			m_DataSet = dataSet ?? parameterSet;
		}

		public void AddObject(int id, CWGenericDataType obj, ObjectChanged changed)
		{
			obj.ID = id;
			obj.m_Changed = changed;
			m_DataSet.m_Objects.Add(id, obj);
			if (obj.Name != null && !m_DataSet.m_Ids.ContainsKey(obj.Name))
			{
				m_DataSet.m_Ids.Add(obj.Name, id);
			}
		}

		/// <summary>The object of that id, or null.</summary>
		public CWGenericDataType GetObject(DATASET dataSet, int id)
		{
			CWGenericDataType obj;
			m_DataSet.m_Objects.TryGetValue(id, out obj);
			return obj;
		}

		/// <summary>The id of the object of that name, or 0.</summary>
		public int GetIdByName(DATASET dataSet, string name)
		{
			int id;
			return name != null && m_DataSet.m_Ids.TryGetValue(name, out id) ? id : 0;
		}

		/// <summary>Writes a value entered in a GUI.</summary>
		public virtual bool WriteGUIValue(DATASET dataSet, int id, object value)
		{
			CWGenericDataType obj = GetObject(dataSet, id);
			if (obj == null) return false;
			obj.Value = value;
			return true;
		}

		/// <summary>Called once when a DTM instance is created or loaded for a device type.</summary>
		public virtual void InitializeDataSet(string DeviceName)
		{
		}

		protected virtual void OnInitialized()
		{
		}

		protected virtual void OnRelease()
		{
		}

		internal IEnumerable<CWGenericDataType> Objects { get { return m_DataSet.m_Objects.Values; } }

		internal void Initialize(CWBaseDTM dtm)
		{
			m_Dtm = dtm;
			OnInitialized();
		}

		internal void Release()
		{
			OnRelease();
		}
	}
}

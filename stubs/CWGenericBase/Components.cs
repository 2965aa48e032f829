// Stand-in for the CodeWrights framework's DTM components: named parts a DTM adds to itself, which the
// framework hands the DTM and releases with it.
using System;
using System.Collections.Generic;

namespace CWGenericBase
{
	public interface IComponent
	{
		/// <summary>Called when the component is added to a DTM.</summary>
		void Initialize(CWBaseDTM dtm);

		/// <summary>Called when the DTM is released.</summary>
		void Release();
	}

	/// <summary>A component that starts modules of a type.</summary>
	public interface ICompModuleProvider2
	{
		bool StartModule(string moduleName, Type moduleType, string initialization, int functionId);
	}

	public class CWComponents
	{
		private CWBaseDTM m_Dtm;
		private Dictionary<string, IComponent> m_Components = new Dictionary<string, IComponent>();

		internal CWComponents(CWBaseDTM dtm)
		{
			m_Dtm = dtm;
		}

		public bool AddComponent(string name, IComponent component)
		{
			if (m_Components.ContainsKey(name)) return false;
			m_Components.Add(name, component);
			component.Initialize(m_Dtm);
			return true;
		}

		/// <summary>The component of that name, or null.</summary>
		public IComponent GetComponent(string name)
		{
			IComponent component;
			m_Components.TryGetValue(name, out component);
			return component;
		}

		internal void Release()
		{
			foreach (IComponent component in m_Components.Values) component.Release();
			m_Components.Clear();
		}
	}
}

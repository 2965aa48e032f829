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

	/// <summary>A component that starts modules of a type, and takes on the modules of the DTM's GUIs.</summary>
	public interface ICompModuleProvider2
	{
		bool StartModule(string moduleName, Type moduleType, string initialization, int functionId);

		/// <summary>Initialises the module of a GUI's inner control under its id.</summary>
		bool InitModule(string moduleId, object control, int functionId);

		/// <summary>Releases the module of a GUI that closes.</summary>
		void ReleaseModule(string moduleId);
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

		/// <summary>The first component that takes on modules, or null.</summary>
		internal ICompModuleProvider2 ModuleProvider
		{
			get
			{
				foreach (IComponent component in m_Components.Values)
				{
					if (component is ICompModuleProvider2) return (ICompModuleProvider2)component;
				}
				return null;
			}
		}

		internal void Release()
		{
			foreach (IComponent component in m_Components.Values) component.Release();
			m_Components.Clear();
		}
	}
}

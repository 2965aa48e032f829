/*
 * Observes several label-module properties of one named parameter, such as its label, tooltip,
 * help topic or enumeration lists, and forwards each change to an IXPLabelModuleObserverCallback
 * tagged with a caller-chosen variable id. A Hashtable keyed by observer type holds one
 * LabelModuleObserverData per type, whose Handle records the observation started on the label
 * module. Types can be added at construction or later, and those not yet attached are retried by
 * Initialize. OnLanguageIDChange restarts every observation, and Release stops them all before the
 * base class releases.
 */
using System;
using System.Diagnostics;
using System.Collections;
using SDKTYPELIBLib;


namespace VelmeVel
{
	public class CWLabelModuleObserver : CWGenericObserver
	{
		#region InnerClass
		/// <summary>
		/// Handle is -1 before any attach, 0 after a detach and positive while an observation runs;
		/// attach proceeds only on values &lt;= 0 and detach only on values &gt; 0.
		/// </summary>
		private class LabelModuleObserverData
		{
			public enumLabelModuleObserverType ObserverType { get { return m_enObserver; } }
			public int Handle { get { return m_iHandle ; } set { m_iHandle = value ; } }

			#region PrivateData
			private enumLabelModuleObserverType m_enObserver = enumLabelModuleObserverType.Label;
			private int m_iHandle = -1;
			#endregion

			public LabelModuleObserverData (enumLabelModuleObserverType enObserver)
			{
				m_enObserver = enObserver;
			}
		};
		#endregion

		#region PublicInterface
		/// <summary>
		/// Duplicate types in the params list are ignored by AddLabelModuleObserver, and an attach
		/// made here needs a label module to be available already; otherwise the entry keeps Handle
		/// -1 until Initialize.
		/// </summary>
		public CWLabelModuleObserver (enumSDKAccessType enAccess, string scope, string ParameterName, IXPLabelModuleObserverCallback pCallback, int variableid, params enumLabelModuleObserverType[] listLabelModuleObserverType)
			: base(pCallback)
		{
			m_ParameterName = ParameterName;
			m_enAccess = enAccess;
			m_Callback = pCallback;
			m_VariableId = variableid;
			m_Scope = scope;

			m_LabelModuleObserverList = new Hashtable();

			foreach(enumLabelModuleObserverType obsType in listLabelModuleObserverType)
				AddLabelModuleObserver(obsType);
		}

		public bool RequiredObserversAttached { get { return _bRequiredObserversAttached; } }
		
		/// <summary>
		/// Returns true whenever the type is new, even if the attach call fails, and false for a
		/// type already present; a failed attach leaves Handle &lt;= 0, so Initialize tries again.
		/// </summary>
		public bool AddLabelModuleObserver(enumLabelModuleObserverType enObserver)
		{
			bool bSuccess = false;
			if (!m_LabelModuleObserverList.Contains(enObserver))
			{
				LabelModuleObserverData obsDataNew = new LabelModuleObserverData(enObserver);
				m_LabelModuleObserverList.Add(enObserver, obsDataNew);
				AttachLabelModuleObserver (obsDataNew);
				bSuccess = true;
			}
			return bSuccess;
		}

		/// <summary>
		/// Stops the observation before dropping the entry, so no running handle is left without a
		/// table entry pointing to it.
		/// </summary>
		public bool RemoveLabelModuleObserver(enumLabelModuleObserverType enObserver)
		{
			bool bSuccess = false;
			if (m_LabelModuleObserverList.Contains(enObserver))
			{
				DetachLabelModuleObserver((LabelModuleObserverData)m_LabelModuleObserverList[enObserver]);
				m_LabelModuleObserverList.Remove (enObserver);
				bSuccess = true;
			}

			return bSuccess;
		}

		#endregion

		#region IXPComponent
		public override bool Initialize(IXPComponentManager pComponentManager, ISDKManager pManager, ISDKLabelModule pLabelModule, string strLangID)
		{
			bool bSuccess = base.Initialize(pComponentManager, pManager, pLabelModule, strLangID);

			if (bSuccess)
			{
				// The flag starts true and any entry that still fails to attach turns it false;
				// Initialize itself still returns the base result.
				_bRequiredObserversAttached = true;
				//Attach Observers
				Hashtable clonedHash = (Hashtable)m_LabelModuleObserverList.Clone();
				// Clone is shallow, so the loop walks a copy of the table while the
				// LabelModuleObserverData objects are shared and handles set here land in the
				// original entries.
				foreach (DictionaryEntry observerEntry in clonedHash)
				{
					LabelModuleObserverData obsData = (LabelModuleObserverData)observerEntry.Value;
					// Entries with a positive handle are already observing and are skipped; -1
					// (never attached) and 0 (detached) are retried.
					if (obsData.Handle <= 0)
					{
						if (!AttachLabelModuleObserver(obsData))
							_bRequiredObserversAttached = false;
					}
				}
			}

			return bSuccess;
		}

		/// <summary>
		/// Each observation is stopped through the base class's SDKLabelModule and its handle is
		/// zeroed, and only then is the table emptied and base.Release() run.
		/// </summary>
		public override void Release()
		{
			//EventSink Stuff
			LabelModuleObserverData obsData = null;
			foreach(DictionaryEntry de in m_LabelModuleObserverList)
			{
				obsData = (LabelModuleObserverData)de.Value;
				DetachLabelModuleObserver(obsData);
			}
			m_LabelModuleObserverList.Clear();

			base.Release();
		}

		/// <summary>
		/// The base handler runs first. Then each observation with a handle, say 7, is stopped, its
		/// handle becomes 0, and AttachLabelModuleObserver starts a fresh one passing
		/// CurrentLanguage. Nothing happens when SDKLabelModule is null.
		/// </summary>
		public override void OnLanguageIDChange(string strLangID)
		{
			base.OnLanguageIDChange (strLangID);
			if (SDKLabelModule != null)
			{
				LabelModuleObserverData obsData = null;
				foreach(DictionaryEntry de in m_LabelModuleObserverList)
				{
					obsData = (LabelModuleObserverData)de.Value;
					DetachLabelModuleObserver(obsData);
					AttachLabelModuleObserver(obsData);
				}
			}
		}
		#endregion

		#region ObserverCallBack
		/// <summary>
		/// hObserver is cast straight to enumLabelModuleObserverType; AttachLabelModuleObserver
		/// passes each type's numeric value (0 for Label, 3 for Tooltip) as the integer argument of
		/// its start call.
		/// </summary>
		public override void Update(int hObserver, object varNewValue)
		{
			//  Update local value
			if (m_Callback != null)
				m_Callback.OnUpdate (m_VariableId, (enumLabelModuleObserverType)hObserver, varNewValue);
		}

		public override void Update(int hObserver, String bstrCurrentLabel)
		{
			//  Update local value
			if (m_Callback != null)
				m_Callback.OnUpdate (m_VariableId, (enumLabelModuleObserverType)hObserver, bstrCurrentLabel);
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Label uses the ISDKLabelModule itself and counts as attached whenever the module exists
		/// and the handle is &lt;= 0, whatever handle comes back. Every other type needs the module
		/// to also implement ISDKLabelModule2 and succeeds only when the start call returns 0. On
		/// failure Handle is left unchanged.
		/// </summary>
		private bool AttachLabelModuleObserver(LabelModuleObserverData obsData)
		{
			int Handle = 0;
			ISDKLabelModule2 pLabelModule2 = null;

			bool bSuccess = false;

			switch(obsData.ObserverType)
			{
				case enumLabelModuleObserverType.Label:
					if (SDKLabelModule != null && obsData.Handle <= 0)
					{
						// The integer argument 0 here equals the value of
						// enumLabelModuleObserverType.Label.
						SDKLabelModule.StartLabelObservation(LabelModuleHandle, m_enAccess, m_ParameterName, CurrentLanguage, m_Scope, 0, out Handle);
						obsData.Handle = Handle;
						bSuccess = true;
					}
					break;

				case enumLabelModuleObserverType.EnumItemList:
					pLabelModule2 = SDKLabelModule as ISDKLabelModule2;
					if (pLabelModule2 != null && obsData.Handle <= 0)
					{
						if (pLabelModule2.StartEnumListObservation(LabelModuleHandle, m_enAccess, m_ParameterName, CurrentLanguage, m_Scope, (int)obsData.ObserverType, out Handle) == 0)
						{
							obsData.Handle = Handle;
							bSuccess = true;
						}
					}
					break;

				case enumLabelModuleObserverType.ValidEnumItemList:
					pLabelModule2 = SDKLabelModule as ISDKLabelModule2;
					if (pLabelModule2 != null && obsData.Handle <= 0)
					{
						if (pLabelModule2.StartValidEnumListObservation(LabelModuleHandle, m_enAccess, m_ParameterName, CurrentLanguage, m_Scope, false, (int)obsData.ObserverType, out Handle) == 0)
						{
							obsData.Handle = Handle;
							bSuccess = true;
						}
					}
					break;

				case enumLabelModuleObserverType.Tooltip:
					pLabelModule2 = SDKLabelModule as ISDKLabelModule2;
					if (pLabelModule2 != null && obsData.Handle <= 0)
					{
						if (pLabelModule2.StartTooltipObservation(LabelModuleHandle, m_enAccess, m_ParameterName, CurrentLanguage, m_Scope, (int)obsData.ObserverType, out Handle) == 0)
						{
							obsData.Handle = Handle;
							bSuccess = true;
						}
					}
					break;

				case enumLabelModuleObserverType.HelpFile:
					pLabelModule2 = SDKLabelModule as ISDKLabelModule2;
					if (pLabelModule2 != null && obsData.Handle <= 0)
					{
						// The help-file observation takes only the module handle, language and
						// type, not the access type, parameter name or scope.
						if (pLabelModule2.StartHelpFileObservation(LabelModuleHandle, CurrentLanguage, (int)obsData.ObserverType, out Handle) == 0)
						{
							obsData.Handle = Handle;
							bSuccess = true;
						}
					}
					break;

				case enumLabelModuleObserverType.HelpTopic:
					pLabelModule2 = SDKLabelModule as ISDKLabelModule2;
					if (pLabelModule2 != null && obsData.Handle <= 0)
					{
						if (pLabelModule2.StartHelpTopicObservation(LabelModuleHandle, m_enAccess, m_ParameterName, CurrentLanguage, m_Scope, (int)obsData.ObserverType, out Handle) == 0)
						{
							obsData.Handle = Handle;
							bSuccess = true;
						}
					}
					break;

				case enumLabelModuleObserverType.CurrentEnumItem:
					pLabelModule2 = SDKLabelModule as ISDKLabelModule2;
					if (pLabelModule2 != null && obsData.Handle <= 0)
					{
						if (pLabelModule2.StartCurrentEnumItemObservation(LabelModuleHandle, m_enAccess, m_ParameterName, CurrentLanguage, m_Scope, true, (int)obsData.ObserverType, out Handle) == 0)
						{
							obsData.Handle = Handle;
							bSuccess = true;
						}
					}
					break;

				default:
					// Debug.Fail acts only in DEBUG builds; in other builds an unknown type simply
					// returns false.
					System.Diagnostics.Debug.Fail("Unhandled case!");
					break;
			}

			return bSuccess;
		}


		/// <summary>
		/// All types except Label stop through ISDKLabelModule2. Nothing is stopped when the handle
		/// is not positive, so detaching twice or detaching a never-attached entry makes no call,
		/// and resetting Handle to 0 lets a later attach run again.
		/// </summary>
		private void DetachLabelModuleObserver(LabelModuleObserverData obsData)
		{
			switch(obsData.ObserverType)
			{
				case enumLabelModuleObserverType.Label:
					if (SDKLabelModule != null && obsData.Handle > 0)
					{
						SDKLabelModule.StopObservation(obsData.Handle);
						obsData.Handle = 0;
					}
					break;

				case enumLabelModuleObserverType.ValidEnumItemList:
				case enumLabelModuleObserverType.EnumItemList:
				case enumLabelModuleObserverType.Tooltip:
				case enumLabelModuleObserverType.HelpFile:
				case enumLabelModuleObserverType.HelpTopic:
				case enumLabelModuleObserverType.CurrentEnumItem:
					ISDKLabelModule2 pLabelModule2 = SDKLabelModule as ISDKLabelModule2;
					if (pLabelModule2 != null && obsData.Handle > 0)
					{
						pLabelModule2.StopObservation(obsData.Handle);
						obsData.Handle = 0;
					}
					break;

				default:
					System.Diagnostics.Debug.Fail("Unhandled case!");
					break;
			}
		}

		#endregion

		#region PrivateData
		private Hashtable m_LabelModuleObserverList;
		private string    m_ParameterName = "";
		private enumSDKAccessType m_enAccess = enumSDKAccessType.AT_UNKNOWN;
		private IXPLabelModuleObserverCallback m_Callback = null;
		private int m_VariableId = 0;
		private string m_Scope = "GLOBAL";

		// Used to ensure client knows observations were set properly
		bool _bRequiredObserversAttached = false;
		#endregion

	};
}

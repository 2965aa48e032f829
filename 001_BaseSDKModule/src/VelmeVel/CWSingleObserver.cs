/*
 * Watches standard attributes of one named parameter and forwards each change to an
 * IXPObserverCallback along with an index supplied by the caller. Initialize resolves the
 * parameter name to an object ID and then to an ISDKObjectObserver, from which each attribute in
 * the Hashtable gets its own ISDKObserver. Each such observer is attached with a
 * CSDKObserverCallbackWrapper that routes notifications back into Update. The added-text-item-list
 * attribute is instead observed through the label module when one is present, using a single
 * handle that OnLanguageIDChange restarts.
 */
using System;
using System.Collections;
using SDKTYPELIBLib;

namespace VelmeVel
{
	public class CWSingleObserver : CWGenericObserver
	{
		#region InnerClass
		/// <summary>
		/// Observer stays null and Handle -1 until AttachAttrObserverRoutine succeeds; Initialize
		/// uses a null Observer to find the entries still to attach.
		/// </summary>
		public class AttrObserverData
		{
			public ISDKObserver Observer { get { return _Observer ; } set { _Observer = value ; } }
			public enumSDKStdAttributeObserver ObserverType { get { return _enObserver ; } }
			public int Handle { get { return _iHandle ; } set { _iHandle = value ; } }

			#region PrivateData
			private ISDKObserver						_Observer;
			private enumSDKStdAttributeObserver			_enObserver;
			private int									_iHandle;
			#endregion

			public AttrObserverData (enumSDKStdAttributeObserver enObserver)
			{
				_enObserver  = enObserver;
				_Observer	 = null;
				_iHandle    = -1;
			}
		};
		#endregion

		#region PublicInterface
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="enAccess">ReadOrWrite or OneShot</param>
		/// <param name="ParameterName">Name of DD parameter</param>
		/// <param name="listAttrObserver">Attributes which will change</param>
		protected CWSingleObserver(enumSDKAccessType enAccess, string ParameterName, params enumSDKStdAttributeObserver[] listAttrObserver)
		{
			// With _Callback null and index -1 here, Update forwards nothing.
			_ParameterName = ParameterName;
			_enAccess = enAccess;
			_Callback = null;
			_Index    = -1;

			_htAttrObservers = new Hashtable();

			// _ObjectObserver is assigned only in Initialize, so object-observer attaches tried
			// here return false, and those entries, with Observer still null, are picked up by
			// Initialize.
			foreach(enumSDKStdAttributeObserver obsType in listAttrObserver)
				AddAttribute(obsType);

			// Setup callback wrapper
			_SDKObserverCallbackWrapper = new CSDKObserverCallbackWrapper(null, this);
		}

		/// <summary>
		/// pCallback also becomes the wrapper's ControlToInvoke, and index is the value passed as
		/// the first OnUpdate argument.
		/// </summary>
		public CWSingleObserver(enumSDKAccessType enAccess, string ParameterName, IXPObserverCallback pCallback, int index, params enumSDKStdAttributeObserver[] listAttrObserver)
			: base (pCallback) 
		{
			_ParameterName = ParameterName;
			_enAccess = enAccess;
			_Callback = pCallback;
			_Index    = index;

			_htAttrObservers = new Hashtable();

			foreach(enumSDKStdAttributeObserver obsType in listAttrObserver)
				AddAttribute(obsType);

			// Setup callback wrapper
			_SDKObserverCallbackWrapper = new CSDKObserverCallbackWrapper(pCallback, this);
		}

		public bool RequiredObserversAttached { get { return _bRequiredObserversAttached; } }

		/// <summary>
		/// Unlike the label-module version, this returns the attach result, so false means either a
		/// duplicate type or a new entry that is stored but not yet attached.
		/// </summary>
		public bool AddAttribute(enumSDKStdAttributeObserver enObserver)
		{
			bool bSuccess = false;
			if (!_htAttrObservers.Contains(enObserver))
			{
				AttrObserverData obsDataNew = new AttrObserverData(enObserver);
				_htAttrObservers.Add(enObserver, obsDataNew);
				bSuccess = AttachAttribute(obsDataNew);
			}
			return bSuccess;
		}
		public bool RemoveAttribute(enumSDKStdAttributeObserver enObserver)
		{
			bool bSuccess = false;
			if (_htAttrObservers.Contains(enObserver))
			{
				DetachAttribute((AttrObserverData)_htAttrObservers[enObserver]);
				_htAttrObservers.Remove (enObserver);
				bSuccess = true;
			}

			return bSuccess;
		}
		#endregion

		#region IXPComponent
		/// <summary>
		/// ParameterName query -> ObjectID -> ObjectObserver -> attach all observers
		/// </summary>
		public override bool Initialize(IXPComponentManager pComponentManager, ISDKManager pManager, ISDKLabelModule pLabelModule, string strLangID)
		{
			bool bSuccess = base.Initialize(pComponentManager, pManager, pLabelModule, strLangID);

			if (bSuccess)
			{
				// Get the Object Observer
				ISDKDDObjectID pDDObjectID = pManager.GetObjectID (_enAccess, _ParameterName);
				if (pDDObjectID != null)
				{
					_ObjectObserver = pManager.GetObjectObserver (pDDObjectID);
					bSuccess = true;
				}

				_bRequiredObserversAttached = true;
				//Attach Observers
				Hashtable clonedHash = (Hashtable)_htAttrObservers.Clone();
				// The loop walks a shallow clone, so the shared AttrObserverData objects receive
				// the new observer and handle; entries that already hold an Observer are skipped.
				foreach (DictionaryEntry observerEntry in clonedHash)
				{
					AttrObserverData obsData = (AttrObserverData)observerEntry.Value;
					if (obsData.Observer == null)
					{
						if(!AttachAttribute(obsData))
							_bRequiredObserversAttached = false;
					}
				}
			}
			
			return bSuccess;
		}

		/// <summary>
		/// For the added-text-item-list attribute with a label module present, a label observation
		/// in scope GLOBAL is started, and its handle is kept in _LabelObservationHandle rather
		/// than in obsData. This counts as success whatever comes back; in every other case the
		/// attribute goes through the object observer.
		/// </summary>
		private bool AttachAttribute(AttrObserverData obsData)
		{
			bool bSuccess = false;

			if (obsData.ObserverType ==	enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_ADDED_TEXT_ITEM_LIST)
			{
				if (SDKLabelModule != null)
				{
					SDKLabelModule.StartLabelObservation(LabelModuleHandle, _enAccess, _ParameterName, CurrentLanguage, "GLOBAL", (int)obsData.ObserverType, out _LabelObservationHandle);
					bSuccess = true;
				}
				else
					bSuccess = AttachAttrObserverRoutine(obsData);
			}
			else
			{
				bSuccess = AttachAttrObserverRoutine(obsData);
			}

			return bSuccess;
		}

		private bool AttachAttrObserverRoutine(AttrObserverData obsData)
		{
			bool bSuccess = false;

			if (_ObjectObserver != null && obsData.Observer == null)
			{
				ISDKObserver pObserver = _ObjectObserver.GetStdAttributeObserver (obsData.ObserverType);

				if (pObserver != null)
				{
					// The attribute type's numeric value is passed to Attach with the wrapper, and
					// the returned handle is needed for Enable, Disable and Detach, so Attach must
					// come first.
					int tempObsHandle  = pObserver.Attach ((int)obsData.ObserverType, _SDKObserverCallbackWrapper);

					//  Keep Observer + Handle
					obsData.Observer = pObserver;
					obsData.Handle	 = tempObsHandle;

					//  Enable
					pObserver.Enable (tempObsHandle);
					bSuccess = true;
				}
			}

			return bSuccess;
		}

		/// <summary>
		/// Mirrors AttachAttribute: the label-module case stops _LabelObservationHandle and resets
		/// it to -1, while object observers are disabled, then detached, using the handle saved at
		/// attach time.
		/// </summary>
		private void DetachAttribute(AttrObserverData obsData)
		{
			if (obsData.ObserverType ==	enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_ADDED_TEXT_ITEM_LIST)
			{
				if (SDKLabelModule != null)
				{
					SDKLabelModule.StopObservation(_LabelObservationHandle);
					_LabelObservationHandle = -1;
				}
				else
				{
					if (obsData.Observer != null)
					{
						obsData.Observer.Disable(obsData.Handle);
						obsData.Observer.Detach(obsData.Handle);
					}
				}
			}
			else
			{
				if (obsData.Observer != null)
				{
					obsData.Observer.Disable(obsData.Handle);
					obsData.Observer.Detach(obsData.Handle);
				}
			}
		}

		/// <summary>
		/// Only entries holding an ISDKObserver are disabled and detached here; the table is then
		/// set to null, so the null check makes a repeated Release skip this block.
		/// </summary>
		public override void Release()
		{
			//EventSink Stuff
			if (_htAttrObservers != null)
			{
				AttrObserverData obsData = null;
				foreach(DictionaryEntry de in _htAttrObservers)
				{
					//De-attach
					obsData = (AttrObserverData)de.Value;
					if (obsData.Observer != null)
					{
						obsData.Observer.Disable(obsData.Handle);
						obsData.Observer.Detach(obsData.Handle);
					}
				}
				_htAttrObservers.Clear();
				_htAttrObservers = null;
			}

			_ObjectObserver = null;
			// Destroy callback wrapper
			_SDKObserverCallbackWrapper = null;

			base.Release();
		}
		public override void OnLanguageIDChange(string strLangID)
		{
			base.OnLanguageIDChange (strLangID);
			// Only the label-module observation is restarted, and only when its handle is
			// positive; the new one uses strLangID directly, while object observers stay attached.
			if (SDKLabelModule != null && _LabelObservationHandle > 0)
			{
				SDKLabelModule.StopObservation(_LabelObservationHandle);
				SDKLabelModule.StartLabelObservation(LabelModuleHandle, _enAccess, _ParameterName, strLangID, "GLOBAL", (int)enumSDKStdAttributeObserver.enumSDKStdAttributeObserver_ADDED_TEXT_ITEM_LIST, out _LabelObservationHandle);
			}
		}
		#endregion

		#region ObserverCallBack

		/// <param name="varNewValue">Cast this to correct type depending on hObserver</param>
		public override void Update(int hObserver, object varNewValue)
		{
			//  Update local value
			if (_Callback != null)
				_Callback.OnUpdate(_Index, (enumSDKStdAttributeObserver)hObserver, varNewValue);
		}
		/// <param name="bstrCurrentLabel">Cast this to correct type depending on hObserver</param>
		public override void Update(int hObserver, String bstrCurrentLabel)
		{
			//  Update local value
			if (_Callback != null)
				_Callback.OnUpdate(_Index, (enumSDKStdAttributeObserver)hObserver, bstrCurrentLabel);
		}
		#endregion

		#region PrivateData
		private string						_ParameterName;
		private enumSDKAccessType			_enAccess;
		private IXPObserverCallback			_Callback;
		private int							_Index;
		private ISDKObjectObserver			_ObjectObserver;
		private Hashtable					_htAttrObservers;
		/// <summary>
		/// Is -1 when no label observation is running, and OnLanguageIDChange restarts only when it
		/// is positive.
		/// </summary>
		private int							_LabelObservationHandle = -1;
		private CSDKObserverCallbackWrapper _SDKObserverCallbackWrapper = null;

		// Used to ensure client knows observations were set properly
		bool _bRequiredObserversAttached = false;
		#endregion
	}
}

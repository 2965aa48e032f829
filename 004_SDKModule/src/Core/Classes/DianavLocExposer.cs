/*
 * Loads localized parameter text from schema-validated XML files in a data folder and serves it
 * through GetParameterData. The constructor reads the main file and then any additional files, in
 * order, into a three-level table of Hashtables keyed by language, then scope, then parameter
 * name. Language and scope tables are reused across files, but a parameter that is already present
 * keeps its first definition. A lookup in a language other than the default attaches the
 * default-language entry as a fallback. Release calls OnRelease on every entry and drops the
 * tables, so later lookups return null.
 */
using System;
using System.IO;
using SDKTYPELIBLib;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using System.Resources;

namespace ZenbeFen.SDKModule.LabelModule
{
	public class DianavLocExposer : IParamDataProvider
	{
		#region constants

		/// <summary>
		/// Language used as the fallback source in GetParameterData.
		/// </summary>
		public const string _cstrDefaultLanguageName = "en";
		private const string		_cstrDianavLocName					= @"DianavLoc.xml";
		private const string		_cstrDianavLocSchemaName			= @"DianavLoc_schema.xsd";
		private const string		_cstrDianavLocNameSpace				= @"http://www.vendor.example/2003/dianavloc";
		
		private const string		_cstrLangElementName				= @"LANG";
		private const string		_cstrLangIDAttributetName			= @"ID";
		private const string		_cstrScopeElementName				= @"SCOPE";
		private const string		_cstrScopeIDAttributetName			= @"ID";
		private const string		_cstrParamElementName				= @"ID";
		private const string		_cstrParamIDAttributetName			= @"NAME";
		private const string		_cstrHelpFileElementName			= @"HELPFILE";
		private const string		_cstrLabelElementName				= @"LABEL";
		private const string		_cstrTooltipElementName				= @"TOOLTIP";
		private const string		_cstrHelptopicElementName			= @"HELPTOPIC";
		private const string		_cstrEnumElementName				= @"ENUM";
		private const string		_cstrIDAttributetName				= @"ID";
		private const string		_cstrDDStringAttributetName			= @"DDSTRING";
		private const string		_cstrLegendAttributetName			= @"LEGEND";
		private const string		_cstrFREFAttribute					= @"FREF";
		private const string		_cstrAnchorAttibute					= @"ANCHORS";

		private const string		_cstrDefaultNamespaceAlias			= @"x";
		private const string		_cstrNameSpacePrefix				= @"xmlns";
		
		/// <summary>
		/// Scope key under which HELPFILE data is stored, plus the two parameter names inside that
		/// scope that hold its FREF and ANCHORS values.
		/// </summary>
		internal const string		_cstrInternalHelpFileParameters		= @"__LABEL_MODULE_PARAMETERS";
		internal const string		_cstrInternalParamHelpFileFRef		= @"__LABEL_MODULE_PARAM_HELPFILE_FREF";
		internal const string		_cstrInternalParamHelpFileAnchors	= @"__LABEL_MODULE_PARAM_HELPFILE_ANCHORS";

		#endregion

		#region private members

		/// <summary>
		/// Maps a language ID to a Hashtable of scope IDs, and each scope maps parameter names to
		/// ParamDataBase objects. Release sets this to null.
		/// </summary>
		private Hashtable			_LanguageList;
		private string				_strDataPath;
		/// <summary>
		/// Records only whether the main file loaded; the results for additional files are not
		/// kept.
		/// </summary>
		private bool				_bIsDianavLocLoaded					= false;
	
		#endregion

		#region ctor
		public DianavLocExposer(string strDataPath, string[] strAdditionalFiles)
		{
			_LanguageList = new Hashtable();
			_strDataPath = strDataPath;

			// The main file is read first, so when an additional file repeats a parameter in the
			// same language and scope, the main file's entry is kept because ReadScope skips names
			// it already has.
			_bIsDianavLocLoaded = LoadDianavLoc(_cstrDianavLocName);
			if ( strAdditionalFiles != null )
			{
				foreach ( string strFileToLoad in strAdditionalFiles )
					LoadDianavLoc(strFileToLoad);
			}
		}

		/// <summary>
		/// Walks all three levels so that each stored ParamDataBase, including the help-file
		/// entries, gets OnRelease before the tables are cleared.
		/// </summary>
		public void Release()
		{
			foreach(DictionaryEntry LanguageEntry in _LanguageList)
			{
				Hashtable LanguageHT = LanguageEntry.Value as Hashtable;

				foreach(DictionaryEntry ScopeEntry in LanguageHT)
				{
					Hashtable ScopeHT = ScopeEntry.Value as Hashtable;

					foreach(DictionaryEntry ParamEntry in ScopeHT)
					{
						ParamDataBase ParamInfo = ParamEntry.Value as ParamDataBase;
						ParamInfo.OnRelease();
					}

					ScopeHT.Clear();

				}

				LanguageHT.Clear();
			}
			_LanguageList.Clear();
			_LanguageList = null;
		}

		#endregion

		#region XML validation
		/// <summary>
		/// Returns true with a loaded document only when both files open and the data parses and
		/// validates against the schema. Any failure returns false with docXml set to null.
		/// </summary>
		private bool ReadAndValidateXML(string strFileName, string strSchemaName, out XmlDocument docXml)
		{
			bool						bSucceeded = true;
			XmlSchema					XmlSchemaObj;
			XmlValidatingReader			XmlValReader;
			FileStream					xmlfStreamData		= null;
			FileStream					xmlfStreamSchema	= null;
			
			docXml				= null;
			
			try
			{
				// If the schema opens but the data file is missing, the catch closes the schema
				// stream that is already open.
				xmlfStreamSchema	= System.IO.File.OpenRead(strSchemaName);
				xmlfStreamData		= System.IO.File.OpenRead(strFileName);
			}
			catch
			{
				bSucceeded = false;
				if ( xmlfStreamData != null )
					xmlfStreamData.Close();
				xmlfStreamData = null;
				if ( xmlfStreamSchema != null )
					xmlfStreamSchema.Close();
				xmlfStreamSchema = null;
			}
			
			if ( bSucceeded )
			{
				
				XmlValReader = new XmlValidatingReader(xmlfStreamData, XmlNodeType.Element, null);
				
				try
				{
					XmlSchemaObj = XmlSchema.Read(xmlfStreamSchema, null);
					XmlValReader.Schemas.Add(XmlSchemaObj);
					XmlValReader.ValidationType = ValidationType.Schema;
					// With a null resolver, the reader does not fetch external resources that the
					// document references.
					XmlValReader.XmlResolver = null;
					docXml				= new XmlDocument();
					docXml.Load(XmlValReader);
				}
				catch
				{
					docXml				= null;
					bSucceeded			= false;
				}
				
				xmlfStreamData.Close();
				xmlfStreamSchema.Close();
			}
			
			return bSucceeded;
		}

		/// <summary>
		/// Registers each xmlns:prefix declaration on the node under its own prefix, and a default
		/// xmlns declaration under DefaultAlias. If the node has no default declaration,
		/// DefaultAlias maps to the built-in namespace instead. An empty alias becomes "x". The
		/// method always returns true.
		/// </summary>
		public static bool InitializeXMLNSManager(ref XmlNamespaceManager nsMgr, XmlNode node, string DefaultAlias)
		{
			bool DefaultSpaceSet = false;
			if ( DefaultAlias == string.Empty ) DefaultAlias = _cstrDefaultNamespaceAlias;

			foreach( XmlAttribute attribute in node.Attributes )
			{
				if ( attribute.Prefix == _cstrNameSpacePrefix )
					nsMgr.AddNamespace(attribute.LocalName, attribute.Value);
				else if ( attribute.LocalName == _cstrNameSpacePrefix )
				{
					DefaultSpaceSet = true;
					nsMgr.AddNamespace(DefaultAlias, attribute.Value);
				}
			}

			if ( !DefaultSpaceSet  ) // we did not have any namespaces set or one for the default, we use the internal one defined for this object
				nsMgr.AddNamespace(DefaultAlias, _cstrDianavLocNameSpace);
    
			return true;
		}

		public bool		InitializeXMLNSManager(ref XmlNamespaceManager nsMgr, XmlNode node) {	return InitializeXMLNSManager(ref nsMgr, node, _cstrDefaultNamespaceAlias); }

		#endregion

		#region DianavLoc data

		private bool LoadDianavLoc(string strFileName)
		{
			bool				bLoaded = false;
			XmlDocument			docXml;
   			
			// Both the data file and the schema are resolved against _strDataPath, so every file,
			// including each additional one, is checked against the same schema.
			if ( ReadAndValidateXML(Path.Combine(_strDataPath, strFileName), Path.Combine(_strDataPath, _cstrDianavLocSchemaName),  out docXml))
			{
				XmlNamespaceManager nsMgr = new XmlNamespaceManager(docXml.NameTable);
    
				InitializeXMLNSManager(ref nsMgr, docXml.DocumentElement );

				CreateHashtable(docXml);
				bLoaded = true;
			}
			return bLoaded;
		}

		/// <summary>
		/// Only LANG children of the root element are read. A language already seen in an earlier
		/// file reuses its table, so later files merge into it. A missing ID attribute yields the
		/// empty-string key.
		/// </summary>
		void CreateHashtable(XmlDocument xmlDianavLoc)
		{
			foreach( XmlNode node in xmlDianavLoc.DocumentElement.ChildNodes)
			{
				XmlElement xe	= node as XmlElement; 
				if ( xe != null && xe.Name == _cstrLangElementName )
				{
					Hashtable	htLang				= null;
					string		strLang				= xe.GetAttribute(_cstrLangIDAttributetName, string.Empty);
					
					if (_LanguageList.Contains(strLang))
						htLang			= _LanguageList[strLang] as Hashtable;
					else
					{
						htLang			= new Hashtable();
						_LanguageList.Add(strLang, htLang);
					}

					
					ReadLanguage(xe, htLang);
				}
			}
		}

		/// <summary>
		/// SCOPE elements merge into the scope table with the same ID. HELPFILE elements store
		/// their FREF and ANCHORS attributes as the labels of two ParamDataSimple entries under the
		/// reserved help-file scope key.
		/// </summary>
		void ReadLanguage(XmlElement xmlLang, Hashtable htLang)
		{
			foreach( XmlNode node in xmlLang)
			{
				XmlElement xe = node as XmlElement; 
				if ( xe != null )
				{
					Hashtable	htScope				= null;
					if ( xe.Name == _cstrScopeElementName )
					{
						string		strScope			= xe.GetAttribute(_cstrScopeIDAttributetName, string.Empty);
						
						if (htLang.Contains(strScope))
							htScope			= htLang[strScope] as Hashtable;
						else
						{
							htScope			= new Hashtable();
							htLang.Add(strScope, htScope);
						}

						ReadScope(xe, htScope);
					}
					else if ( xe.Name == _cstrHelpFileElementName )
					{
						if ( !htLang.Contains(_cstrInternalHelpFileParameters) )
						{
							htScope			= new Hashtable();
							htLang.Add(_cstrInternalHelpFileParameters, htScope);
						}
						else
							htScope			= htLang[_cstrInternalHelpFileParameters] as Hashtable;

						// determine _cstrInternalParamHelpFileFRef || _cstrInternalParamHelpFileAnchors
						ParamDataSimple		pdSimple;
						
						pdSimple			= new ParamDataSimple(_cstrInternalParamHelpFileFRef);
						pdSimple.AddLabel(xe.GetAttribute(_cstrFREFAttribute, string.Empty), null);
						// Only the first HELPFILE per language is stored. The objects built for a
						// later one are dropped without being added.
						if ( !htScope.Contains(_cstrInternalParamHelpFileFRef) )
							htScope.Add(_cstrInternalParamHelpFileFRef,			pdSimple);
						
						pdSimple			= new ParamDataSimple(_cstrInternalParamHelpFileAnchors);
						pdSimple.AddLabel(xe.GetAttribute(_cstrAnchorAttibute, string.Empty), null);
						if ( !htScope.Contains(_cstrInternalParamHelpFileAnchors) )
							htScope.Add(_cstrInternalParamHelpFileAnchors,		pdSimple);
					}
				}
			}
		}

		/// <summary>
		/// Parameter elements are named "ID" and keyed by their NAME attribute. A name already
		/// present in this scope, whether from this file or an earlier one, is skipped without
		/// being parsed.
		/// </summary>
		void ReadScope(XmlElement xmlScope, Hashtable htScope)
		{
			foreach( XmlNode node in xmlScope)
			{
				XmlElement	xe				= node as XmlElement; 
				if ( xe != null && xe.Name == _cstrParamElementName )
				{
					ParamDataBase	pdb					= null;
					string			strParam			= xe.GetAttribute(_cstrParamIDAttributetName, string.Empty);

					if (!htScope.Contains(strParam))
					{
						pdb				= CreateParam(xe);
						htScope.Add(strParam, pdb);
					}
				}
			}
		}

		/// <summary>
		/// Every parameter starts as a ParamDataSimple and becomes a ParamDataComplex once an ENUM,
		/// LABEL or TOOLTIP child has a non-empty DDSTRING. The upgrade runs before the Add call,
		/// so that child's data lands on the complex object. Any other child element hits
		/// Debug.Fail in debug builds and is otherwise skipped.
		/// </summary>
		private ParamDataBase CreateParam(XmlElement xmlParamElement)
		{
			ParamDataBase				pdb					= new ParamDataSimple( xmlParamElement.GetAttribute(_cstrParamIDAttributetName, string.Empty));
			string						DDString			= null;

			foreach( XmlNode node in xmlParamElement)
			{
				XmlElement xeData = node as XmlElement; 
				if ( xeData != null )
				{
					switch(xeData.Name)
					{
						case _cstrEnumElementName:
							{
								// DDString holds only the value of the child just read. HELPTOPIC
								// neither reads nor resets it.
								DDString					= xeData.GetAttribute(_cstrDDStringAttributetName, string.Empty);

								string		strID			= xeData.GetAttribute(_cstrIDAttributetName, string.Empty);
								string		strLegend		= xeData.GetAttribute(_cstrLegendAttributetName, string.Empty);

								if ( DDString != string.Empty )
									ConvertToComplex(ref pdb);

								// Convert.ToInt64 throws a FormatException on an empty or
								// non-numeric ID. Nothing on the load path catches it, so the
								// exception leaves the constructor.
								pdb.AddEnumItem(
									System.Convert.ToInt64(strID), 
									xeData.InnerText, 
									DDString, 
									strLegend);
							}
							break;

						case _cstrLabelElementName:
							DDString = xeData.GetAttribute(_cstrDDStringAttributetName, string.Empty);

							if ( DDString != string.Empty )
								ConvertToComplex(ref pdb);

							pdb.AddLabel(xeData.InnerText, DDString);
							break;

						case _cstrTooltipElementName:
							DDString = xeData.GetAttribute(_cstrDDStringAttributetName, string.Empty);

							if ( DDString != string.Empty )
								ConvertToComplex(ref pdb);

							pdb.AddTooltip(xeData.InnerText, DDString);
							break;
							
						case _cstrHelptopicElementName:
							pdb.AddHelpTopic(xeData.InnerText);
							break;
					
						default:
							Debug.Fail("Unhandled case in CreateParam");
							break;
					}
				}
			}
			return pdb;
		}

		/// <summary>
		/// The ref parameter lets the caller's variable be swapped for a ParamDataComplex built
		/// from the simple one. An object that is already complex is left as it is, so only the
		/// first upgrade for a parameter replaces it.
		/// </summary>
		private void ConvertToComplex(ref ParamDataBase ParamData)
		{
			if ( !(ParamData is ParamDataComplex) )
				ParamData = new ParamDataComplex(ParamData as ParamDataSimple);
		}

		#endregion
		
		#region IParamDataProvider methods

		/// <summary>
		/// Returns null when the table has been released or when the language, scope or parameter
		/// is missing. _LanguageList is read once into a local variable, and every level is checked
		/// before it is indexed.
		/// </summary>
		public IParamData GetParameterData(string bstrLanguageId, string bstrScope, string bstrParameter)
		{
			ParamDataBase ParamData = null;
			Hashtable LanguageList = _LanguageList;
			if(LanguageList != null)
			{
				if(LanguageList.Contains(bstrLanguageId))
				{
					Hashtable ScopeList = LanguageList[bstrLanguageId] as Hashtable;
					Debug.Assert(ScopeList != null, "Scope hashtable not found");
					if(ScopeList.Contains(bstrScope))
					{
						Hashtable HTParamList = ScopeList[bstrScope] as Hashtable;
						Debug.Assert(HTParamList != null, "Param hashtable not found");
						if(HTParamList.Contains(bstrParameter))
							ParamData = HTParamList[bstrParameter] as ParamDataBase;
					}
				}
			}

			// The fallback is looked up once and cached on the entry. For example, a hit for
			// ("de", "S", "P") stores the result of ("en", "S", "P"). That inner call does not
			// recurse again because its language is the default. If the English entry is missing,
			// the fallback stays null and the lookup repeats on the next call.
			if(ParamData != null && bstrLanguageId != _cstrDefaultLanguageName &&  ParamData.FallbackParamData == null)
			{
 				ParamData.FallbackParamData = GetParameterData(_cstrDefaultLanguageName, bstrScope, bstrParameter) as ParamDataBase;
			}
			
			return ParamData;
		}
		
		#endregion
	}
}

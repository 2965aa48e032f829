/*
 * Loads per-parameter validation rules from an XML file and applies them to values.
 * ValidationParameterList reads VARIABLE elements, resolves each name to a parameter id through
 * the DTM's BOModule, and keeps one ValidationParameter per id. Each ValidationParameter builds a
 * list of ValidationRule subclasses from its child elements and runs them in order on a value. A
 * rule may replace the value with a corrected one, and the first rule to fail with a message id
 * has its text raised through the DTM events. Rules read their comparison parameters from the
 * addvars table, keyed by parameter name, and otherwise from the live parameter object.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

using CWBaseDefinitions;
using CWGenericBase;

using SELBERO.DTM.General;

namespace SELBERO.DTM.Validation
{
	/// <summary>
	/// Holds the ordered rule list for one named parameter and reports at most one error message
	/// per validation run.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class ValidationParameter :BaseClass 
	{
		
		private string m_Name=String.Empty;
		/// <summary>
		/// Rules are stored in document order and run in that order, so a later rule sees a value
		/// already corrected by an earlier one.
		/// </summary>
		private ArrayList m_RuleList=new ArrayList();
		private CWBaseDTM m_Dtm=null;

		/// <summary>
		/// Each child element of the VARIABLE element becomes one rule. Child element names other
		/// than the five handled here are skipped silently.
		/// </summary>
		public ValidationParameter(CWTracer tracer,CWBaseDTM dtm,string name,XmlElement baseelement) : base(tracer)
		{
			m_Dtm=dtm;
			m_Name=name; 
			foreach (XmlElement ruleelement in baseelement.SelectNodes("*"))
			{
				switch (ruleelement.Name) 
				{
					case "RANGE":
						m_RuleList.Add(new ValidationRuleRange(tracer,ruleelement));
						break;
					case "LESSER":
						m_RuleList.Add(new ValidationRuleLesser(tracer,dtm,ruleelement));
						break;
                    case "GREATERSWITCH":
                        m_RuleList.Add(new ValidationRuleGreaterSwitch(tracer, dtm, ruleelement));
                        break;
                    case "LESSERSWITCH":
                        m_RuleList.Add(new ValidationRuleLesserSwitch(tracer, dtm, ruleelement));
                        break;
					case "GREATER":
						m_RuleList.Add(new ValidationRuleGreater(tracer,dtm,ruleelement));
						break;
				}
			}
		}
		protected override bool Dispose(bool disposing)
		{
			m_Dtm=null;
			return true;
		}
		/// <summary>
		/// Returns false if any rule fails. A rule that fails may replace the working value. When
		/// that happens, datavalue is updated and valuechanged is set, so callers get the corrected
		/// value back through the ref parameters.
		/// </summary>
		internal  bool Validate(ref object datavalue,bool verbose,ref bool valuechanged,Hashtable addvars)
		{
			bool validation=true;
			ValidationRule	rule;
			object 			newvalue=datavalue;
			string			message="";

			valuechanged=false;

			for(int i=0;i<m_RuleList.Count;i++)
			{
				rule=(ValidationRule) m_RuleList[i];
				// The rule receives newvalue, not the caller's original value, so corrections from
				// earlier rules carry through the chain.
				if (!rule.Validate(ref newvalue,addvars))
				{
					validation=false;

					// The message is built only once: after the first failing rule that has a
					// message id fills it, later failing rules leave it unchanged. Its old-value
					// argument is the value as it stood before this rule's correction.
					if (verbose && rule.MessageId!="")
					{
						message=rule.GetMessage(m_Dtm,m_Name,datavalue,validation);
					}

					// This compares object references. A rule that assigns a new boxed value
					// counts as a change even if the number is the same. Switch rules never
					// assign, so when only they fail, valuechanged stays false.
					if (newvalue!=datavalue)
					{
						datavalue=newvalue;
						valuechanged=true;
					}
				}
			}
			// At most one error message is raised, and only after every rule has run.
			if (message!="")
			{
				m_Dtm.Events.OnErrorMessage(message);
			}
			return validation;
		}

		internal string Name
		{
			get
			{
				return m_Name;
			}
		}
	}


	/// <summary>
	/// Maps parameter ids to their ValidationParameter and is the public entry point for validating
	/// a value by id.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ValidationParameterList : BaseClass
	{
		const string CDEVICELISTFILE="DEVICELIST.XML"; 

		private Hashtable m_RangeList=null;
		/// <summary>
		/// These two fields record the id and value object currently being validated. A nested call
		/// for the same id with the same value reference is then skipped.
		/// </summary>
		private int m_ValidateVarId=-1;
		private object m_ValidateVarValue=null;

		/// <summary>
		/// Loads the rules at once. A missing or unreadable file leaves an empty map, and every
		/// value then passes.
		/// </summary>
		public ValidationParameterList(CWTracer tracer,CWBaseDTM dtm,string rangefile) : base(tracer)
		{

			LoadRangeList(rangefile,dtm);
		}
 

		/// <summary>
		/// When disposing, the map is set to null only if Clear succeeds. When not disposing, it is
		/// set to null without being cleared.
		/// </summary>
		protected override bool Dispose(bool disposing)
		{
			bool success=false;
			if (disposing)
			{
				try
				{
					m_RangeList.Clear();
					success=true;
				}
				catch{}
			}
			else
			{
				success=true;
			}
			if (success)
			{
				m_RangeList=null;
			}
			return success;
		}

		/// <summary>
		/// Convenience overload: returns the value after any corrections and discards the pass or
		/// fail result.
		/// </summary>
		public object  ValidateValue(int varid,object datavalue,bool verbose,Hashtable addvars)
		{
			bool datavaluechanged=false;
			ValidateValue(varid,ref datavalue,ref datavaluechanged,verbose,addvars);
			return datavalue;
		}
 
 
		/// <summary>
		/// Returns true when the id has no rules. datavalue and datavaluechanged are passed
		/// straight through to the parameter's Validate.
		/// </summary>
		public bool ValidateValue(int varid,ref object datavalue,ref bool datavaluechanged,bool verbose, Hashtable addvars)
		{

			bool success=true;
			// During a validation the recorded id equals varid. A nested call with that id and the
			// same value reference therefore returns true at once without running the rules.
			if (m_ValidateVarId!=varid || m_ValidateVarValue!=datavalue)
			{
				m_ValidateVarId=varid;
				m_ValidateVarValue=datavalue;

				if (m_RangeList.Contains(varid))
				{
					ValidationParameter vp=(ValidationParameter) m_RangeList[varid];
					success=vp.Validate(ref datavalue,verbose,ref datavaluechanged,addvars);
				}				
				// Resetting the id to -1 makes the next call pass the guard again, even with the
				// same value.
				m_ValidateVarId=-1;
			}

			return success;

		}

		/// <summary>
		/// Reads the first VARIABLES element anywhere in the document. Only its direct VARIABLE
		/// children that have a non-empty Name are used.
		/// </summary>
		private void LoadRangeList(string rangefile,CWBaseDTM dtm)
		{
 

			m_RangeList=new Hashtable();

			if(System.IO.File.Exists(rangefile))
			{
				XmlDocument doc=new XmlDocument();
				XmlElement element=null;
				int id;
				string name="";
				try
				{
					doc.Load(rangefile);
				}
				catch(Exception e)
				{
					doc=null;
					Tracer.Exception(TRACE_MODULE.TRACE_CPDEVICELIB,e);
				}

				if (doc!=null)
				{
					element=(XmlElement) doc.DocumentElement.SelectSingleNode("//VARIABLES");
					if (element!=null)
					{
						foreach(XmlElement varelement in element.SelectNodes("*"))
						{
							if(varelement.Name=="VARIABLE" && varelement.HasAttribute("Name"))
							{
								name=varelement.GetAttribute("Name");
								if (name!="")
								{
									id=dtm.BOModule.GetIdByName(DATASET.PARAMETER,name);
									// Names that BOModule does not resolve to a positive id are
									// ignored.
									if (id>0)
									{
										// If the file lists the same parameter more than once,
										// only the first entry is kept.
										if (!m_RangeList.Contains(id))
										{	
											m_RangeList.Add(id,new ValidationParameter(Tracer,dtm,name,varelement));
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}



	/// <summary>
	/// Base for one check. Validate returns false on violation and may write a corrected value into
	/// datavalue. An empty MessageId means no message is produced.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal abstract class ValidationRule : BaseClass
	{
		internal abstract bool Validate(ref object datavalue,Hashtable addvars);
		internal abstract string MessageId {  get; }
		internal abstract string GetMessage(CWBaseDTM dtm,string variablename,object oldvalue,object newvalue);

		public ValidationRule(CWTracer tracer) : base(tracer)
		{
		}

	}


	/// <summary>
	/// Requires the value to be at least a reference parameter's value plus an offset, or more than
	/// twice that value in double mode, and raises the value to the bound when it falls short.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class ValidationRuleGreater : ValidationRule
	{
		private string						m_MessageId=String.Empty;
		private CWGenericDataType			m_ValidationObject;
		/// <summary>
		/// Stays 0 for the DOUBLE option, is 1 for DOUBLEINT, and otherwise holds the numeric
		/// Offset attribute.
		/// </summary>
		private int							m_Offset=0;
		private bool						m_DoubleFlag=false;

		private bool						m_DisableValueFlag=false;
		private float						m_DisableValue=0;

		private bool						m_DisableGreaterValueFlag=false;
		private float						m_DisableGreaterValue=0;


		/// <summary>
		/// Reads the rule's options from the element's attributes. If Name does not resolve to a
		/// parameter, m_ValidationObject stays null and the rule always passes.
		/// </summary>
		public ValidationRuleGreater(CWTracer tracer,CWBaseDTM dtm,XmlElement baseelement) : base(tracer)
		{
			string offset="";

			if (baseelement.HasAttribute("Disable"))
			{
				// The Disable and DisableGreater attributes are parsed as integers and stored as
				// floats for the comparisons.
				m_DisableValue=ToolFunctions.ToInt(baseelement.GetAttribute("Disable"));
				m_DisableValueFlag=true;
			}

			if (baseelement.HasAttribute("DisableGreater"))
			{
				m_DisableGreaterValue=ToolFunctions.ToInt(baseelement.GetAttribute("DisableGreater"));
				m_DisableGreaterValueFlag=true;
			}

			if (baseelement.HasAttribute("Message"))
			{
				m_MessageId=baseelement.GetAttribute("Message");
			}

			if (baseelement.HasAttribute("Offset"))
			{
				// Offset keywords are upper-cased here, so matching is case-insensitive, unlike in
				// the Lesser rule.
				offset=baseelement.GetAttribute("Offset").ToUpper();
				if (offset=="DOUBLE")
				{
					m_DoubleFlag=true;
				}
				else if (offset=="DOUBLEINT")
				{
					m_DoubleFlag=true;
					m_Offset=1;
				}
				else
				{
					m_Offset=ToolFunctions.ToInt(offset);
				}
			}


			if (baseelement.HasAttribute("Name"))
			{
				string name=baseelement.GetAttribute("Name");

				int id=dtm.BOModule.GetIdByName(DATASET.PARAMETER,name);
				if (id>0)
				{
					m_ValidationObject=dtm.BOModule.GetObject(DATASET.PARAMETER,id);
				}
			}
		}
		protected override bool Dispose(bool disposing)
		{
			m_ValidationObject=null;
			return true;
		}

		/// <summary>
		/// Checks, in order: the disable value, then the reference value's disable value, then the
		/// bound. On failure the corrected bound is written back as a boxed float.
		/// </summary>
		internal override bool Validate(ref object datavalue,Hashtable addvars)
		{
			bool success=false;
			float newvalue=ToolFunctions.ToFloat(datavalue);
			// A value equal to the Disable attribute is accepted without any comparison.
			if (m_DisableValueFlag && newvalue==m_DisableValue)
			{
				success=true;
			}
			if (!success)
			{
				if (m_ValidationObject!=null)
				{
					float validationvalue=0;

					// A value in addvars overrides the reference parameter's current value. This
					// lets a set of pending changes be checked together.
					if (addvars!=null && addvars.ContainsKey(m_ValidationObject.Name))
					{
						validationvalue=ToolFunctions.ToFloat(addvars[m_ValidationObject.Name]);
					}
					else
					{
						validationvalue=ToolFunctions.ToFloat(m_ValidationObject.Value);
					}

					// The rule is switched off while the reference parameter equals
					// DisableGreater.
					if (m_DisableGreaterValueFlag && m_DisableGreaterValue==validationvalue)
					{
						success=true;
					}
					if (!success)
					{

						// Double mode compares strictly against twice the reference. For example,
						// with reference 10 and DOUBLEINT, 20 fails and becomes 21, while 21
						// passes.
						if (m_DoubleFlag)
						{
							if (newvalue>validationvalue*2)
							{
								success=true;
							}
							else
							{
								datavalue=validationvalue*2+m_Offset;
							}
						}
						else 
						{
							// Plain mode is inclusive. For example, with reference 10 and offset
							// 5, 14 fails and becomes 15, while 15 passes.
							if (newvalue>= (validationvalue+m_Offset))
							{
								success=true;
							}
							else
							{
								datavalue=validationvalue+m_Offset;
							}
						}
					}
				}
				else 
				{
					success=true;
				}
			}
			return success;
		}

		internal override string MessageId
		{
			get
			{
				return m_MessageId;
			}
		}
				
		/// <summary>
		/// Returns an empty string unless both a message id and a reference parameter exist. The
		/// arguments are joined with '|': old value, variable label, reference label and offset.
		/// </summary>
		internal override string GetMessage(CWBaseDTM dtm,string variablename,object oldvalue,object newvalue)
		{

			string message="";

			if (m_MessageId!="" && m_ValidationObject!=null)
			{
				message=ToolFunctions.GetLabel(dtm.Resource,"GLOBAL",m_MessageId,m_MessageId,oldvalue.ToString()+"|"+ToolFunctions.GetLabel(dtm.Resource,variablename)+"|"+
					ToolFunctions.GetLabel(dtm.Resource,m_ValidationObject.Name)+"|"+m_Offset.ToString(),false);
			}
			return message;
		}
	}

	/// <summary>
	/// Requires value &gt;= reference + optional addend, but only while a switch parameter equals
	/// SwitchValue. It never corrects the value.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class ValidationRuleGreaterSwitch : ValidationRule
	{
		private string						m_MessageId=String.Empty;
		private CWGenericDataType			m_ValidationObject;
        private CWGenericDataType			m_ValidationAddObject;
        private CWGenericDataType			m_SwitchObject;
		private int							m_SwitchValue=0;

		/// <summary>
		/// Any name that does not resolve leaves its field null. A null switch makes the rule
		/// always active, and a null reference makes it always pass.
		/// </summary>
		public ValidationRuleGreaterSwitch(CWTracer tracer,CWBaseDTM dtm,XmlElement baseelement) : base(tracer)
		{
			if (baseelement.HasAttribute("SwitchValue"))
			{
				m_SwitchValue=ToolFunctions.ToInt(baseelement.GetAttribute("SwitchValue"));
			}

			if (baseelement.HasAttribute("Message"))
			{
				m_MessageId=baseelement.GetAttribute("Message");
			}

			if (baseelement.HasAttribute("SwitchName"))
			{
				string name=baseelement.GetAttribute("SwitchName");

				int id=dtm.BOModule.GetIdByName(DATASET.PARAMETER,name);
				if (id>0)
				{
					m_SwitchObject=dtm.BOModule.GetObject(DATASET.PARAMETER,id);
				}
			}

			if (baseelement.HasAttribute("ValidationName"))
			{
				string name=baseelement.GetAttribute("ValidationName");

				int id=dtm.BOModule.GetIdByName(DATASET.PARAMETER,name);
				if (id>0)
				{
					m_ValidationObject=dtm.BOModule.GetObject(DATASET.PARAMETER,id);
				}
			}

			if (baseelement.HasAttribute("ValidationNameAdd"))
			{
				string name=baseelement.GetAttribute("ValidationNameAdd");

				int id=dtm.BOModule.GetIdByName(DATASET.PARAMETER,name);
				if (id>0)
				{
					m_ValidationAddObject=dtm.BOModule.GetObject(DATASET.PARAMETER,id);
				}
			}
        }
        
		protected override bool Dispose(bool disposing)
		{
			m_ValidationObject=null;
			m_ValidationAddObject=null;
			m_SwitchObject=null;
			return true;
		}

		/// <summary>
		/// Unlike the Greater rule, this rule reads the parameters' Int and Float properties
		/// directly, and datavalue is never written, so a failure is only reported.
		/// </summary>
		internal override bool Validate(ref object datavalue,Hashtable addvars)
		{
			bool success=false;

			int switchvalue=0;
			// When the switch parameter's value differs from SwitchValue, the check is skipped and
			// the rule passes.
			if (m_SwitchObject!=null)
			{
				if (addvars!=null && addvars.ContainsKey(m_SwitchObject.Name))
				{
					switchvalue=ToolFunctions.ToInt(addvars[m_SwitchObject.Name]);
				}
				else
				{
					switchvalue=m_SwitchObject.Int;
				}
				if (switchvalue!=m_SwitchValue)
				{
					success=true;
				}
			}

			if (!success)
			{
				if (m_ValidationObject!=null)
				{
					float newvalue=ToolFunctions.ToFloat(datavalue);
					float validationvalue=0;
					if (addvars!=null && addvars.ContainsKey(m_ValidationObject.Name))
					{
						validationvalue=ToolFunctions.ToFloat(addvars[m_ValidationObject.Name]);
					}
					else
					{
						validationvalue=m_ValidationObject.Float;
					}
					// The optional addend raises the threshold. For example, with reference 10 and
					// addend 2, 11 fails and 12 passes.
					if (m_ValidationAddObject!=null)
					{
						float validationaddvalue=0;
						if (addvars!=null && addvars.ContainsKey(m_ValidationAddObject.Name))
						{
							validationaddvalue=ToolFunctions.ToFloat(addvars[m_ValidationAddObject.Name]);
						}
						else
						{
							validationaddvalue=m_ValidationAddObject.Float;
						}
						validationvalue=validationvalue+validationaddvalue;
					}
					if (newvalue>=validationvalue)
					{
						success=true;
					}
				}
				else 
				{
					success=true;
				}
			}
			return success;
        }
        
		internal override string MessageId
		{
			get
			{
				return m_MessageId;
			}
		}

		/// <summary>
		/// Same as the Greater message but without the offset argument.
		/// </summary>
		internal override string GetMessage(CWBaseDTM dtm,string variablename,object oldvalue,object newvalue)
		{

			string message="";

			if (m_MessageId!="" && m_ValidationObject!=null)
			{
				message=ToolFunctions.GetLabel(dtm.Resource,"GLOBAL",m_MessageId,m_MessageId,oldvalue.ToString()+"|"+ToolFunctions.GetLabel(dtm.Resource,variablename)+"|"+
					ToolFunctions.GetLabel(dtm.Resource,m_ValidationObject.Name),false);
			}
			return message;
		}
    	}

	/// <summary>
	/// Requires the value to be at most a reference parameter's value minus an offset, or below
	/// half of it in HALF modes, and lowers the value to the bound when it is too high.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class ValidationRuleLesser : ValidationRule
	{
		private string						m_MessageId=String.Empty;
		private CWGenericDataType			m_ValidationObject;
		private int						m_Offset=0;
		private bool						m_HalfFlag=false;

		private bool						m_DisableValueFlag=false;
		private float						m_DisableValue=0;

		private bool						m_DisableLesserValueFlag=false;
		private float						m_DisableLesserValue=0;

		private bool						m_IntFlag=false;


		public ValidationRuleLesser(CWTracer tracer,CWBaseDTM dtm,XmlElement baseelement) : base(tracer)
		{
			string offset="";

			if (baseelement.HasAttribute("Disable"))
			{
				m_DisableValue=ToolFunctions.ToInt(baseelement.GetAttribute("Disable"));
				m_DisableValueFlag=true;
			}

			if (baseelement.HasAttribute("DisableLesser"))
			{
				m_DisableLesserValue=ToolFunctions.ToInt(baseelement.GetAttribute("DisableLesser"));
				m_DisableLesserValueFlag=true;
			}

			if (baseelement.HasAttribute("Message"))
			{
				m_MessageId=baseelement.GetAttribute("Message");
			}

			if (baseelement.HasAttribute("Offset"))
			{
				// Unlike the Greater rule, HALF and HALFINT are matched case-sensitively here. Any
				// other text is parsed as an integer offset.
				offset=baseelement.GetAttribute("Offset");
				if (offset=="HALF")
				{
					m_HalfFlag=true;
				}
				else if (offset=="HALFINT")
				{
					m_HalfFlag=true;
					m_IntFlag=true;
				}
				else
				{
					m_Offset=ToolFunctions.ToInt(offset);
				}
			}

			if (baseelement.HasAttribute("Name"))
			{
				string name=baseelement.GetAttribute("Name");

				int id=dtm.BOModule.GetIdByName(DATASET.PARAMETER,name);
				if (id>0)
				{
					m_ValidationObject=dtm.BOModule.GetObject(DATASET.PARAMETER,id);
				}
			}

		}
		protected override bool Dispose(bool disposing)
		{
			m_ValidationObject=null;
			return true;
		}

		/// <summary>
		/// Same order of checks as the Greater rule: the disable value, then the reference's
		/// disable value, then the bound. The corrected value is a float in most modes and an int
		/// in HALFINT mode.
		/// </summary>
		internal override bool Validate(ref object datavalue,Hashtable addvars)
		{
			bool success=false;
			float newvalue=ToolFunctions.ToFloat(datavalue);
			if (m_DisableValueFlag && newvalue==m_DisableValue)
			{
				success=true;
			}
			if (!success)
			{
				if (m_ValidationObject!=null)
				{
					float	validationvalue=0;

					if (addvars !=null && addvars.ContainsKey(m_ValidationObject.Name))
					{
						validationvalue=ToolFunctions.ToFloat(addvars[m_ValidationObject.Name]);
					}
					else
					{
						validationvalue=ToolFunctions.ToFloat(m_ValidationObject.Value);
					}
					if (m_DisableLesserValueFlag && m_DisableLesserValue==validationvalue)
					{
						success=true;
					}
					if (!success)
					{
						if (m_HalfFlag)
						{
							// HALF mode is strict: with reference 10, 4.9 passes, while 5 fails
							// and becomes 5.
							if (!m_IntFlag)
							{
								if (newvalue<validationvalue/2)
								{
									success=true;
								}
								else
								{
									datavalue=validationvalue/2;
								}
							}
							else
							{
								// HALFINT works on integers so that the corrected value is the
								// largest integer strictly below half the reference.
								int val,nval;
								val=ToolFunctions.ToInt(validationvalue);
								nval=ToolFunctions.ToInt(newvalue);
								// For an even reference such as 10, 4 passes and 5 fails and
								// becomes 4 (10/2-1).
								if (val %2 ==0)
								{
									if (nval<val/2)
									{
										success=true;
									}
									else
									{
										datavalue=val/2-1;
									}
								}
								else
								{
									// For an odd reference such as 11, integer division gives 5.
									// So 5 passes, and 6 fails and becomes 5.
									if (nval<=val/2)
									{
										success=true;
									}
									else
									{
										datavalue=val/2;
									}
								}
							}
						}
						else 
						{
							// Plain mode is inclusive. For example, with reference 100 and offset
							// 10, 90 passes and 91 fails and becomes 90.
							if (newvalue<=validationvalue-m_Offset)
							{
								success=true;
							}
							else
							{
								datavalue=validationvalue-m_Offset;
							}
						}
					}
				}
				else 
				{
					success=true;
				}
			}
			return success;
		}
		internal override string MessageId
		{
			get
			{
				return m_MessageId;
			}
		}

		/// <summary>
		/// Argument order matches the Greater rule's message, with the integer offset last.
		/// </summary>
		internal override string GetMessage(CWBaseDTM dtm,string variablename,object oldvalue,object newvalue)
		{

			string message="";

			if (m_MessageId!="" && m_ValidationObject!=null)
			{
				message=ToolFunctions.GetLabel(dtm.Resource,"GLOBAL",m_MessageId,m_MessageId,oldvalue.ToString()+"|"+ToolFunctions.GetLabel(dtm.Resource,variablename)+"|"+
					ToolFunctions.GetLabel(dtm.Resource,m_ValidationObject.Name)+"|"+m_Offset.ToString(),false);
			}
			return message;
		}
	}

	/// <summary>
	/// Requires value &lt;= reference − optional difference while a switch parameter equals
	/// SwitchValue. Like GreaterSwitch, it only reports failures and never corrects the value.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class ValidationRuleLesserSwitch : ValidationRule
	{
		private string						m_MessageId=String.Empty;
		private CWGenericDataType			m_ValidationObject;
        private CWGenericDataType			m_ValidationDiffObject;
        private CWGenericDataType			m_SwitchObject;
		private int							m_SwitchValue=0;

		public ValidationRuleLesserSwitch(CWTracer tracer,CWBaseDTM dtm,XmlElement baseelement) : base(tracer)
		{
			if (baseelement.HasAttribute("SwitchValue"))
			{
				m_SwitchValue=ToolFunctions.ToInt(baseelement.GetAttribute("SwitchValue"));
			}

			if (baseelement.HasAttribute("Message"))
			{
				m_MessageId=baseelement.GetAttribute("Message");
			}

			if (baseelement.HasAttribute("SwitchName"))
			{
				string name=baseelement.GetAttribute("SwitchName");

				int id=dtm.BOModule.GetIdByName(DATASET.PARAMETER,name);
				if (id>0)
				{
					m_SwitchObject=dtm.BOModule.GetObject(DATASET.PARAMETER,id);
				}
			}

			if (baseelement.HasAttribute("ValidationName"))
			{
				string name=baseelement.GetAttribute("ValidationName");

				int id=dtm.BOModule.GetIdByName(DATASET.PARAMETER,name);
				if (id>0)
				{
					m_ValidationObject=dtm.BOModule.GetObject(DATASET.PARAMETER,id);
				}
			}

			if (baseelement.HasAttribute("ValidationNameDiff"))
			{
				string name=baseelement.GetAttribute("ValidationNameDiff");

				int id=dtm.BOModule.GetIdByName(DATASET.PARAMETER,name);
				if (id>0)
				{
					m_ValidationDiffObject=dtm.BOModule.GetObject(DATASET.PARAMETER,id);
				}
			}
		}

		protected override bool Dispose(bool disposing)
		{
			m_ValidationObject=null;
			m_ValidationDiffObject=null;
			m_SwitchObject=null;
			return true;
		}
	
		/// <summary>
		/// Switch handling and parameter lookup follow GreaterSwitch. A null switch keeps the rule
		/// active, and a null reference makes it pass.
		/// </summary>
		internal override bool Validate(ref object datavalue,Hashtable addvars)
		{
			bool success=false;

			int switchvalue=0;
			if (m_SwitchObject!=null)
			{
				if (addvars!=null && addvars.ContainsKey(m_SwitchObject.Name))
				{
					switchvalue=ToolFunctions.ToInt(addvars[m_SwitchObject.Name]);
				}
				else
				{
					switchvalue=m_SwitchObject.Int;
				}
				if (switchvalue!=m_SwitchValue)
				{
					success=true;
				}
			}

			if (!success)
			{
				if (m_ValidationObject!=null)
				{
					float	newvalue=ToolFunctions.ToFloat(datavalue);
					float	validationvalue=0;
					if (addvars !=null && addvars.ContainsKey(m_ValidationObject.Name))
					{
						validationvalue=ToolFunctions.ToFloat(addvars[m_ValidationObject.Name]);
					}
					else
					{
						validationvalue=m_ValidationObject.Float;
					}
					// The optional difference lowers the threshold. For example, with reference
					// 100 and difference 20, 80 passes and 81 fails.
					if (m_ValidationDiffObject!=null)
					{
						float	validationdiff=0;
						if (addvars !=null && addvars.ContainsKey(m_ValidationDiffObject.Name))
						{
							validationdiff=ToolFunctions.ToFloat(addvars[m_ValidationDiffObject.Name]);
						}
						else
						{
							validationdiff=m_ValidationDiffObject.Float;
						}
						validationvalue=validationvalue-validationdiff;
					}
					if (newvalue<=validationvalue)
					{
						success=true;
					}
				}
				else 
				{
					success=true;
				}
			}
			return success;
    		}
        
		internal override string MessageId
		{
			get
			{
				return m_MessageId;
			}
		}
				
		internal override string GetMessage(CWBaseDTM dtm,string variablename,object oldvalue,object newvalue)
		{

			string message="";

			if (m_MessageId!="" && m_ValidationObject!=null)
			{
				message=ToolFunctions.GetLabel(dtm.Resource,"GLOBAL",m_MessageId,m_MessageId,oldvalue.ToString()+"|"+ToolFunctions.GetLabel(dtm.Resource,variablename)+"|"+
					ToolFunctions.GetLabel(dtm.Resource,m_ValidationObject.Name),false);
			}
			return message;
		}
	}

	/// <summary>
	/// Accepts a value inside any of its inclusive RANGEENTRY intervals. Otherwise it clamps the
	/// value to the overall maximum or minimum of all entries.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class ValidationRuleRange :ValidationRule
	{
		private ArrayList m_MinList	 = new ArrayList();
		private ArrayList m_MaxList	 = new ArrayList();
		/// <summary>
		/// These start as sentinels (min 1.0E+07, max 0) and are narrowed by each entry. With no
		/// entries they keep these values.
		/// </summary>
		private double	  m_MinValue = 1.0E+07;
		private double	  m_MaxValue = 0;
		private string	  m_MessageId= String.Empty;
 

		public ValidationRuleRange(CWTracer tracer,XmlElement baseelement) : base(tracer)
		{
			double min=0,max=0;

			if (baseelement.HasAttribute("Message"))
			{
				m_MessageId=baseelement.GetAttribute("Message");
			}

			foreach (XmlElement element in baseelement.SelectNodes("*"))
			{
				if (element.Name=="RANGEENTRY")
				{
					// An attribute that is left out keeps its sentinel. Only Min=5 gives the entry
					// [5,0], which collapses to [0,0]. Only Max=10 gives [10,10].
					min=1.0E+07;
					max=0;

					if (element.HasAttribute("Min"))
					{
						min=ToolFunctions.ToUltraDouble(element.GetAttribute("Min"));
					}

					if (element.HasAttribute("Max"))
					{
						max=ToolFunctions.ToUltraDouble(element.GetAttribute("Max"));
					}

					// An inverted interval collapses to the single point max.
					if (min>max)
					{
						min=max;
					}
 
					if (m_MinValue>min)
					{
						m_MinValue=min;
					}

					if (m_MaxValue<max)
					{
						m_MaxValue=max;
					}
					
					m_MinList.Add(min);
					m_MaxList.Add(max);
				}
			}
		}
		/// <summary>
		/// The lists are cleared only when disposing, but they are set to null in both cases.
		/// </summary>
		protected override bool Dispose(bool disposing)
		{
			if (disposing)
			{
				m_MinList.Clear();
				m_MaxList.Clear();
			}
			m_MinList=null;
			m_MaxList=null;
			return true; 
		}

		/// <summary>
		/// Returns true if the value lies in any interval. The overall bounds are used only for
		/// correction, so they do not decide whether the value passes.
		/// </summary>
		internal override bool Validate(ref object datavalue,Hashtable addvars)
		{
			bool success=false;
			double newvalue=ToolFunctions.ToDouble(datavalue);


			// A zero input is replaced by a boxed int 0 before the range check, whether or not it
			// passes.
			if(newvalue==0)
			{
				datavalue=0;
			}

			double min,max;
			for (int i=0;i<m_MaxList.Count;i++)
			{
				min=(double) m_MinList[i];
				max=(double) m_MaxList[i];
				if (newvalue>=min && newvalue<=max)
				{
					success=true;
					break;
				}
			}
			// Values in a gap between intervals are clamped to the overall minimum, not to the
			// nearest bound. With [0,10] and [20,30], 15 becomes 0 and 40 becomes 30.
			if (!success)
			{
				if (newvalue >m_MaxValue)
				{
					datavalue=m_MaxValue;
				}
				else
				{
					datavalue=m_MinValue;
				}
			}
			return success;
		}
		internal override string MessageId
		{
			get
			{
				return m_MessageId;
			}
		}


		/// <summary>
		/// Reports only the first interval's bounds, or 0 and 0 when there are no entries, even if
		/// several intervals exist.
		/// </summary>
		internal override string GetMessage(CWBaseDTM dtm,string variablename,object oldvalue,object newvalue)
		{

			string message="";
			if (m_MessageId!="")
			{
				double min=0,max=0;
				if (m_MaxList.Count>0)
				{
					min=(double) m_MinList[0];
					max=(double) m_MaxList[0];
				}

				message=ToolFunctions.GetLabel(dtm.Resource,"GLOBAL",m_MessageId,m_MessageId,oldvalue.ToString()+"|"+ToolFunctions.GetLabel(dtm.Resource,variablename)+"|"+
					min.ToString()+"|"+max.ToString(),false);
			}
			return message;
		}
	}
}

/*
 * Builds the FDT documentation XML for a device as a tree of print nodes. PrintRootMenu writes the
 * document header and version information, PrintMenu wraps its children in a DocumentVariables
 * group, and PrintVariable writes one DocumentVariable for a current value. GetPrintXml on the
 * root walks the tree depth-first, joining each child's output in the order the children were
 * added with AddSubNode. Every node takes its display label from the container's resources by
 * VariableId, and all inserted text goes through XmlEscapeString.
 */
using System;

namespace SELBERO.DTM.Printing
{
	/// <summary>
	/// 打印节点基类
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public abstract class PrintBase: General.BaseClass
	{
		/// <summary>
		/// 析构函数。释放成员。
		/// </summary>
		/// <param name="disposing">是否释放托管资源</param>
		/// <returns>是否执行成功</returns>
		protected override bool Dispose(bool disposing)
		{
			// The base node owns nothing disposable.
			return true;
		}

		/// <summary>
		/// 得到XML字符串块
		/// </summary>
		/// <param name="dtm">外围Container</param>
		/// <returns>XML字符串块</returns>
		public abstract string GetPrintXml(CWGenericBase.CWBaseDTM dtm);

		/// <summary>
		/// 变量资源ID
		/// </summary>
		public string VariableId
		{
			get
			{
				return m_VariableId;
			}
		}

		/// <summary>
		/// 节点类型
		/// </summary>
		public enumPrintNodeType  PrintNodeType
		{
			get
			{
				return m_PrintNodeType;
			}
		}

		private enumPrintNodeType m_PrintNodeType;
		private string m_VariableId = "";
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tracer">PAC TRACE消息来源</param>
		/// <param name="printnodetype">节点类型</param>
		/// <param name="variableid">变量资源ID</param>
		internal PrintBase(CWGenericBase.CWTracer tracer, enumPrintNodeType printnodetype, string variableid): base(tracer)
		{
			// VariableId is the resource key for labels and, in PrintVariable, also the name of
			// the value tag to print.
			m_VariableId = variableid;
			m_PrintNodeType = printnodetype;
		}
	}

	/// <summary>
	/// 打印菜单节点
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class PrintMenu: PrintBase
	{
		/// <summary>
		/// 析构函数。释放成员。
		/// </summary>
		/// <param name="disposing">是否释放托管资源</param>
		/// <returns>是否执行成功</returns>
		protected override bool Dispose(bool disposing)
		{
			if(disposing)
			{
				if(m_SubNodes != null)
				{
					PrintBase tmpvar = null;
					for(int i=0; i < m_SubNodes.Count; i++)
					{
						tmpvar = m_SubNodes[i] as PrintBase;
						// Children are disposed only on an explicit dispose, but the list is
						// dropped in either case. AddSubNode and GetPrintXml must therefore not be
						// called afterwards.
						tmpvar.Dispose();
					}
				}
			}
			m_SubNodes = null;
			
			return true;
		}
		/// <summary>
		/// 增加子节点
		/// </summary>
		/// <param name="node">子节点实例</param>
		public void AddSubNode(PrintBase node)
		{
			// Children print in the order they are added, and a menu may contain other menus,
			// which gives nested groups.
			m_SubNodes.Add(node);
		}
		
		/// <summary>
		/// 子节点列表
		/// </summary>
		protected System.Collections.ArrayList SubNodes
		{
			get
			{
				return m_SubNodes;
			}
		}

		/// <summary>
		/// 得到XML字符串块
		/// </summary>
		/// <param name="dtm">外围Container</param>
		/// <returns>XML字符串块</returns>
		public override string GetPrintXml(CWGenericBase.CWBaseDTM dtm)
		{
			string retstr = "";
			PrintBase tmpvar = null;

			// The group name is the resource label of VariableId, and child fragments are appended
			// inside it. An empty menu still produces an empty DocumentVariables element.
			retstr = "<DocumentVariables fdt:name=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(dtm.Resource.GetResourceLabel(VariableId)) + "\">";
			for(int i=0; i < SubNodes.Count; i++)
			{
				tmpvar = SubNodes[i] as PrintBase;
				retstr += tmpvar.GetPrintXml(dtm);
			}
			retstr += "</DocumentVariables>";
			return retstr;
		}

		private System.Collections.ArrayList m_SubNodes = new System.Collections.ArrayList();
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tracer">PAC TRACE消息来源</param>
		/// <param name="variableid">变量资源ID</param>
		public PrintMenu(CWGenericBase.CWTracer tracer, string variableid): base(tracer, enumPrintNodeType.Menu, variableid)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tracer">PAC TRACE消息来源</param>
		/// <param name="printnodetype">节点类型</param>
		/// <param name="variableid">变量资源ID</param>
		protected PrintMenu(CWGenericBase.CWTracer tracer, enumPrintNodeType printnodetype, string variableid): base(tracer, printnodetype, variableid)
		{
		}
	}

	/// <summary>
	/// 打印根菜单节点
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class PrintRootMenu: PrintMenu
	{
		/// <summary>
		/// 析构函数。释放成员。
		/// </summary>
		/// <param name="disposing">是否释放托管资源</param>
		/// <returns>是否执行成功</returns>
		protected override bool Dispose(bool disposing)
		{
			return true;
		}

		/// <summary>
		/// 得到XML字符串块
		/// </summary>
		/// <param name="dtm">外围Container</param>
		/// <returns>完整的XML文档字符串</returns>
		public override string GetPrintXml(CWGenericBase.CWBaseDTM dtm)
		{
			string retstr = "";
			PrintBase tmpvar = null;

			// The XML declaration and the FDT root with its schema namespaces come first. Both the
			// title and the version name are the container's device name.
			retstr = "<?xml version=\"1.0\"?>" + "<FDT xmlns=\"x-schema:DTMDocumentationSchema.xml\" " + 
				"xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" " + 
				"xmlns:dtmi=\"x-schema:DTMInformationSchema.xml\" " +
				"title=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(dtm.DtmDeviceName) + "\">";
			retstr += "<fdt:VersionInformation " + 
				"name=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(dtm.DtmDeviceName) + "\" ";
			// Vendor, version, date and description are written only when the container has
			// parameters, with the date in yyyy-MM-dd format.
			if(dtm.Parameter != null)
			{
				retstr += "vendor=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(dtm.Parameter.Vendor) + "\" " +
					"version=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(dtm.Parameter.Version) + "\" " +
					"date=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(dtm.Parameter.Date.ToString("yyyy-MM-dd")) + "\" " +
					"descriptor=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(dtm.Parameter.Description) + "\" ";
			}
			retstr += "/>";
			// The root's own group mirrors PrintMenu.GetPrintXml, and the FDT element is closed
			// after it, so the result is a complete document rather than a fragment.
			retstr += "<DocumentVariables fdt:name=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(dtm.Resource.GetResourceLabel(VariableId)) + "\">";
			for(int i=0; i < SubNodes.Count; i++)
			{
				tmpvar = SubNodes[i] as PrintBase;
				retstr += tmpvar.GetPrintXml(dtm);
			}
			retstr += "</DocumentVariables>";
			retstr += "</FDT>";

			return retstr;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tracer">PAC TRACE消息来源</param>
		/// <param name="variableid">变量资源ID</param>
		public PrintRootMenu(CWGenericBase.CWTracer tracer, string variableid): base(tracer, enumPrintNodeType.RootMenu, variableid)
		{
		}
	}

	/// <summary>
	/// 打印变量节点
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class PrintVariable: PrintBase
	{
		/// <summary>
		/// 析构函数。释放成员。
		/// </summary>
		/// <param name="disposing">是否释放托管资源</param>
		/// <returns>是否执行成功</returns>
		protected override bool Dispose(bool disposing)
		{
			return true;
		}

		/// <summary>
		/// 得到XML字符串块
		/// </summary>
		/// <param name="dtm">外围Container</param>
		/// <returns>XML字符串块，变量无效时为空</returns>
		public override string GetPrintXml(CWGenericBase.CWBaseDTM dtm)
		{
			string retstr = "";
			int dataid = 0;

			// An id of 0 means no value tag with this name exists. The variable is then left out
			// of the document, as it also is when the tag is not valid.
			dataid = dtm.BOModule.GetIdByName(CWBaseDefinitions.DATASET.VALUETAG, VariableId);
			if(dataid != 0)
			{
				CWGenericBase.CWGenericDataType vartag = dtm.BOModule.GetObject(CWBaseDefinitions.DATASET.VALUETAG, dataid);
				if(vartag.Validity)
				{
					string realvalue = null;
					// For byte and boolean tags, the integer value is first looked up as an
					// enumeration text of the variable. If no text exists, the raw value string is
					// printed instead.
					if(vartag.DataType == CWBaseDefinitions.DATATYPES.BYTE || vartag.DataType == CWBaseDefinitions.DATATYPES.BOOLEAN)
					{
						realvalue = dtm.Resource.GetResourceEnumItem(VariableId, vartag.Int);
					}
					if(realvalue == null)
					{
						realvalue = vartag.Value.ToString();
					}

					retstr = retstr + 
						"<DocumentVariable fdt:name=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(dtm.Resource.GetResourceLabel(VariableId)) + "\"  " +
						"fdt:display=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(realvalue) + "\"  " +
						"fdt:descriptor=\"" + CWBaseDefinitions.BaseFunctions.XmlEscapeString(dtm.Resource.GetResourceDescription(VariableId)) + "\" >";
					// The unit element is added only for a non-empty unit, written as a single
					// enumerator entry with index 1.
					if(vartag.Unit != null && vartag.Unit.Length > 0)
					{
						retstr = retstr +
							"<fdt:Unit> <fdt:EnumeratorVariable> <fdt:Variable> <fdt:EnumeratorEntry index=\"1\" " +
							"name=\"" + 
							CWBaseDefinitions.BaseFunctions.XmlEscapeString(vartag.Unit) + 
							"\"/></fdt:Variable> </fdt:EnumeratorVariable> </fdt:Unit>";
					}
					retstr += "</DocumentVariable>";
				}
			}
			return retstr;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tracer">PAC TRACE消息来源</param>
		/// <param name="variableid">变量资源ID</param>
		public PrintVariable(CWGenericBase.CWTracer tracer, string variableid): base(tracer, enumPrintNodeType.Variable, variableid)
		{
		}
	}
}

/*
 * Turns the DEVICE elements of a device list XML file into read-only device description objects
 * and keeps them in a table keyed by device name. DeviceDesriptionList's constructor calls
 * LoadDeviceList, which opens DEVICELIST.XML in the given directory and finds the DEVICES element.
 * It builds one DeviceDesription per DEVICE child and passes the directory, with a trailing
 * separator, so file attributes become full paths. Callers then look descriptions up with
 * GetDescriptionByName or enumerate names with GetDeviceNameList; both return null once the list
 * has been disposed.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;

namespace SELBERO.DTM.DeviceDescription
{
	/// <summary>
	/// 设备描述，由DEVICELIST.XML中DEVICE节点的属性生成
	///	Name																			;设备名称
	///	DeviceId																		;设备ID
	///	DevicePartnumber																;设备型号
	///	DefValues																		;参数默认值文件
	///	RangeValues																		;参数范围文件
	///	HelpFile																		;帮助文件
	///	DefaultHelpFile																	;默认帮助文件
	///	MeasurementDistance																;测量距离
	///	IOLinkVendorId1																	;IO link 参数
	///	IOLinkVendorId2																	;IO link 参数
	///	IOLinkDeviceId1																	;IO link 参数
	///	IOLinkDeviceId2																	;IO link 参数
	///	IOLinkDeviceId3																	;IO link 参数
	///	DevicePicture																	;设备图片文件
	///	DeviceIcon																		;设备图标文件
	///	ServicePicture																	;服务图片文件
	///	NumDigitalOutput																;开关量输出数目
	///	AnalogOutputType=x																;I|U,用于指定模拟输出类型
	///	TeachInputAvailable																;是否支持示教输入
	///	InputKeysAvailable																;是否有输入按键
	///	NoEchoSwitchPoint																;是否支持无回波区域下的切换点设定
	///	SwitchNegativ																	;开关量是否取反
	/// 文件名不为空时加上数据路径前缀
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class DeviceDesription: General.BaseClass
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tracer">PAC TRACE消息来源</param>
		/// <param name="deviceelement">设备列表中对应MODULE的XML LISTNODE段</param>
		/// <param name="datapath">安装DataFile路径</param>
		internal DeviceDesription(CWGenericBase.CWTracer tracer, System.Xml.XmlElement deviceelement, string datapath): base(tracer)
		{
			// Every attribute is optional. A missing attribute leaves its field at the initializer
			// default, so a DEVICE with no attributes yields empty strings, zero counts, false
			// flags and the CDEV_ IO-Link defaults.
			if(deviceelement.HasAttribute("Name"))
			{
				m_DeviceName = deviceelement.GetAttribute("Name");
			}
			if(deviceelement.HasAttribute("DeviceId"))
			{
				m_DeviceId = deviceelement.GetAttribute("DeviceId");
			}
			if(deviceelement.HasAttribute("DevicePartnumber"))
			{
				m_DevicePartnumber = deviceelement.GetAttribute("DevicePartnumber");
			}
			if(deviceelement.HasAttribute("DefValues"))
			{
				m_DefFilename = deviceelement.GetAttribute("DefValues");
				// Only non-empty file names get the data path prepended, so DefValues="" stays
				// empty instead of becoming the bare directory. The prefix is plain concatenation,
				// so datapath must already end with a separator, which LoadDeviceList guarantees.
				// Example: "Data\" and "dev.xml" give "Data\dev.xml".
				if(m_DefFilename != "")
				{
					m_DefFilename = datapath + m_DefFilename;
				}
			}
			if(deviceelement.HasAttribute("RangeValues"))
			{
				m_RangeFilename = deviceelement.GetAttribute("RangeValues");
				if(m_RangeFilename != "")
				{
					m_RangeFilename = datapath + m_RangeFilename;
				}
			}
			if(deviceelement.HasAttribute("HelpFile"))
			{
				m_HelpFilename = deviceelement.GetAttribute("HelpFile");
				if(m_HelpFilename != "")
				{
					m_HelpFilename = datapath + m_HelpFilename;
				}
			}
			if(deviceelement.HasAttribute("DefaultHelpFile"))
			{
				m_DefHelpFilename = deviceelement.GetAttribute("DefaultHelpFile");
				if(m_DefHelpFilename != "")
				{
					m_DefHelpFilename = datapath + m_DefHelpFilename;
				}
			}
			if(deviceelement.HasAttribute("MeasurementDistance"))
			{
				// ToInt accepts only an optional minus sign followed by digits. Any other text,
				// such as "12mm" or "1.5", yields 0 rather than throwing.
				m_MeasurementDistance = General.ToolFunctions.ToInt(deviceelement.GetAttribute("MeasurementDistance"));
			}
			if(deviceelement.HasAttribute("IOLinkVendorId1"))
			{
				// ToByte accepts digits only and returns 0 for other text or for values above 255.
				// A present but malformed IO-Link attribute therefore replaces the CDEV_ default
				// with 0 instead of keeping it.
				m_IoLinkVendorId1 = General.ToolFunctions.ToByte(deviceelement.GetAttribute("IOLinkVendorId1"));
			}
			if(deviceelement.HasAttribute("IOLinkVendorId2"))
			{
				m_IoLinkVendorId2 = General.ToolFunctions.ToByte(deviceelement.GetAttribute("IOLinkVendorId2"));
			}
			if(deviceelement.HasAttribute("IOLinkDeviceId1"))
			{
				m_IoLinkDeviceId1 = General.ToolFunctions.ToByte(deviceelement.GetAttribute("IOLinkDeviceId1"));
			}
			if(deviceelement.HasAttribute("IOLinkDeviceId2"))
			{
				m_IoLinkDeviceId2 = General.ToolFunctions.ToByte(deviceelement.GetAttribute("IOLinkDeviceId2"));
			}
			if(deviceelement.HasAttribute("IOLinkDeviceId3"))
			{
				m_IoLinkDeviceId3 = General.ToolFunctions.ToByte(deviceelement.GetAttribute("IOLinkDeviceId3"));
			}
			if(deviceelement.HasAttribute("DevicePicture"))
			{
				m_DevicePicture = deviceelement.GetAttribute("DevicePicture");
				if(m_DevicePicture != "")
				{
					m_DevicePicture = datapath + m_DevicePicture;
				}
			}
			if(deviceelement.HasAttribute("DeviceIcon"))
			{
				m_DeviceIcon = deviceelement.GetAttribute("DeviceIcon");
				if(m_DeviceIcon != "")
				{
					m_DeviceIcon = datapath + m_DeviceIcon;
				}
			}
			if(deviceelement.HasAttribute("ServicePicture"))
			{
				m_ServicePicture = deviceelement.GetAttribute("ServicePicture");
				if(m_ServicePicture != "")
				{
					m_ServicePicture = datapath + m_ServicePicture;
				}
			}
			if(deviceelement.HasAttribute("NumDigitalOutput"))
			{
				// A value such as "300" overflows a byte inside ToByte and is stored as 0.
				m_NumDigitalOutput = General.ToolFunctions.ToByte(deviceelement.GetAttribute("NumDigitalOutput"));
			}
			if(deviceelement.HasAttribute("AnalogOutputType"))
			{
				m_AnalogOutputType = deviceelement.GetAttribute("AnalogOutputType").ToUpper();
				if(m_AnalogOutputType != "I" && m_AnalogOutputType != "U")
				{
					m_AnalogOutputType = "";
				}
			}
			if(deviceelement.HasAttribute("TeachInputAvailable"))
			{
				// Any nonzero integer counts as true, so "1" and "-1" give true. "0", "true" and
				// "yes" all parse to 0 in ToInt and give false.
				m_TeachInputAvailable = (General.ToolFunctions.ToInt(deviceelement.GetAttribute("TeachInputAvailable")) == 0) ? false : true;
			}
			if(deviceelement.HasAttribute("InputKeysAvailable"))
			{
				m_InputKeysAvailable = (General.ToolFunctions.ToInt(deviceelement.GetAttribute("InputKeysAvailable")) == 0) ? false : true;
			}
			if(deviceelement.HasAttribute("NoEchoSwitchPoint"))
			{
				m_NoEchoSwitchPoint = (General.ToolFunctions.ToInt(deviceelement.GetAttribute("NoEchoSwitchPoint")) == 0) ? false : true;
			}
			if(deviceelement.HasAttribute("SwitchNegativ"))
			{
				m_SwitchNegativ = (General.ToolFunctions.ToInt(deviceelement.GetAttribute("SwitchNegativ")) == 0) ? false : true;
			}
		}

		/// <summary>
		/// 构造函数，只指定设备名称
		/// </summary>
		/// <param name="tracer">PAC TRACE消息来源</param>
		/// <param name="devicename">设备名称</param>
		internal DeviceDesription(CWGenericBase.CWTracer tracer, string devicename): base(tracer) 
		{
			// The resulting description carries only the name; every other property keeps its
			// field default.
			m_DeviceName = devicename;
		}

		/// <summary>
		/// 析构函数。释放成员。
		/// </summary>
		/// <param name="disposing">是否释放托管资源</param>
		/// <returns>是否执行成功</returns>
		protected override bool Dispose(bool disposing)
		{
			// There are no disposable members to release, so the call just reports success.
			return true;
		}

		/// <summary>
		/// 设备名称
		/// </summary>
		public string DeviceName
		{
			get
			{
				return m_DeviceName;
			}
		}

		/// <summary>
		/// 设备ID
		/// </summary>
		public string DeviceId
		{
			get
			{
				return m_DeviceId;
			}
		}

		/// <summary>
		/// 设备参数初始化默认文件名
		/// </summary>
		public string DefFilename
		{
			get
			{
				return m_DefFilename;
			}
		}

		/// <summary>
		/// 设备参数值范围默认文件名
		/// </summary>
		public string RangeFilename
		{
			get
			{
				return m_RangeFilename;
			}
		}

		/// <summary>
		/// DTM帮助说明文件名
		/// </summary>
		public string HelpFilename
		{
			get
			{
				return m_HelpFilename;
			}
		}

		/// <summary>
		/// DTM默认帮助说明文件名
		/// </summary>
		public string DefHelpFilename
		{
			get
			{
				return m_DefHelpFilename;
			}
		}

		/// <summary>
		/// 测量距离
		/// </summary>
		public int MeasurementDistance
		{
			get
			{
				return m_MeasurementDistance;
			}
		}
				

		/// <summary>
		/// IOLink参数公司代码1
		/// </summary>
		public byte IoLinkVendorId1
		{
			get
			{
				return m_IoLinkVendorId1;
			}
		}

		/// <summary>
		/// IOLink参数公司代码2
		/// </summary>
		public byte IoLinkVendorId2
		{
			get
			{
				return m_IoLinkVendorId2;
			}
		}

		/// <summary>
		/// IOLink参数设备代码1
		/// </summary>
		public byte IoLinkDeviceId1
		{
			get
			{
				return m_IoLinkDeviceId1;
			}
		}

		/// <summary>
		/// IOLink参数设备代码2
		/// </summary>
		public byte IoLinkDeviceId2
		{
			get
			{
				return m_IoLinkDeviceId2;
			}
		}

		/// <summary>
		/// IOLink参数设备代码3
		/// </summary>
		public byte IoLinkDeviceId3
		{
			get
			{
				return m_IoLinkDeviceId3;
			}
		}

		/// <summary>
		/// 设备图片路径和文件名
		/// </summary>
		public string DevicePicture
		{
			get
			{
				return m_DevicePicture;
			}
		}

		/// <summary>
		/// 设备型号
		/// </summary>
		public string DevicePartnumber
		{
			get
			{
				return m_DevicePartnumber;
			}
		}

		/// <summary>
		/// 是否支持示教输入
		/// </summary>
		public bool TeachInputAvailable
		{
			get
			{
				return m_TeachInputAvailable;
			}
		}

		/// <summary>
		/// 是否有输入按键
		/// </summary>
		public bool InputKeysAvailable
		{
			get 
			{
				return m_InputKeysAvailable;
			}
		}


		/// <summary>
		/// 是否支持无回波区域下的切换点设定
		/// </summary>
		public bool NoEchoSwitchPoint
		{
			get
			{
				return m_NoEchoSwitchPoint;
			}
		}

		/// <summary>
		/// 开关量是否取反
		/// </summary>
		public bool SwitchNegativ
		{
			get
			{
				return m_SwitchNegativ;
			}
		}
		
		/// <summary>
		/// 有几种开关量输出
		/// </summary>
		public int NumDigitalOutput
		{
			get
			{
				return m_NumDigitalOutput;
			}
		}

		/// <summary>
		/// 模拟输出类型I/U
		/// </summary>
		public string AnalogOutputType
		{
			get
			{
				return m_AnalogOutputType;
			}
		}

		/// <summary>
		/// 设备图标文件
		/// </summary>
		public string DeviceIcon
		{
			get
			{
				return m_DeviceIcon;
			}
		}

		/// <summary>
		/// 服务图片文件
		/// </summary>
		public string ServicePicture
		{
			get
			{
				return m_ServicePicture;
			}
		}

		/// <summary>
		/// These are the default values of the first IO-Link identifier bytes, used when a DEVICE
		/// element omits the matching attribute. IOLinkDeviceId3 has no constant and defaults to 0.
		/// </summary>
		private const byte CDEV_VENDORID1 = 0;
		private const byte CDEV_VENDORID2 = 1;
		private const byte CDEV_DEVICEID1 = 48;
		private const byte CDEV_DEVICEID2 = 1;
		private string m_DeviceName = "";
		private string m_DeviceId = "";
		private string m_DefFilename = "";
		private string m_RangeFilename = "";
		private string m_HelpFilename = "";
		private string m_DefHelpFilename = "";
		private string m_DevicePicture = "";
		private string m_ServicePicture = "";
		private string m_DeviceIcon = "";
		private int m_NumDigitalOutput = 0;
		private string m_AnalogOutputType = "";
		private byte m_IoLinkVendorId1 = CDEV_VENDORID1;
		private byte m_IoLinkVendorId2 = CDEV_VENDORID2;
		private byte m_IoLinkDeviceId1 = CDEV_DEVICEID1;
		private byte m_IoLinkDeviceId2 = CDEV_DEVICEID2;
		private byte m_IoLinkDeviceId3 = 0;
		private int m_MeasurementDistance = 0;
		private string m_DevicePartnumber = "";
		private bool m_TeachInputAvailable = false;
		private bool m_InputKeysAvailable = false;
		private bool m_NoEchoSwitchPoint = false;
		private bool m_SwitchNegativ = false;
	}

	#region 设备列表

	/// <summary>
	/// 设备描述列表，以设备名称为键
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class DeviceDesriptionList: General.BaseClass
	{
		/// <summary>
		/// 构造函数，初始化DEVICELIST.XML文件里面的"DEVICES"列
		/// </summary>
		/// <param name="tracer">PAC TRACE消息来源</param>
		/// <param name="devicelistdir">设备列表XML文档所在路径</param>
		public DeviceDesriptionList(CWGenericBase.CWTracer tracer, string devicelistdir): base(tracer) 
		{
			// Loading happens entirely in the constructor. A missing or unreadable file leaves an
			// empty table rather than making construction fail.
			LoadDeviceList(devicelistdir);
		}

		/// <summary>
		/// 析构函数。释放成员。
		/// </summary>
		/// <param name="disposing">是否释放托管资源</param>
		/// <returns>是否执行成功</returns>
		protected override bool Dispose(bool disposing)
		{
			// reset stays false only when Clear throws; in that case the table is kept and false
			// is returned. Without disposing, the table reference is simply dropped.
			bool reset = false;
			if (disposing)
			{
				try
				{
					m_DeviceList.Clear();
					reset = true;
				}
				catch
				{
				}
			}
			else
			{
				reset = true;
			}

			if (reset)
			{
				m_DeviceList = null;
			}

			return reset;
		}

		/// <summary>
		/// 获取所有设备名称的集合
		/// </summary>
		/// <returns>返回设备名称列表字符串数组</returns>
		public string[] GetDeviceNameList()
		{
			string[] devstring = null;
			// After disposal this returns null rather than an empty array, so callers must check
			// for null. Names come out in Hashtable enumeration order, not in the order of the
			// DEVICE elements in the file.
			if(! IsDisposed)
			{
				int index = 0;
				devstring = new string[m_DeviceList.Count];
				foreach(string key in m_DeviceList.Keys)
				{
					devstring[index++] = key;
				}
			}
			return devstring;
		}

		/// <summary>
		/// 通过设备名称得到设备描述
		/// </summary>
		/// <param name="devicename">设备名称字符串</param>
		/// <returns>返回指定设备的设备描述信息</returns>
		public DeviceDesription GetDescriptionByName(string devicename)
		{
			DeviceDesription devdescrip = null;
			if(! IsDisposed)
			{
				// Lookup uses the Hashtable's default key equality, so names that differ only in
				// case are different devices. An unknown name returns null.
				if(m_DeviceList.Contains(devicename))
					devdescrip = m_DeviceList[devicename] as DeviceDesription;
			}
			return devdescrip;
		}

		/// <summary>
		/// 获得设备描述列表中设备数目
		/// </summary>
		internal int Count
		{
			get
			{
				// After disposal this reports 0 instead of reading the released table.
				if(!IsDisposed)
				{
					return m_DeviceList.Count;
				}
				return 0;
			}
		}

		/// <summary>
		/// 文件列表名
		/// </summary>
		private const string CDEVICELISTFILE = "DEVICELIST.XML";

		/// <summary>
		/// 文件列表内容，键(设备名称)值(DeviceDesription)
		/// </summary>
		private Hashtable m_DeviceList = null;

		/// <summary>
		/// 加载设备列表文件
		/// </summary>
		/// <param name="devicelistdir">设备列表XML文档所在路径</param>
		private void LoadDeviceList(string devicelistdir)
		{
			string filename = "";
			// The table is created before any file check. This lets Count, GetDeviceNameList and
			// GetDescriptionByName work on an empty table even when the file is absent or invalid.
			m_DeviceList = new Hashtable();

			// The separator is appended so the same string can build the file name and serve as
			// the data path prefix for DeviceDesription. An empty directory is left as is, which
			// makes the file name relative to the current directory.
			if(devicelistdir.Length > 0 && ! devicelistdir.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				devicelistdir += Path.DirectorySeparatorChar;
			}
			filename = devicelistdir + CDEVICELISTFILE;
			if(File.Exists(filename))
			{
				//载入XML文档
				XmlDocument xmldoc = new XmlDocument();
				XmlElement iodevicelist = null;
				DeviceDesription tmpdesription = null;
				try
				{
					// A load failure, such as malformed XML or an access error, is traced and sets
					// xmldoc to null, which leaves the table empty.
					xmldoc.Load(filename);
				}
				catch(System.Exception ex)
				{
					xmldoc = null;
					Tracer.Exception(CWGenericBase.TRACE_MODULE.USEREXCEPTION, ex);
				}

				if(null != xmldoc)
				{
					// The "//DEVICES" query searches the whole document and takes the first
					// DEVICES element in document order, however deeply it is nested.
					iodevicelist = (XmlElement)(xmldoc.DocumentElement.SelectSingleNode("//" + "DEVICES"));
					if(null != iodevicelist)
					{
						//枚举所有DEVICE子元素
						foreach(XmlElement childelement in iodevicelist.SelectNodes("*"))
						{
							// Only element children named DEVICE are read; other elements under
							// DEVICES are ignored.
							if(childelement.Name == "DEVICE") 
							{
								// Each DEVICE receives the directory with its trailing separator
								// as the data path for its file attributes.
								tmpdesription = new DeviceDesription(Tracer, childelement, devicelistdir);
								//空值跳过，重复名称以第一个为准
								if(tmpdesription.DeviceName != "" && ! m_DeviceList.ContainsKey(tmpdesription.DeviceName))
									m_DeviceList.Add(tmpdesription.DeviceName, tmpdesription);
							}
						}
					}
				}
			}
		}
	}

	#endregion
}

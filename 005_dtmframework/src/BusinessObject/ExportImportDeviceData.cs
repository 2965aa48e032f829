/*
 * Saves and loads a BaseBo's parameter list as text lines of the form name=value, and on export
 * adds #DEVICE# and #TIME# header lines before them. Export asks for a target file with a save
 * dialog and writes the current string of each parameter. The two imports read a file back,
 * skipping the header lines and any name not in the parameter list. One loads the values into the
 * objects' initial values, the other collects them into a default-value table.
 */
using CWGenericBase;
using System.Collections;
using System.Windows.Forms;
using System;
using System.IO;
using SELBERO.DTM.General;
using System.Runtime.InteropServices;

namespace SELBERO.DTM.BusinessObject
{
    [ComVisible(false)]
	public class ExportImportDeviceData : BaseClass
	{
		/// <summary>
		/// Resource scope and keys for the dialog's filter labels; the English text passed with
		/// them is the fallback.
		/// </summary>
		private const string CLNG_SCOPE = "frmExport"; 
		private const string CLNG_FILTERCSV = "FilterCsv";
		private const string CLNG_FILTERTXT = "FilterTxt";

		/// <summary>
		/// Header keys written on export and skipped on import.
		/// </summary>
		private const string CDEVICE = "#DEVICE#";
		private const string CTIME = "#TIME#";

        private BaseBo m_Bo = null;

		public ExportImportDeviceData(CWTracer tracer, BaseBo bo) : base(tracer)
		{
            this.m_Bo = bo;
		}
        /// <summary>
        /// Only drops the reference to the business object; the object itself is not disposed here.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            bool erg = false;

            if (disposing)
            {
                try
                {
                    erg = true;

                }
                catch
                {
                }
            }
            else
            {
                erg = true;
            }

            if (erg)
            {
                this.m_Bo = null;
            }

            return erg;
        }

		/// <summary>
		/// Returns false on cancel, on a stream that cannot be written, or on an exception, which
		/// is traced.
		/// </summary>
		public bool ExportToFile()
		{
			bool erg = false;

			try
			{
				this.Tracer.TraceIn();

				SaveFileDialog sfld = new SaveFileDialog();

				// Builds "label(*.csv)|*.csv|label(*.txt)|*.txt"; FilterIndex is 1-based, so CSV
				// is preselected.
				sfld.Filter = ToolFunctions.GetLabel(this.m_Bo.DTMModule.Resource, CLNG_SCOPE, CLNG_FILTERCSV, "CSV Files") + "(*.csv)|*.csv|" +
					ToolFunctions.GetLabel(this.m_Bo.DTMModule.Resource, CLNG_SCOPE, CLNG_FILTERTXT, "Text Files") + "(*.txt)|*.txt";
				sfld.FilterIndex = 1;
				sfld.DefaultExt = "csv";
				sfld.OverwritePrompt = true;
				sfld.ValidateNames = true;
				sfld.RestoreDirectory = true;				

				erg = (sfld.ShowDialog() == DialogResult.OK);

				if (erg)
				{
					using (Stream myStream = sfld.OpenFile())
					{
						if (myStream.CanWrite)
						{
							StreamWriter sw = new StreamWriter(myStream);
							int i;
							ArrayList list = null;
							CWGenericDataType obj = null;

							sw.WriteLine(CDEVICE + "=" + this.m_Bo.DTMModule.DtmDeviceName);
							// Written in local time.
							sw.WriteLine(CTIME + "=" + System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
							list = this.m_Bo.ParameterList;
							for (i = 0; i < list.Count; i++)
							{
								obj = this.m_Bo.GetObject(CWBaseDefinitions.DATASET.GUI, this.m_Bo.GetIdByName(CWBaseDefinitions.DATASET.GUI, (string)list[i]));
								sw.WriteLine((string)list[i] + "=" + obj.String);
							}
							sw.Close();
						}
						else 
						{
							erg = false;
						}
						myStream.Close();
					}
				}

				this.Tracer.TraceOut();
			}
			catch (Exception e)
			{
				erg = false;
				this.Tracer.Exception(TRACE_MODULE.CLIENT, e);
			}

			return erg;
		}

		/// <summary>
		/// Values go to InitValue through FillBoValue and are marked VALUE_ACCEPTED, so imported
		/// values are not reported as changes. Returns false when the file does not exist or
		/// reading fails.
		/// </summary>
		internal bool ImportFromFile(string filename)
		{
			bool erg = false;

			try
			{
				this.Tracer.TraceIn();

				erg = File.Exists(filename);

				if (erg)
				{
					string text;
					string value, name;
					int i;
					ArrayList list = null;
					CWGenericDataType obj = null;
					string varname = "";

					erg = false;
					list = this.m_Bo.ParameterList;
					using (StreamReader sr = new StreamReader(filename))
					{
						while ((text = sr.ReadLine()) != null)
						{
							value = text;
							name = ToolFunctions.NextString(ref value, "=");
							if (name != CTIME && name != CDEVICE)
							{
								// A name that matches no parameter is ignored; the first match
								// ends the search.
								for (i = 0; i < list.Count; i++)
								{
									varname = (string)list[i];
									if (varname == name)
									{
										obj = this.m_Bo.GetObject(CWBaseDefinitions.DATASET.GUI, this.m_Bo.GetIdByName(CWBaseDefinitions.DATASET.GUI, varname));
										this.m_Bo.FillBoValue(obj, true, value);
										break;
									}
								}
							}
						}
					}
					erg = true;					
				}

				this.Tracer.TraceOut();
			}
			catch (Exception e)
			{
				this.Tracer.Exception(TRACE_MODULE.CLIENT, e);
			}

			return erg;
		}

        /// <summary>
        /// Fills defvaluelist with name and value text for known parameters; InitializeDataSet uses
        /// it for the default file. A name listed twice in the file makes Hashtable.Add throw, and
        /// the method then returns false and keeps the entries read so far.
        /// </summary>
        internal bool ImportFromFile(string filename, Hashtable defvaluelist)
        {
            bool erg = false;

            try
            {
                this.Tracer.TraceIn();

                erg = File.Exists(filename);

                if (erg)
                {
                    string text;
                    string value, name;
                    int i;
                    ArrayList list = null;
                    string varname = "";

                    erg = false;
                    list = this.m_Bo.ParameterList;
                    using (StreamReader sr = new StreamReader(filename))
                    {
                        while ((text = sr.ReadLine()) != null)
                        {
                            value = text;
                            name = ToolFunctions.NextString(ref value, "=");
                            if (name != CTIME && name != CDEVICE)
                            {
                                for (i = 0; i < list.Count; i++)
                                {
                                    varname = (string)list[i];
                                    if (varname == name)
                                    {
                                        defvaluelist.Add(varname, value);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    erg = true;
                }

                this.Tracer.TraceOut();
            }
            catch (Exception e)
            {
                this.Tracer.Exception(TRACE_MODULE.CLIENT, e);
            }

            return erg;
        }
	}
}

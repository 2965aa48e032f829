/*
 * Decodes the reply to the QF command into three RTC dataset variables. The constructor passes the
 * air variable and the single and double variables to the base command. SetCmdData, called with
 * the reply text, looks up each variable and sets it from one bit of the reply byte.
 */
using SELBERO.DTM.BusinessObject;

namespace SELBERO.DTM.Cmds
{
	/// <summary>
	/// Zusammenfassung für UCPROG1QFCmd.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class UCPROG1QFCmd : UCPROG1BaseCmd
	{
		#region members
		/// <summary>
		/// Positions in VarList from which SetCmdData reads the air, single and double variables.
		/// </summary>
		private const int CVARIND_AIR = 0;
		private const int CVARIND_SINGLE = 1;
		private const int CVARIND_DOUBLE = 2;
		#endregion

		#region construction

		public UCPROG1QFCmd(BaseBo bo, SELBERO.DTM.UCPROG1.UCPROG1CMD cmd, int varair, int varsingle, int vardouble) 
			: base(bo, cmd, varair, new int[] { varsingle, vardouble }) 
		{
		}
		#endregion

		#region overrides
		protected override bool SetCmdData(string data)
		{
			bool retVal = false;
			byte bits;

			CWGenericBase.CWGenericDataType air;
			air = Bo.GetObject(CWBaseDefinitions.DATASET.DATASET_RTC, (int) VarList[CVARIND_AIR]);
			CWGenericBase.CWGenericDataType single;
			single = Bo.GetObject(CWBaseDefinitions.DATASET.DATASET_RTC, (int) VarList[CVARIND_SINGLE]);
			CWGenericBase.CWGenericDataType _double;
			_double = Bo.GetObject(CWBaseDefinitions.DATASET.DATASET_RTC, (int) VarList[CVARIND_DOUBLE]);

			/* 
			 * .7 6 5 4 .3 2 1 .0 
			 * . . . . . d s a
			 */ 
			bits = General.ToolFunctions.ToByte(data);
			// A variable that is not found is skipped, and the method returns true either way.
			// Example: a reply byte 0x05 (bits 0 and 2 set) gives air 1, single 0, double 5.
			if (air != null)
				air.Value = (General.Bit.GetBit(bits, 0) == 0x1 ? 1 : 0);
			if (single != null)
				single.Value = (General.Bit.GetBit(bits, 1) == 0x1 ? 2 : 0);
			if (_double != null)
				_double.Value = (General.Bit.GetBit(bits, 2) == 0x1 ? 5 : 0);
			retVal = true;
			return retVal;
		}
		#endregion
	}
}

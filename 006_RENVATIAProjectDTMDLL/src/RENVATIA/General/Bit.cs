/*
 * Static helpers that split and join 16-bit words and 32-bit double words, and that read or set
 * single bits and bit ranges in a byte by shifting and masking. The class holds no state.
 */
namespace SELBERO.DTM.General
{
	/// <summary>
	/// Summary description for Bit.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class Bit
	{
		#region construction
		public Bit()
		{
		}
		#endregion
		#region static members


		/// <summary>
		/// Example: 0x12345678 gives 0x1234 here and 0x5678 from LowWord.
		/// </summary>
		public static int HighWord(long dword)
		{
			return (int) ((((dword) >> 16) & 0xffffL));
		}

		public static int LowWord(long dword)
		{
			return (int) ((((dword) ) & 0xffffL));
		}


		public static byte HighByte(int word)
		{
			return (byte) (((word) >> 8) & 0xff);
		}

		public static byte LowByte(int word)
		{
			return (byte) ((word) & 0xff);
		}

		/// <summary>
		/// Example: high 0x12 and low 0x34 give 0x1234.
		/// </summary>
		public static int MakeWord(byte high, byte low)
		{
			return ((high << 8) + low);
		}

		public static long MakeDWord(int high, int low)
		{
			return (((long) high << 16) + low);
		}

		/// <summary>
		/// ORs bitvalue in at bitpos, so it can set a bit but never clear one that is already set.
		/// </summary>
		public static void PutBit(ref byte data, byte bitpos, byte bitvalue)
		{
			data = (byte) (data | (bitvalue << bitpos));
		}

		/// <summary>
		/// The mask has bitendpos - bitstartpos + 1 low bits. Example: start 2, end 4, value 13
		/// gives mask 7, value 5, and 5 &lt;&lt; 2 = 20 ORed into data. If end is below start, the
		/// mask is 0 and data is unchanged.
		/// </summary>
		public static void PutBitRange(ref byte data, byte bitstartpos, byte bitendpos, byte bitvalue)
		{
			byte bitmask = 0;
			for (int i = 0; i <= bitendpos - bitstartpos; i++)
			{
				bitmask += (byte)(1 << i);
			}
			bitvalue = (byte)(bitvalue & bitmask);
			data = (byte) (data | (bitvalue << bitstartpos));
		}


		public static byte GetBit(byte data, byte bitpos)
		{
			return (byte) ((data >> bitpos) & 0x01);
		}

		/// <summary>
		/// Example: data 0xB4, start 2, end 4 gives 0xB4 &gt;&gt; 2 = 0x2D, and 0x2D masked with 7
		/// gives 5.
		/// </summary>
		public static byte GetBitRange(byte data, byte bitstartpos, byte bitendpos)
		{
			byte bitmask = 0;
			for (int i = 0; i <= bitendpos - bitstartpos; i++)
			{
				bitmask += (byte)(1 << i);
			}
			return (byte) ((data >> bitstartpos) & bitmask);
		}
		#endregion
	}
}

using System;
using System.Collections;
using System.Text;
using SymbianConnectBAL;

namespace SymbianConnector
{
	/// <summary>
	/// Class for commonly used definitions for the Symbian connectivity
	/// communication.
	/// </summary>
	public class ConnTools
	{
		/// <summary>
		/// Write a 32 bit integer value in LSByte first order.
		/// </summary>
		/// <param name="pi_oValue">Value to be written</param>
		/// <param name="pi_oBuffer">Buffer onto which the data should be written</param>
		public static void WriteInt32(System.Int32 pi_oValue, ref ArrayList pi_oBuffer)
		{
			pi_oBuffer.Add((Byte)(pi_oValue & 0x00FF));
			pi_oBuffer.Add((Byte)((pi_oValue & 0x00FF00)>>8));
			pi_oBuffer.Add((Byte)((pi_oValue & 0x00FF0000)>>16));
			// The high mask widens to long, and the shift keeps the top byte correctly for
			// negatives; -1 gives FF FF FF FF.
			pi_oBuffer.Add((Byte)((pi_oValue & 0xFF000000)>>24));
		}

		/// <summary>
		/// Read a 32 bit signed value in LSByte first order from a buffer, and advance the read pointer by 4 bytes.
		/// </summary>
		/// <param name="pio_oBuffer">Byte buffer</param>
		/// <param name="pio_iStartPos">Position in buffer, to be advanced by 4 bytes</param>
		/// <returns></returns>
		public static System.Int32 ReadInt32(ref Byte[] pio_oBuffer, ref int pio_iStartPos)
		{
			// Casting byte 3 after the shift makes values with the top bit set come out negative,
			// so a -1 terminator reads back as -1.
			int res = (int)pio_oBuffer[pio_iStartPos] |
				  (int)(pio_oBuffer[pio_iStartPos + 1] << 8) |
				  (int)(pio_oBuffer[pio_iStartPos + 2] << 16) |
				  (int)(pio_oBuffer[pio_iStartPos + 3] << 24);

			pio_iStartPos += 4;

			return res;
		}

		/// <summary>
		/// Read a 32 bit unsigned value in LSByte first order from a buffer, and advance the read pointer by 4 bytes.
		/// </summary>
		/// <param name="pio_oBuffer">Byte buffer</param>
		/// <param name="pio_iStartPos">Position in buffer, to be advanced by 4 bytes</param>
		/// <returns></returns>
		public static UInt32 ReadUInt32(ref Byte[] pio_oBuffer, ref int pio_iStartPos)
		{
			UInt32 res = (UInt32)pio_oBuffer[pio_iStartPos] |
				((UInt32)pio_oBuffer[pio_iStartPos + 1] << 8) |
				((UInt32)pio_oBuffer[pio_iStartPos + 2] << 16) |
				((UInt32)pio_oBuffer[pio_iStartPos + 3] << 24);

			pio_iStartPos += 4;

			return res;
		}

		/// <summary>
		/// Write a 16 bit integer value in LSByte first order.
		/// </summary>
		/// <param name="pi_iValue">Value to be written</param>
		/// <param name="pi_oBuffer">Buffer onto which data is to be written</param>
		public static void WriteInt16(short pi_oValue, ref ArrayList pi_oBuffer)
		{
			pi_oBuffer.Add((Byte)(pi_oValue & 0x00FF));
			pi_oBuffer.Add((Byte)((pi_oValue & 0x00FF00)>>8));
		}

		/// <summary>
		/// Read a 16 bit signed value in LSByte first order from a buffer and advance read pointer with 2 bytes.
		/// </summary>
		/// <param name="pio_oBuffer">Byte buffer</param>
		/// <param name="pio_iStartPos">Read position in buffer to be advanced between 0 and 2 bytes</param>
		/// <returns></returns>
		public static System.Int16 ReadInt16(ref Byte[] pio_oBuffer, ref int pio_iStartPos)
		{
			// Casting to Int16 restores the sign; bytes FF FF give -1.
			int res = (int)pio_oBuffer[pio_iStartPos] |
					  (int)(pio_oBuffer[pio_iStartPos + 1] << 8);

			pio_iStartPos += 2;

			return (Int16)res;
		}

		/// <summary>
		/// Write a 16 bit unsigned integer value in LSByte first order.
		/// </summary>
		/// <param name="pi_oValue">Value to be written</param>
		/// <param name="pi_oBuffer">Buffer to which data should be written</param>
		public static void WriteUint16(ushort pi_oValue, ref ArrayList pi_oBuffer)
		{
			pi_oBuffer.Add((Byte)(pi_oValue & 0x00FF));
			pi_oBuffer.Add((Byte)((pi_oValue & 0x00FF00)>>8));
		}

		/// <summary>
		/// Read a 16 bit unsigned integer value in LSByte first order from a Byte buffer, and advance the read pointer with 2 bytes.
		/// </summary>
		/// <param name="pio_oBuffer">Byte buffer</param>
		/// <param name="pio_iStartPos">Read position in buffer, to be advanced with 0 to 2 bytes</param>
		/// <returns></returns>
		public static System.UInt16 ReadUint16(ref Byte[] pio_oBuffer, ref int pio_iStartPos)
		{
			int res = (int)pio_oBuffer[pio_iStartPos] |
					  (int)(pio_oBuffer[pio_iStartPos + 1] << 8);

			pio_iStartPos += 2;

			return (UInt16)res;
		}


		/// <summary>
		/// Read an 8 bit signed value from a Byte buffer, and advance the read pointer with 1 byte.
		/// </summary>
		/// <param name="pio_oBuffer">Byte buffer</param>
		/// <param name="pio_iStartPos">Read pointer in buffer, to be advanced with 0 or 1 byte</param>
		/// <returns></returns>
		public static System.Int16 ReadInt8(ref Byte[] pio_oBuffer, ref int pio_iStartPos)
		{
			// The byte is widened without sign, so 0xFF reads as 255, not -1.
			int res = (int)pio_oBuffer[pio_iStartPos];
			pio_iStartPos += 1;

			return (Int16)res;
		}


		/// <summary>
		/// Write an 8 bit signed integer value
		/// </summary>
		/// <param name="pi_oValue">Value to be written</param>
		/// <param name="pi_oBuffer">Buffer to which value should be written</param>
		public static void WriteInt8(System.Int16 pi_oValue, ref ArrayList pi_oBuffer)
		{
			// Only the low byte is written; 300 becomes 44.
			pi_oBuffer.Add((Byte)pi_oValue);
		}


		/// <summary>
		/// Write a DateTime onto a Byte buffer
		/// </summary>
		/// <param name="pi_fNullTime">
		///		Indicate whether to write all date and time parts as 0
		/// </param>
		/// <param name="pi_oDateTime">Value to be written</param>
		/// <param name="pi_oBuffer">Buffer to which data is to be written</param>
		public static void WriteDateTime(bool pi_fNullTime, DateTime pi_oDateTime, ref ArrayList pi_oBuffer)
		{
			// Layout: 2-byte year, then zero-based month and day, hour, minute and second as
			// single bytes; 7 bytes in all.
			if (pi_fNullTime)
			{
				WriteInt16(0, ref pi_oBuffer);
				WriteInt8(0, ref pi_oBuffer);
				WriteInt8(0, ref pi_oBuffer);
				WriteInt8(0, ref pi_oBuffer);
				WriteInt8(0, ref pi_oBuffer);
				WriteInt8(0, ref pi_oBuffer);
			}
			else
			{
				WriteInt16((short)(pi_oDateTime.Year), ref pi_oBuffer);
				// Month and day go out zero-based, so 15 March is sent as 2 and 14.
				WriteInt8((short)(pi_oDateTime.Month - 1), ref pi_oBuffer);
				WriteInt8((short)(pi_oDateTime.Day - 1), ref pi_oBuffer);
				WriteInt8((short)(pi_oDateTime.Hour), ref pi_oBuffer);
				WriteInt8((short)(pi_oDateTime.Minute), ref pi_oBuffer);
				WriteInt8((short)(pi_oDateTime.Second), ref pi_oBuffer);
			}
		}

		/// <summary>
		/// Read an 8 bit ASCII string from buffer and advance pointer to after the string.
		/// </summary>
		/// <param name="pio_oBuffer">Byte buffer</param>
		/// <param name="pio_iBuffOffs">Read pointer in buffer, to be advanced to after the string</param>
		/// <param name="po_sString">String to which the result will be assigned</param>
		public static void ReadASCIIData(ref Byte[] pio_oBuff, ref int pio_iStartPos, out StringBuilder po_sString)
		{
			// Read string length
			UInt16 ui16Len = ConnTools.ReadUint16(ref pio_oBuff, ref pio_iStartPos);
			// Allocate and initialise the new string
			po_sString = new StringBuilder();
			// Length prefix is 16-bit; one byte per character follows.
			po_sString.Length = ui16Len;
			// Copy string contents
			for (int i = 0; i < ui16Len; i++)
			{
				char c = (char)pio_oBuff[pio_iStartPos];
				pio_iStartPos++;
				po_sString[i] = c;
			}
		}

		/// <summary>
		/// Write an 8 bit ASCII string to a Byte buffer.
		/// </summary>
		/// <param name="pi_sString">String to be written</param>
		/// <param name="pio_oBuff">Byte buffer</param>
		public static void WriteASCIIData(string pi_sString, ref ArrayList pio_oBuff)
		{
			// Strings longer than 65535 characters are cut in length by the cast, while the loop
			// writes only that many characters.
			UInt16 ui16Len = (UInt16)pi_sString.Length;

			// Write string length
			WriteUint16(ui16Len, ref pio_oBuff);

			// Copy string contents
			for (int i = 0; i < ui16Len; i++)
				pio_oBuff.Add((Byte)(pi_sString[i]));
		}

		/// <summary>
		/// Read a 16 bit UNICODE string from buffer and advance pointer to after the string.
		/// </summary>
		/// <param name="pio_oBuffer">Byte buffer</param>
		/// <param name="pio_iBuffOffs">Read pointer in buffer, to be advanced to after the string</param>
		/// <param name="po_sString">String to which the result will be assigned</param>
		public static void ReadUNCData(ref Byte[] pio_oBuff, ref int pio_iStartPos, out StringBuilder po_sString)
		{
			// Read string length
			UInt16 ui16Len = ConnTools.ReadUint16(ref pio_oBuff, ref pio_iStartPos);
			// Allocate and initialise the new string
			po_sString = new StringBuilder();
			// The length counts characters; each takes 2 bytes, so a length of 3 consumes 8 bytes
			// with the prefix.
			po_sString.Length = ui16Len;
			// Copy string contents
			for (int i = 0; i < ui16Len; i++)
			{
				UInt16 c = ConnTools.ReadUint16(ref pio_oBuff, ref pio_iStartPos);
				po_sString[i] = System.Convert.ToChar(c);
			}
		}

		/// <summary>
		/// Write an 16 bit UNICODE string to a Byte buffer.
		/// </summary>
		/// <param name="pi_sString">String to be written</param>
		/// <param name="pio_oBuff">Byte buffer</param>
		public static void WriteUNCData(string pi_sString, ref ArrayList pio_oBuff)
		{
			UInt16 ui16Len = (UInt16)pi_sString.Length;

			// Write string length
			WriteUint16(ui16Len, ref pio_oBuff);

			// Copy string contents
			for (int i = 0; i < ui16Len; i++)
				WriteUint16((UInt16)(pi_sString[i]), ref pio_oBuff);
		}

		/// <summary>
		/// Convert an ArrayList to an array of bytes prefixed with the length of the buffer
		/// </summary>
		/// <param name="pi_oBuffer">An ArrayList containing a list of bytes</param>
		/// <returns>The contents of the buffer as a byte array (including the 4-byte length prefix)</returns>
		public static byte[] ToByteArr(ref ArrayList pi_oBuffer)
		{
			// The prefix counts only the payload, not itself: a 9-byte body is sent as 13 bytes
			// beginning 09 00 00 00.
			int iNumBytes = pi_oBuffer.Count;
			Byte[] bArr = new Byte[iNumBytes+4];

			bArr[0] = (byte)((iNumBytes & 0x00FF));
			bArr[1] = (byte)((iNumBytes & 0x00FF00)>>8);
			bArr[2] = (byte)((iNumBytes & 0x00FF0000)>>16);
			bArr[3] = (byte)((iNumBytes & 0xFF000000)>>24);
			for (int i = 0; i < iNumBytes; i++)
				bArr[i+4] = (byte)pi_oBuffer[i];

			return bArr;
		}

	}
}

using System;
using System.Collections.Generic;
using System.Text;

// zPDUTools: the short messages of PDU mode (+CMGF=0) as GSM 03.40 lays them out, in the GSM 7-bit
// alphabet of GSM 03.38 or in UCS2, for ReadSMS and SendSMS.
namespace zPDUTools
{
	/// <summary>
	/// One short message: read from an SMS-DELIVER PDU (or a stored SMS-SUBMIT PDU), or made into an
	/// SMS-SUBMIT PDU. PDUs are hex strings that start with the service centre address, as +CMGR,
	/// +CMGL and +CMGS carry them.
	/// </summary>
	public class PDUMessage
	{
		// GSM 03.38 default alphabet (index = code); 0x1B leads into the extension table
		private const string m_cGSM = "@£$¥èéùìòÇ\nØø\rÅåΔ_ΦΓΛΩΠΨΣΘΞ\u001BÆæßÉ !\"#¤%&'()*+,-./0123456789:;<=>?" +
			"¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿abcdefghijklmnopqrstuvwxyzäöñüà";
		private const string m_cGSMExt = "\f^{}\\[~]|€";
		private static readonly byte[] m_ayGSMExtCodes = { 0x0A, 0x14, 0x28, 0x29, 0x2F, 0x3C, 0x3D, 0x3E, 0x40, 0x65 };
		private const string m_cDigits = "0123456789*#abc";

		public string Number;
		public string Text;
		/// <summary>service centre time stamp (SMS-DELIVER), else DateTime.MinValue</summary>
		public DateTime TimeStamp = DateTime.MinValue;

		/// <summary>
		/// Reads sender (or recipient), time stamp and text of a PDU.
		/// </summary>
		public static PDUMessage Decode(string pi_sPDU)
		{
			PDUMessage oMsg = new PDUMessage();
			byte[] ayData = new byte[pi_sPDU.Length / 2];
			for (int i = 0; i < ayData.Length; i++)
			{
				ayData[i] = Convert.ToByte(pi_sPDU.Substring(2 * i, 2), 16);
			}

			int iPos = ayData[0] + 1;
			int iFirst = ayData[iPos++];
			// SMS-SUBMIT (MTI 01) carries a message reference before the address
			bool fSubmit = (iFirst & 3) == 1;
			if (fSubmit) iPos++;

			oMsg.Number = DecodeAddress(ayData, iPos);
			iPos += 3 + (ayData[iPos] + 1) / 2;		// length, type, digits, then the protocol identifier
			int iDCS = ayData[iPos++];
			if (fSubmit)
			{
				// validity period: none, relative (one octet) or enhanced/absolute (seven)
				int iVPF = (iFirst >> 3) & 3;
				iPos += iVPF == 0 ? 0 : (iVPF == 2 ? 1 : 7);
			}
			else
			{
				oMsg.TimeStamp = new DateTime(2000 + SemiOctet(ayData[iPos]), SemiOctet(ayData[iPos + 1]), SemiOctet(ayData[iPos + 2]),
					SemiOctet(ayData[iPos + 3]), SemiOctet(ayData[iPos + 4]), SemiOctet(ayData[iPos + 5]));
				iPos += 7;
			}

			int iLength = ayData[iPos++];
			int iHeader = (iFirst & 0x40) != 0 ? ayData[iPos] + 1 : 0;
			// general coding group: alphabet in bits 2-3; group F: bit 2 set means 8-bit data
			int iAlphabet = (iDCS & 0xC0) == 0 ? (iDCS >> 2) & 3 : ((iDCS & 0xF0) == 0xF0 ? (iDCS >> 2) & 1 : 0);
			if (iAlphabet == 2)
			{
				oMsg.Text = Encoding.BigEndianUnicode.GetString(ayData, iPos + iHeader, iLength - iHeader);
			}
			else if (iAlphabet == 1)
			{
				oMsg.Text = Encoding.GetEncoding(28591).GetString(ayData, iPos + iHeader, iLength - iHeader);
			}
			else
			{
				oMsg.Text = FromSeptets(ayData, iPos, iLength, (iHeader * 8 + 6) / 7);
			}
			return oMsg;
		}

		/// <summary>
		/// Makes the SMS-SUBMIT PDU for number and text, with the phone's own service centre. Text that
		/// the GSM alphabet holds goes as 7-bit, any other as UCS2.
		/// </summary>
		/// <param name="po_iLength">octets after the service centre address, as +CMGS wants them</param>
		public static string Encode(string pi_sNumber, string pi_sText, out int po_iLength)
		{
			StringBuilder sbDigits = new StringBuilder();
			foreach (char c in pi_sNumber)
			{
				if (m_cDigits.IndexOf(c) > -1 && m_cDigits.IndexOf(c) < 12) sbDigits.Append(c);
			}
			string sDigits = sbDigits.ToString();

			StringBuilder sbPDU = new StringBuilder("000100");
			sbPDU.AppendFormat("{0:X2}{1}", sDigits.Length, pi_sNumber.StartsWith("+") ? "91" : "81");
			sDigits += sDigits.Length % 2 == 1 ? "F" : "";
			for (int i = 0; i < sDigits.Length; i += 2)
			{
				sbPDU.AppendFormat("{0:X}{1:X}", Nibble(sDigits[i + 1]), Nibble(sDigits[i]));
			}

			byte[] aySeptets = ToSeptets(pi_sText);
			if (aySeptets != null)
			{
				byte[] ayPacked = new byte[(aySeptets.Length * 7 + 7) / 8];
				for (int i = 0; i < aySeptets.Length; i++)
				{
					int iBit = i * 7;
					ayPacked[iBit / 8] |= (byte)(aySeptets[i] << (iBit % 8));
					if (iBit % 8 > 1) ayPacked[iBit / 8 + 1] |= (byte)(aySeptets[i] >> (8 - iBit % 8));
				}
				sbPDU.AppendFormat("0000{0:X2}{1}", aySeptets.Length, BitConverter.ToString(ayPacked).Replace("-", ""));
			}
			else
			{
				byte[] ayText = Encoding.BigEndianUnicode.GetBytes(pi_sText);
				sbPDU.AppendFormat("0008{0:X2}{1}", ayText.Length, BitConverter.ToString(ayText).Replace("-", ""));
			}
			po_iLength = sbPDU.Length / 2 - 1;
			return sbPDU.ToString();
		}

		private static string DecodeAddress(byte[] pi_ayData, int pi_iPos)
		{
			int iDigits = pi_ayData[pi_iPos];
			int iType = pi_ayData[pi_iPos + 1] & 0x70;
			if (iType == 0x50)
			{
				// alphanumeric sender: 7-bit text in the semi-octets the length counts
				return FromSeptets(pi_ayData, pi_iPos + 2, iDigits * 4 / 7, 0);
			}
			StringBuilder sbNumber = new StringBuilder(iType == 0x10 ? "+" : "");
			for (int i = 0; i < iDigits; i++)
			{
				int iNibble = (pi_ayData[pi_iPos + 2 + i / 2] >> (i % 2 == 0 ? 0 : 4)) & 0x0F;
				if (iNibble < m_cDigits.Length) sbNumber.Append(m_cDigits[iNibble]);
			}
			return sbNumber.ToString();
		}

		private static int SemiOctet(byte pi_yValue)
		{
			return (pi_yValue & 0x0F) * 10 + (pi_yValue >> 4);
		}

		private static int Nibble(char pi_cDigit)
		{
			return pi_cDigit == 'F' ? 15 : m_cDigits.IndexOf(pi_cDigit);
		}

		/// <summary>
		/// Text of pi_iCount septets packed from pi_iPos on, of which the first pi_iSkip (a user data header) are left out.
		/// </summary>
		private static string FromSeptets(byte[] pi_ayData, int pi_iPos, int pi_iCount, int pi_iSkip)
		{
			StringBuilder sbText = new StringBuilder();
			bool fEscape = false;
			for (int i = pi_iSkip; i < pi_iCount; i++)
			{
				int iBit = i * 7;
				int iCode = pi_ayData[pi_iPos + iBit / 8] >> (iBit % 8);
				if (iBit % 8 > 1) iCode |= pi_ayData[pi_iPos + iBit / 8 + 1] << (8 - iBit % 8);
				iCode &= 0x7F;
				if (fEscape)
				{
					int iExt = Array.IndexOf(m_ayGSMExtCodes, (byte)iCode);
					sbText.Append(iExt > -1 ? m_cGSMExt[iExt] : ' ');
					fEscape = false;
				}
				else if (iCode == 0x1B)
				{
					fEscape = true;
				}
				else
				{
					sbText.Append(m_cGSM[iCode]);
				}
			}
			return sbText.ToString();
		}

		/// <summary>
		/// GSM codes of the text, escapes included, or null when a character is not in the alphabet.
		/// </summary>
		private static byte[] ToSeptets(string pi_sText)
		{
			List<byte> oCodes = new List<byte>();
			foreach (char c in pi_sText)
			{
				int iCode = m_cGSM.IndexOf(c);
				int iExt = m_cGSMExt.IndexOf(c);
				if (iExt > -1)
				{
					oCodes.Add(0x1B);
					oCodes.Add(m_ayGSMExtCodes[iExt]);
				}
				else if (iCode > -1 && iCode != 0x1B)
				{
					oCodes.Add((byte)iCode);
				}
				else
				{
					return null;
				}
			}
			return oCodes.ToArray();
		}
	}
}

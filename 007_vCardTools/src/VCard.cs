/*
 * Reads property values out of the text of a single vCard. The constructor cuts the text into
 * lines, and each public getter picks a property name from m_cTokens and asks GetStringAfter for
 * the first matching line, optionally one that carries a given parameter. The value after the
 * colon then goes through ConvertCharset, which decodes quoted-printable text into the named
 * charset when the line's parameters ask for it. A property that is absent yields null, and no
 * state changes after construction.
 */
using System;
using System.Text;

namespace vCardTools {
	public class vCard {
		public const string m_cVCARDBEGIN      = "BEGIN:VCARD";
		public const string m_cVCARDEND        = "END:VCARD";
		
		/// <summary>
		/// Indexes into m_cTokens, so their order must match that array; for example, m_cNAME 19
		/// selects "N".
		/// </summary>
		public const int m_cLOGO       = 0;
		public const int m_cURL        = 1;
		public const int m_cPHOTO      = 2;
		public const int m_cLABEL      = 3;
		public const int m_cFN         = 4;
		public const int m_cTITLE      = 5;
		public const int m_cSOUND      = 6;
		public const int m_cVERSION    = 7;
		public const int m_cTEL        = 8;
		public const int m_cEMAIL      = 9;
		public const int m_cTZ         = 10;
		public const int m_cGEO        = 11;
		public const int m_cNOTE       = 12;
		public const int m_cBDAY       = 13;
		public const int m_cROLE       = 14;
		public const int m_cREV        = 15;
		public const int m_cUID        = 16;
		public const int m_cKEY        = 17;
		public const int m_cMAILER     = 18;
		public const int m_cNAME       = 19;
		public const int m_cXTENSION   = 20;
		public const int m_cADR        = 21;
		
		/// <summary>
		/// Indexes into m_cParams; ConvertCharset uses them to look up ENCODING and CHARSET.
		/// </summary>
		public const int m_cTYPE      = 0;
		public const int m_cVALUE     = 1;
		public const int m_cENCODING  = 2;
		public const int m_cCHARSET   = 3;
		public const int m_cLANGUAGE  = 4;

		/// <summary>
		/// Indexes into m_cEncoding, in the same order as that array.
		/// </summary>
		public const int m_c7BIT            = 0;  //7bit US-ASCII
		public const int m_c8BIT            = 1;
		public const int m_cQPRINTABLE      = 2;  //Quoted Printable
		public const int m_cBASE64          = 3;  //Base64

		/// <summary>
		/// Indexes into m_cParamtype; index 1 has no constant here.
		/// </summary>
		public const int m_cINLINE            = 0;
		public const int m_cCONTENT           = 2;
		public const int m_cCID               = 3;

		private const int    m_cMAXPARAMS     = 10;
		private const string m_cTOKENSEP      = @":";
		private const string m_cTOKENTYPE     = @";";
		private const string m_cTOKENGROUP    = @".";
		private const string m_cTOKENVALUE    = @"=";
		private const string m_cTOKENEOL      = "\r\n";
		
		public string[] m_cTokens			= {"LOGO","URL","PHOTO","LABEL","FN","TITLE","SOUND","VERSION","TEL","EMAIL","TZ","GEO","NOTE","BDAY",
												"ROLE","REV","UID","KEY","MAILER","N","X-","ADR"};
		public string[] m_cKnowntypes		= {"DOM","INTL","POSTAL","PARCEL","HOME","WORK","PREF","VOICE","FAX","MSG","CELL","PAGER","BBS",
												"MODEM","CAR","ISDN","VIDEO","AOL","APPLELINK","ATTMAIL","CIS","EWORLD","INTERNET","IBMMAIL",
												"MCIMAIL","POWERSHARE","PRODIGY","TLX","X400","GIF","CGM","WMF","BMP","MET","PMB","DIB","PICT",
												"TIFF","PDF","PS","JPEG","QTIME","MPEG","MPEG2","AVI","WAVE","AIFF","PCM","X509","PGP"};
		public string[] m_cParams			= {"TYPE","VALUE","ENCODING","CHARSET","LANGUAGE"};
		public string[] m_cEncoding			= {"7BIT","8BIT","QUOTED-PRINTABLE","BASE64"};
		public string[] m_cParamtype		= {"INLINE","URL","CONTENT-ID","CID"};

		private string[] m_sVCardData = null;

		public vCard(string pi_sVCardData) {
			// The split is on the characters '\r' and '\n' separately, so each CRLF leaves an
			// empty entry between lines; such entries never match a token and are skipped.
			m_sVCardData = pi_sVCardData.Split(m_cTOKENEOL.ToCharArray());
		}

		/// <summary>
		/// Scans lines up to END:VCARD and returns the decoded value of the first line for
		/// pi_sToken whose parameters contain pi_sType, or of the first such line at all when
		/// pi_sType is null; otherwise it returns null. Example: for "N", the line "NOTE:x" has its
		/// first ':' or ';' at 4, not 1, so it is skipped.
		/// </summary>
		private string GetStringAfter(string pi_sToken, string pi_sType, ref string[] po_sParams) {
			bool l_bTypeFound = false;
			po_sParams = null;

			foreach(string l_sLine in m_sVCardData)
				if(! l_sLine.Equals(m_cVCARDBEGIN)) {
					if(l_sLine.Equals(m_cVCARDEND))
						break;

					// The first line whose property name is the token is taken: the token must be
					// followed by ':' or ';', except "X-", which stands for every extension name.
					if(l_sLine.StartsWith(pi_sToken) && (pi_sToken.EndsWith("-") || (l_sLine + m_cTOKENSEP).IndexOfAny((m_cTOKENSEP + m_cTOKENTYPE).ToCharArray()) == pi_sToken.Length)) {
						int l_iStart = pi_sToken.Length;
						int l_iEnd = l_sLine.IndexOf(m_cTOKENSEP, l_iStart);
						if(l_iEnd != -1) {
							// This is the text between the token and the first colon, e.g.
							// ";HOME;VOICE" for "TEL;HOME;VOICE:555", which splits into "", "HOME"
							// and "VOICE". The comparison is exact and case-sensitive, so
							// "TYPE=HOME" does not equal "HOME".
							string l_sTemp = l_sLine.Substring(l_iStart, l_iEnd - l_iStart);
							if(l_sTemp != "") {
								po_sParams = l_sTemp.Split(m_cTOKENTYPE.ToCharArray());
								if(pi_sType != null) {
									foreach(string l_sParam in po_sParams)
										if(l_sParam.Equals(pi_sType))
											l_bTypeFound = true;
									
									// A line that lacks the type is passed over, and the search
									// goes on with later lines.
									if(! l_bTypeFound)
										continue;
								}
							} else	po_sParams = null;
							string l_sValue = l_sLine.Substring(l_iEnd + 1);
							return ConvertCharset(l_sValue, po_sParams);
						}
                    }
				}
			return null;
		}

		/// <summary>
		/// Parameters are split at '=', so only KEY=VALUE entries count, and if ENCODING appears
		/// twice the last one wins. Without a CHARSET parameter the decoded bytes are read as
		/// UTF-8.
		/// </summary>
		private string ConvertCharset(string pi_sValue, string[] pi_sParams) {
			string l_sCharset = "UTF-8";
			bool l_bQuoted = false;
			if(pi_sParams != null && pi_sParams.Length > 0) {
				foreach(string l_sParam in pi_sParams) {
					string[] l_cTemp = l_sParam.Split(m_cTOKENVALUE.ToCharArray());
					if(l_cTemp.Length > 1) {
						// Only a quoted-printable value is decoded; any other value is taken as it is.
						if(l_cTemp[0].Equals(m_cParams[m_cENCODING]))
							l_bQuoted = l_cTemp[1].Equals(m_cEncoding[m_cQPRINTABLE]);
						if(l_cTemp[0].Equals(m_cParams[m_cCHARSET]))
							l_sCharset = l_cTemp[1];
					}
                }
			}
			return l_bQuoted ? ParseBinary(pi_sValue, l_sCharset) : pi_sValue;
		}

		private string ParseBinary(string l_sData, string pi_sEncoding) {
			int l_iFind;
			short l_iNumber;
			string l_sChar;
			int l_iFrom = 0;
			// The loop needs two characters after '=', so a trailing "=" or "=A" is left in place.
			while((l_iFind = l_sData.IndexOf(@"=", l_iFrom)) > -1 && l_iFind + 3 <= l_sData.Length) {
				l_sChar = l_sData.Substring(l_iFind, 3);
				// The two characters after '=' are read as hex, e.g. "=C3" gives 195. Non-hex
				// characters make Convert throw a FormatException.
				l_iNumber = Convert.ToInt16(l_sChar.Substring(1), 16);
				// Replaces the three-character escape with one char whose code is the byte.
				// Resuming at l_iFind + 1 keeps a decoded '=' (from "=3D") from being read again.
				l_sData = l_sData.Remove(l_iFind, 3).Insert(l_iFind, String.Format("{0}",Convert.ToChar(l_iNumber)));
				l_iFrom = l_iFind + 1;
			}
			// Latin-1 maps each char from 0 to 255 to the same byte value, so the string becomes
			// the raw bytes, which the charset then decodes; "=C3=A9" with UTF-8 gives "é". An
			// unknown charset name makes GetEncoding throw.
			return Encoding.GetEncoding(pi_sEncoding).GetString(Encoding.GetEncoding("iso-8859-1").GetBytes(l_sData));
		}

		public string GetVersion() {
			// The array only fills the ref argument; GetStringAfter overwrites it and the getter
			// discards it.
			string[] l_sParam = new string[0];

			return GetStringAfter(m_cTokens[m_cVERSION], null, ref l_sParam);
		}

		public string GetName() {
			string[] l_sParam = new string[0];

			return GetStringAfter(m_cTokens[m_cNAME], null, ref l_sParam);
		}

		/// <summary>
		/// pi_sType must equal a whole parameter, e.g. "CELL".
		/// </summary>
		public string GetPhoneNumber(string pi_sType) {
			string[] l_sParam = new string[0];

			return GetStringAfter(m_cTokens[m_cTEL], pi_sType, ref l_sParam);
		}

		public string GetAddress() {
			string[] l_sParam = new string[0];

			return GetStringAfter(m_cTokens[m_cADR], null, ref l_sParam);
		}

		public string GetEmail() {
			string[] l_sParam = new string[0];

			return GetStringAfter(m_cTokens[m_cEMAIL], null, ref l_sParam);
		}

		/// <summary>
		/// pi_iElement is an index such as m_cEMAIL; values outside 0 to 21 throw
		/// IndexOutOfRangeException.
		/// </summary>
		public string GetElement(int pi_iElement, string pi_sType) {
			string[] l_sParam = new string[0];

			return GetStringAfter(m_cTokens[pi_iElement], pi_sType, ref l_sParam);
		}
	}
}

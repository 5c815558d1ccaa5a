/*
 * Checks vCard parsing against fixed card text: typed phone lookups, missing fields returning
 * null, values kept as written, and quoted-printable values decoded in their named charset.
 */
using vCardTools;
using Xunit;

namespace PhoneControl.Tests
{
	public class vCardTests
	{
		/// <summary>
		/// NOTE comes before N and also begins with N, so the name lookup must match the whole
		/// property name rather than a prefix.
		/// </summary>
		const string Card = "BEGIN:VCARD\r\nVERSION:2.1\r\nNOTE:Calls after 6\r\nN:M=C3=BCller;J=C3=B6rg;CHARSET=UTF-8\r\n"
			+ "TEL;WORK:+49 30 1234\r\nTEL;CELL:0171 5555\r\nEMAIL;INTERNET:a=b@example.org\r\nN;CHARSET=UTF-8;ENCODING=QUOTED-PRINTABLE:M=C3=BCller\r\nEND:VCARD\r\n";

		[Fact]
		public void ReadsTheCardsFields()
		{
			vCard oCard = new vCard(Card);
			Assert.Equal("2.1", oCard.GetVersion());
			Assert.Equal("0171 5555", oCard.GetPhoneNumber("CELL"));
			Assert.Equal("+49 30 1234", oCard.GetPhoneNumber("WORK"));
			Assert.Null(oCard.GetPhoneNumber("FAX"));
			Assert.Null(oCard.GetAddress());
		}

		[Fact]
		public void NameIsNotTakenFromNoteAndPlainValuesStayAsTheyAre()
		{
			vCard oCard = new vCard(Card);
			// The value is returned raw, with its = sequences and the CHARSET text, because this N
			// line has no ENCODING parameter.
			Assert.Equal("M=C3=BCller;J=C3=B6rg;CHARSET=UTF-8", oCard.GetName());
			// The = in the address stays for the same reason.
			Assert.Equal("a=b@example.org", oCard.GetEmail());
		}

		[Fact]
		public void QuotedPrintableIsDecodedInItsCharset()
		{
			vCard oCard = new vCard("BEGIN:VCARD\r\nFN;CHARSET=UTF-8;ENCODING=QUOTED-PRINTABLE:J=C3=B6rg M=C3=BCller\r\nX-ICQ:1234\r\nEND:VCARD");
			// The UTF-8 bytes written as =C3=B6 and =C3=BC decode to ö and ü.
			Assert.Equal("Jörg Müller", oCard.GetElement(vCard.m_cFN, null));
			Assert.Equal("1234", oCard.GetElement(vCard.m_cXTENSION, null));
		}
	}
}

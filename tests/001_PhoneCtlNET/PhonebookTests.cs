/*
 * Starts the program against a phone and checks how phone books reach the name list, the dial
 * buttons, the XML cache files in the program folder and remote clients. Names renders the whole
 * list as name=five slot numbers, so a book compares as one string. Click and oRun.Call invoke the
 * form's private handlers directly. NameSIM gives book 2 a fresh GUID-based name before start, so
 * its cache file cannot clash with other tests or earlier runs. The tests that write that file
 * delete it in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using zControls;
using Xunit;

namespace PhoneControl.Tests
{
	/// <summary>001 phone books: read from the stand-in phone, cached, switched, refreshed and served to remote clients.</summary>
	public class PhonebookTests
	{
		/// <summary>The names in the list, with the numbers of each name's slots (mobile, work, home, fax, other).</summary>
		static string Names(PhoneCtlRun oRun)
		{
			// Each item's ItemObj is a string array whose first five entries are the slots. An
			// empty slot shows as nothing between commas: a name with only a work number gives
			// Name=,+4911,,,.
			zListbox oNames = oRun.Field<zListbox>("lstNames");
			return oRun.Ui(() => string.Join(";", oNames.Items.Cast<zListboxItem>().Select(
				oItem => oItem.Text + "=" + string.Join(",", ((string[])oItem.ItemObj).Take(5)))));
		}

		static void Click(PhoneCtlRun oRun, string sHandler, string sButton)
		{
			oRun.Call(sHandler, oRun.Field<zButton>(sButton), EventArgs.Empty);
		}

		/// <summary>A unique book name for SIM (book 2), so its cache file in the program folder is the test's own.</summary>
		static string NameSIM(PhoneCtlRun oRun, bool fStatic)
		{
			// The N format gives 32 hex digits without dashes, and the T prefix makes the name
			// start with a letter.
			string sName = "T" + Guid.NewGuid().ToString("N");
			XmlElement oSIM = (XmlElement)oRun.Config.SelectSingleNode("descendant::PhoneBookLocation[@id='2']");
			oSIM.SetAttribute("name", sName);
			oSIM.SetAttribute("static", fStatic.ToString().ToLower());
			// Only the path is returned and no file exists yet; callers write the cache there
			// themselves.
			return Path.Combine(Application.StartupPath, "PhoneCtl.PB." + sName + ".xml");
		}

		/// <summary>
		/// This book has one entry whose /W type puts its number in the second slot, so it lists as
		/// ,+4911,,,.
		/// </summary>
		const string m_cCACHED = "<PhoneBook><PhoneBookEntry><Name>Cached Carl</Name><Number>+4911</Number><Type>/W</Type></PhoneBookEntry></PhoneBook>";

		[Fact]
		public void StartupBookIsReadFromThePhoneIntoTheListAndItsCacheFile()
		{
			// The startup book's cache has no book name in its file name. Deleting it first proves
			// that the run writes it anew.
			string sCache = Path.Combine(Application.StartupPath, "PhoneCtl.PB.xml");
			File.Delete(sCache);
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				Assert.Contains("CMD AT+CPBS=\"ME\"", oRun.PhoneLines);
				// The startup book is read with the range 1 to 250, while the SIM book is later
				// read with 1 to 100.
				Assert.Contains("CMD AT+CPBR=1,250", oRun.PhoneLines);
				// The read gives eight names holding twelve numbers spread over their slots,
				// sorted by name.
				Assert.Equal("Anna Alt=+491701234567,+4930123456,,,;Bob Brown=+491729876543,,+4940555123,+4940555124,;" +
					"Carla Cruz=+491761112233,,,,;Dieter Dorn=,+4989765432,,,+4989765433;Eva Engel=+491605554443,,,,;" +
					"Frank Fisher=+441632960123,,,,;Jürgen Jäger=,,+4969123987,,;Zoë Zola=+33612345678,,,,", Names(oRun));

				// a name picked: its numbers on the dial buttons, the buttons without one disabled
				zListbox oNames = oRun.Field<zListbox>("lstNames");
				// Index 1 is the second name, which has a mobile, a home and a fax number.
				oRun.Ui(() => oNames.SelectedIndex = 1);
				string[] asDial = { "btnDialMobile", "btnDialWork", "btnDialHome", "btnDialFax", "btnDialOther" };
				Func<string> oButtons = () => string.Join(",", asDial.Select(s => { zButton o = oRun.Field<zButton>(s); return oRun.Ui(() => o.Text + (o.Enabled ? "" : "-")); }));
				// A disabled button shows as a dash after its text. The result is polled because
				// the buttons update after the selection changes.
				Assert.True(PhoneCtlRun.WaitUntil(() => oButtons() == "+491729876543,-,+4940555123,+4940555124,-"), oButtons());

				DataSet oCache = new DataSet();
				oCache.ReadXml(sCache);
				Assert.Equal("PhoneBook", oCache.DataSetName);
				DataTable oRows = oCache.Tables["PhoneBookEntry"];
				// The cache keeps one row per number, not per name: twelve rows for eight names,
				// each row holding name, number and type suffix.
				Assert.Equal(12, oRows.Rows.Count);
				Assert.Equal("Jürgen Jäger|+4969123987|/H", string.Join("|", oRows.Rows[10].ItemArray));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void StaticBookComesFromItsFileUntilRefreshed()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				string sCache = NameSIM(oRun, true);
				File.WriteAllText(sCache, m_cCACHED);
				try
				{
					oRun.StartPhone();
					oRun.Start();
					// Book 2 is static, so selecting it loads the file written above and sends no
					// CPBS for SIM.
					Click(oRun, "btnPB_Click", "btnPB2");
					Assert.Equal("Cached Carl=,+4911,,,", Names(oRun));
					Assert.DoesNotContain("CMD AT+CPBS=\"SM\"", oRun.PhoneLines);

					// Refresh reads the book from the phone despite the static flag and overwrites
					// the cache file with the result.
					oRun.Call("btnPBRefresh_Click", null, EventArgs.Empty);
					Assert.Contains("CMD AT+CPBR=1,100", oRun.PhoneLines);
					Assert.Equal("Home=,,0301234567,,;Voicemail=+491713300333,,,,", Names(oRun));
					Assert.Contains("<Name>Voicemail</Name>", File.ReadAllText(sCache));
					Assert.Empty(oRun.Exceptions);
				}
				finally
				{
					File.Delete(sCache);
				}
			}
		}

		[Fact]
		public void SymbianPhoneWithoutDeviceKeepsTheCache()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				string sCache = NameSIM(oRun, false);
				File.WriteAllText(sCache, m_cCACHED);
				// IsSymbianOS is added to Communication, and book 2 is made the startup book so
				// that it loads at start.
				XmlElement oSymbian = oRun.Config.CreateElement("IsSymbianOS");
				oSymbian.InnerText = "true";
				oRun.Config.SelectSingleNode("descendant::Communication").AppendChild(oSymbian);
				((XmlElement)oRun.Config.SelectSingleNode("descendant::PhoneBookLocation[@id='2']")).SetAttribute("startup", "true");
				try
				{
					oRun.StartPhone();
					oRun.Start();
					Assert.Equal("Cached Carl=,+4911,,,", Names(oRun));
					// The log line shows that the contacts path found no device, and the program
					// falls back to the cache instead of AT commands.
					Assert.Contains("Symbian contacts: NoDevices", oRun.Log);
					Assert.DoesNotContain("CMD AT+CPBS=\"SM\"", oRun.PhoneLines);
					Assert.Empty(oRun.Exceptions);
				}
				finally
				{
					File.Delete(sCache);
				}
			}
		}

		[Fact]
		public void SwitchingCyclesThroughTheBooksEmptyOneIncluded()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				// A third book with the location RC is inserted after SIM, so the Select button
				// cycles through Phone, SIM, Received and back to Phone.
				XmlElement oReceived = oRun.Config.CreateElement("PhoneBookLocation");
				oReceived.SetAttribute("id", "3");
				oReceived.SetAttribute("name", "Received");
				oReceived.SetAttribute("static", "false");
				oReceived.InnerText = "RC";
				oRun.Config.SelectSingleNode("descendant::Communication").InsertAfter(oReceived, oRun.Config.SelectSingleNode("descendant::PhoneBookLocation[@id='2']"));
				oRun.StartPhone();
				oRun.Start();
				zButton oSelect = oRun.Field<zButton>("btnPBSelect");

				Click(oRun, "btnPBSelect_Click", "btnPBSelect");
				Assert.Equal("SIM", oRun.Ui(() => oSelect.Text));
				// a name without a type suffix dials as mobile
				Assert.Equal("Home=,,0301234567,,;Voicemail=+491713300333,,,,", Names(oRun));
				Click(oRun, "btnPBSelect_Click", "btnPBSelect");
				Assert.Equal("Received", oRun.Ui(() => oSelect.Text));
				// The RC book on the phone has no entries, so the list ends up empty rather than
				// keeping the SIM names.
				Assert.Equal("", Names(oRun));
				Click(oRun, "btnPBSelect_Click", "btnPBSelect");
				Assert.Equal("Phone", oRun.Ui(() => oSelect.Text));
				Assert.StartsWith("Anna Alt=", Names(oRun));
				// Back at Phone, the list shows its first name again. The CPBS for RC proves the
				// empty book was requested from the phone.
				Assert.Contains("CMD AT+CPBS=\"RC\"", oRun.PhoneLines);
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void OneBookHidesTheBookButtons()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				XmlNode oSIM = oRun.Config.SelectSingleNode("descendant::PhoneBookLocation[@id='2']");
				// With book 2 removed only one book remains, and all three book buttons must be
				// hidden.
				oSIM.ParentNode.RemoveChild(oSIM);
				oRun.StartPhone();
				oRun.Start();
				Assert.Equal("False,False,False", string.Join(",", new string[] { "btnPBSelect", "btnPB1", "btnPB2" }.Select(s =>
				{
					zButton o = oRun.Field<zButton>(s);
					return oRun.Ui(() => o.Visible).ToString();
				})));
			}
		}

		[Fact]
		public void RemoteClientGetsAndRefreshesTheBook()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				List<string> oEntries = new List<string>();
				PhoCoInterface oClient = new PhoCoInterface();
				// Entries arrive on the client's thread, so the list is locked while adding to it.
				oClient.PhonebookEntry += (s, e) => { lock (oEntries) oEntries.Add(e.PhoneBook + ":" + e.Name + e.NumberType + "=" + e.Number); };
				oClient.Init(oRun.RemotePort, "127.0.0.1");
				try
				{
					oClient.GetPhonebook("SIM");
					// The SIM book has two entries.
					Assert.True(PhoneCtlRun.WaitUntil(() => oEntries.Count == 2));
					Assert.Equal("SIM:Home/H=0301234567", oEntries[0]);

					// without an id: the first book, read again from the phone
					oClient.RefreshPhonebook();
					// Refresh without an id rereads the first book. Twelve entries added to the
					// two from SIM make fourteen, and the last one is the Phone book's final
					// number.
					Assert.True(PhoneCtlRun.WaitUntil(() => oEntries.Count == 14));
					Assert.Equal("Phone:Zoë Zola/M=+33612345678", oEntries[13]);
					// Two CPBS commands for ME were sent: one at start and one for the refresh.
					Assert.Equal(2, oRun.PhoneLines.Count(s => s == "CMD AT+CPBS=\"ME\""));
				}
				finally
				{
					oClient.Deinit();
				}
			}
		}
	}
}

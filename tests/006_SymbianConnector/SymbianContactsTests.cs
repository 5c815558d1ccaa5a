using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Threading;
using SymbianConnectBAL;
using SymbianConnector;
using Xunit;

namespace PhoneControl.Tests
{
	public class SymbianContactsTests
	{
		/// <summary>
		/// A connected phone's contacts service that answers the requests up to a given number (0: none) and then stops
		/// answering. It answers the open with "database open" and each fetch with a batch of one contact, Anna, mobile 0171 1.
		/// </summary>
		class Phone : BALApplicationAsyncStream, ISCBALDevice, ISCBALDeviceServiceCollection, ISCBALDeviceService
		{
			readonly string m_sId;
			int m_iAnswers;
			byte[] m_bReply = null;

			public Phone(string sId, int iAnswers)
			{
				m_sId = sId;
				m_iAnswers = iAnswers;
			}

			public string Id { get { return m_sId; } }
			public string Manufacturer { get { return "Nokia"; } }
			public string Model { get { return "6630"; } }
			public string ConnectionBearer { get { return "Bluetooth"; } }
			public ISCBALDeviceServiceCollection Services { get { return this; } }
			public ISCBALDeviceService this[object index] { get { return this; } }
			public ISCBALSequentialStream StartServiceOnStream() { return this; }

			// the service's start: answered with 0, "started"
			public override int Read(int count, ref object buf)
			{
				buf = new byte[4];
				return 4;
			}

			public override int Write(object buf)
			{
				// the requests: open database 103, fetch all contacts 111, fetch more 113 (the service's start is none)
				byte[] bRequest = (byte[])buf;
				int iCode = BitConverter.ToInt32(bRequest, 4);
				if ((iCode != 103 && iCode != 111 && iCode != 113) || m_iAnswers-- <= 0)
					return bRequest.Length;
				ArrayList oBody = new ArrayList();
				if (iCode == 103)
				{
					ConnTools.WriteInt32(104, ref oBody);
					ConnTools.WriteInt32(BitConverter.ToInt32(bRequest, 8), ref oBody);
				}
				else
				{
					ConnTools.WriteInt32(114, ref oBody);
					ConnTools.WriteInt32(BitConverter.ToInt32(bRequest, 8), ref oBody);
					ConnTools.WriteInt32(1, ref oBody);
					foreach (object[] aoField in new object[][] { new object[] { 0x1000137C, 0, "Anna" }, new object[] { 0x1000130E, 0x10003E71, "0171 1" } })
					{
						ConnTools.WriteInt32(1, ref oBody);
						ConnTools.WriteInt32((int)aoField[0], ref oBody);
						if ((int)aoField[1] != 0)
							ConnTools.WriteInt32((int)aoField[1], ref oBody);
						ConnTools.WriteInt32(-1, ref oBody);
						ConnTools.WriteInt32(0, ref oBody);
						ConnTools.WriteInt32(0, ref oBody);
						ConnTools.WriteUNCData("", ref oBody);
						ConnTools.WriteUNCData((string)aoField[2], ref oBody);
					}
					ConnTools.WriteInt32(-1, ref oBody);
					ConnTools.WriteInt32(-1, ref oBody);
				}
				m_bReply = ConnTools.ToByteArr(ref oBody);
				return bRequest.Length;
			}

			// the reply's 4-byte length, then its body
			public override void Read(int count)
			{
				if (m_bReply == null)
					return;
				byte[] bPart = new byte[count];
				Array.Copy(m_bReply, count == 4 ? 0 : 4, bPart, 0, count);
				if (count != 4)
					m_bReply = null;
				((OnReadHandler)typeof(BALApplicationAsyncStream).GetField("OnRead", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this))(bPart, 0);
			}
		}

		[Fact]
		public void OpenWithNoDeviceConnectedGivesNoDevices()
		{
			SymbianContacts oContacts = new SymbianContacts();
			Assert.Equal(OpenContactsResult.NoDevices, oContacts.OpenContacts(null));
			Assert.Equal(0, oContacts.ConnectedDevices);
		}

		[Fact]
		public void APhoneThatStopsAnsweringEndsTheOpenAndTheReadInsteadOfWaitingForever()
		{
			// a connector builds the device table anew: the phones are added once both exist
			SymbianContacts oSilent = new SymbianContacts();
			SymbianContacts oContacts = new SymbianContacts();
			SymbianDevice.Devices().Add("1", new SymbianDevice(new Phone("1", 0)));
			SymbianDevice.Devices().Add("2", new SymbianDevice(new Phone("2", 2)));
			try
			{
				// phone 1 answers nothing; the open gives up on it while phone 2 is read
				OpenContactsResult eSilent = OpenContactsResult.DBOpened;
				Thread oOpen = new Thread(delegate() { eSilent = oSilent.OpenContacts("1"); });
				oOpen.IsBackground = true;
				oOpen.Start();

				// phone 2 opens its database and gives a first batch, then stops answering the request for the next
				Assert.Equal(OpenContactsResult.DBOpened, oContacts.OpenContacts("2"));
				DataSet oSet = new DataSet();
				DataTable oTable = oSet.Tables.Add("PB");
				oTable.Columns.Add("Name");
				oTable.Columns.Add("Number");
				oTable.Columns.Add("Type");
				Exception oError = null;
				Thread oRead = new Thread(delegate()
				{
					try
					{
						oContacts.GetContacts(ref oTable);
					}
					catch (Exception oEx)
					{
						oError = oEx;
					}
				});
				oRead.IsBackground = true;
				oRead.Start();

				Assert.True(oRead.Join(60000), "GetContacts still waits for the phone");
				Assert.IsType<TimeoutException>(oError);
				Assert.Equal("Anna", oTable.Rows[0]["Name"]);
				Assert.True(oOpen.Join(10000), "OpenContacts still waits for the phone");
				Assert.Equal(OpenContactsResult.NoService, eSilent);
			}
			finally
			{
				SymbianDevice.Devices().Clear();
			}
		}
	}
}

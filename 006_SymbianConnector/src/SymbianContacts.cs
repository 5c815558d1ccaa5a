using System;
using System.Text;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using SymbianConnectBAL;
using System.Data;

namespace SymbianConnector
{
	/// <summary>
	/// This class handles the communication with a Symbian
	/// device, regarding the contact database. For the moment
	/// this class only implements reading the whole database
	/// to a DataTable, with some limitations.
	/// This class operates synchronous towards the GUI thread.
	/// </summary>
	public class SymbianContacts : SymbianConnectorBase
	{
		public delegate void AddContactHandler(object sender, Contact NewContact);

		public event AddContactHandler AddContact;
		public event EventHandler DBIsOpen;
		public event EventHandler DoEvents;

		#region protocol specific globals
		/// <summary>
		/// Service name sent to the device when the contact stream is started.
		/// </summary>
		private const string m_sCONTACTSVC = "PhoCoPbk";

		/// <summary>
		/// Command and reply codes of the contact protocol; each reply code is the request code
		/// plus one.
		/// </summary>
		private const int m_cCmdNone                     = 100;
		private const int m_cCmdQueryVersion             = 101;
		private const int m_cCmdVersionReply             = 102;
		private const int m_cCmdOpenDatabase             = 103;
		private const int m_cCmdOpenDatabaseReply        = 104;
		private const int m_cCmdFetchAllContacts         = 111;
		private const int m_cCmdFindContacts             = 112;
		private const int m_cCmdFetchMoreContacts        = 113;
		private const int m_cCmdContactsReply            = 114;
		private const int m_cCmdFetchContactsCount       = 115;
		private const int m_cCmdContactsCountReply       = 116;
		private const int m_cCmdFetchContactSet          = 117;
		private const int m_cCmdFetchAllGroups           = 121;
		private const int m_cCmdFetchMoreGroups          = 122;
		private const int m_cCmdGroupsReply              = 123;
		private const int m_cCmdFetchContactsInGroup     = 124;
		private const int m_cCmdContactsInGroupReply     = 125;
		private const int m_cCmdDeleteContact            = 131;
		private const int m_cCmdDeleteGroup              = 132;
		private const int m_cCmdDeleteReply              = 133;
		private const int m_cCmdFetchTemplateFieldInfo   = 140;
		private const int m_cCmdTemplateFieldInfoReply   = 141;
		private const int m_cCmdFetchOwnCardId           = 142;
		private const int m_cCmdOwnCardIdReply           = 143;
		private const int m_cCmdSetOwnCardId             = 144;
		private const int m_cCmdSetOwnCardIdReply        = 145;
		private const int m_cCmdCreateContact            = 150;
		private const int m_cCmdCreateContactReply       = 151;
		private const int m_cCmdCreateGroup              = 152;
		private const int m_cCmdCreateGroupReply         = 153;
		private const int m_cCmdEditContact              = 160;
		private const int m_cCmdEditContactReply         = 161;
		private const int m_cCmdEditGroup                = 162;
		private const int m_cCmdEditGroupReply           = 163;
		private const int m_cCmdEditContactInGroup       = 164;
		private const int m_cCmdEditContactInGroupReply  = 165;
		private const int m_cCmdError                    = 170;
		
		/// <summary>
		/// Terminates field lists in requests and in contact replies.
		/// </summary>
		private const int m_cLastMessage = -1;

		/// <summary>
		/// Steps of 100 ms that OpenContacts and GetContacts wait for the device: 30 s, the
		/// default time of a phone book read over AT commands.
		/// </summary>
		private const int m_cWaitSteps = 300;

		// Storage types
		private const int KStorageTypeText               = 0;
		private const int KStorageTypeStore              = 1;
		private const int KStorageTypeContactItemId      = 2;
		private const int KStorageTypeDateTime           = 3;

		// Field types used in Nokia phones (and maybe other Symbian phones)
		private const int KFirstNameType                 = 0x1000137C;
		private const int KLastNameType                  = 0x1000137D;

		// Fields that may contain multiple separate entries
		private const int KPhoneNumbers					 = 0x1000130E;
		private const int KEMail						 = 0x1000178E;
		private const int KFaxNumbers					 = 0x10001791;

		// Separate entries in the multi-entry fields
		private const int KNumberMobile				     = 0x10003E71;
		private const int KNumberHome					 = 0x100039DB;
		private const int KNumberWork					 = 0x100039DA;
		private const int KNumberFax					 = 0x100039DE;
		private const int KNumberOther					 = 0x10003E72;
		#endregion protocol specific globals


		#region private members
		/// <summary>
		/// Incremented after every request so each message carries a new reference.
		/// </summary>
		private int m_iMsgRef = 1;
		private BALApplicationAsyncStream m_oStream = null;
		/// <summary>
		/// True while the next read is the 4-byte length prefix, false while it is the message
		/// body.
		/// </summary>
		private bool m_fReadLen = false;
		private ArrayList m_oFieldTemplates = new ArrayList();
		private int m_iLastError = 0;
		private bool m_fReadComplete = false;
		private DataTable m_oDataTable = null;
		private bool m_fDBIsOpen = false;

		// Configurable column names
		private string m_sNameField = "Name";
		private string m_sNumberField = "Number";
		private string m_sTypeField = "Type";

		#endregion private members

		public SymbianContacts()
		{
			DBIsOpen += new EventHandler(SymbianContacts_DbIsOpen);
		}

#region public methods
		/// <summary>
		/// Picks the connected device with the given id (the first one when the id is empty),
		/// starts the contacts service on its stream and waits, pumping DoEvents, until the
		/// contact database is open; a device that gives no answer in 30 s gives NoService. Call
		/// it before GetContacts.
		/// </summary>
		public OpenContactsResult OpenContacts(string pi_sDeviceId)
		{
			if (SymbianDevice.Devices().Count == 0)
				return OpenContactsResult.NoDevices;

			SymbianDevice oDevice = null;
			foreach (SymbianDevice oConnected in SymbianDevice.Devices().Values)
				if (oDevice == null && (pi_sDeviceId == null || pi_sDeviceId == "" || oConnected.Id == pi_sDeviceId))
					oDevice = oConnected;
			if (oDevice == null)
				return OpenContactsResult.DeviceNotConnected;

			if (oDevice.StartService(m_sCONTACTSVC, out m_oStream) != SymbianDevice.KErrNone)
				return OpenContactsResult.NoService;
			m_oStream.OnRead += new OnReadHandler(m_oStream_OnRead);
			m_oStream.OnWrite += new OnWriteHandler(m_oStream_OnWrite);

			m_fDBIsOpen = false;
			m_iLastError = 0;
			OpenDatabase(m_oStream, ref m_iMsgRef);
			EventArgs oArgs = new EventArgs();
			int iWait = m_cWaitSteps;
			while (!m_fDBIsOpen && iWait-- > 0)
			{
				if (DoEvents != null)
					DoEvents(this, oArgs);
				Thread.Sleep(100);
			}
			return (m_fDBIsOpen && m_iLastError == 0) ? OpenContactsResult.DBOpened : OpenContactsResult.NoService;
		}

		/// <summary>
		/// Blocks the caller until the device reports no more contacts or an error, pumping
		/// DoEvents every 100 ms, then returns the whole DataSet as XML. A read that has not ended
		/// after 30 s throws a TimeoutException. The table must belong to a DataSet and have the
		/// configured name, number and type columns.
		/// </summary>
		public string GetContacts(ref DataTable pio_oDTDest)
		{
			// If there is no stream, nothing can be read
			if (m_oStream == null)
				return null;

			// Replaces any other subscribers to AddContact, so only the table filler receives
			// contacts.
			AddContact = new AddContactHandler(SymbianContacts_AddContact);
			m_oDataTable = pio_oDTDest;
			m_fReadComplete = false;

			ReadAllContacts(m_oStream, ref m_iMsgRef);

			EventArgs oArgs = new EventArgs();

			// A device that stops answering, or a reply that fails to parse, never ends the read.
			int iWait = m_cWaitSteps;
			while (!m_fReadComplete)
			{
				if (iWait-- == 0)
					throw new TimeoutException("The device did not end the contacts read");
				if (DoEvents != null)
					DoEvents(this, oArgs);
				Thread.Sleep(100);
			}

			return m_oDataTable.DataSet.GetXml();
		}
#endregion public methods
#region protocol specific methods

		/// <summary>
		/// Request: code, reference, then the wanted field type ids ending in -1.
		/// </summary>
		private void OpenDatabase(BALApplicationAsyncStream pi_oStream, ref int pi_iMsgRef)
		{
			ArrayList oBuffer = new ArrayList();

			/* Open contact database: 
				Code "open database" + message reference + requested field types */
			ConnTools.WriteInt32(m_cCmdOpenDatabase, ref oBuffer);
			ConnTools.WriteInt32(pi_iMsgRef++, ref oBuffer);
			ConnTools.WriteInt32(KLastNameType, ref oBuffer);
			ConnTools.WriteInt32(KFirstNameType, ref oBuffer);
			ConnTools.WriteInt32(KPhoneNumbers, ref oBuffer);
			ConnTools.WriteInt32(KEMail, ref oBuffer);
			ConnTools.WriteInt32(KFaxNumbers, ref oBuffer);
			ConnTools.WriteInt32(m_cLastMessage /* = -1 */, ref oBuffer);
			pi_oStream.Write(ConnTools.ToByteArr(ref oBuffer));
			// Every request is followed by a 4-byte read for the reply length prefix.
			m_fReadLen = true;
			pi_oStream.Read(4);
		}

		private void ReadAllContacts(BALApplicationAsyncStream pi_oStream, ref int pi_iMsgRef)
		{
			ArrayList oBuffer = new ArrayList();

			/* Fetch all contacts: 
				Code "fetch all contacts" + message reference + one byte */
			ConnTools.WriteInt32(m_cCmdFetchAllContacts, ref oBuffer);
			ConnTools.WriteInt32(pi_iMsgRef++, ref oBuffer);
			// The trailing byte is part of the request layout.
			ConnTools.WriteInt8(0, ref oBuffer);
			pi_oStream.Write(ConnTools.ToByteArr(ref oBuffer));
			m_fReadLen = true;
			pi_oStream.Read(4);
		}

		private void ReadMoreContacts(BALApplicationAsyncStream pi_oStream, ref int pi_iMsgRef)
		{
			ArrayList oBuffer = new ArrayList();

			/* Fetch more contacts: 
				Code "fetch more contacts" + message reference + one byte */
			ConnTools.WriteInt32(m_cCmdFetchMoreContacts, ref oBuffer);
			ConnTools.WriteInt32(pi_iMsgRef++, ref oBuffer);
			ConnTools.WriteInt8(0, ref oBuffer);
			pi_oStream.Write(ConnTools.ToByteArr(ref oBuffer));
			m_fReadLen = true;
			pi_oStream.Read(4);
		}

		/// <summary>
		/// Request with only code and reference; the reply fills the field template list.
		/// </summary>
		public void ReadFieldTemplates(BALApplicationAsyncStream pi_oStream, ref int pi_iMsgRef)
		{
			ArrayList oBuffer = new ArrayList();

			/* Read template info */
			ConnTools.WriteInt32(m_cCmdFetchTemplateFieldInfo, ref oBuffer);
			ConnTools.WriteInt32(pi_iMsgRef++, ref oBuffer);
			pi_oStream.Write(ConnTools.ToByteArr(ref oBuffer));
			m_fReadLen = true;
			pi_oStream.Read(4);
		}

		private void ServiceRead(int pi_iCode, int pi_iMsgRef, ref Byte[] pio_bBuffer, ref int pio_iReadPos)
		{
			Debug.WriteLine("Code received: " + pi_iCode);
			switch (pi_iCode)
			{
				case m_cCmdVersionReply:
					break;
				case m_cCmdOpenDatabaseReply:
					if (DBIsOpen != null)
						DBIsOpen(this, new EventArgs());
					break;
				// Reads contacts until the record id is negative. A reply with none signals the
				// end; otherwise the next batch is requested, so paging continues until an empty
				// reply.
				case m_cCmdContactsReply:
					bool fOk = true;
					int iNumReturned = 0;
					while (fOk)
					{
						Contact oContact = new Contact();
						// A contact that fails to parse stops the batch, and the last attempted
						// contact is not added.
						fOk = ReadContact(ref pio_bBuffer, ref pio_iReadPos, ref m_oFieldTemplates, ref oContact);
						if (fOk)
						{
							AddContact(this, oContact);
							iNumReturned++;
						}
					}
					if (iNumReturned < 1)
						AddContact(this, null);
					else
						ReadMoreContacts(m_oStream, ref m_iMsgRef);
					break;
				case m_cCmdTemplateFieldInfoReply:
					ReadFieldTemplates(ref pio_bBuffer, ref pio_iReadPos, ref m_oFieldTemplates);
					break;
				// The error code is kept and both waiting paths are released: the null contact
				// ends GetContacts and DBIsOpen lets open-waiters proceed.
				case m_cCmdError:
					m_iLastError = ConnTools.ReadInt32(ref pio_bBuffer, ref pio_iReadPos);
					if (AddContact != null)
						AddContact(this, null);
					if (DBIsOpen != null)
						DBIsOpen(this, new EventArgs());
					break;

				default: // <- For debugging 
					Debug.WriteLine("Unknown Code delivered");
					// Dumps the rest of the body as 32-bit values; trailing bytes shorter than 4
					// are ignored.
					while (pio_iReadPos+4 <= pio_bBuffer.Length)
					{
						int i = ConnTools.ReadInt32(ref pio_bBuffer, ref pio_iReadPos);
						Debug.WriteLine(string.Format("Next 32-bit value {0}", i));
					}
					break;
			}
		}

		/// <summary>
		/// Record layout: contact id (negative ends the batch), then fields until -1. Each field
		/// has an id, type ids ending at a negative value, a mapping, a storage type and, for text,
		/// a label and text.
		/// </summary>
		private bool ReadContact(ref Byte[] pio_oBuff, ref int pio_iBuffOffs, ref ArrayList pio_oTemplateFields, ref Contact pio_oContact)
		{
			int iContactId = ConnTools.ReadInt32(ref pio_oBuff, ref pio_iBuffOffs);
			if (iContactId < 0) 
				return false;
			
			pio_oContact = new Contact(iContactId);

			int iFieldId = ConnTools.ReadInt32(ref pio_oBuff, ref pio_iBuffOffs);

			while (iFieldId != m_cLastMessage)
			{
				ContactField oField = new ContactField(iFieldId);

				int iFieldType = ConnTools.ReadInt32(ref pio_oBuff, ref pio_iBuffOffs);
				while (iFieldType >= 0)
				{
					oField.Type.Add(iFieldType);
					iFieldType = ConnTools.ReadInt32(ref pio_oBuff, ref pio_iBuffOffs);
				}
				oField.Mapping = ConnTools.ReadInt32(ref pio_oBuff, ref pio_iBuffOffs);

				// For the moment we only handle text fields, so skip everything else
				int iStorageType = ConnTools.ReadInt32(ref pio_oBuff, ref pio_iBuffOffs);
				bool fAddField = false;
				// Only text fields are decoded and added. Other storage types carry no parsed
				// payload here, so the next field id is read from the following bytes.
				switch (iStorageType)
				{
					case KStorageTypeText:
						StringBuilder oLabel;
						StringBuilder oText;
						ConnTools.ReadUNCData(ref pio_oBuff, ref pio_iBuffOffs, out oLabel);
						ConnTools.ReadUNCData(ref pio_oBuff, ref pio_iBuffOffs, out oText);
						oField.Label = oLabel.ToString();
						oField.Text = oText.ToString();
						fAddField = true;
						break;

					case KStorageTypeStore:
					case KStorageTypeContactItemId:
					case KStorageTypeDateTime:
						break;
				}
				if (fAddField)
					pio_oContact.Fields.Add(oField);

				iFieldId = ConnTools.ReadInt32(ref pio_oBuff, ref pio_iBuffOffs);
			}

			// Check whether some of the fields has missing field lables
			for (int x = 0; x < pio_oContact.Fields.Count; x++)
			{
				// Assigns the field back unchanged.
				ContactField oField = (ContactField)(pio_oContact.Fields[x]);
				if (oField.Label.Length < 1)
					pio_oContact.Fields[x] = oField;
			}

			return true;
		}

		/// <summary>
		/// Reads templates until the field id is negative; the layout is the same as a contact
		/// field but without storage type or text.
		/// </summary>
		public void ReadFieldTemplates(ref Byte[] pio_bBuffer, ref int pio_iBuffOffs, ref ArrayList pio_oFields)
		{
			/*Each field:
			 *		field id						(32 bit)
			 *		valid field type list			(variable)
			 *		field mapping					(32 bit)
			 *		label						(UNC, variable)
			 */
			int iFieldId = 0;
			while ((iFieldId = ConnTools.ReadInt32(ref pio_bBuffer, ref pio_iBuffOffs)) >= 0)
			{
				ContactField oField = new ContactField(iFieldId);

				int iFieldType = ConnTools.ReadInt32(ref pio_bBuffer, ref pio_iBuffOffs);
				while (iFieldType >= 0)
				{
					oField.Type.Add(iFieldType);
					iFieldType = ConnTools.ReadInt32(ref pio_bBuffer, ref pio_iBuffOffs);
				}
				oField.Mapping = ConnTools.ReadInt32(ref pio_bBuffer, ref pio_iBuffOffs);
				StringBuilder oLabel;
				ConnTools.ReadUNCData(ref pio_bBuffer, ref pio_iBuffOffs, out oLabel);
				oField.Label = oLabel.ToString();
				pio_oFields.Add(oField);
			}
		}

		/// <summary>
		/// Returns the trimmed text of the first field whose first type matches, and also the
		/// second type when pi_iEntryType2 is nonzero; returns null when nothing matches.
		/// </summary>
		private string FindContactEntry(int pi_iEntryType, int pi_iEntryType2, Contact pi_oContact)
		{
			foreach (ContactField oField in pi_oContact.Fields)
				if (pi_iEntryType2 != 0)
				{
					if (oField.Type.Count > 1 && (int)oField.Type[0] == pi_iEntryType && (int)oField.Type[1] == pi_iEntryType2)
						return oField.Text.Trim();
				}
				else
				{
					// A field with an empty type list would throw here.
					if ((int)oField.Type[0] == pi_iEntryType)
						return oField.Text.Trim();
				}

			return null;
		}
#endregion protocol specific methods

#region Event Handlers

		/// <summary>
		/// Two-phase read: a 4-byte length, then a body of that length. A zero or negative length
		/// leaves the flag set and issues no further read.
		/// </summary>
		private void m_oStream_OnRead(object pi_oBuffer, int pi_iError)
		{
			Byte[] oBuff = (Byte[])pi_oBuffer;
			if (m_fReadLen && oBuff.Length >= 4)
			{
				int iOffs = 0;
				int iLen = ConnTools.ReadInt32(ref oBuff, ref iOffs);
				if (iLen > 0)
				{
					m_fReadLen = false;
					m_oStream.Read(iLen);
				}
			}
			else if (!m_fReadLen && oBuff.Length >= 4)
			{
				int iOffs = 0;
				// The body starts with code and reference; parsing continues at offset 8.
				int iCode = ConnTools.ReadInt32(ref oBuff, ref iOffs);
				int iMsgRef = ConnTools.ReadInt32(ref oBuff, ref iOffs);

				ServiceRead(iCode, iMsgRef, ref oBuff, ref iOffs);
			}
		}

		private void m_oStream_OnWrite(int pi_lError)
		{
			if (pi_lError > 0)
				Debug.WriteLine("SymbianConn::OnWrite error: " + pi_lError);
		}

		/// <summary>
		/// Adds one row per number type found and one for the first e-mail, all sharing the joined
		/// first and last name. Contacts without a name are skipped.
		/// </summary>
		private void SymbianContacts_AddContact(object sender, Contact NewContact)
		{
			// NewContact may be null when the read operation has
			// finished. In this case we should stop everything.
			if (NewContact == null)
			{
				m_fReadComplete = true;
				return;
			}

			string sName = null;
			string sNumber = null;
			DataRow oRow = null;
			try
			{
				// Find name
				sName = FindContactEntry(KFirstNameType, 0, NewContact) + " " + FindContactEntry(KLastNameType, 0, NewContact);
				// With only one name part, the space and the empty side are trimmed away; with
				// neither part the name is empty.
				sName = sName.Trim();
				if (sName != "")
				{
					// Find phone numbers
					if ((sNumber = FindContactEntry(KPhoneNumbers, KNumberMobile, NewContact)) != null)
					{
						oRow = m_oDataTable.NewRow();
						oRow[m_sNameField] = sName;
						oRow[m_sNumberField] = sNumber;
						// The type marker tells the kinds apart: /M, /H, /W, /F, /O, and /@ for
						// e-mail.
						oRow[m_sTypeField] = "/M";
						m_oDataTable.Rows.Add(oRow);
					}
					if ((sNumber = FindContactEntry(KPhoneNumbers, KNumberHome, NewContact)) != null)
					{
						oRow = m_oDataTable.NewRow();
						oRow[m_sNameField] = sName;
						oRow[m_sNumberField] = sNumber;
						oRow[m_sTypeField] = "/H";
						m_oDataTable.Rows.Add(oRow);
					}
					if ((sNumber = FindContactEntry(KPhoneNumbers, KNumberWork, NewContact)) != null)
					{
						oRow = m_oDataTable.NewRow();
						oRow[m_sNameField] = sName;
						oRow[m_sNumberField] = sNumber;
						oRow[m_sTypeField] = "/W";
						m_oDataTable.Rows.Add(oRow);
					}
					if ((sNumber = FindContactEntry(KFaxNumbers, KNumberFax, NewContact)) != null)
					{
						oRow = m_oDataTable.NewRow();
						oRow[m_sNameField] = sName;
						oRow[m_sNumberField] = sNumber;
						oRow[m_sTypeField] = "/F";
						m_oDataTable.Rows.Add(oRow);
					}
					if ((sNumber = FindContactEntry(KPhoneNumbers, KNumberOther, NewContact)) != null)
					{
						oRow = m_oDataTable.NewRow();
						oRow[m_sNameField] = sName;
						oRow[m_sNumberField] = sNumber;
						oRow[m_sTypeField] = "/O";
						m_oDataTable.Rows.Add(oRow);
					}

					if ((sNumber = FindContactEntry(KEMail, 0, NewContact)) != null)
					{
						oRow = m_oDataTable.NewRow();
						oRow[m_sNameField] = sName;
						oRow[m_sNumberField] = sNumber;
						oRow[m_sTypeField] = "/@";
						m_oDataTable.Rows.Add(oRow);
					}
				}
			}
			catch (Exception)
			{
				// Any failure while filling the table ends the whole read, not just this contact.
				m_fReadComplete = true;
			}
		}

		private void SymbianContacts_DbIsOpen(object sender, EventArgs e)
		{
			m_fDBIsOpen = true;
			Debug.WriteLine("DB is open");
		}
	#endregion
	}

	/// <summary>
	/// A single field of a contact, or a field template.
	/// </summary>
	public class ContactField
	{
		public int Id;
		/// <summary>
		/// List of type ids; for multi-entry fields the second entry picks the kind, such as mobile
		/// within phone numbers.
		/// </summary>
		public ArrayList Type;
		public int Mapping;
		public string Label;
		public string Text;

		public ContactField(int pi_iId)
		{
			Id = pi_iId;
			Type = new ArrayList();
			Mapping = 0;
			Label = null;
			Text = null;
		}

		public ContactField() : this(0)
		{
		}
	}

	/// <summary>
	/// A contact entry with its list of fields.
	/// </summary>
	public class Contact
	{
		public int Id;
		public ArrayList Fields;

		public Contact(int pi_iId)
		{
			Id = pi_iId;
			Fields = new ArrayList();
		}

		public Contact() : this(0)
		{
		}
	}
}

/*
 * Provides small helper types for a phone-control component. KeyHelper converts between key names
 * and numeric key codes by scanning a fixed table of KeyXlt pairs in order, so the first matching
 * entry wins. PhoneCtlPB holds one phone book's settings and a DataTable of string entries inside
 * its own DataSet. UserActionArgs carries an accept flag to event handlers, and Settings exposes a
 * fixed read-only Type for a designer property grid.
 */
using System;
using System.ComponentModel;
using System.Data;

namespace PhoneCtl.NET
{
public class UserActionArgs : EventArgs
{
	/// <summary>
	/// Set by the only constructor, so the false default is never seen from outside.
	/// </summary>
	public bool ActionAccept = false;

	public UserActionArgs(bool pi_fAccept)
	{
		ActionAccept = pi_fAccept;
	}
}
public class KeyHelper
{
	/// <summary>
	/// Lookups scan this array front to back, so order matters where codes repeat: 0x7C appears as
	/// PIPE and as F13, and 0x2C as COMMA and as SNAPSHOT, so GetNameFromCode returns PIPE and
	/// COMMA for those codes. Every name is upper case and no code is zero.
	/// </summary>
	private	KeyXlt[] m_oKeys = new KeyXlt[]{
		new KeyXlt("PIPE", 0x7C),
		new KeyXlt("COMMA", 0x2C),
		new KeyXlt("LBUTTON", 0x01),
		new KeyXlt("RBUTTON", 0x02),
		new KeyXlt("CANCEL", 0x03),
		new KeyXlt("MBUTTON", 0x04),
		new KeyXlt("BACK", 0x08),
		new KeyXlt("TAB", 0x09),
		new KeyXlt("CLEAR", 0x0C),
		new KeyXlt("RETURN", 0x0D),
		new KeyXlt("SHIFT", 0x10),
		new KeyXlt("CTRL", 0x11),
		new KeyXlt("ALT", 0x12),
		new KeyXlt("PAUSE", 0x13),
		new KeyXlt("CAPITAL", 0x14),
		new KeyXlt("ESCAPE", 0x1B),
		new KeyXlt("SPACE", 0x20),
		new KeyXlt("PRIOR", 0x21),
		new KeyXlt("NEXT", 0x22),
		new KeyXlt("END", 0x23),
		new KeyXlt("HOME", 0x24),
		new KeyXlt("LEFT", 0x25),
		new KeyXlt("UP", 0x26),
		new KeyXlt("RIGHT", 0x27),
		new KeyXlt("DOWN", 0x28),
		new KeyXlt("SELECT", 0x29),
		new KeyXlt("PRINT", 0x2A),
		new KeyXlt("EXECUTE", 0x2B),
		new KeyXlt("SNAPSHOT", 0x2C),
		new KeyXlt("INSERT", 0x2D),
		new KeyXlt("DELETE", 0x2E),
		new KeyXlt("HELP", 0x2F),
		new KeyXlt("STARTKEY", 0x5B),
		new KeyXlt("CONTEXTKEY", 0x5D),
		new KeyXlt("NUMPAD0", 0x60),
		new KeyXlt("NUMPAD1", 0x61),
		new KeyXlt("NUMPAD2", 0x62),
		new KeyXlt("NUMPAD3", 0x63),
		new KeyXlt("NUMPAD4", 0x64),
		new KeyXlt("NUMPAD5", 0x65),
		new KeyXlt("NUMPAD6", 0x66),
		new KeyXlt("NUMPAD7", 0x67),
		new KeyXlt("NUMPAD8", 0x68),
		new KeyXlt("NUMPAD9", 0x69),
		new KeyXlt("MULTIPLY", 0x6A),
		new KeyXlt("ADD", 0x6B),
		new KeyXlt("SEPARATOR", 0x6C),
		new KeyXlt("SUBTRACT", 0x6D),
		new KeyXlt("DECIMAL", 0x6E),
		new KeyXlt("DIVIDE", 0x6F),
		new KeyXlt("F1", 0x70),
		new KeyXlt("F2", 0x71),
		new KeyXlt("F3", 0x72),
		new KeyXlt("F4", 0x73),
		new KeyXlt("F5", 0x74),
		new KeyXlt("F6", 0x75),
		new KeyXlt("F7", 0x76),
		new KeyXlt("F8", 0x77),
		new KeyXlt("F9", 0x78),
		new KeyXlt("F10", 0x79),
		new KeyXlt("F11", 0x7A),
		new KeyXlt("F12", 0x7B),
		new KeyXlt("F13", 0x7C),
		new KeyXlt("F14", 0x7D),
		new KeyXlt("F15", 0x7E),
		new KeyXlt("F16", 0x7F),
		new KeyXlt("F17", 0x80),
		new KeyXlt("F18", 0x81),
		new KeyXlt("F19", 0x82),
		new KeyXlt("F20", 0x83),
		new KeyXlt("F21", 0x84),
		new KeyXlt("F22", 0x85),
		new KeyXlt("F23", 0x86),
		new KeyXlt("F24", 0x87),
		new KeyXlt("NUMLOCK", 0x90),
		new KeyXlt("OEM_SCROLL", 0x91),
		new KeyXlt("VK_BROWSER_BACK", 0xA6),
		new KeyXlt("VK_BROWSER_FORWARD", 0xA7),
		new KeyXlt("VK_BROWSER_REFRESH", 0xA8),
		new KeyXlt("VK_BROWSER_STOP", 0xA9),
		new KeyXlt("VK_BROWSER_SEARCH", 0xAA),
		new KeyXlt("VK_BROWSER_FAVORITES", 0xAB),
		new KeyXlt("VK_BROWSER_HOME", 0xAC),
		new KeyXlt("VK_VOLUME_MUTE", 0xAD),
		new KeyXlt("VK_VOLUME_DOWN", 0xAE),
		new KeyXlt("VK_VOLUME_UP", 0xAF),
		new KeyXlt("VK_MEDIA_NEXT_TRACK", 0xB0),
		new KeyXlt("VK_MEDIA_PREV_TRACK", 0xB1),
		new KeyXlt("VK_MEDIA_STOP", 0xB2),
		new KeyXlt("VK_MEDIA_PLAY_PAUSE", 0xB3),
		new KeyXlt("VK_LAUNCH_MAIL", 0xB4),
		new KeyXlt("VK_LAUNCH_MEDIA_SELECT", 0xB5),
		new KeyXlt("VK_LAUNCH_APP1", 0xB6),
		new KeyXlt("VK_LAUNCH_APP2", 0xB7),
		new KeyXlt("OEM_1", 0xBA),
		new KeyXlt("OEM_PLUS", 0xBB),
		new KeyXlt("OEM_COMMA", 0xBC),
		new KeyXlt("OEM_MINUS", 0xBD),
		new KeyXlt("OEM_PERIOD", 0xBE),
		new KeyXlt("OEM_2", 0xBF),
		new KeyXlt("OEM_3", 0xC0),
		new KeyXlt("OEM_4", 0xDB),
		new KeyXlt("OEM_5", 0xDC),
		new KeyXlt("OEM_6", 0xDD),
		new KeyXlt("OEM_7", 0xDE),
		new KeyXlt("OEM_8", 0xDF),
		new KeyXlt("ICO_F17", 0xE0),
		new KeyXlt("ICO_F18", 0xE1),
		new KeyXlt("OEM102", 0xE2),
		new KeyXlt("ICO_HELP", 0xE3),
		new KeyXlt("ICO_00", 0xE4),
		new KeyXlt("ICO_CLEAR", 0xE6),
		new KeyXlt("OEM_RESET", 0xE9),
		new KeyXlt("OEM_JUMP", 0xEA),
		new KeyXlt("OEM_PA1", 0xEB),
		new KeyXlt("OEM_PA2", 0xEC),
		new KeyXlt("OEM_PA3", 0xED),
		new KeyXlt("OEM_WSCTRL", 0xEE),
		new KeyXlt("OEM_CUSEL", 0xEF),
		new KeyXlt("OEM_ATTN", 0xF0),
		new KeyXlt("OEM_FINNISH", 0xF1),
		new KeyXlt("OEM_COPY", 0xF2),
		new KeyXlt("OEM_AUTO", 0xF3),
		new KeyXlt("OEM_ENLW", 0xF4),
		new KeyXlt("OEM_BACKTAB", 0xF5),
		new KeyXlt("ATTN", 0xF6),
		new KeyXlt("CRSEL", 0xF7),
		new KeyXlt("EXSEL", 0xF8),
		new KeyXlt("EREOF", 0xF9),
		new KeyXlt("PLAY", 0xFA),
		new KeyXlt("ZOOM", 0xFB),
		new KeyXlt("NONAME", 0xFC),
		new KeyXlt("PA1", 0xFD),
		new KeyXlt("OEM_CLEAR", 0xFE)
	};

	public KeyHelper()
	{
	}
	/// <summary>
	/// Upper-cases the argument before an exact comparison, so "f5" and "F5" both give 0x74. A null
	/// argument throws at ToUpper. Returns 0 for an unknown name, which cannot clash with a real
	/// entry because no code in the table is zero.
	/// </summary>
	public short GetCodeFromName(string pi_sKeyName)
	{
		string	l_sKeyName = pi_sKeyName.ToUpper();

		foreach(KeyXlt l_oKeyXlt in m_oKeys)
		{
			if (l_oKeyXlt.KeyName.Equals(l_sKeyName) == true)
			{
				return(l_oKeyXlt.KeyCode);
			}
		}
		return(0);
	}
	/// <summary>
	/// Returns the name of the first entry whose code matches, or null if no entry matches.
	/// </summary>
	public string GetNameFromCode(int pi_iKeyCode)
	{
		foreach(KeyXlt l_oKeyXlt in m_oKeys)
		{
			if (l_oKeyXlt.KeyCode == pi_iKeyCode)
			{
				return(l_oKeyXlt.KeyName);
			}
		}
		return(null);
	}
}
/// <summary>
/// A single name and code pair in the KeyHelper table. The hex literals passed in are constants
/// that fit in a short, so they convert implicitly.
/// </summary>
public class KeyXlt
{
	public string	KeyName;
	public short	KeyCode;

	public KeyXlt(string pi_sKeyName, short	pi_sKeyCode)
	{
		KeyName = pi_sKeyName;
		KeyCode = pi_sKeyCode;
	}
}
public class PhoneCtlPB
{
	public int		Id = 0;
	public string	Name = "Main";
	public string	Location = "ME";
	public int		Timeout = 30;
	/// <summary>
	/// Format string with a {0} slot that GetFilename fills. It must keep that placeholder for the
	/// name suffix to appear.
	/// </summary>
	public string	Filename = "PhoneCtl.PB{0}.xml";
	public DataTable	PBEntries = null;
	public bool		InUse = false;
	public bool		Static = true;
	public bool		ShowTime = false;
	public bool		ShowDate = false;
	public string	Encoding = "UTF-8";
	public bool		Shortcut = true;
	public bool		Sorted = true;
	public string	FolderPath = null;

	public string	PBRead = null;
	public string	PBSelect = null;

	/// <summary>
	/// Holds PBEntries. A DataTable can belong to only one DataSet, so PBEntries must not be added
	/// to another.
	/// </summary>
	private DataSet	m_oDataSet = new DataSet("PhoneBook");

	public PhoneCtlPB()
	{
		PBEntries = new DataTable("PhoneBookEntry");
		m_oDataSet.Tables.Add(PBEntries);
		InitTableColumns();
	}
	/// <summary>
	/// Id 0 fills the slot with an empty string, giving "PhoneCtl.PB.xml". Any other Id inserts a
	/// dot and the Name, so with Name "Main" the result is "PhoneCtl.PB.Main.xml".
	/// </summary>
	public string GetFilename()
	{
		if (Id == 0)
			return(string.Format(Filename, ""));
		return(string.Format(Filename, "." + Name));
	}
	/// <summary>
	/// Adds the Name, Number and Type columns, all strings. The constructor already calls this, and
	/// a second call would throw because the column names already exist.
	/// </summary>
	public void InitTableColumns()
	{
		PBEntries.Columns.Add("Name", System.Type.GetType("System.String"));
		PBEntries.Columns.Add("Number", System.Type.GetType("System.String"));
		PBEntries.Columns.Add("Type", System.Type.GetType("System.String"));
	}
}
public class Settings
{
	public Settings()
	{
	}
	/// <summary>
	/// The Category and Description attributes place this property under "Design" with a help text
	/// in a property grid. Having no setter makes it read-only there.
	/// </summary>
	[CategoryAttribute("Design"), DescriptionAttribute("Gives you an information of what kind this control is. (Read only)")]
	public string Type
	{
		// Always returns "Button", whatever the instance.
		get { return "Button"; }
	}
}
}

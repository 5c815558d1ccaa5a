/*
 * Declares the assembly's shared lookup table and the small public enumerations used elsewhere for
 * mouse direction, the storage state of an SMS, and which event a sound is played on. SMSType and
 * SoundType have explicit values, so they can be stored or compared as numbers.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace PhoneCtl.NET
{
	/// <summary>
	/// Shared lookup table.
	/// </summary>
	internal class SharedTable 
	{
		/// <summary>
		/// Static and shared by every caller in the assembly; nothing here assigns it, so it stays
		/// null until some code stores a Hashtable in it.
		/// </summary>
		internal static Hashtable Entries;
	} 

	#region Miscellaneous Enumerations
	/// <summary>
	/// Direction
	/// </summary>
	public enum MouseDirection 
	{
		/// <summary>
		/// Nothing.
		/// </summary>
		None,
		/// <summary>
		/// Direction Up.
		/// </summary>
		Up,
		/// <summary>
		/// Direction Down.
		/// </summary>
		Down,
		/// <summary>
		/// Direction Left.
		/// </summary>
		Left,
		/// <summary>
		/// Direction Right.
		/// </summary>
		Right,
	};

	/// <summary>
	/// Type of SMS.
	/// </summary>
	public enum SMSType
	{
		/// <summary>
		/// Record Unread
		/// </summary>
		ReceivedUnread = 0, 
		/// <summary>
		/// Record Read
		/// </summary>
		ReceivedRead = 1, 
		/// <summary>
		/// Stored Unsent
		/// </summary>
		StoredUnsent = 2, 
		/// <summary>
		/// Stored Sent
		/// </summary>
		StoredSent = 3
	};

	/// <summary>
	/// Type of sound.
	/// </summary>
	public enum SoundType
	{
		/// <summary>
		/// Sound on call
		/// </summary>
		SndOnCall = 0,
		/// <summary>
		/// Sound on SMS
		/// </summary>
		SndOnSMS = 1,
		/// <summary>
		/// Sound on key
		/// </summary>
		SndOnKey = 2
	};
	#endregion Miscellaneous Enumerations
}

/*
 * Defines plain data carriers for a phone-control component. The EventArgs subclasses are event
 * payloads for phonebook entries, battery, signal quality, a boolean state, initialisation
 * progress, incoming calls and SMS, and remote keys. Each constructor copies its parameters into
 * public fields without checks. BTDevice, BTService, SMS and Phonebook are mutable records whose
 * fields start as null, zero or false until callers fill them.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PhoneControl;

namespace PhoneControl
{
    /// <summary>
    /// Any argument may be null and is stored as given, so handlers must check each string
    /// themselves.
    /// </summary>
    public class PhonebookEntryArgs : EventArgs
    {
        public string PhoneBook = null;
        public string Name = null;
        public string Number = null;
        public string NumberType = null;

        public PhonebookEntryArgs( string _PhoneBook, string _Name, string _Number, string _NumberType )
        {
            PhoneBook = _PhoneBook;
            Name = _Name;
            Number = _Number;
            NumberType = _NumberType;
        }
    }

    public class BatteryStatusArgs : EventArgs
    {
        public int Value = 0;
        public bool Charging = false;

        /// <summary>
        /// Value is stored as given; no range is enforced here, so out-of-range numbers pass
        /// straight through.
        /// </summary>
        public BatteryStatusArgs( int _Value, bool _Charging )
        {
            Value = _Value;
            Charging = _Charging;
        }
    }

    public class SignalQualityArgs : EventArgs
    {
        public int Value = 0;
        public int Bars = 0;

        /// <summary>
        /// Value and Bars are stored independently; nothing here derives one from the other, so the
        /// two can disagree if the caller computes them inconsistently.
        /// </summary>
        public SignalQualityArgs( int _Value, int _Bars )
        {
            Value = _Value;
            Bars = _Bars;
        }
    }

    public class BoolArgs : EventArgs
    {
        public bool State = false;

        public BoolArgs( bool _State ) { State = _State; }
    }

    public class InitDoneArgs : EventArgs
    {
        public int Stage = 0;
        public bool Timedout = false;
        /// <summary>
        /// Stage and Timedout are kept separately, so a handler receives the stage number whether
        /// or not initialisation timed out.
        /// </summary>
        public InitDoneArgs( int _Stage, bool _Timedout )
        {
            Stage = _Stage;
            Timedout = _Timedout;
        }
    }
    public class IncomingCallArgs : EventArgs
    {
        public string Name = null;
        public string Number = null;
        public string Photo = null;

        public IncomingCallArgs( string _Name, string _Number, string _Photo )
        {
            Name = _Name;
            Number = _Number;
            Photo = _Photo;
        }
    }
    public class IncomingSMSArgs : EventArgs
    {
        public string Name = null;
        public string Number = null;
        public string Message = null;
        public string RecvDate = null;
        public string RecvTime = null;

        public IncomingSMSArgs( string _Name, string _Number, string _Message, string _RecvDate, string _RecvTime )
        {
            Name = _Name;
            Number = _Number;
            Message = _Message;
            RecvDate = _RecvDate;
            RecvTime = _RecvTime;
        }
    }
    public class RemoteKeyArgs : EventArgs
    {
        public string Key = null;
        public bool Pressed = false;

        public RemoteKeyArgs(string _Key, bool _Pressed)
        {
            Key = _Key;
            Pressed = _Pressed;
        }
    }

    /// <summary>
    /// ServiceCnt is a separate counter that is not tied to Services, which stays null until
    /// assigned; code filling one must update the other.
    /// </summary>
    public class BTDevice
    {
        public BTService[] Services;
        public string Name = null;
        public string BDA = null;
        public string DevClass = null;
        public bool Paired = false;
        public int ServiceCnt = 0;
    }

    public class BTService
    {
        public string Name = null;
        public string Guid = null;
        public string State = null;
        public int ConnectedPort = 0;
    }

    public class SMS
    {
        public string Sender = null;
        public string Number = null;
        public string SMSDate = null;
        public string SMSTime = null;
        public string Message = null;
        public int Index = 0;
    }

    public class Phonebook
    {
        public string Name = null;
        public bool IsStatic = false;
        public bool IsSorted = false;
        public bool ShowTime = false;
        public bool ShowDate = false;
    }
}

using System.Reflection;

[assembly: AssemblyTitle("PhoneControl.NET")]
[assembly: AssemblyProduct("PhoneControl.NET")]
[assembly: AssemblyVersion("2.0.0.0")]

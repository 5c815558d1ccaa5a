// Stand-in for the licensing library Xheo.Licensing. It always refuses: GetLicense finds no
// licence, so LicenseManager.Validate throws a LicenseException. There is no key, setting or
// other way past it.
using System;
using System.ComponentModel;

namespace Xheo.Licensing
{
	public class ExtendedLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			return null;
		}
	}

	public abstract class ExtendedLicense : License
	{
		public abstract string User { get; }
	}
}

using System;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// Base of the property objects of the controls. zCtlContainer calls TranslatePropName by
	/// reflection with DeclaredOnly, so every concrete class declares its own.
	/// </summary>
	public abstract class zProps : ICloneable
	{
		protected abstract string TranslatePropName(string pi_sPropName);

		protected abstract object Clone();

		object ICloneable.Clone()
		{
			return Clone();
		}
	}
}

using System;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// Properties of a hosted Windows Forms label; they are those of a panel.
	/// </summary>
	public class LabelProps : zPanelProps
	{
		public LabelProps() : base("Label") {}

		protected override string TranslatePropName(string pi_sPropName)
		{
			return base.TranslatePropName(pi_sPropName);
		}
	}
}

using System;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// Properties of a hosted image; they are those of a panel.
	/// </summary>
	public class ImageProps : zPanelProps
	{
		public ImageProps() : base("Image") {}

		protected override string TranslatePropName(string pi_sPropName)
		{
			return base.TranslatePropName(pi_sPropName);
		}
	}
}

/*
 * Holds the editable properties of a list box control for a property-grid designer, extending the
 * panel properties with a selection bar color and image, a click sound and a scroll-button flag.
 * TranslatePropName maps these four property names to their target names and hands every other
 * name to the panel version, so the two levels together cover a list box.
 */
using System;


namespace PhoneCtlDesigner
{
	//************************************************************************************
	public class zListboxProps : zPanelProps
	{
		private System.Drawing.Color m_oSelectbarColor = System.Drawing.Color.FromName("Darkred");
		private string				 m_sOnClickSound = "";
		private zBitmap				 m_oSelectbarImage = null;
		private bool				 m_fShowScrollButtons = true;
		/// <summary>
		/// Reported through Type. The panel base keeps its own type field, which stays "Panel" here
		/// because both constructors call base() with no type.
		/// </summary>
		private string				 m_sType = "Listbox";
		
		
		[System.ComponentModel.CategoryAttribute("Design"), System.ComponentModel.DescriptionAttribute("Gives you an information of what kind this control is. (Read only)")]
		public string Type
		{
			get { return this.m_sType; }
		}


		public zListboxProps() : base() {}
		public zListboxProps(string pi_sType) : base()
		{
			// A null type keeps the default "Listbox" instead of overwriting it.
			if (pi_sType != null)  m_sType = pi_sType;
		}
		
		
		[System.ComponentModel.CategoryAttribute("Other"), System.ComponentModel.EditorAttribute(typeof(PhoneCtlDesigner.zSoundEditor), typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.DescriptionAttribute("Get/set the sound to be played, when a button (prev/next page) is clicked.")]
		public string OnClickSound
		{
			get { return this.m_sOnClickSound; }
			set { this.m_sOnClickSound = value; }
		}

		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set the color that will used to draw the selection bar.")]
		public System.Drawing.Color SelectbarColor
		{
			get { return this.m_oSelectbarColor; }
			set { this.m_oSelectbarColor = value; }
		}
        
		[System.ComponentModel.CategoryAttribute("Appearance"), System.ComponentModel.DescriptionAttribute("Get/set whether the scroll buttons will be drawn or not.")]
		public bool ShowScrollButtons
		{
			get { return this.m_fShowScrollButtons; }
			set { this.m_fShowScrollButtons = value; }
		}
		
		[System.ComponentModel.CategoryAttribute("Skining"), System.ComponentModel.EditorAttribute(typeof(PhoneCtlDesigner.zBitmapEditor), typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.DescriptionAttribute("Get/set the picture that will be set as selection bar when this control is CustomDrawn.")]
		public zBitmap SelectbarImage
		{
			get { return this.m_oSelectbarImage; }
			set { this.m_oSelectbarImage = value; }
		}
		//--------------------------------------------------------------------------------
		protected override string TranslatePropName(string pi_sPropName)
		{
			switch (pi_sPropName)
			{
				// OnClickSound returns an empty string like Id or Code in the panel mapping, and
				// SelectbarImage gets the same leading asterisk as the panel's image properties.
				case "OnClickSound":		return "";
				case "SelectbarColor":		return "SelectBarColor";
				case "SelectbarImage":		return "*SelectbarImage";
				case "ShowScrollButtons":	return "ScrollButtons";
				// Any name not listed here falls through to the panel mapping, which also returns
				// null for names it does not know.
				default:					return base.TranslatePropName(pi_sPropName);
			}
		}
	}
}

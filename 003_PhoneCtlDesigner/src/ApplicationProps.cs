/*
 * Options object whose Category and Description attributes group and explain each property in a
 * PropertyGrid; the initialisers are the defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// The designer's options, edited in frmOptions and kept in PhoneCtlDesigner.Config.xml.
	/// </summary>
	public class ApplicationProps
	{
		[Category("Files"), Description("Store image and sound files below the program folder relative to it.")]
		public bool BuildRelativePath { get; set; } = true;

		[Category("Files"), Description("Read relative file names of a design relative to the program folder.")]
		public bool BuildAbsolutePath { get; set; } = true;

		[Category("Layout"), Description("Move and size the controls on the grid.")]
		public bool UseGrid { get; set; } = true;

		[Category("Layout"), Description("Draw the grid.")]
		public bool ShowGrid { get; set; } = false;

		[Category("Layout"), Description("Grid spacing in pixels.")]
		public Point Grid { get; set; } = new Point(8, 8);

		[Category("View"), Description("Show the preview of the window.")]
		public bool ShowPreview { get; set; } = true;

		[Category("View"), Description("Mark the padding of the window.")]
		public bool ShowPadding { get; set; } = true;

		[Category("Scaling"), Description("Size the design was made for.")]
		public Size OrgSize { get; set; } = new Size(240, 320);

		/// <summary>
		/// With the defaults, 240x320 to 480x640 is a factor of 2 on both axes.
		/// </summary>
		[Category("Scaling"), Description("Size that Scale window scales the design to.")]
		public Size ScaleSize { get; set; } = new Size(480, 640);

		[Category("Files"), Description("Size of the screenshot saved beside the design.")]
		public Size ScreenshotSize { get; set; } = new Size(120, 160);

		public void Copy(ref ApplicationProps pi_oDest)
		{
			// MemberwiseClone copies every field, and they are all bools and structs, so the copy
			// shares nothing with this object. The ref argument is replaced by the new copy,
			// leaving any object it pointed to unchanged.
			pi_oDest = (ApplicationProps)MemberwiseClone();
		}
	}
}

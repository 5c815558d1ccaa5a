/*
 * Drives the PhoneCtlDesigner main form from xUnit tests. Helpers open a copy of a design through
 * the real Open command, select and drag controls, edit properties as the grid does, click menu
 * and toolbar items by caption, and save to a file in a temp folder. Private members are reached
 * through reflection with m_cAll. Dialogs and boxes are answered by a timer that Answer sets up
 * before the action that opens them, because that action blocks until they close. Saved designs
 * are compared by flattening them into "path=value" strings, and one test runs PhoneCtl.NET on a
 * saved design.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using PhoneCtlDesigner;
using Timer = System.Windows.Forms.Timer;
using Xunit;

namespace PhoneControl.Tests
{
	public class DesignerTests : IDisposable
	{
		/// <summary>
		/// Instance members of any visibility, so the form's private fields, methods and handlers
		/// can be reached.
		/// </summary>
		const BindingFlags m_cAll = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		/// <summary>
		/// xUnit makes one instance per test, so each test gets its own folder under a new Guid.
		/// </summary>
		readonly string m_sDir = Path.Combine(Path.GetTempPath(), "designer" + Guid.NewGuid().ToString("N"));
		frmMain m_oMain;
		/// <summary>
		/// Holds only the timer of the latest Answer call.
		/// </summary>
		Timer m_oAnswers;

		// The designer reads its pictures from the entry assembly, which the test domain lacks: the
		// program is started once (and closed by a timer) to become the entry assembly.
		static DesignerTests()
		{
			// ExecuteAssembly runs the program on this thread and returns only after its main
			// window closes, so the timer, started first, is what ends it; the tick stops the
			// timer before closing so it fires once.
			Timer oTimer = new Timer() { Interval = 200 };
			oTimer.Tick += delegate { oTimer.Stop(); Application.OpenForms[0].Close(); };
			oTimer.Start();
			AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(Application.StartupPath, "PhoneCtlDesigner.exe"));
		}

		public DesignerTests()
		{
			Directory.CreateDirectory(m_sDir);
		}

		/// <summary>
		/// m_oMain is set only by Start, so every test must call Start, directly or through Open,
		/// or Dispose throws.
		/// </summary>
		public void Dispose()
		{
			if (m_oAnswers != null) m_oAnswers.Dispose();
			m_oMain.Dispose();
			Directory.Delete(m_sDir, true);
		}

		void Start(params string[] pi_aArgs)
		{
			// pi_aArgs goes to the form's constructor; tests pass "-other" for the other design
			// mode.
			m_oMain = new frmMain(pi_aArgs);
			// the default options, whatever the installation's PhoneCtlDesigner.Config.xml holds
			typeof(frmMain).GetField("m_oAppProps", m_cAll).SetValue(m_oMain, new ApplicationProps());
			m_oMain.Show();
			Application.DoEvents();
		}

		// Answers the next dialogs and message boxes, one by one, with the button of that text.
		void Answer(params string[] pi_aButtons)
		{
			// Each call makes a new timer with its own queue, and tests dispose the previous timer
			// before calling again. Captions are matched with '&' removed, so a button "&Open"
			// answers "Open".
			Queue<string> aAnswers = new Queue<string>(pi_aButtons);
			m_oAnswers = new Timer() { Interval = 100 };
			// Each tick searches every open form except the main one, depth first, for a button
			// with the next caption and clicks at most one; if none is showing yet, a later tick
			// tries again. The timer is never stopped, so ticks after the queue is empty do
			// nothing.
			m_oAnswers.Tick += delegate
			{
				Stack<Control> aControls = new Stack<Control>();
				foreach (Form oForm in Application.OpenForms)
					if (oForm != m_oMain) aControls.Push(oForm);
				while (aControls.Count > 0 && aAnswers.Count > 0)
				{
					Control oControl = aControls.Pop();
					if (oControl is Button && oControl.Text.Replace("&", "") == aAnswers.Peek())
					{
						aAnswers.Dequeue();
						((Button)oControl).PerformClick();
						return;
					}
					foreach (Control oChild in oControl.Controls) aControls.Push(oChild);
				}
			};
			m_oAnswers.Start();
		}

		object Field(string pi_sName) { return typeof(frmMain).GetField(pi_sName, m_cAll).GetValue(m_oMain); }

		/// <summary>
		/// The method is looked up on the object's runtime type, so private members of the control
		/// classes are found too.
		/// </summary>
		object Call(object pi_oObject, string pi_sMethod, params object[] pi_aArgs)
		{
			return pi_oObject.GetType().GetMethod(pi_sMethod, m_cAll).Invoke(pi_oObject, pi_aArgs);
		}

		// Opens a copy of the test design (or of another) in the folder with File/Open.
		void Open(string pi_sDir, string pi_sDesign = "../tests/003_PhoneCtlDesigner/Design.xml")
		{
			Start();
			// The copy is always named Design.xml, which tests rely on when they change and reopen
			// it; pi_sDesign is relative to Application.StartupPath.
			string sFile = Path.Combine(pi_sDir, "Design.xml");
			File.Copy(Path.Combine(Application.StartupPath, pi_sDesign), sFile);
			((OpenFileDialog)Field("dlgOpen")).FileName = sFile;
			// The "Open" answer clicks the file dialog's button, which takes the FileName set
			// above.
			Answer("Open");
			Tool("Open");
		}

		XmlDocument Save()
		{
			string sFile = Path.Combine(m_sDir, "Saved.xml");
			// Pointing m_sCurFile at Saved.xml sends SaveFile there, so the opened Design.xml
			// stays as it was for comparison.
			typeof(frmMain).GetField("m_sCurFile", m_cAll).SetValue(m_oMain, sFile);
			Call(m_oMain, "SaveFile");
			XmlDocument oDoc = new XmlDocument();
			oDoc.Load(sFile);
			return oDoc;
		}

		// Clicks the menu or toolbar item with this caption.
		void Tool(string pi_sCaption)
		{
			// A depth-first search over controls, tool strips and drop-down items; the first item
			// whose caption matches, with '&' removed, is clicked, and a caption nothing has
			// throws ArgumentException.
			Stack<object> aItems = new Stack<object>(new object[] { m_oMain });
			while (aItems.Count > 0)
			{
				object oItem = aItems.Pop();
				// "" + Text turns a null Text into an empty string.
				if (oItem is ToolStripItem && ("" + ((ToolStripItem)oItem).Text).Replace("&", "") == pi_sCaption)
				{
					((ToolStripItem)oItem).PerformClick();
					Application.DoEvents();
					return;
				}
				if (oItem is ToolStrip)
					foreach (ToolStripItem oChild in ((ToolStrip)oItem).Items) aItems.Push(oChild);
				else if (oItem is ToolStripDropDownItem)
					foreach (ToolStripItem oChild in ((ToolStripDropDownItem)oItem).DropDownItems) aItems.Push(oChild);
				// A ToolStrip is itself a Control, so both its items and its child controls are
				// searched.
				if (oItem is Control)
					foreach (Control oChild in ((Control)oItem).Controls) aItems.Push(oChild);
			}
			throw new ArgumentException(pi_sCaption);
		}

		zCtlContainer Control(string pi_sId)
		{
			// The cast keeps a null result null, which tests use with ?? to accept either of two
			// names.
			return (zCtlContainer)Call(m_oMain, "FindControl", pi_sId);
		}

		// Selects the control as a click on it does.
		zCtlContainer Select(string pi_sId)
		{
			zCtlContainer oCtl = Control(pi_sId);
			// The form's own handler does the selecting; with Control held down it adds to the
			// selection, as the align and copy tests use.
			Call(m_oMain, "UserControl_GotFocus", oCtl, EventArgs.Empty);
			return oCtl;
		}

		void Drag(zCtlContainer pi_oCtl, int pi_iX, int pi_iY)
		{
			// Down at (10,10) inside the control, then one move and the release at the offset; the
			// designer snaps the move to its 8 pixel grid, so (17,9) moves by (16,8).
			Call(pi_oCtl, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
			Call(pi_oCtl, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 10 + pi_iX, 10 + pi_iY, 0));
			Call(pi_oCtl, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10 + pi_iX, 10 + pi_iY, 0));
		}

		// Changes a property in the grid as the user does: the grid writes the value, then raises
		// PropertyValueChanged.
		void Edit(string pi_sProperty, object pi_oValue)
		{
			PropertyGrid oGrid = (PropertyGrid)Field("grdProps");
			// Climbs to the root, then searches depth first for the item with this label that has
			// a PropertyDescriptor, which skips category rows; an unknown label empties the stack
			// and Pop throws.
			GridItem oItem = oGrid.SelectedGridItem;
			while (oItem.Parent != null) oItem = oItem.Parent;
			Stack<GridItem> aItems = new Stack<GridItem>(new GridItem[] { oItem });
			while (oItem.Label != pi_sProperty || oItem.PropertyDescriptor == null)
			{
				oItem = aItems.Pop();
				foreach (GridItem oChild in oItem.GridItems) aItems.Push(oChild);
			}
			object oOld = oItem.Value;
			// The value is written first and the handler then gets the old value, so the form can
			// record the change for Undo.
			oItem.PropertyDescriptor.SetValue(oGrid.SelectedObject, pi_oValue);
			Call(m_oMain, "grdProps_PropertyValueChanged", oGrid, new PropertyValueChangedEventArgs(oItem, oOld));
		}

		// Every element, attribute and text of a design as "path=value", elements told apart by id.
		static HashSet<string> Flatten(XmlNode pi_oNode, string pi_sPath, HashSet<string> pi_aSet)
		{
			// Text is recorded under its parent's path, and each element adds its name and id, or
			// "[]" without one; for example <Button id="X"><Caption>Hi</Caption></Button> at the
			// top gives "/Button[X]@id=X" and "/Button[X]/Caption[]=Hi". Declarations and comments
			// are skipped, and same-named elements without id share a path, so the HashSet holds
			// their equal entries once.
			foreach (XmlNode oChild in pi_oNode.ChildNodes)
			{
				if (oChild is XmlText)
					pi_aSet.Add(pi_sPath + "=" + oChild.Value);
				if (!(oChild is XmlElement))
					continue;
				string sPath = pi_sPath + "/" + oChild.Name + "[" + ((XmlElement)oChild).GetAttribute("id") + "]";
				foreach (XmlAttribute oAttribute in oChild.Attributes)
					pi_aSet.Add(sPath + "@" + oAttribute.Name + "=" + oAttribute.Value);
				Flatten(oChild, sPath, pi_aSet);
			}
			return pi_aSet;
		}

		[Fact]
		public void SavingAnOpenedDesignKeepsEveryControlAndProperty()
		{
			Open(m_sDir);
			XmlDocument oIn = new XmlDocument();
			oIn.Load(Path.Combine(m_sDir, "Design.xml"));
			XmlDocument oOut = Save();
			HashSet<string> aOut = Flatten(oOut, "", new HashSet<string>());
			// Only the input's entries must appear in the output; the saved design may hold more.
			foreach (string sEntry in Flatten(oIn, "", new HashSet<string>()))
				Assert.Contains(sEntry, aOut);
			// and every control of VDesigner.CtlConfig.xml
			Assert.Equal(51, oOut.SelectNodes("/PhoneControl/Buttons/Button").Count);
			Assert.Equal(16, oOut.SelectNodes("/PhoneControl/Panels/Panel").Count);
		}

		[Fact]
		public void TheSMSBackgroundIsSavedOnlyWhereTheDesignHasOne()
		{
			// Day.xml has a background image and no SMS background
			Open(m_sDir, "../001_PhoneCtlNET/Designs/Day.xml");
			Assert.Null(Save().SelectSingleNode("//SMSBackgroundImage"));

			string sFile = Path.Combine(m_sDir, "Design.xml");
			XmlDocument oDesign = new XmlDocument();
			oDesign.Load(sFile);
			// Adding the element to the copied Design.xml and opening it again shows the image is
			// written back when the design has one.
			oDesign.SelectSingleNode("//MainWindow").AppendChild(oDesign.CreateElement("SMSBackgroundImage")).InnerText = "Designs/Night.png";
			oDesign.Save(sFile);
			// The first timer is disposed, so only the new one answers.
			m_oAnswers.Dispose();
			Answer("Open");
			Tool("Open");
			Assert.Equal("Designs/Night.png", Save().SelectSingleNode("//SMSBackgroundImage").InnerText);
		}

		[Fact]
		public void AGridEditReachesTheSavedFileAndUndoTakesItBack()
		{
			Open(m_sDir);
			Select("DialMobile");
			// The grid paints its picture, which is not set, as its editor paints it
			PropertyDescriptor oImage = TypeDescriptor.GetProperties(Control("DialMobile").PropertyObject)["Image"];
			using (Bitmap oPaint = new Bitmap(20, 20))
			{
				using (Graphics oGraphics = Graphics.FromImage(oPaint))
					((UITypeEditor)oImage.GetEditor(typeof(UITypeEditor))).PaintValue(oImage.GetValue(Control("DialMobile").PropertyObject), oGraphics, new Rectangle(0, 0, 20, 20));
				// The centre of the painted 20x20 area must be white.
				Assert.Equal(Color.White.ToArgb(), oPaint.GetPixel(10, 10).ToArgb());
			}
			Edit("Caption", "Handy");
			Edit("FillColor", Color.Gold);
			// The caption reaches the zButton inside the container at once, before any save.
			Assert.Equal("Handy", ((zControls.zButton)Control("DialMobile").ContainedControl).Text);
			XmlNode oButton = Save().SelectSingleNode("//Button[@id='DialMobile']");
			Assert.Equal("Handy", oButton["Caption"].InnerText);
			Assert.Equal("Gold", oButton["FillColor"].InnerText);

			Tool("Undo");
			// Undo takes back only the last edit, FillColor, to Red, its value before the edit.
			Assert.Equal(Color.Red, Control("DialMobile").GetProperty("FillColor"));
			// A renamed control in PhoneControl mode keeps the id PhoneControl.NET reads.
			Edit("Id", "Mobile");
			Assert.Equal("DialMobile", Select("DialMobile").GetProperty("Id"));
		}

		[Fact]
		public void OpenKeepsAnUnsavedDesignAndLoadsDesignsWithoutMainWindowOrItsFont()
		{
			Start();
			// With no control selected the edit goes to the window's properties and marks the
			// design unsaved.
			Edit("PaddingTop", 7);
			string sFile = Path.Combine(m_sDir, "Design.xml");
			File.Copy(Path.Combine(Application.StartupPath, "../tests/003_PhoneCtlDesigner/Design.xml"), sFile);
			((OpenFileDialog)Field("dlgOpen")).FileName = sFile;
			// Yes to the save prompt, then Cancel in the save dialog: the new design stays, unsaved
			Answer("Yes", "Cancel", "Open");
			Tool("Open");
			Assert.Null(Field("m_sCurFile"));
			Assert.Equal(7, ((WindowProps)Field("m_oWindowProps")).PaddingTop);
			Assert.True((bool)Field("m_fIsDirty"));

			// Without the window's font PhoneCtl.NET takes Tahoma 20, white; the controls load
			XmlDocument oDesign = new XmlDocument();
			oDesign.Load(sFile);
			XmlNode oMain = oDesign.SelectSingleNode("//MainWindow");
			oMain.RemoveChild(oMain.SelectSingleNode("Font"));
			oDesign.Save(sFile);
			m_oAnswers.Dispose();
			// No to the save prompt for the still unsaved design, then Open in the file dialog and
			// OK on a box the load shows.
			Answer("No", "Open", "OK");
			Tool("Open");
			Assert.Equal(new Point(10, 5), Control("DialMobile").Location);
			WindowProps oWindow = (WindowProps)Field("m_oWindowProps");
			Assert.Equal("Tahoma 20 Regular White", oWindow.Font.OriginalFontName + " " + oWindow.Font.Size + " " + oWindow.Font.Style + " " + oWindow.FontColor.Name);

			// A file without MainWindow loads nothing, and the designer goes on as before
			oDesign.DocumentElement.RemoveChild(oMain);
			oDesign.Save(sFile);
			m_oAnswers.Dispose();
			// Only Open is answered this time, as the checks below read the designer's state
			// afterwards.
			Answer("Open");
			Tool("Open");
			Assert.Equal(Cursors.Default, m_oMain.Cursor);
			PictureBox oPreview = (PictureBox)Field("picPreview");
			oPreview.Image = null;
			// With the preview cleared, Grid must paint it again, which shows the designer still
			// works.
			Tool("Grid");
			Assert.NotNull(oPreview.Image);
		}

		[Fact]
		public void DragKeysNudgeAndAlignMoveTheSelectedControlsAndUndoMovesThemBack()
		{
			Open(m_sDir);
			// a window edit first, while no control is selected
			Edit("PaddingTop", 7);
			zCtlContainer oCtl = Select("DialMobile");
			Drag(oCtl, 17, 9);
			// On the 8 pixel grid: from (10,5) by (16,8)
			Assert.Equal(new Point(26, 13), oCtl.Location);
			Assert.Equal(26, oCtl.GetProperty("Left"));
			Tool("Undo");
			// Undo puts the whole drag back as one step.
			Assert.Equal(new Point(10, 5), oCtl.Location);

			Select("DialMobile");
			// Right and Nudge left cancel, and Down twice with Up once is one step down, moving
			// Top from 5 to 13, by 8.
			foreach (Keys iKey in new Keys[] { Keys.Right, Keys.Down, Keys.Down, Keys.Up })
				Call(m_oMain, "frmMain_KeyUp", m_oMain, new KeyEventArgs(iKey));
			Tool("Nudge left");
			Assert.Equal(new Point(10, 13), oCtl.Location);
			XmlNode oButton = Save().SelectSingleNode("//Button[@id='DialMobile']");
			Assert.Equal("13", oButton.SelectSingleNode("Position[@id='Top']").InnerText);

			// DialMobile (top 13, 30 high) and Dial (top 40, 150 high) line up within the span from
			// the topmost top, as high as the highest of them
			Call(m_oMain, "frmMain_KeyDown", m_oMain, new KeyEventArgs(Keys.Control | Keys.ControlKey));
			Select("Dial");
			Tool("Align bottom");
			// Align bottom: the span runs from 13 and is 150 high, ending at 163, so DialMobile,
			// 30 high, goes to 133 and Dial stays at 13.
			Assert.Equal(new int[] { 133, 13 }, new int[] { oCtl.Top, Control("Dial").Top });
			Tool("Align middle");
			// Align middle: the span's middle is 13 + 75 = 88, so DialMobile goes to 88 - 15 = 73
			// and Dial stays at 13.
			Assert.Equal(new int[] { 73, 13 }, new int[] { oCtl.Top, Control("Dial").Top });
		}
	
		[Fact]
		public void ADesignSavedHereLoadsInPhoneCtlNET()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				// The design is opened from the run's folder, so SaveFile writes Design.xml there.
				Open(oRun.Folder, "../001_PhoneCtlNET/Designs/Day.xml");
				Drag(Select("DialWork"), 0, 16);
				Edit("Caption", "Work!");
				Edit("FillColor", Color.BlueViolet);
				Call(m_oMain, "SaveFile");
				// MakeRelativeUri needs the trailing "/" to treat StartupPath as a folder, and it
				// escapes characters such as spaces, which UnescapeDataString turns back;
				// UseDesign day then names the saved file relative to the program folder.
				oRun.Config.SelectSingleNode("descendant::UseDesign[@id='day']").InnerText = Uri.UnescapeDataString(
					new Uri(Application.StartupPath + "/").MakeRelativeUri(new Uri(Path.Combine(oRun.Folder, "Design.xml"))).ToString());
				oRun.Start();
				zControls.zButton oWork = oRun.Field<zControls.zButton>("btnDialWork");
				// Point formats as {X=70,Y=352}; the dragged button's text, place and fill colour
				// must all come through.
				Assert.Equal("Work!@{X=70,Y=352}@BlueViolet", oRun.Ui(() => oWork.Text + "@" + oWork.Location + "@" + oWork.FillColor.Name));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void TheScreenshotShowsTheControlsInsidePanelsAndIsSavedBesideTheDesign()
		{
			Open(m_sDir);
			Tool("Dial panel");
			Answer("OK");
			Tool("Make screenshot");
			// Dial panel is clicked before the answer is set, so the OK answers a box that Make
			// screenshot opens; Design.jpg is written beside Design.xml.
			using (Bitmap oJpg = new Bitmap(Path.Combine(m_sDir, "Design.jpg")))
				Assert.Equal(new Size(120, 160), oJpg.Size);
			// DialNumber1 (yellow) inside Dial (dark blue)
			Bitmap oScreen = (Bitmap)Call(m_oMain, "DrawScreen", 0, false);
			// Yellow has far more red than blue and dark blue the reverse; the margin of 50 tells
			// them apart.
			Assert.True(oScreen.GetPixel(40, 85).R > oScreen.GetPixel(40, 85).B + 50);
			Assert.True(oScreen.GetPixel(150, 150).B > oScreen.GetPixel(150, 150).R + 50);
		}

		[Fact]
		public void TheZipHoldsTheDesignItsScreenshotImagesAndSoundsBelowTheProgramFolder()
		{
			string sName = "zip" + Guid.NewGuid().ToString("N");
			// The folder is under Application.StartupPath, so the ZIP's entries are named relative
			// to it, starting with sName.
			string sDir = Path.Combine(Application.StartupPath, sName);
			Directory.CreateDirectory(sDir);
			try
			{
				Open(sDir);
				// The sound file only needs to exist, so a few bytes of text serve.
				File.WriteAllText(Path.Combine(sDir, "click.wav"), "RIFF");
				using (Bitmap oImage = new Bitmap(4, 4)) oImage.Save(Path.Combine(sDir, "pic.png"));
				Select("DialMobile");
				Edit("OnClickSound", sDir + "/click.wav");
				Edit("Image", new zBitmap(sDir + "/pic.png"));
				Call(m_oMain, "SaveFile");
				Answer("OK");
				Tool("Build ZIP");
				List<string> aEntries = new List<string>();
				// Build ZIP writes Design.zip in the program folder.
				using (System.IO.Compression.ZipArchive oZip = System.IO.Compression.ZipFile.OpenRead(Path.Combine(Application.StartupPath, "Design.zip")))
					foreach (System.IO.Compression.ZipArchiveEntry oEntry in oZip.Entries) aEntries.Add(oEntry.FullName);
				// Ordinal order puts upper case before lower case, giving Design.jpg, Design.xml,
				// click.wav, pic.png.
				aEntries.Sort(StringComparer.Ordinal);
				Assert.Equal(new string[] { sName + "/Design.jpg", sName + "/Design.xml", sName + "/click.wav", sName + "/pic.png" }, aEntries);
			}
			finally
			{
				// Runs even when an assertion fails, so no folder or ZIP is left in the program
				// folder.
				Directory.Delete(sDir, true);
				File.Delete(Path.Combine(Application.StartupPath, "Design.zip"));
			}
		}

		[Fact]
		public void ExportWritesTheFourPicturesAndFollowsTheProviderToItsMessage()
		{
			// A button and a label in "-other" mode; up to three OK answers take the boxes the
			// export shows.
			Start("-other");
			Tool("Button");
			Tool("Label");
			typeof(frmMain).GetField("m_sCurFile", m_cAll).SetValue(m_oMain, Path.Combine(m_sDir, "Skin.xml"));
			Answer("OK", "OK", "OK");
			Tool("Export skin");
			// Each of the four state pictures, Skin_off, Skin_empty, Skin_on and Skin_down, must
			// be as large as pnlWindow.
			foreach (string sState in new string[] { "off", "empty", "on", "down" })
				using (Bitmap oImage = new Bitmap(Path.Combine(m_sDir, "Skin_" + sState + ".png")))
					Assert.Equal(m_oMain.Controls.Find("pnlWindow", true)[0].Size, oImage.Size);
		}

		[Fact]
		public void CopyAndPasteMakeANewControlWithTheSameProperties()
		{
			Start("-other");
			Tool("Button");
			Edit("Caption", "Twin");
			// 40 is a multiple of the grid step of 8, so the drag moves by exactly (40,40).
			Drag(Control("zButton1"), 40, 40);
			Tool("Copy");
			Tool("Paste");
			zCtlContainer oCopy = Control("zButton2");
			Assert.Equal("Twin", oCopy.GetProperty("Caption"));
			// The paste places the copy at (0,0), leaves zButton1 where it was and moves the
			// selection to the copy.
			Assert.Equal(new Point(0, 0), oCopy.Location);
			Assert.Equal(new Point(40, 40), Control("zButton1").Location);
			Assert.True(oCopy.Selected && !Control("zButton1").Selected);
		}

		[Fact]
		public void TheLabelAndImageOfAnotherDesignResizeAndCopy()
		{
			Start();
			string sFile = Path.Combine(m_sDir, "Other.xml");
			// A design of another kind, with root Other, one Label and one Image, written straight
			// into the test folder.
			File.WriteAllText(sFile, "<Other><MainWindow size=\"320,240\"/><Controls>"
				+ "<Control type=\"Label\" show=\"True\" id=\"Note\" vtype=\"Label\"><Caption>Note</Caption><Position id=\"Left\">8</Position><Position id=\"Top\">8</Position></Control>"
				+ "<Control type=\"Image\" show=\"True\" id=\"Logo\" vtype=\"Image\"><Position id=\"Left\">8</Position><Position id=\"Top\">80</Position><Size id=\"Width\">64</Size><Size id=\"Height\">32</Size></Control>"
				+ "</Controls></Other>");
			((OpenFileDialog)Field("dlgOpen")).FileName = sFile;
			Answer("Open");
			Tool("Open");

			// The image's bottom right handle, dragged by (16,8), then the image itself
			zCtlContainer oLogo = Select("Logo");
			// (62,30) is 2 pixels inside the bottom right corner of the 64x32 image, and moving by
			// (16,8) makes it 80x40.
			Call(oLogo, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 62, 30, 0));
			Call(oLogo, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 78, 38, 0));
			Call(oLogo, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 78, 38, 0));
			Assert.Equal(new Size(80, 40), oLogo.Size);
			Assert.Equal(80, oLogo.GetProperty("Width"));
			Drag(oLogo, 16, 8);
			// The drag then takes the image from (8,80) to (24,88), keeping its new size.
			Assert.Equal(new Rectangle(24, 88, 80, 40), oLogo.Bounds);

			Select("Note");
			Call(m_oMain, "frmMain_KeyDown", m_oMain, new KeyEventArgs(Keys.Control | Keys.ControlKey));
			Select("Logo");
			Tool("Copy");
			Tool("Paste");
			// The copies are named after the originals with a number, and either 3 or 4 is
			// accepted.
			zCtlContainer oNote = Control("Note3") ?? Control("Note4"), oImage = Control("Logo3") ?? Control("Logo4");
			Assert.Equal("Note", ((Label)oNote.ContainedControl).Text);
			Assert.Equal(new Size(80, 40), oImage.Size);
			Assert.True(oNote.Selected && oImage.Selected && !Control("Note").Selected);

			// saved and opened again, the label and the image come back
			Save();
			((OpenFileDialog)Field("dlgOpen")).FileName = Path.Combine(m_sDir, "Saved.xml");
			m_oAnswers.Dispose();
			// Open in the file dialog, then OK on a box the load shows.
			Answer("Open", "OK");
			Tool("Open");
			Assert.Equal("Note", ((Label)Control("Note").ContainedControl).Text);
			Assert.Equal(new Size(80, 40), Control("Logo").Size);
		}

		[Fact]
		public void ScaleWindowScalesTheWindowAndTheControlsAndTheSavedDesign()
		{
			Open(m_sDir);
			ApplicationProps oProps = (ApplicationProps)Field("m_oAppProps");
			oProps.OrgSize = new Size(320, 240);
			oProps.ScaleSize = new Size(640, 360);
			Answer("Yes");
			Tool("Scale window");
			Assert.Equal(new Size(640, 360), m_oMain.Controls.Find("pnlWindow", true)[0].Size);
			// (10,5) 60x30 by 2 and 1.5
			Rectangle oBounds = Control("DialMobile").Bounds;
			Assert.Equal(new Point(20, 8), oBounds.Location);
			Assert.Equal(120, oBounds.Width);
			Assert.InRange(oBounds.Height, 44, 45);
			// The contained control follows the container's new size.
			Assert.Equal(oBounds.Size, ((Control)Control("DialMobile").ContainedControl).Size);
			XmlNode oButton = Save().SelectSingleNode("//Button[@id='DialMobile']");
			Assert.Equal("20", oButton.SelectSingleNode("Position[@id='Left']").InnerText);
			Assert.Equal(oBounds.Height.ToString(), oButton.SelectSingleNode("Size[@id='Height']").InnerText);
			// The saved font size is scaled too.
			Assert.Equal("12", oButton.SelectSingleNode("Font/Size").InnerText);
		}
	}
}

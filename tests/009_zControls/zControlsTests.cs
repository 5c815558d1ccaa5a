/*
 * Tests the zControls settings helper and the owner-drawn controls on real, shown forms. Send, Key
 * and Click hand keyboard and mouse messages straight to a control's message handling.
 * Application.DoEvents then runs the pending paint, event and timer work between steps. ShowList
 * builds the twelve-entry list the list tests start from. Drawing is checked by copying the screen
 * and sampling pixels, and fading by pumping messages until the panel's values settle.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using zControls;
using Xunit;

namespace PhoneControl.Tests
{
	public class zControlsTests
	{
		/// <summary>
		/// Returns the root element of the given XML text, for use as a settings node.
		/// </summary>
		static XmlNode Node(string pi_sXml)
		{
			XmlDocument oDoc = new XmlDocument();
			oDoc.LoadXml(pi_sXml);
			return oDoc.DocumentElement;
		}

		// Hands a window message to the control as the message loop does: PreProcessMessage
		// (dialog keys, IsInputKey), then WndProc.
		static void Send(Control pi_oCtl, int pi_iMsg, int pi_iWParam, int pi_iX, int pi_iY)
		{
			// The y coordinate goes in the high 16 bits and x in the low ones: x 20 and y 2 make
			// 0x00020014.
			Message oMsg = Message.Create(pi_oCtl.Handle, pi_iMsg, (IntPtr)pi_iWParam, (IntPtr)((pi_iY << 16) | pi_iX));
			// Only messages below 0x200, the ones Key sends, go through PreProcessMessage, so
			// dialog keys are handled there first. Click's messages go straight to WndProc. A true
			// result means the key was used up and WndProc must not see it.
			if (pi_iMsg < 0x200 && pi_oCtl.PreProcessMessage(ref oMsg))
				return;
			// WndProc is protected, so it is invoked through reflection on Control.
			typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pi_oCtl, new object[] { oMsg });
			// Lets any invalidation or event the message caused be handled before the test checks
			// the result.
			Application.DoEvents();
		}

		static void Key(Control pi_oCtl, Keys pi_iKey)
		{
			// A press message, then a release message for the same key code.
			Send(pi_oCtl, 0x100, (int)pi_iKey, 0, 0);
			Send(pi_oCtl, 0x101, (int)pi_iKey, 0, 0);
		}

		static void Click(Control pi_oCtl, int pi_iX, int pi_iY)
		{
			// A press with wParam 1, then a release with 0, both at the same point in client
			// coordinates.
			Send(pi_oCtl, 0x201, 1, pi_iX, pi_iY);
			Send(pi_oCtl, 0x202, 0, pi_iX, pi_iY);
		}

		// A shown form with a list of twelve entries, six lines high, added in reverse order.
		static zListbox ShowList(Form pi_oForm)
		{
			zListbox oList = new zListbox(10, 10, 200, 10);
			// Sets the height to exactly six lines of the list's font.
			oList.Height = 6 * oList.Font.Height;
			// Items are added from 12 down to 1, so the list starts in reverse order and sorting
			// has work to do.
			for (int i = 12; i >= 1; i--)
				oList.Items.Add(new zListboxItem("Entry " + i.ToString("00")));
			pi_oForm.Controls.Add(oList);
			// A second focusable control on the form gives focus somewhere else to go, so the
			// tests can check that arrow keys keep focus in the list.
			pi_oForm.Controls.Add(new zButton(220, 10, 60, 20, "Other"));
			pi_oForm.Show();
			oList.Focus();
			Application.DoEvents();
			return oList;
		}

		[Fact]
		public void ApplySettingReadsElementsAndAttributesAndLeavesTheValueWithoutNode()
		{
			zTools oTools = new zTools();
			string sVal = "keep";
			int iVal = 5;
			short iShort = 0;
			bool fVal = false;
			float dVal = 0;

			// With no node, ApplySetting returns null and leaves the value untouched.
			Assert.Null(oTools.ApplySetting(null, ref sVal));
			Assert.Null(oTools.ApplySetting(null, ref iVal));
			Assert.Equal("keep", sVal);
			Assert.Equal(5, iVal);

			XmlNode oAttr = Node("<Radius adjustX=\"12\">x</Radius>").Attributes.GetNamedItem("adjustX");
			// An attribute node works like an element: its text is parsed into the value and the
			// node itself is returned.
			Assert.Same(oAttr, oTools.ApplySetting(oAttr, ref iVal));
			oTools.ApplySetting(oAttr, ref iShort);
			oTools.ApplySetting(Node("<CustomDrawn>True</CustomDrawn>"), ref fVal);
			Assert.Equal(12, iVal);
			Assert.Equal(12, iShort);
			Assert.True(fVal);
			// Both a comma and a dot are accepted as the decimal separator: "10,5" gives 10.5 and
			// "8.25" gives 8.25.
			oTools.ApplySetting(Node("<Size>10,5</Size>"), ref dVal);
			Assert.Equal(10.5f, dVal);
			oTools.ApplySetting(Node("<Size>8.25</Size>"), ref dVal);
			Assert.Equal(8.25f, dVal);
		}

		[Fact]
		public void ApplySettingThrowsOnBadTextAndKeepsTheValue()
		{
			zTools oTools = new zTools();
			int iVal = 5;
			bool fVal = true;
			// Text that does not parse throws FormatException, and the variable keeps its old
			// value.
			Assert.Throws<FormatException>(() => oTools.ApplySetting(Node("<Top>abc</Top>"), ref iVal));
			Assert.Throws<FormatException>(() => oTools.ApplySetting(Node("<Visible>yes</Visible>"), ref fVal));
			Assert.Equal(5, iVal);
			Assert.True(fVal);
		}

		[Fact]
		public void ListSelectionSortingAndSelectedIndexChanged()
		{
			using (Form oForm = new Form())
			{
				zListbox oList = ShowList(oForm);
				int iEvents = 0;
				oList.SelectedIndexChanged += delegate { iEvents++; };

				// Sorting by text turns the reversed list into Entry 01 through Entry 12 and
				// leaves nothing selected.
				oList.Items.Sort(new zListboxSorter());
				Assert.Equal("Entry 01", oList.Items[0].Text);
				Assert.Null(oList.SelectedItem);

				zListboxItem oItem = oList.Items[3];
				Assert.True(oList.Items.Contains(oItem));
				// Contains compares by reference, so a new item with equal text is not found.
				Assert.False(oList.Items.Contains(new zListboxItem("Entry 01")));
				Assert.Equal(12, oList.Items.Count);
				oList.SelectedIndex = oList.Items.IndexOf(oItem);
				Assert.Same(oItem, oList.SelectedItem);
				// setting the same index again raises the event again
				oList.SelectedIndex = 3;
				Assert.Equal(2, iEvents);

				// Valid indexes run from 0 to Count - 1, so 12 is one past the end.
				Assert.Throws<ArgumentOutOfRangeException>(() => oList.SelectedIndex = 12);
				oList.Items.Clear();
				// Clearing resets the selection to -1; with no items, even index 0 is out of
				// range.
				Assert.Equal(-1, oList.SelectedIndex);
				Assert.Throws<ArgumentOutOfRangeException>(() => oList.SelectedIndex = 0);
			}
		}

		[Fact]
		public void ListKeysAndPagingMoveTheSelectionWithinTheItems()
		{
			using (Form oForm = new Form())
			{
				zListbox oList = ShowList(oForm);
				int iEvents = 0;
				oList.SelectedIndexChanged += delegate { iEvents++; };

				// The first Down selects item 0 from no selection, and the second moves to item 1.
				Key(oList, Keys.Down);
				Key(oList, Keys.Down);
				Assert.Equal(1, oList.SelectedIndex);
				Assert.True(oList.Focused);
				// PageDown moves by the six visible lines: 1 + 6 = 7. The next PageDown stops at
				// the last item, 11.
				Key(oList, Keys.PageDown);
				Assert.Equal(7, oList.SelectedIndex);
				Key(oList, Keys.PageDown);
				Key(oList, Keys.Down);
				Assert.Equal(11, oList.SelectedIndex);
				// Four changes: two Downs and two PageDowns. The Down at the last item changes
				// nothing and raises nothing.
				Assert.Equal(4, iEvents);
				Key(oList, Keys.Up);
				Assert.Equal(10, oList.SelectedIndex);
				// PageUp moves six lines up: 10 - 6 = 4.
				oList.PageUp();
				Assert.Equal(4, oList.SelectedIndex);
				// Home goes to 0, Up at 0 stays there, and End goes to the last item, 11.
				Key(oList, Keys.Home);
				Key(oList, Keys.Up);
				Assert.Equal(0, oList.SelectedIndex);
				Key(oList, Keys.End);
				Assert.Equal(11, oList.SelectedIndex);
			}
		}

		[Fact]
		public void ListClickSelectsTheLineShownAndScrollButtonsPage()
		{
			using (Form oForm = new Form())
			{
				zListbox oList = ShowList(oForm);
				// Lines are one font height apart, so y = 2 * iLine + 2 falls inside the third
				// line shown, index 2.
				int iLine = oList.Font.Height;
				// ScrollButtons adds paging buttons at the list's right edge, which the clicks
				// below hit.
				oList.ScrollButtons = true;

				Click(oList, 20, 2 * iLine + 2);
				Assert.Equal(2, oList.SelectedIndex);
				// the page-down button at the bottom right scrolls: the first line is now item 3
				Click(oList, oList.Width - 3, oList.Height - 3);
				// The lower button moves the selection by six lines, as PageDown does: 2 + 6 = 8.
				Assert.Equal(8, oList.SelectedIndex);
				Click(oList, 20, 2);
				// Clicking the top line now gives Entry 09, index 8, the item shown first after
				// the page step.
				Assert.Equal("Entry 09", oList.SelectedItem.Text);
				Click(oList, oList.Width - 3, 3);
				// The upper button pages back up, and the selection ends at index 0.
				Assert.Equal(0, oList.SelectedIndex);
			}
		}

		[Fact]
		public void ButtonPanelAndListDrawTheirFacesCaptionsAndBar()
		{
			using (Form oForm = new Form())
			{
				// The black background makes the blue face, the red panel and the bright caption
				// pixels stand out when sampled.
				oForm.BackColor = Color.Black;
				zButton oButton = new zButton(0, 0, 80, 30, "WWW");
				oButton.FillColor = Color.Blue;
				zPanel oPanel = new zPanel(0, 40, 80, 30, "");
				oPanel.FillColor = Color.Red;
				// Transparency 255 draws the panel's fill at full strength, so its pixel is
				// plainly red.
				oPanel.Transparency = 255;
				zListbox oList = ShowList(oForm);
				oList.Location = new Point(100, 0);
				oList.SelectBarColor = Color.Lime;
				oList.SelectBarTransparency = 255;
				oList.SelectedIndex = 1;
				oForm.Controls.Add(oButton);
				oForm.Controls.Add(oPanel);
				Application.DoEvents();

				// what the display shows
				oForm.Refresh();
				Application.DoEvents();
				Bitmap oBmp = new Bitmap(oForm.ClientSize.Width, oForm.ClientSize.Height);
				using (Graphics g = Graphics.FromImage(oBmp))
					g.CopyFromScreen(oForm.PointToScreen(Point.Empty), Point.Empty, oBmp.Size);
				// (6, 22) lies inside the 80 by 30 button, and (40, 55) inside the panel placed at
				// y 40.
				Color oFace = oBmp.GetPixel(6, 22);
				Color oPanelFace = oBmp.GetPixel(40, 55);
				Assert.True(oFace.B > 60 && oFace.B > oFace.R + 40, "button face " + oFace);
				Assert.True(oPanelFace.R > 60 && oPanelFace.R > oPanelFace.B + 40, "panel face " + oPanelFace);
				int iWhite = 0;
				// Counts bright pixels across the middle of the button, where the caption is
				// drawn.
				for (int x = 8; x < 72; x++)
					for (int y = 5; y < 25; y++)
						if (oBmp.GetPixel(x, y).GetBrightness() > 0.9f)
							iWhite++;
				Assert.True(iWhite > 5, "caption pixels " + iWhite);
				int iLine = oList.Font.Height;
				Assert.Equal(Color.Lime.ToArgb(), oBmp.GetPixel(104, iLine + 1).ToArgb());
				Assert.NotEqual(Color.Lime.ToArgb(), oBmp.GetPixel(104, 1).ToArgb());
			}
		}

		// Pumps the form's messages, the fade timer's ticks among them, until the condition holds or 5 s have passed.
		static void PumpUntil(Func<bool> pi_oDone)
		{
			// Returns once the condition holds or the time is up; callers assert afterwards, so a
			// timeout shows up as a failed assert.
			DateTime dtEnd = DateTime.Now.AddSeconds(5);
			while (!pi_oDone() && DateTime.Now < dtEnd)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		[Fact]
		public void PanelFadesOutAndBackInToItsOwnTransparency()
		{
			using (Form oForm = new Form())
			{
				zPanel oPanel = new zPanel(0, 0, 80, 30, "Panel");
				oPanel.Transparency = 200;
				oPanel.Fade = true;
				oForm.Controls.Add(oPanel);
				oForm.Show();

				// With Fade on, hiding the panel starts a fade; it ends hidden, with both
				// transparencies at 0.
				oPanel.Visible = false;
				PumpUntil(() => !oPanel.Visible && oPanel.FontTransparency == 0);
				Assert.False(oPanel.Visible);
				Assert.Equal(0, oPanel.Transparency);

				// Showing makes the panel visible at once, then fades it back up to the 200 set
				// above, with the font at 250.
				oPanel.Visible = true;
				Assert.True(oPanel.Visible);
				PumpUntil(() => oPanel.Transparency == 200 && oPanel.FontTransparency == 250);
				// some more ticks: the fade stays at the panel's own values
				for (int i = 0; i < 20; i++)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(20);
				}
				Assert.Equal(200, oPanel.Transparency);
				Assert.Equal(250, oPanel.FontTransparency);
			}
		}

		[Fact]
		public void ButtonAndPanelRaiseClickOnMouseAndButtonOnSpaceOrEnter()
		{
			using (Form oForm = new Form())
			{
				zButton oButton = new zButton(0, 0, 80, 30, "OK");
				zPanel oPanel = new zPanel(0, 40, 80, 30, "Panel");
				oForm.Controls.Add(oButton);
				oForm.Controls.Add(oPanel);
				oForm.Show();
				int iClicks = 0, iPanelClicks = 0;
				oButton.Click += delegate { iClicks++; };
				oPanel.Click += delegate { iPanelClicks++; };

				Click(oButton, 10, 10);
				Assert.Equal(1, iClicks);
				Click(oPanel, 10, 10);
				Assert.Equal(1, iPanelClicks);
				// Space and Enter each raise Click once and A raises nothing, so the count is 1 +
				// 2 = 3.
				Key(oButton, Keys.Space);
				Key(oButton, Keys.Enter);
				Key(oButton, Keys.A);
				Assert.Equal(3, iClicks);
			}
		}
	}
}

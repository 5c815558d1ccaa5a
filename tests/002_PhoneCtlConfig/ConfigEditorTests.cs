/*
 * Drives the PhoneCtlConfig main form from xUnit tests, reaching its private fields, methods and
 * handlers through reflection. ConfigEditor shows the form, points it at a temp copy of the test
 * config and reloads the tree, so each test edits and saves only its own file. Tests pick tree
 * nodes by text path, click menu items, right-click grid cells and press buttons, then read the
 * written XML back through Saved. Modal boxes are answered by a WinForms timer that takes queued
 * answers in order. Answer must therefore be called before the action that opens a box, because
 * that action blocks until the box closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace PhoneControl.Tests
{
	/// <summary>The configurator started from bin/ (its Tags file and 001's config), then switched to a copy of the test config in a temp folder, as "..." does.</summary>
	public class ConfigEditor : IDisposable
	{
		public PhoneCtlConfig.frmMain Form = new PhoneCtlConfig.frmMain();
		/// <summary>
		/// A new Guid per instance keeps each test's copy apart; the folder itself is created only
		/// when the test config is used.
		/// </summary>
		public string Dir = Path.Combine(Path.GetTempPath(), "PhoneCtlConfig." + Guid.NewGuid().ToString("N"));
		public string File;

		/// <summary>
		/// With pi_fTestConfig false the form keeps the config it started with, no folder is made
		/// and File stays null, so Saved cannot be used.
		/// </summary>
		public ConfigEditor(bool pi_fTestConfig = true)
		{
			// The timer is wired here but started only by Answer.
			m_oTimer.Interval = 50;
			m_oTimer.Tick += AnswerBox;
			Form.Show();
			if (!pi_fTestConfig) return;
			Directory.CreateDirectory(Dir);
			File = Path.Combine(Dir, "PhoneCtl.Config.xml");
			// The source is found from the test's base directory through "..", so the tests expect
			// to run from a folder beside tests/.
			System.IO.File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "tests", "002_PhoneCtlConfig", "PhoneCtl.Config.xml"), File);
			// The copy's name goes into m_sCfgName before LoadXmlFile and SetupTreeView run, so
			// the tree the tests see comes from the copy and Save writes back to it.
			Set("m_sCfgName", File);
			Call("LoadXmlFile");
			Call("SetupTreeView");
			Application.DoEvents();
		}

		/// <summary>
		/// Each helper looks up a non-public instance member by name; a misspelled name makes
		/// GetField or GetMethod return null and the call then throws NullReferenceException, and
		/// Get throws InvalidCastException when T does not match.
		/// </summary>
		public T Get<T>(string pi_sName) { return (T)Form.GetType().GetField(pi_sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form); }
		public void Set(string pi_sName, object pi_oValue) { Form.GetType().GetField(pi_sName, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, pi_oValue); }
		/// <summary>
		/// pi_oArgs is passed as the method's parameters, so their count and types must match the
		/// private method.
		/// </summary>
		public object Call(string pi_sName, params object[] pi_oArgs) { return Form.GetType().GetMethod(pi_sName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, pi_oArgs); }

		/// <summary>
		/// Walks tvwMain level by level, matching each '/'-separated part to a node's whole Text,
		/// brackets included, as in "PhoneControl/Communication  [home]/Port"; the first matching
		/// sibling wins, and any missing part gives null.
		/// </summary>
		public TreeNode Node(string pi_sPath)
		{
			TreeNodeCollection oNodes = Get<TreeView>("tvwMain").Nodes;
			TreeNode oNode = null;
			foreach (string sPart in pi_sPath.Split('/'))
			{
				oNode = oNodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == sPart);
				if (oNode == null) return null;
				oNodes = oNode.Nodes;
			}
			return oNode;
		}

		/// <summary>
		/// A path that matches nothing sets SelectedNode to null, which clears the selection;
		/// DoEvents lets queued messages run before the test reads the editors.
		/// </summary>
		public void Select(string pi_sPath)
		{
			Get<TreeView>("tvwMain").SelectedNode = Node(pi_sPath);
			Application.DoEvents();
		}

		/// <summary>
		/// Captions come in menu order, separators included as "-".
		/// </summary>
		public string[] Items(string pi_sMenu) { return Get<Menu>(pi_sMenu).MenuItems.Cast<MenuItem>().Select(m => m.Text).ToArray(); }

		public void Click(string pi_sMenu, string pi_sItem)
		{
			// First throws InvalidOperationException when no item has that caption.
			Get<Menu>(pi_sMenu).MenuItems.Cast<MenuItem>().First(m => m.Text == pi_sItem).PerformClick();
			Application.DoEvents();
		}

		/// <summary>Right click on a cell of the attribute grid, which fills its menu.</summary>
		public void RightClickGrid(int pi_iRow, int pi_iColumn)
		{
			DataGrid oGrid = Get<DataGrid>("grdAttribs");
			// The point 3 pixels inside the cell's top left corner lies in that cell; the handler
			// is called directly, so no real mouse event is raised.
			Rectangle r = oGrid.GetCellBounds(pi_iRow, pi_iColumn);
			Call("grdAttribs_MouseDown", oGrid, new MouseEventArgs(MouseButtons.Right, 1, r.X + 3, r.Y + 3, 0));
		}

		public int Row(string pi_sAttrib)
		{
			DataGrid oGrid = Get<DataGrid>("grdAttribs");
			// The rows are counted through the grid's CurrencyManager, because DataGrid exposes no
			// row count; column 0 holds the attribute name, and -1 means no row matched.
			int iCount = ((CurrencyManager)oGrid.BindingContext[oGrid.DataSource, oGrid.DataMember]).Count;
			for (int i = 0; i < iCount; i++) if (oGrid[i, 0].ToString() == pi_sAttrib) return i;
			return -1;
		}

		/// <summary>Answers the next modal box or dialog with pi_eResult, after pi_oFill has filled it in. Several calls
		/// answer that many boxes, in turn.</summary>
		public void Answer(DialogResult pi_eResult, Action<Form> pi_oFill = null)
		{
			// The fill runs first, then setting DialogResult closes the modal box.
			m_oAnswers.Enqueue(oBox =>
			{
				if (pi_oFill != null) pi_oFill(oBox);
				oBox.DialogResult = pi_eResult;
			});
			m_oTimer.Start();
		}
		/// <summary>
		/// Called on each tick, which the modal box's own message loop still dispatches; it answers
		/// at most one box per tick.
		/// </summary>
		void AnswerBox(object sender, EventArgs e)
		{
			// a box answered a tick ago may not have closed yet
			m_lAnswered.RemoveAll(f => !f.Visible);
			// The main form and boxes already answered are skipped, so a box that is still closing
			// is never answered twice.
			Form oBox = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && f.Visible && !m_lAnswered.Contains(f));
			if (oBox == null) return;
			m_lAnswered.Add(oBox);
			Action<Form> oAnswer = m_oAnswers.Dequeue();
			// The timer stops once the last queued answer is taken, and the next Answer starts it
			// again.
			if (m_oAnswers.Count == 0) m_oTimer.Stop();
			oAnswer(oBox);
		}
		Timer m_oTimer = new Timer();
		System.Collections.Generic.Queue<Action<Form>> m_oAnswers = new System.Collections.Generic.Queue<Action<Form>>();
		System.Collections.Generic.List<Form> m_lAnswered = new System.Collections.Generic.List<Form>();
		/// <summary>
		/// True once every queued answer has been used, which the tests assert to show the expected
		/// boxes did open.
		/// </summary>
		public bool Answered { get { return m_oAnswers.Count == 0; } }

		/// <summary>
		/// Reads File from disk, so it shows only what a save wrote, not the form's unsaved state.
		/// </summary>
		public XmlDocument Saved()
		{
			XmlDocument oDoc = new XmlDocument();
			oDoc.Load(File);
			return oDoc;
		}

		public void Dispose()
		{
			m_oTimer.Dispose();
			Form.Dispose();
			// The folder goes with everything in it, including files a test wrote there.
			if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
		}
	}

	public class ConfigEditorTests
	{
		/// <summary>
		/// Tree texts show an element's id in brackets after two spaces; this is the Communication
		/// whose id is home.
		/// </summary>
		const string COMM = "PhoneControl/Communication  [home]";

		[Fact]
		public void StartsWithTheInstalledConfigAndDescribesEachElement()
		{
			using (ConfigEditor e = new ConfigEditor(false))
			{
				TreeView tvw = e.Get<TreeView>("tvwMain");
				Assert.Equal("PhoneControl", tvw.Nodes[0].Text);
				System.Collections.Generic.List<string> lMissing = new System.Collections.Generic.List<string>();
				// A depth-first walk with an explicit stack; each node is selected in turn and
				// lblDesc is read at once.
				System.Collections.Generic.Stack<TreeNode> oTodo = new System.Collections.Generic.Stack<TreeNode>();
				oTodo.Push(tvw.Nodes[0]);
				while (oTodo.Count > 0)
				{
					TreeNode oNode = oTodo.Pop();
					foreach (TreeNode oChild in oNode.Nodes) oTodo.Push(oChild);
					tvw.SelectedNode = oNode;
					if (string.IsNullOrEmpty(e.Get<Label>("lblDesc").Text)) lMissing.Add(oNode.FullPath);
				}
				Assert.Empty(lMissing);

				// a Tags file with LF line ends: a description is still its first line, and the children are offered
				XmlDocument oTags = new XmlDocument();
				oTags.LoadXml(System.IO.File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PhoneCtl.Tags.xml")).Replace("\r\n", "\n"));
				// Only selections made after the swap use the new Tags document.
				e.Set("m_oXMLTags", oTags);
				tvw.SelectedNode = e.Node("PhoneControl/Communication  [Standard]");
				Assert.Equal("Settings of one phone and its serial line, named by its id.", e.Get<Label>("lblDesc").Text);
				Assert.Contains("Port", e.Items("mnuPopupAppend"));
			}
		}

		[Fact]
		public void EditValueAndAttributesAppendDeleteAndSave()
		{
			using (ConfigEditor e = new ConfigEditor())
			{
				e.Select(COMM + "/Port");
				// Later selections and the save must keep this edit, as the saved Port of 3 shows.
				e.Get<NumericUpDown>("spnValue").Value = 3;
				e.Select(COMM + "/PhoneBookLocation  [1]");
				// value menu of "id", then the name menu adds "startup" and its value menu sets it
				e.RightClickGrid(e.Row("id"), 1);
				// Choosing "2" in the value menu of id renames the node to "PhoneBookLocation
				// [2]".
				e.Click("mnuPopupGrid", "2");
				// Row 0, column 0 is a name cell, whose menu offers attribute names to add.
				e.RightClickGrid(0, 0);
				e.Click("mnuPopupGrid", "startup");
				e.RightClickGrid(e.Row("startup"), 1);
				Assert.Equal(new[] { "True", "False" }, e.Items("mnuPopupGrid"));
				e.Click("mnuPopupGrid", "True");
				e.Select(COMM);
				Assert.NotNull(e.Node(COMM + "/PhoneBookLocation  [2]"));
				e.Click("mnuPopupAppend", "UseCBC");
				// After an append the selection stays on the parent, not on the new child.
				Assert.Equal(COMM, e.Get<TreeView>("tvwMain").SelectedNode.FullPath);
				// the root too is selected again after an append to it, and after its first child (the tree is sorted) is deleted
				e.Select("PhoneControl");
				e.Click("mnuPopupAppend", "Communication");
				Assert.Equal("PhoneControl", e.Get<TreeView>("tvwMain").SelectedNode?.FullPath);
				// The new Communication has no id, so its text has no brackets and, sorted first,
				// it sits at index 0.
				e.Select("PhoneControl/Communication");
				Assert.Equal(0, e.Get<TreeView>("tvwMain").SelectedNode.Index);
				e.Get<Button>("btnDeleteItem").PerformClick();
				Assert.Equal("PhoneControl", e.Get<TreeView>("tvwMain").SelectedNode?.FullPath);
				e.Select(COMM + "/Vendor");
				e.Get<Button>("btnDeleteItem").PerformClick();
				e.Get<Button>("btnSave").PerformClick();

				XmlNode oComm = e.Saved().SelectSingleNode("descendant::Communication[@id='home']");
				Assert.Equal("3", oComm.SelectSingleNode("Port").InnerText);
				Assert.Equal("True", oComm.SelectSingleNode("PhoneBookLocation[@id='2']/@startup").Value);
				Assert.NotNull(oComm.SelectSingleNode("UseCBC"));
				Assert.Null(oComm.SelectSingleNode("Vendor"));
				// Handshake was never touched, and the save must keep it as it was.
				Assert.Equal("none", oComm.SelectSingleNode("Handshake").InnerText);
			}
		}

		[Fact]
		public void EachOptionKindShowsItsEditor()
		{
			using (ConfigEditor e = new ConfigEditor())
			{
				ComboBox cbo = e.Get<ComboBox>("cboOptions");
				TextBox txt = e.Get<TextBox>("txtContent");
				NumericUpDown spn = e.Get<NumericUpDown>("spnValue");
				Button btnFile = e.Get<Button>("btnFile");

				e.Select(COMM + "/Handshake");
				Assert.Equal("Handshake of the serial line.", e.Get<Label>("lblDesc").Text);
				Assert.True(cbo.Visible && !txt.Visible);
				Assert.Equal(new object[] { "none", "hardware", "software" }, cbo.Items.Cast<object>().ToArray());
				Assert.Equal("none", cbo.Text);

				e.Select("PhoneControl/UseLanguage");
				Assert.Equal(new object[] { "en", "de" }, cbo.Items.Cast<object>().ToArray());

				// a description after a no-break space is shown, not stored
				e.Select("PhoneControl/MainWindow/StartupMode");
				cbo.SelectedIndex = 1;
				Assert.Equal("HIDDEN", txt.Text);

				e.Select("PhoneControl/MainWindow/Tooltip");
				Assert.Equal(new object[] { "True", "False" }, cbo.Items.Cast<object>().ToArray());
				// Tooltip holds True here, which is index 0 of True and False.
				Assert.Equal(0, cbo.SelectedIndex);
				e.RightClickGrid(e.Row("backColor"), 1);
				// A right click on backColor's value offers no choices.
				Assert.Empty(e.Items("mnuPopupGrid"));

				e.Select(COMM + "/Port");
				Assert.True(spn.Visible && !cbo.Visible);
				// Port's spin box runs from 1 to 32 and shows the stored 1.
				Assert.Equal(new decimal[] { 1, 32, 1 }, new[] { spn.Minimum, spn.Maximum, spn.Value });

				e.Select("PhoneControl/UseDesign  [day]");
				Assert.True(btnFile.Visible && txt.Visible);
				// btnFile.Tag holds the filter for the file dialog.
				Assert.Equal("Design files|*.xml|All files|*.*", btnFile.Tag);
				// Cancel in the file dialog must leave the text as it was.
				e.Answer(DialogResult.Cancel);
				btnFile.PerformClick();
				Assert.True(e.Answered);
				Assert.Equal(@"Designs\Default.xml", txt.Text);

				e.Select("PhoneControl/Texts  [en]/Text  [OKText]");
				Assert.True(txt.Visible && !cbo.Visible && !spn.Visible && !btnFile.Visible);
				Assert.Equal("OK", txt.Text);
			}
		}

		[Fact]
		public void FreeTextAppendAsksForTheName()
		{
			using (ConfigEditor e = new ConfigEditor())
			{
				// the tree's submenu holds the selected node's children only
				e.Select(COMM);
				e.Select("PhoneControl/Texts  [en]");
				Assert.Equal(new[] { "Text", "-", "Free text" }, e.Items("mnuInsert"));
				// "My item.1" becomes the element Myitem1, without the space and the dot.
				e.Answer(DialogResult.OK, f => ((PhoneCtlConfig.frmInput)f).Input = "My item.1");
				e.Click("mnuPopupAppend", "Free text");

				Assert.NotNull(e.Node("PhoneControl/Texts  [en]/Myitem1"));
				// The append marks the document dirty before any save.
				Assert.True(e.Get<bool>("m_fIsDirty"));
				e.Get<Button>("btnSave").PerformClick();
				Assert.NotNull(e.Saved().SelectSingleNode("descendant::Texts[@id='en']/Myitem1"));
			}
		}

		[Fact]
		public void NamesXmlCannotTakeAreRefusedWithABox()
		{
			using (ConfigEditor e = new ConfigEditor())
			{
				// a free text element name that starts with a digit
				e.Select("PhoneControl/Texts  [en]");
				// Two boxes in turn: the name prompt, then the box that refuses the name.
				e.Answer(DialogResult.OK, f => ((PhoneCtlConfig.frmInput)f).Input = "1st item");
				e.Answer(DialogResult.OK);
				e.Click("mnuPopupAppend", "Free text");
				Assert.True(e.Answered);
				Assert.Null(e.Node("PhoneControl/Texts  [en]/1stitem"));

				// a new attribute row whose name starts with a digit, beside an edited value
				e.Select(COMM + "/Port");
				e.Get<NumericUpDown>("spnValue").Value = 5;
				// A row added straight to the bound DataSet table is a new attribute named 1st
				// with the value x.
				DataGrid oGrid = e.Get<DataGrid>("grdAttribs");
				((System.Data.DataSet)oGrid.DataSource).Tables[oGrid.DataMember].Rows.Add("1st", "x");
				// The save opens one box about that name but still writes the file: Port keeps 5
				// and gets no attribute.
				e.Answer(DialogResult.OK);
				e.Get<Button>("btnSave").PerformClick();
				Assert.True(e.Answered);

				XmlDocument oSaved = e.Saved();
				Assert.Null(oSaved.SelectSingleNode("descendant::Texts[@id='en']/*[name()='1stitem']"));
				Assert.Equal("5", oSaved.SelectSingleNode("descendant::Port").InnerText);
				Assert.Equal(0, oSaved.SelectSingleNode("descendant::Port").Attributes.Count);
			}
		}

		[Fact]
		public void OpeningAFileThatDoesNotLoadKeepsTheLoadedOne()
		{
			using (ConfigEditor e = new ConfigEditor())
			{
				e.Select(COMM + "/Port");
				e.Get<NumericUpDown>("spnValue").Value = 4;
				// A file in the test folder that is not XML, for the failed open.
				string sNotes = Path.Combine(e.Dir, "Notes.xml");
				System.IO.File.WriteAllText(sNotes, "not a configuration");
				e.Get<OpenFileDialog>("dlgOpen").FileName = sNotes;
				// the file dialog, as the user clicks Open on the file named, then the box that says it did not load
				e.Answer(DialogResult.OK, f => f.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick());
				e.Answer(DialogResult.OK);
				e.Get<Button>("btnSelInput").PerformClick();
				Assert.True(e.Answered);

				// the Xml tab shows the document still loaded, edit included; Save writes it to its own file
				TabControl tab = e.Get<TabControl>("tabMain");
				// Index 1 of tabMain is the Xml tab holding txtXML.
				tab.SelectedIndex = 1;
				Assert.Contains("<Port>4</Port>", e.Get<TextBox>("txtXML").Text);
				tab.SelectedIndex = 0;
				e.Get<Button>("btnSave").PerformClick();
				Assert.Equal("4", e.Saved().SelectSingleNode("descendant::Port").InnerText);
				// The failed open must leave the file it tried untouched.
				Assert.Equal("not a configuration", System.IO.File.ReadAllText(sNotes));
			}
		}

		[Fact]
		public void ExitAfterAPickAsksAndNoSaves()
		{
			using (ConfigEditor e = new ConfigEditor())
			{
				e.Select(COMM + "/Handshake");
				// Index 1 of Handshake's options is "hardware".
				e.Get<ComboBox>("cboOptions").SelectedIndex = 1;
				// No answers the box that Close opens because of the pick; the form is then
				// disposed and the file on disk is read.
				e.Answer(DialogResult.No);
				e.Form.Close();
				Assert.True(e.Answered);
				Assert.True(e.Form.IsDisposed);
				Assert.Equal("hardware", e.Saved().SelectSingleNode("descendant::Handshake").InnerText);
			}
		}

		[Fact]
		public void CopyThenDeleteRemovesOneOfTheTwo()
		{
			using (ConfigEditor e = new ConfigEditor())
			{
				e.Select(COMM + "/Vendor");
				// The copy is a second Vendor under the same parent; deleting with the copy
				// selected leaves one, and the saved file has one too.
				e.Get<Button>("btnCopyItem").PerformClick();
				Assert.Equal(2, e.Node(COMM).Nodes.Cast<TreeNode>().Count(n => n.Text == "Vendor"));
				e.Get<Button>("btnDeleteItem").PerformClick();
				Assert.Equal(1, e.Node(COMM).Nodes.Cast<TreeNode>().Count(n => n.Text == "Vendor"));
				e.Get<Button>("btnSave").PerformClick();
				Assert.Equal(1, e.Saved().SelectNodes("descendant::Vendor").Count);
			}
		}
	}
}

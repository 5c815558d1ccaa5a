using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// Panel that hosts one design-time control or image and draws selection handles, a tab-index
	/// badge and a lock image over it. Mouse input on the hosted control is routed back to this
	/// container, so dragging the hosted control moves or resizes the container.
	/// </summary>
	public class zCtlContainer : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Defines the delegate for the AddControl method
		/// </summary>
		public delegate void AddControlDelegate(System.Windows.Forms.Control pi_oCtl);

		/// <summary>
		/// Either a Control or, for "Image", a Bitmap. It is reached through reflection, so members
		/// are looked up by name at run time.
		/// </summary>
		private object m_oControl = null;
		/// <summary>
		/// Anchor point of the current drag, in container coordinates. Move and resize distances
		/// are measured from here.
		/// </summary>
		private MouseEventArgs m_oMouseArgs = null;
		private bool m_fUseGrid = false; // True indicates that the control should use a grid for aligning "move".
		private int m_iGridX = 8;
		private int m_iGridY = 8;
		private int m_iHandleWidth = 8;
		private int m_iHandleHeight = 8;
		private int m_iTabInfoWidth = 24;
		private int m_iTabInfoHeight = 12;
		private bool m_fSelected = true;
		private object m_oPropObject = null;
		/// <summary>
		/// 0 means a move. 1-4 are the corners (TL, TR, BL, BR), 5 top centre, 6 left centre, 7
		/// right centre, 8 bottom centre, as returned by GetCurHandle.
		/// </summary>
		private int m_iCurHandle = 0; // Used to indicate which handle is being manipulated (resized).
		private Control.ControlCollection m_oControls = null;
		/// <summary>
		/// Holds earlier copies of the property object. Undo pops the newest one.
		/// </summary>
		private Stack m_oUndoBuffer = null;
		private bool m_fIsMoving = false;
		private bool m_fLocked = false;
		private bool m_fShowTabIndex = false;
		private bool m_fIsInFront = false;
		private Image m_oLocked = null;

		#region Events
		/// <summary>
		/// Raised when the properties of the control have been changed (after an undo or a move/resize).
		/// </summary>
		public event EventHandler UpdateProperties
		{
			// Custom accessors keep the handler list in a private field, so Undo and OnMouseUp can
			// raise it directly.
			add
			{
				m_oUpdateProperties = (EventHandler)Delegate.Combine(m_oUpdateProperties, value);
			}

			remove
			{
				m_oUpdateProperties = (EventHandler)Delegate.Remove(m_oUpdateProperties, value);
			}
		}
		private EventHandler m_oUpdateProperties;
		/// <summary>
		/// Hides Control.Paint. UserControl_Paint raises this after the overlay is drawn, so
		/// subscribers paint on top of the handles.
		/// </summary>
		public new event PaintEventHandler Paint
		{
			add
			{
				m_oPaint = (PaintEventHandler)Delegate.Combine(m_oPaint, value);
			}

			remove
			{
				m_oPaint = (PaintEventHandler)Delegate.Remove(m_oPaint, value);
			}
		}
		private PaintEventHandler m_oPaint;
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the object that this instance represents.
		/// </summary>
		public object PropertyObject
		{
			get { return m_oPropObject; }
			set { m_oPropObject = value; }
		}
		public object ContainedControl
		{
			get { return m_oControl; }
		}
		/// <summary>
		/// Indicates whether or not to use a grid that's defined by GridX and GridY.  If true, then the container will align its top left
		/// to the closest X and then the closest Y.
		/// </summary>
		public bool UseGrid
		{
			get { return m_fUseGrid; }
			set { m_fUseGrid = value; }
		}
		/// <summary>
		/// Gets or sets the number of pixles in the horizontal direction that the grid will be.
		/// </summary>
        public int GridX
		{
			get { return m_iGridX; }
			set { m_iGridX = value; }
		}
		/// <summary>
		/// Gets or sets the number of pixles in the vertical direction that the grid will be.
		/// </summary>
        public int GridY
		{
			get { return m_iGridY; }
			set { m_iGridY = value; }
		}
		public bool Selected
		{
			get { return m_fSelected; }
			set { SetSelected(value); }
		}
		/// <summary>
		/// Gets the collection of controls that this container may contain.  Containers can contain panels, listboxes or buttons.
		/// </summary>
		public Control.ControlCollection SubControls
		{
			get { return m_oControls; }
		}
		/// <summary>
		/// Indicates whether of not this container has any controls in it.
		/// </summary>
		public bool HasSubControls
		{
			get 
			{
				// A null collection (Image, Textbox, or before CreateControl) counts as empty.
				if (m_oControls == null || m_oControls.Count == 0)
					return false;
				else
					return true;
			}
		}
		/// <summary>
		/// Gets or sets whether or not the control is allowed to be manipulated.
		/// </summary>
        public bool Locked
		{
			get { return m_fLocked; }
			// Repaint so the border colour and the lock image follow the new state.
			set { m_fLocked = value; Invalidate(); }
		}
		/// <summary>
		/// Gets or sets an image that is shown in the upper left of the containr when the control is locked.
		/// </summary>
        public Image LockedImage
		{
			get { return m_oLocked; }
			set { m_oLocked = value; Invalidate(); }
		}
		/// <summary>
		/// If true, the tab index is shown in the upper right corner of the container.
		/// </summary>
		public bool ShowTabIndex
		{
			get { return m_fShowTabIndex; }
			set { m_fShowTabIndex = value; Invalidate(); }
		}
		/// <summary>
		/// A flag indicating whether or not this control is in front.
		/// </summary>
		public bool InFront
		{
			get { return m_fIsInFront; }
			set { m_fIsInFront = value; }
		}
		#endregion

		#region Constructor
		public zCtlContainer()
			: base()
		{
			BackColor = Color.Transparent;
			Size = new Size(100, 50);
			Visible = true;
		}
		#endregion

		/// <summary>
		/// Builds the hosted control from a type name. The prefixed names are what
		/// GetType().ToString() returns, which is how CopyControl recreates a control; a saved
		/// design names a Label or Image by that name less its first part. The new control starts
		/// at the container's current Width and Height.
		/// </summary>
		public void CreateControl(string pi_sCtlType, string pi_sCaption, string pi_sType)
		{
			switch (pi_sCtlType)
			{
				case "zButton":
				case "zControls.zButton":
					m_oControl = new zControls.zButton(0, 0, Width, Height, pi_sCaption);
					m_oPropObject = new zButtonProps(pi_sType);
					break;
				case "zPanel":
				case "zControls.zPanel":
					m_oControl = new zControls.zPanel(0, 0, Width, Height, pi_sCaption);
					m_oPropObject = new zPanelProps(pi_sType);
					m_oControls = ((zControls.zPanel)m_oControl).Controls;
					break;
				case "zListbox":
				case "zControls.zListbox":
					m_oControl = new zControls.zListbox(0, 0, Width, Height);
					m_oPropObject = new zListboxProps(pi_sType);
					m_oControls = ((zControls.zListbox)m_oControl).Controls;
					// DesignMode is set through reflection, so this needs a public settable
					// property of that name on the list box.
					m_oControl.GetType().GetProperty("DesignMode").SetValue(m_oControl, true, null); // This puts it into designmode. 
					break;
				case "Label":
				case "System.Windows.Forms.Label":
				case "Windows.Forms.Label":
					m_oControl = new System.Windows.Forms.Label();
					((Label)m_oControl).Size = new Size(Width, Height);
					((Label)m_oControl).Text = pi_sCaption;
					m_oControls = ((Label)m_oControl).Controls;
					m_oPropObject = new LabelProps();
					break;
				case "Image":
				case "System.Drawing.Bitmap":
				case "Drawing.Bitmap":
					// Here the hosted object is a Bitmap, not a Control.
					m_oControl = new Bitmap(Width, Height);
					m_oPropObject = new ImageProps();
					break;
				case "Textbox":
					// No property object is assigned here. SetProperty does nothing while
					// m_oPropObject is null.
					m_oControl = new System.Windows.Forms.TextBox();
					break;
				default:
					// Unknown names throw before SetupEvents, so no events are wired and no undo
					// buffer is created.
					throw new ArgumentException("Control type not supported!", pi_sCtlType);
			}
			SetupEvents();
		}
        /// <summary>
        /// Creates a container for the passed in control.
        /// </summary>
        /// <param name="pi_oControl">The control that the container is created for.</param>
        /// <param name="pi_oPropObject">The properties of the control</param>
		public void CreateControl(Control pi_oControl, object pi_oPropObject)
		{
			m_oControl = pi_oControl;
			// The container exposes the passed control's own child collection. It is not copied.
			m_oControls = pi_oControl.Controls;
			m_oPropObject = pi_oPropObject;

			// Attach the events so the designer can work on this.
			SetupEvents();
		}

		/// <summary>
		/// Restore the last change (properties only).
		/// </summary>
		/// <returns></returns>
		public bool Undo()
		{
			// Returns false with nothing popped when no history exists, including before
			// SetupEvents has run.
			if ( m_oUndoBuffer != null && m_oUndoBuffer.Count > 0 )
			{
				// SetAllProps writes with pi_fCopy false, so restoring a snapshot never pushes a
				// new undo entry.
				SetAllProps(m_oUndoBuffer.Pop());
				Refresh();

				if (m_oUpdateProperties != null)
					m_oUpdateProperties(this, new EventArgs());
				return true;
			}
			return false;
		}

        /// <summary>
        /// Resets the Undo buffer - typically when a new selection is chosen.
        /// </summary>
		public void ResetUndoBuffer()
		{
			// 4 is only the starting capacity. The stack grows without limit.
			m_oUndoBuffer = new Stack(4);
		}

		/// <summary>
		/// Gets a property.
		/// </summary>
		/// <param name="pi_sName">The name of the property to obtain.</param>
		/// <returns>The value of the property.</returns>
        public object GetProperty(string pi_sName)
		{
			try
			{
				// An unknown name, or a null property object, makes the reflection chain throw.
				// The catch turns that into a null result.
				return m_oPropObject.GetType().GetProperty(pi_sName).GetValue(m_oPropObject, null);
			}
			catch (Exception)
			{
			}
			return null;
		}

        /// <summary>
        /// Sets a property.
        /// </summary>
        /// <param name="pi_sName">The name of the property being set.</param>
        /// <param name="pi_oValue">The new value of the property.</param>
		public void SetProperty(string pi_sName, object pi_oValue)
		{
			SetProperty(pi_sName, pi_oValue, true);
		}
        /// <summary>
        /// Sets a property.
        /// </summary>
        /// <param name="pi_sName">The name of the property being set.</param>
        /// <param name="pi_oValue">The new value of the property.</param>
        /// <param name="pi_fCopy">If true, the properties are copied to the undo buffer.  Use false to avoid the copying.</param>
		public void SetProperty(string pi_sName, object pi_oValue, bool pi_fCopy)
		{
			string sName = null;

			if (m_oPropObject != null)
			{
				if (pi_fCopy)
					CopyProps();

				// Get instance to check for class name translation
				sName = (string)m_oPropObject.GetType().InvokeMember("TranslatePropName",
								 BindingFlags.InvokeMethod | BindingFlags.DeclaredOnly 
								| BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, m_oPropObject, new object[1] { pi_sName});
								
				// A null translation means the property has the same name on the hosted control.
				if (sName == null)
					sName = pi_sName;
				// An empty translation marks a property that exists only on the property object
				// and is never pushed to the control.
				if (sName != "")
				{
					// Check for container properties
					try
					{
						// The property object takes the value first, so it keeps it even when the
						// hosted control lacks that property. A value of the wrong type throws
						// here and changes nothing.
						m_oPropObject.GetType().GetProperty(pi_sName).SetValue(m_oPropObject, pi_oValue, null);
						// A leading "*" names an image property on the control. The value must be
						// a zBitmap, and its Image is what gets assigned.
						if (sName.StartsWith("*") == true)
						{
							if (pi_oValue == null)
								m_oControl.GetType().GetProperty(sName.Substring(1)).SetValue(m_oControl, null, null); // Used for removing the image
							else
								m_oControl.GetType().GetProperty(sName.Substring(1)).SetValue(m_oControl, ((zBitmap)pi_oValue).Image, null); // Uses a bitmap to get the image
						}
						else  
							switch (sName)
							{
								// Geometry names go to the container, not the hosted control.
								// OnResize then passes width and height down.
								case "Left":
									Left = (int)pi_oValue;
									break;
								case "Top":
									Top = (int)pi_oValue;
									break;
								case "Width":
									Width = (int)pi_oValue;
									break;
								case "Height":
									Height = (int)pi_oValue;
									break;
								case "Location":
									Location = (Point)pi_oValue;
									break;
								case "Size":
									Size = (Size)pi_oValue;
									break;
								default:
									m_oControl.GetType().GetProperty(sName).SetValue(m_oControl, pi_oValue, null);
									break;
							}
					}
					catch (Exception)
					{
					}
				}
				else
				{
					// Not in translate
					m_oPropObject.GetType().GetProperty(pi_sName).SetValue(m_oPropObject, pi_oValue, null);
					// Visible only greys the item out in the designer (see UserControl_Paint), so
					// a repaint is requested instead of hiding the control.
					if (pi_sName.ToLower() == "visible")
					{
						try
						{
							MemberInfo[] arr = m_oControl.GetType().GetMember("Invalidate", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
							if (arr.Length > 0)
							{
								// It's a control - update the display
								m_oControl.GetType().InvokeMember("Invalidate", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, m_oControl, null);
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		#region PostContruct - SetupEvents
		/// <summary>
        /// This is used to wire-up the events and add the control to the controls list for this container.
        /// It also acts as a constructor.
		/// </summary>
		private void SetupEvents()
		{
			try
			{
				// Extra check to ensure that the control is visible
				m_oControl.GetType().GetProperty("Visible").SetValue(m_oControl, true, null);

				m_oControl.GetType().GetEvent("MouseDown").AddEventHandler(m_oControl, new MouseEventHandler(UserControl_MouseDown));
				m_oControl.GetType().GetEvent("MouseUp").AddEventHandler(m_oControl, new MouseEventHandler(UserControl_MouseUp));
				m_oControl.GetType().GetEvent("MouseMove").AddEventHandler(m_oControl, new MouseEventHandler(UserControl_MouseMove));
				m_oControl.GetType().GetEvent("MouseHover").AddEventHandler(m_oControl, new EventHandler(UserControl_MouseHover));
				m_oControl.GetType().GetEvent("Click").AddEventHandler(m_oControl, new EventHandler(UserControl_Click));

				m_oControl.GetType().GetEvent("Paint").AddEventHandler(m_oControl, new PaintEventHandler(UserControl_Paint));

				// The cast requires a Control. A Bitmap fails here and skips the remaining setup.
				Controls.Add((Control)m_oControl);
				// pi_fCopy is false inside, so loading the initial properties leaves the undo
				// stack empty.
				SetAllProps(m_oPropObject);
			}
			catch (Exception)
			{
			}
			ResizeRedraw = false;

			m_oUndoBuffer = new Stack(4);
		}
		#endregion


		#region UndoProps
		/// <summary>
		/// Copies the control properties to the undo buffer.
		/// </summary>
		private void CopyProps()
		{
			// This method copies the current propobject instance to another instance, and adds it to the buffer.
			if (m_oUndoBuffer == null)
				return;

			object oProps = null;
			// Get the constructor based on the type of instance.
			ConstructorInfo oCon = m_oPropObject.GetType().GetConstructor(new Type[0]);
			if (oCon != null && m_oUndoBuffer != null)
			{
				oProps = oCon.Invoke(null);

				// Iterate thru the properties
				PropertyInfo[] arr = m_oPropObject.GetType().GetProperties();

				foreach (PropertyInfo pi in arr)
				{
					if (pi.CanWrite)
					{
						oProps.GetType().GetProperty(pi.Name).SetValue(oProps, m_oPropObject.GetType().GetProperty(pi.Name).GetValue(m_oPropObject, null), null);
					}
				}
				m_oUndoBuffer.Push(oProps);
			}
		}
		/// <summary>
		/// Creates a copy of the current control properties
		/// </summary>
		/// <param name="pi_oDest">The control to copy the properties to</param>
		private void CopyProps(ref zCtlContainer pi_oDest)
		{
			// This method copies the current propobject instance to another instance.
			// Used for copy control

			// Iterate thru the properties
			PropertyInfo[] arr = m_oPropObject.GetType().GetProperties();
			
			foreach (PropertyInfo pi in arr)
			{
				if (pi.CanWrite)
				{
					object val = m_oPropObject.GetType().GetProperty(pi.Name).GetValue(m_oPropObject, null);
					pi_oDest.PropertyObject.GetType().GetProperty(pi.Name).SetValue(pi_oDest.PropertyObject, val, null);
				}
			}
		}
		#endregion

		#region CopyControl
		/// <summary>
		/// Copies the control into a new contianer instance.
		/// </summary>
		/// <returns>A new copy of the control.</returns>
		public zCtlContainer CopyControl()
		{
			// The new container recreates the control from its full type name and the "Type"
			// property. It then takes this one's writable properties. Location and size come from
			// those properties, and the copy is not added to any parent.
			zCtlContainer oNew;

			oNew = new zCtlContainer();
			oNew.CreateControl(ContainedControl.GetType().ToString(), "", m_oPropObject.GetType().GetProperty("Type").GetValue(m_oPropObject, null).ToString());
			CopyProps(ref oNew);
			return oNew;
		}
		#endregion

		/// <summary>
		/// Applies each writable property of pi_oProps in reflection order, without undo snapshots.
		/// Properties that appear later can override earlier ones, for example Size after Width.
		/// </summary>
		public void SetAllProps(object pi_oProps)
		{
			// This method iterates thru all of the properties that are passed in.
			// This is used for importing them.

			// Iterate thru the properties
			PropertyInfo[] arr = pi_oProps.GetType().GetProperties();

			foreach (PropertyInfo pi in arr)
			{
				if (pi.CanWrite)
				{
					// Set the property
					SetProperty(pi.Name, pi.GetValue(pi_oProps, null), false);
				}
			}
		}

		/// <summary>
		/// Children are always deselected, whatever value this container gets. Every child must be
		/// a zCtlContainer, or the foreach cast throws.
		/// </summary>
		private void SetSelected(bool pi_fValue)
		{
			m_fSelected = pi_fValue;
			if (HasSubControls == true)
			{
				foreach (zCtlContainer oCon in SubControls)
				{
					oCon.Selected = false;
				}
			}
			Invalidate();
		}

		#region Move_Events

		/// <summary>
		/// Used to determine which handle is active.
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		private int GetCurHandle(MouseEventArgs e)
		{
			int x = e.X;
			int y = e.Y;
			
			if (x >= 0 && x <= m_iHandleWidth && y >= 0 && y <= m_iHandleHeight)
				return 1;  // Top Left
			else if (x >= this.Width - m_iHandleWidth && x <= this.Width && y >= 0 && y <= m_iHandleHeight)
				return 2;  // Top Right
			else if (x >= 0 && x <= m_iHandleWidth && y >= this.Height - m_iHandleHeight && y <= this.Height)
				return 3;  // Bottom Left
			else if (x >= this.Width - m_iHandleWidth && x <= this.Width && y >= this.Height - m_iHandleHeight && y <= this.Height)
				return 4;  // Bottom Right
			else if (x >= (this.Width - m_iHandleWidth) / 2 && x <= (this.Width - m_iHandleWidth) / 2 + m_iHandleWidth && y >= 0 && y <= m_iHandleHeight)
				return 5;  // Top Center
			else if (x >= 0 && x <= m_iHandleWidth && y >= (this.Height - m_iHandleHeight) / 2 && y <= (this.Height - m_iHandleHeight) / 2 + m_iHandleHeight)
				return 6;  // Left Center
			else if (x >= this.Width - m_iHandleWidth && x <= this.Width && y >= (this.Height - m_iHandleHeight) / 2 && y <= (this.Height - m_iHandleHeight) / 2 + m_iHandleHeight)
				return 7;  // Right Center
			else if (x >= (this.Width - m_iHandleWidth) / 2 && x <= (this.Width - m_iHandleWidth) / 2 + m_iHandleWidth && y >= this.Height - m_iHandleHeight && y <= this.Height)
				return 8;  // Bottom Center
			else
				return 0;
		}
		/// <summary>
		/// Raised when the object is clicked to enable editing of the object.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Stored as the drag anchor. The handle is fixed for the whole drag.
			m_oMouseArgs = e;
			m_iCurHandle = GetCurHandle(e);

			base.OnMouseDown(e);
			// Taking focus repaints through OnGotFocus.
			Focus();
		}

		/// <summary>
		/// Responds to the control releasing and sets the new resized values in the parent window.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// The snapshot is pushed before the new geometry is written, so Undo returns to the
			// size and position from before the drag. The property object must have Width, Height,
			// Left and Top.
			base.OnMouseUp(e);

			m_iCurHandle = 0;
			if (PropertyObject != null)
			{
				// *** Add this values manually to indicate these properties have changed.
				CopyProps(); // *** Adds this to undo buffer

				// *** This is just for size for left, top, etc.
				PropertyObject.GetType().GetProperty("Width").SetValue(m_oPropObject, Width, null);
				PropertyObject.GetType().GetProperty("Height").SetValue(m_oPropObject, Height, null);
				PropertyObject.GetType().GetProperty("Left").SetValue(m_oPropObject, Left, null);
				PropertyObject.GetType().GetProperty("Top").SetValue(m_oPropObject, Top, null);
			}

			if (m_oUpdateProperties!= null)
				m_oUpdateProperties(this, new EventArgs());

			// Reset the visible flag on the underlying control (a hosted Bitmap has none)
			if (m_oControl is Control)
				m_oControl.GetType().GetProperty("Visible").SetValue(m_oControl, true, null);

			// Clears the moving flag that OnPaintBackground uses for the drag border.
			m_fIsMoving = false;
		}

		/// <summary>
		/// Raised when the mouse moves over the object.  Moves or resizes the object while the left button is down.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Set cursor
			switch (GetCurHandle(e))
			{
				case 0:
					this.Cursor = Cursors.Default;
					break;
				case 1:
				case 4:
					this.Cursor = Cursors.SizeNWSE;
					break;
				case 2:
				case 3:
					this.Cursor = Cursors.SizeNESW;
					break;
				case 5:
				case 8:
					this.Cursor = Cursors.SizeNS;
					break;
				case 6:
				case 7:
					this.Cursor = Cursors.SizeWE;
					break;
			}

			// Drags start only after a mouse down has set the anchor, and never while Locked.
			if (e.Button == MouseButtons.Left && m_oMouseArgs != null && !Locked)
			{
				// *** Resize or move the control.
				int iMoveX = e.X - m_oMouseArgs.X;
				int iMoveY = e.Y - m_oMouseArgs.Y;

				// The grid floors both the current point and the anchor to multiples of the grid.
				// Example with GridX 8: e.X 21 becomes 16 and anchor 13 becomes 8, so the move is
				// 8. The anchor is floored only when the current point is off the grid.
				if (m_fUseGrid)
				{
					// Do we need to move it?
					if (e.X % m_iGridX != 0)
					{
						// Snap to the grid
						e = new MouseEventArgs(e.Button, e.Clicks, (e.X / m_iGridX) * m_iGridX, e.Y, e.Delta);
						m_oMouseArgs = new MouseEventArgs(m_oMouseArgs.Button, m_oMouseArgs.Clicks, (m_oMouseArgs.X / m_iGridX) * m_iGridX, m_oMouseArgs.Y, m_oMouseArgs.Delta);
						iMoveX = e.X - m_oMouseArgs.X;
					}

					if (e.Y % m_iGridY != 0)
					{
						// Snap to the grid
						e = new MouseEventArgs(e.Button, e.Clicks, e.X, (e.Y / m_iGridY) * m_iGridY, e.Delta);
						m_oMouseArgs = new MouseEventArgs(m_oMouseArgs.Button, m_oMouseArgs.Clicks, m_oMouseArgs.X, (m_oMouseArgs.Y / m_iGridY) * m_iGridY, m_oMouseArgs.Delta);
						iMoveY = e.Y - m_oMouseArgs.Y;
					}
				}
				// Direction and magnitude are split, so each branch below adds or subtracts a
				// positive amount. Zero counts as "up".
				Boolean i_fUp_X = (iMoveX < 0 ? false : true);
				Boolean i_fUp_Y = (iMoveY < 0 ? false : true);
				Boolean i_fDown_X = !i_fUp_X;
				Boolean i_fDown_Y = !i_fUp_Y;

				iMoveX = Math.Abs(iMoveX);
				iMoveY = Math.Abs(iMoveY);

				// Edge-centre handles resize along one axis only.
				if (m_iCurHandle == 5 || m_iCurHandle == 8)
					iMoveX = 0;  // Don't modify x if center-top or center-bottom handle
				if (m_iCurHandle == 6 || m_iCurHandle == 7)
					iMoveY = 0;  // Don't modify y if center-left or center-right handle

				this.SuspendLayout();
				// Moving does not reset the anchor. The container moves under the pointer, so the
				// pointer keeps its offset relative to the control.
				if (m_iCurHandle == 0)
				{
					// *** Move whole control
					// Hide the control from view while it's moving.
					if (m_oControl is Control)
						m_oControl.GetType().GetProperty("Visible").SetValue(m_oControl, false, null);
					m_fIsMoving = true;

					if (i_fDown_X == true && iMoveX != 0)
						Left -= iMoveX;
					else
						Left += iMoveX;
					if (i_fDown_Y == true && iMoveY != 0)
						Top -= iMoveY;
					else
						Top += iMoveY;
				}
				else
				{
					// *** Resize
					m_fIsMoving = false;

					// Left and top handles move the container's origin along with the pointer, so
					// the anchor stays valid. Right and bottom handles leave the origin fixed, so
					// the anchor is reset to the current point to avoid counting the same distance
					// twice.
					if (e.X % m_iGridX == 0 || m_fUseGrid == false)
					{
						if (i_fDown_X == true && iMoveX != 0)
						{
							// Handles 1,3,6 for left
							if (m_iCurHandle == 1 || m_iCurHandle == 3 || m_iCurHandle == 6)
							{
								Width += iMoveX;
								Left -= iMoveX;
							}
							else
							{
								Width -= iMoveX;
								m_oMouseArgs = e;
							}
						}

						if (i_fUp_X == true && iMoveX != 0)
						{
							// Handles 1,3,6 for left
							if (m_iCurHandle == 1 || m_iCurHandle == 3 || m_iCurHandle == 6)
							{
								Width -= iMoveX;
								Left += iMoveX;
							}
							else
							{
								Width += iMoveX;
								m_oMouseArgs = e;
							}
						}
					}
					// Same rule vertically. Handles 1, 2 and 5 change Top together with Height.
					if (e.Y % m_iGridY == 0 || m_fUseGrid == false)
					{
						if (i_fDown_Y == true && iMoveY != 0)
						{
							// Handles 1,2,5 for top
							if (m_iCurHandle == 1 || m_iCurHandle == 5 || m_iCurHandle == 2)
							{
								Height += iMoveY;
								Top -= iMoveY;
							}
							else
							{
								Height -= iMoveY;
								m_oMouseArgs = e;
							}
						}
						if (i_fUp_Y == true && iMoveY != 0)
						{
							// Handles 1,2,5 for top
							if (m_iCurHandle == 1 || m_iCurHandle == 5 || m_iCurHandle == 2)
							{
								Height -= iMoveY;
								Top += iMoveY;
							}
							else
							{
								Height += iMoveY;
								m_oMouseArgs = e;
							}
						}
					}
				}
				// Refresh paints at once, so handles follow the drag without waiting for the
				// message queue.
				this.ResumeLayout();
				Refresh();
			}
		}
		#endregion

		/// <summary>
		/// Redraws the control when it gets focus.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		/// <summary>
		/// Redraws the control when it loses focus.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		/// <summary>
		/// Called because the control was resized.  Typically done by the user.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			// Keeps the hosted control the same size as the container. A hosted Bitmap (Image) has
			// no settable Width and Height and keeps its size.
			base.OnResize(e);
			if (m_oControl is Control)
			{
				m_oControl.GetType().GetProperty("Width").SetValue(m_oControl, Width, null);
				m_oControl.GetType().GetProperty("Height").SetValue(m_oControl, Height, null);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			// Overridden to show a border around the control when it's moving so the user 
			// can see it and then drop it on the control that they want to move it into
			base.OnPaintBackground(pe);
			// A 4-pixel black frame marks the container while it is being dragged.
			if (m_fIsMoving == true)
			{
				// Draw a border but show underlying control.
				// This allows you to see which control you are dragging this control on.
				SolidBrush oBrush;
				oBrush = new SolidBrush(Color.Black);
				pe.Graphics.DrawRectangle(new Pen(oBrush, 4), 0, 0, Width, Height);
			}
		}

		/// <summary>
        /// Raised when a control just under this container is clicked - we raid this out to the parent.
        /// This makes the control look like the container with the selection drawn on it.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_MouseDown(System.Object sender, MouseEventArgs e)
		{
			// The hosted control's coordinates are discarded. The cursor position is taken in this
			// container's coordinates, so handle hit-testing and the drag anchor match clicks on
			// the container itself.
			Point p = PointToClient(Cursor.Position);
            OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta)); // Raise the mouse down of zCtlContainer
		}
		/// <summary>
        /// Raised when the mouse is released over a control just under this container - we raid this out to the parent.
		/// This makes the control look like the container with the selection drawn on it.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_MouseUp(System.Object sender, MouseEventArgs e)
		{
			Point p = PointToClient(Cursor.Position);
			OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta)); // Raise the mouse up of zCtlContainer
		}
		/// <summary>
        /// Raised when a control just under this container moves - we raid this out to the parent.
		/// This makes the control look like the container with the selection drawn on it.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_MouseMove(System.Object sender, MouseEventArgs e)
		{
			Point p = PointToClient(Cursor.Position);
			OnMouseMove(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta)); // Raise the mouse move of zCtlContainer
		}
		/// <summary>
		/// Raised when the mouse hovers over the control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_MouseHover(System.Object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Raised when the control is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_Click(System.Object sender, System.EventArgs e)
		{
		}

		/// <summary>
        /// Raised just under this container is painted - we raid this out to the parent.
		/// This makes it appear that the control is drawn over the top of the container.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_Paint(object sender, PaintEventArgs pe)
		{
				// When selected, the painted area leaves room for the handles.
				Rectangle oRect = ClientRectangle;
				// When selected, the area passed to OnPaint is inset by one handle size on every
				// side. Example at 100x50: 8,8,84x34.
				if (Selected == true)
					oRect = new Rectangle(m_iHandleWidth, m_iHandleHeight, ClientRectangle.Width - (m_iHandleWidth * 2), ClientRectangle.Height - (2 * m_iHandleHeight));
				// The property object must have a boolean Visible. Otherwise the check below
				// throws out of the paint handler.
				OnPaint(new PaintEventArgs(CreateGraphics(), oRect));

			// Shows the controls as hidden - this only applies to containers that are contained inside another
			// container or if they are directly on the form.  It grays out the container when it is hidden.
			if (PropertyObject.GetType().GetProperty("Visible").GetValue(m_oPropObject, null).Equals(false ))
			{
				// Control is hidden - grey it out
                HatchBrush hb = new HatchBrush(HatchStyle.ForwardDiagonal, Color.LightGray, Color.Transparent);
				pe.Graphics.FillRectangle(hb, m_iHandleWidth, m_iHandleHeight, Width - (m_iHandleWidth * 2), Height - (m_iHandleHeight * 2));
			}

			// Shows the border lines to this layout object and the handles (boxes on the corners).
			if (Selected == true)
			{
				HatchBrush oHatch = new HatchBrush(HatchStyle.Percent50, Locked == true ? Color.DarkRed : Color.Black, Color.White);
				// A 6-pixel pen centred half a handle in, so the border runs through the middle of
				// the handles.
				pe.Graphics.DrawRectangle(new Pen(oHatch, 6), m_iHandleWidth / 2, m_iHandleHeight / 2, Width - m_iHandleWidth, Height - m_iHandleHeight);
				
				SolidBrush oBrush = new SolidBrush(Color.White);
				// Top left handle
				pe.Graphics.FillRectangle(oBrush, new Rectangle(0, 0, m_iHandleWidth, m_iHandleHeight));

				// Top right handle
				pe.Graphics.FillRectangle(oBrush, new Rectangle(Width - m_iHandleWidth - 1, 0, m_iHandleWidth, m_iHandleHeight));

				// Bottom right handle
				pe.Graphics.FillRectangle(oBrush, new Rectangle(Width - m_iHandleWidth - 1, Height - m_iHandleHeight - 1, m_iHandleWidth, m_iHandleHeight));
				
				// Bottom left handle
				pe.Graphics.FillRectangle(oBrush, new Rectangle(0, Height - m_iHandleHeight - 1, m_iHandleWidth, m_iHandleHeight));

				// Top center
				pe.Graphics.FillRectangle(oBrush, new Rectangle((Width - m_iHandleWidth) / 2 - 1, 0, m_iHandleWidth, m_iHandleHeight));
				
				// Bottom center
				pe.Graphics.FillRectangle(oBrush, new Rectangle((Width - m_iHandleWidth) / 2 - 1, Height - m_iHandleHeight - 1, m_iHandleWidth, m_iHandleHeight));

				// Left center
				pe.Graphics.FillRectangle(oBrush, new Rectangle(0, (Height - m_iHandleHeight) / 2  - 1, m_iHandleWidth, m_iHandleHeight));

				// Right center
				pe.Graphics.FillRectangle(oBrush, new Rectangle(Width - m_iHandleWidth - 1, (Height - m_iHandleHeight) / 2 - 1, m_iHandleWidth, m_iHandleHeight));

				Pen oPen = new Pen(new SolidBrush(Color.Black), 1);
				// Top left handle
				pe.Graphics.DrawRectangle(oPen, new Rectangle(0, 0, m_iHandleWidth, m_iHandleHeight));

				// Top right handle
				pe.Graphics.DrawRectangle(oPen, new Rectangle(Width - m_iHandleWidth - 1, 0, m_iHandleWidth, m_iHandleHeight));

				// Bottom right handle
				pe.Graphics.DrawRectangle(oPen, new Rectangle(Width - m_iHandleWidth - 1, Height - m_iHandleHeight - 1, m_iHandleWidth, m_iHandleHeight));
				
				// Bottom left handle
				pe.Graphics.DrawRectangle(oPen, new Rectangle(0, Height - m_iHandleHeight - 1, m_iHandleWidth, m_iHandleHeight));
				
				// Top center
				pe.Graphics.DrawRectangle(oPen, new Rectangle((Width - m_iHandleWidth) / 2 - 1, 0, m_iHandleWidth, m_iHandleHeight));

				// Bottom center
				pe.Graphics.DrawRectangle(oPen, new Rectangle((Width - m_iHandleWidth) / 2 - 1, Height - m_iHandleHeight - 1, m_iHandleWidth, m_iHandleHeight));

				// Left center
				pe.Graphics.DrawRectangle(oPen, new Rectangle(0, (Height - m_iHandleHeight) / 2 - 1, m_iHandleWidth, m_iHandleHeight));

				// Right center
				pe.Graphics.DrawRectangle(oPen, new Rectangle(Width - m_iHandleWidth - 1, (Height - m_iHandleHeight) / 2 - 1, m_iHandleWidth, m_iHandleHeight));
			}
			else 
			{
				// Not selected - mark custom drawn controls that have no images.
				try
				{
					// Marks custom-drawn items that have no image to show, so they stay visible on
					// the design surface. Buttons check all three state images, other types check
					// BackgroundImage. Missing properties are swallowed and nothing is drawn.
					if ((bool)m_oPropObject.GetType().GetProperty("CustomDrawn").GetValue(m_oPropObject, null) == true)
					{
						bool fDrawIt = false;
						if ((string)m_oPropObject.GetType().GetProperty("Type").GetValue(m_oPropObject, null) == "Button")
						{
							if (m_oPropObject.GetType().GetProperty("NormalImage").GetValue(m_oPropObject, null) == null &&
								m_oPropObject.GetType().GetProperty("ClickedImage").GetValue(m_oPropObject, null) == null &&
								m_oPropObject.GetType().GetProperty("FocusedImage").GetValue(m_oPropObject, null) == null)
									fDrawIt = true;
						}
						else
						{
							if (m_oPropObject.GetType().GetProperty("BackgroundImage").GetValue(m_oPropObject, null) == null)
								fDrawIt = true;
						}
						if (fDrawIt == true)
						{
							// Draw it - otherwise don't draw because they told it to draw its background.
							HatchBrush oHatch = new HatchBrush(HatchStyle.ZigZag, Color.Black,Color.White);
							pe.Graphics.DrawRectangle(new Pen(oHatch, 2), 0, 0, Width, Height);
						}
					}
				}
				catch (Exception)
				{
				}
			}

			if (ShowTabIndex == true)
			{
				// Draw a rectangle with the tab number
				SolidBrush br = new SolidBrush(Color.Black);
				// Badge placed just left of the top-right handle. Example: Width 100 gives x 68, y
				// 8, 24x12.
				pe.Graphics.FillRectangle(br, new Rectangle(Width - m_iTabInfoWidth - m_iHandleWidth, m_iHandleHeight, m_iTabInfoWidth, m_iTabInfoHeight));
				br = new SolidBrush(Color.White);

				// Requires the hosted object to be a Control.
				string str = ((Control)ContainedControl).TabIndex.ToString();
				StringFormat oForm = new StringFormat();
				oForm.LineAlignment = StringAlignment.Center; // Middle
				oForm.Alignment = StringAlignment.Center; // Middle
				pe.Graphics.DrawString(str, new Font("Arial", 8), br, 
						new RectangleF(Width - m_iTabInfoWidth - m_iHandleWidth, m_iHandleHeight, m_iTabInfoWidth, m_iTabInfoHeight), oForm); 
			}

			// Drawn at 3,3 at its natural size, with no clipping to the container.
			if (Locked == true && LockedImage != null)
			{
				// Draw an image (like a locked padlock)
				pe.Graphics.DrawImage(LockedImage, 3, 3, LockedImage.Width, LockedImage.Height);
			}

			// External Paint subscribers run last, on the same Graphics.
			if (m_oPaint != null)
				m_oPaint(this, pe);
		}
	}
}

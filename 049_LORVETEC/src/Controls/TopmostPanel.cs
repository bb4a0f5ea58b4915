#region Using directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LORVETEC.Graphics.Win32;

#endregion

namespace LORVETEC.Controls
{
	#region TopmostPanel
	/// <summary>
	/// Define las propiedades y comportamientos comunes de las clases que implementan el funcionamiento de un panel que puede sacarse de la jerarquía del árbol visual sin modificar su propiedad <c>Parent</c> ganando visibilidad completa al pasar el cursor por encima de él cuando está en modo <b>TOP_MOST</b> al estilo DreamWeaver.<br></br>
	/// Solo se activa el modo <b>TOP_MOST</b> si el usuario pasa el mouse encima del componente o de alguno de los componentes hijos.
	/// </summary>
	internal class TopmostPanel : Panel
	{
		#region Ctor
		/// <summary>
		/// Crea una nueva instancia del panel.
		/// </summary>
		public TopmostPanel(): base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Inicializa los componentes.
		/// </summary>
		private void InitializeComponent()
		{
			// El panel
			this.Name = "TopmostPanel";
		}
		#endregion

		#region Properties

		/// <summary>
		/// Obtiene o establece el ancho y el alto del control en modo TOP_MOST
		/// </summary>
		[Description("Obtiene o establece el ancho y el alto del control en modo TOP_MOST")]
		[Browsable(true)]
		public Size TopmostSize
		{
			get
			{
				return m_oTopmostSize;
			}
			set
			{
				m_oTopmostSize = value;
			}
		}
		
		#endregion

		#region Overrideables

		/// <summary>
		/// Esta función agrega soporte para el modo TOP_MOST del panel.
		/// </summary>
		/// <param name="e">Argumento de evento</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			if(!DesignMode)
			{
				// El control que cierra el modo topmost
				if(pctCloseWnd == null)
				{
					// The null check stops a recreated handle from adding a second close box.
					pctCloseWnd = new PictureBox();
					pctCloseWnd.Anchor = AnchorStyles.Top|AnchorStyles.Right;
					pctCloseWnd.Cursor = Cursors.Hand;
					pctCloseWnd.Size = new Size(12, 12);
					// Top|Right anchoring keeps the 12-pixel box 4 pixels in from the right edge
					// at any width, e.g. x 184 on a 200-wide panel.
					pctCloseWnd.Location = new Point(Width-16, 0);
					pctCloseWnd.Name = "pctCloseWnd";
					pctCloseWnd.TabStop = false;
					// The close box stays hidden until ShowTopmost(true) shows it.
					pctCloseWnd.Visible = false;
					pctCloseWnd.Click += new EventHandler(pctCloseWnd_Click);
					pctCloseWnd.Paint += new PaintEventHandler(pctCloseWnd_Paint);
					// The close box is added before the loop below so that it forwards its mouse
					// events too.
					SuspendLayout();
					Controls.Add(pctCloseWnd);
					ResumeLayout(false);
				}

				// Controles de lote
				foreach(Control oControl in Controls)
				{
					// Children forward enter and leave to the panel, so moving onto them does not
					// end floating. Only children and grandchildren present when the handle is
					// created are hooked.
					oControl.MouseEnter += new EventHandler(control_MouseEnter);
					oControl.MouseLeave += new EventHandler(control_MouseLeave);
					foreach(Control oChildControl in oControl.Controls)
					{
						oChildControl.MouseEnter += new EventHandler(control_MouseEnter);
						oChildControl.MouseLeave += new EventHandler(control_MouseLeave);
					}
				}

				// Si los padres son visibles y están por encima, entonces hay que inyectarles el evento mouseEnter para capturar el paso del ratón por su superficie 
				ApplyBrotherMouseEnterHandler(Parent);
			}
		}

		/// <summary>
		/// Esta función agrega soporte para el modo TOP_MOST del panel.
		/// </summary>
		/// <param name="e">Argumento de evento</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			// In the designer or while the panel is hidden, the event passes through and the panel
			// does not float.
			if(DesignMode || !Visible)
			{
				base.OnMouseEnter(e);
				return;
			}

			// Rectangle.Empty in m_oDefWindowPos means the panel is not floating. Any other value
			// means it is floating and holds the bounds to return to, so repeated enter events
			// while floating do nothing.
			if(m_oDefWindowPos == Rectangle.Empty)
			{
				#region Si no debe hacerse TOPMOST omitir la función de cambio
				if(!m_bForceMouseEnter)
				{
					// Unless forced, the panel floats only when it is smaller than TopmostSize in
					// some dimension. With TopmostSize 200x300, a 250x300 panel stays in place and
					// a 250x299 one floats. An empty TopmostSize always floats.
					if(!m_oTopmostSize.IsEmpty)
					{
						if(Size.Width >= m_oTopmostSize.Width)
						{
							if(Size.Height >= m_oTopmostSize.Height) return;
						}
					}
				}
				#endregion

				#region 1) Ponerlo TOP_MOST

				// Pausar la actualización visual
				SuspendLayout();
				// The panel is hidden during the move so the half-moved window is never painted.
				Visible = false;

				// Guardar la población y los estilos
				m_oDefWindowPos = Bounds;
				m_oDefAncrStyle = Anchor;
				m_oDefDockStyle = Dock;

				// Quitar el estilo de anclaje y fuijarlo para permitir el topmost
				Anchor &= ~(AnchorStyles.Bottom|AnchorStyles.Right);
				// DockStyle is not a flags enum and every defined value is 0 to 5, so clearing
				// bits 1, 2 and 4 always leaves None. The panel is therefore always undocked while
				// floating.
				Dock &= ~(DockStyle.Top|DockStyle.Bottom|DockStyle.Right);

				// Obtener la posición de las coordenadas del parent
				Point oNewPos = Parent.PointToScreen(Location);
				Size oNewSize = SafeTopmostSize;

				// Mover el padre del control al limbo
				IntPtr hholder = Handle;
				// Only the native window is detached. The WinForms Parent property stays as it
				// was, and that is how the restore path reaches the original container through
				// Parent.Handle.
				Win32.SetParent(hholder, IntPtr.Zero);
				// An insert-after handle of 0 with the no-size, no-move and no-redraw flags
				// changes only the z-order. It lifts the floating window above the others.
				Win32.SetWindowPos(hholder, 0, 0, 0, 0, 0, SWP_NOSIZE|SWP_NOMOVE|SWP_NOREDRAW);

				// Colocar el control en las coordenadas de pantalla
				Location = oNewPos;
				Size = oNewSize;
				
				// Aplicar el estilo extendido WS_EX_TOOLWINDOW
				int ls = Win32.GetWindowLong(hholder, Win32.GWL_EXSTYLE);
				// WS_EX_TOOLWINDOW keeps the parentless window off the taskbar and out of the
				// Alt+Tab list.
				ls |= WS_EX_TOOLWINDOW;
				Win32.SetWindowLong(hholder, Win32.GWL_EXSTYLE, ls);

				// Reanudar la replicación y la visibilidad
				ResumeLayout(true);
				// It is shown only after layout has resumed at the new screen bounds.
				Visible = true;

				// Llamar al evento base
				base.OnMouseEnter (e);

				#endregion
			}
		}
		
		/// <summary>
		/// Esta función agrega soporte para el modo TOP_MOST del panel.
		/// </summary>
		/// <param name="e">Argumento de evento</param>
		/// <param name="bForceMouseLeave">Indica si debe forzarse el topmost</param>
		protected void OnMouseLeave(EventArgs e, bool bForceMouseLeave)
		{
			// While the ShowTopmost flag is set, every leave is ignored. HideTopmost clears the
			// flag before forcing the leave.
			if(DesignMode || !Visible || m_bForceMouseEnter)
			{
				base.OnMouseLeave(e);
				return;
			}

			if(m_oDefWindowPos!= Rectangle.Empty)
			{
				#region 2a) Parar el modo topmost sólo si se pasa por encima de los bordes o si debe forzarse
				// Moving onto a child control also raises a leave, with the pointer still inside.
				// Only a forced call, or a pointer on the 2-pixel edge or outside, brings the
				// panel back.
				if(bForceMouseLeave || MousePositionAtBorder)
				{
					// Guardar la informaciabn temporal y volver a establecer a cero las coordenadas
					Rectangle oNewPos = m_oDefWindowPos;
					// The marker is cleared before hiding and reparenting, so a mouse event raised
					// during those steps does not run this branch again.
					m_oDefWindowPos = Rectangle.Empty;

					// Memorizar el estado visible
					bool lbDefVisible = Visible;

					// Detener el redibujado
					Visible = false;
					SuspendLayout();

					// Reasignar el parent
					Win32.SetParent(Handle, Parent.Handle);

					// Colocar el control en sus sitio y restaurar sus estilos
					SetBounds(oNewPos.Left, oNewPos.Top, oNewPos.Width, oNewPos.Height);
					Anchor = m_oDefAncrStyle;
					Dock = m_oDefDockStyle;

					// Si era visible, mostrarlo
					if(lbDefVisible) Visible = true;

					// Restaurar la replicaciabn
					ResumeLayout(true);

					// Llamar al evento base
					base.OnMouseLeave (e);

					// Refrescar al padre (desfigurar el control al quitar WM_EX_WND_TOPMOST)
					Control oHolder = Control.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
					if(oHolder != null) oHolder.Refresh();
				}
				#endregion
			}
		}

		/// <summary>
		/// Esta función agrega soporte para el modo TOP_MOST del panel.
		/// </summary>
		/// <param name="e">Argumento de evento</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			// An ordinary leave is never forced, so it always goes through the border test.
			OnMouseLeave(e, false);
		}
		#endregion

		#region Public functions
		/// <summary>
		/// Fuerza el modo TOPMOST
		/// </summary>
		/// <param name="bShowCloseWnd">Indica si debe mostrarse el control que cierra el modo topmost</param>
		public void ShowTopmost(bool bShowCloseWnd)
		{
			// El control debe hacerse visible y se hace topmost
			m_bForceMouseEnter = true;
			// The panel is made visible first because OnMouseEnter does nothing on a hidden panel,
			// and the flag skips the TopmostSize test. pctCloseWnd exists only after the handle is
			// created. The synthetic mouse move at client point (1,1) then makes WinForms raise
			// MouseEnter.
			Visible = true;

			// Mostrar el botón de cerrar el modo topmost?
			pctCloseWnd.Visible = bShowCloseWnd;

			// Forzar mouseEnter
			Win32.SendMessage(Handle, Win32.WM_MOUSEMOVE, 0, Win32.MAKELONG(1,1));
		}
		
		/// <summary>
		/// Fuerza el modo TOPMOST
		/// </summary>
		public void ShowTopmost()
		{
			// El control debe hacerse visible y se hace topmost
			ShowTopmost(false);
		}

		/// <summary>
		/// Quita el modo topmost
		/// </summary>
		public void HideTopmost()
		{
			// Impedir el estado de topmost
			m_bForceMouseEnter = false;

			// Forzar mouseLeave
			OnMouseLeave(new EventArgs(), true);

			// Ocultar
			Visible = false;
		}
		#endregion

		#region Privates

		#region Event handlers
		/// <summary>
		/// Notifica la entrada de ratón al control
		///</summary>
		///<param name="sender">El objeto genérico</param>
		///<param name="e">Argumento de evento</param>
		private void control_MouseEnter(object sender, EventArgs e)
		{
			// Enfocar el control que causa el evento
			if(sender != null && sender is Control && Visible)
			{
				((Control)sender).Select();
				((Control)sender).Focus();
			}

			// Invocar el método base
			OnMouseEnter(e);
		}

		/// <summary>
		/// Notifica la salida de ratón del control
		///</summary>
		///<param name="sender">El objeto genérico</param>
		///<param name="e">Argumento de evento</param>
		private void control_MouseLeave(object sender, EventArgs e)
		{
			// Invocar el método base
			OnMouseLeave(e);
		}

		/// <summary>
		/// Notifica la entrada del ratón a un control superior al panel actual
		///</summary>
		///<param name="sender">El objeto genérico</param>
		///<param name="e">Argumento de evento</param>
		private void topLevelControl_MouseLeave(object sender, EventArgs e)
		{
			// Leer la posición del ratón y del rectángulo padre
			Point oScrPos = this.PointToClient(Control.MousePosition);

			// Si no se está pisando encima del control, considerar la salida de ratón
			if(!Bounds.Contains(oScrPos)) OnMouseLeave(e, true);
		}
		#endregion

		#region Code
		/// <summary>
		/// Obtiene el tamabo seguro para el topmost
		/// </summary>
		private Size SafeTopmostSize
		{
			get
			{
				// A zero or negative TopmostSize dimension falls back to the current one.
				// TopmostSize 300x0 on a 120x80 panel gives 300x80.
				return new Size(
					m_oTopmostSize.Width>0?m_oTopmostSize.Width:Bounds.Width,
					m_oTopmostSize.Height>0?m_oTopmostSize.Height:Bounds.Height);
			}
		}
		
		/// <summary>
		/// Determina si la posición del cursor de ratón se encuentra en el borde del panel
		/// </summary>
		private bool MousePositionAtBorder
		{
			get 
			{
				Point oSrcPos = PointToClient(Control.MousePosition);
				// The edge is 2 pixels wide on each side. On a 200x100 panel that means X of 2 or
				// less or 198 or more, and Y of 2 or less or 98 or more. A pointer outside the
				// panel also passes these limits.
				return (oSrcPos.X <= 2 || oSrcPos.Y <= 2 || oSrcPos.X >= Size.Width - 2 || oSrcPos.Y >= Size.Height - 2);
			}//Get
		}

		/// <summary>
		/// Esta función aplica el controlador del método mouseEnter en los objetos del nivel superior o inmediatamente anterior que capture el paso del ratón por su superficie
		/// </summary>
		/// <param name="oControl">En la primera llamada el objeto debe ser el padre del panel</param>
		private void ApplyBrotherMouseEnterHandler(Control oControl)
		{
			// The walk covers the parent and all its descendants but stops at this panel, so the
			// panel's own subtree is skipped. Handlers are added again each time this runs.
			if(oControl != null && oControl != this)
			{
				// Aplicar
				oControl.MouseEnter += new EventHandler(topLevelControl_MouseLeave);

				// Aplicar a los hermanos
				foreach(Control oBrother in oControl.Controls)
					ApplyBrotherMouseEnterHandler(oBrother);
			}
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Esta función pinta el botón de cerrar el modo topmost.
		/// </summary>
		/// <param name="sender">[in] Objeto que invoca el control</param>
		/// <param name="e">[in] Argumento del evento</param>
		private void pctCloseWnd_Paint(object sender, PaintEventArgs e)
		{
			// Pintar la cruz de cerrar la ventana
			ControlPaint.DrawCheckBox(e.Graphics, pctCloseWnd.ClientRectangle, ButtonState.Checked);
		}

		/// <summary>
		/// Esta función procesa el click sobre el botón de cerrar el modo topmost
		/// </summary>
		/// <param name="sender">[in] Objeto que invoca el control</param>
		/// <param name="e">[in] Argumento del evento</param>
		private void pctCloseWnd_Click(object sender, EventArgs e)
		{
			// Quitar el modo topmost
			HideTopmost();
		}
		#endregion

		#endregion

		#region Members
		private const uint SWP_NOSIZE = 0x0001;
		private const uint SWP_NOMOVE = 0x0002;
		private const uint SWP_NOREDRAW = 0x0008;
		private const int WS_EX_TOOLWINDOW = 0x0080;
		private Rectangle m_oDefWindowPos = Rectangle.Empty;
		private AnchorStyles m_oDefAncrStyle;
		private DockStyle m_oDefDockStyle;
		private Size m_oTopmostSize = Size.Empty;
		private bool m_bForceMouseEnter;
		private PictureBox pctCloseWnd;
		#endregion

	}//class TopmostPanel
	#endregion

}

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	public partial class cGPCEliminator
	{

		/// <summary>
		/// Base module class
		/// </summary>
		public abstract class IGPCEliminatorModule
		{
			#region Protected members
			/// <summary>
			/// The current gis file to be processed
			/// </summary>
			protected LORVETEC.Graphics.GeomEngine.cGisFile m_oGisFile = null;
			#endregion
			/// <summary>
			/// Class title
			/// </summary>
			public abstract string Name
			{
				// Used as the registry key, so it must be unique across modules of the same kind
				// and must not need setup to read.
				get;
			}
			/// <summary>
			/// Assotiated editor type
			/// </summary>
			internal abstract System.Type EditorType
			{
				// May be null; GetEditor then returns no editor.
				get;
			}

			#region Protected members			
			/// <summary>Stores the GIS file to be processed</summary>
			public virtual void StartProcessing(LORVETEC.Graphics.GeomEngine.cGisFile oGisFile)
			{
				m_oGisFile =oGisFile;
			}
			/// <summary>Releases the processed GIS file</summary>
			public virtual void StopProcessing()
			{
				m_oGisFile = null;
			}
			#endregion

			#region Editors handling

			/// <summary>
			/// Gets a module editor
			/// </summary>
			/// <returns>A module editor or null if can't be found</returns>
			internal virtual IModuleEditor GetEditor(cGPCEliminator oGPCProgram)
			{
				IModuleEditor oModuleEditor = null;
				if (EditorType != null)
				{
					oModuleEditor = (IModuleEditor)
						System.Activator.CreateInstance(EditorType,
						new object[]{oGPCProgram});
					oModuleEditor.CurrentObject = this;
				}
				return (oModuleEditor);
			}
			#endregion
		}

		[DesignerAttribute("System.Windows.Forms.Design.ControlDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
		DesignerAttribute("System.Windows.Forms.Design.UserControlDocumentDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(IRootDesigner)),
		DesignerCategoryAttribute("UserControl")]
		internal class IModuleEditor: UserControl
		{
			#region Protected and private members
			protected cGPCEliminator m_oGPCProgram =null;
			#endregion
			#region Costructors
			/// <summary>
			/// The parameterless constructor lets the Windows Forms designer build the control;
			/// m_oGPCProgram stays null then.
			/// </summary>
			public IModuleEditor(){}
			public IModuleEditor(cGPCEliminator oGPCProgram)
			{
				m_oGPCProgram = oGPCProgram;
			}
			#endregion
			/// <summary>
			/// Just override this in every new editor
			/// </summary>
			public virtual IGPCEliminatorModule CurrentObject{get{return(null);}set{}}

			#region Inner event management
			private EventHandler OnChangeName;
			/// <summary>
			/// Occur when the name of the editece change
			/// </summary>
			public event EventHandler NameChanged
			{
				add
				{
					// Locks on the control itself so handler add and remove stay consistent across
					// threads.
					lock(this)
					{
						OnChangeName += value;
					}
				}
				remove
				{
					lock(this)
					{
						OnChangeName -= value;
					}
				}
			}

			/// <summary>
			/// The event passes null as its EventArgs, so handlers must not read them.
			/// </summary>
			protected void FireNameChanged()
			{
				if (OnChangeName != null)
				{
					OnChangeName(this,null);
				}
			}

			#endregion
		}
	}
}

/*
 * Edits one expression attribute of a GPC program in a WinForms control. The control combines a
 * shared base-attribute editor, an expression builder and a buffer-type combo box. Assigning
 * CurrentObject loads the attribute into all three while a flag tells the change handlers to
 * ignore the events this causes. After that, user edits are written straight back into the
 * attribute. Buffer-type changes also set the attribute's DataSize and raise DataChanged, and so
 * do changes relayed from the base editor.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	internal class cExpressionAttribEditor : cGPCUserAttribsComposer.IAttribEditor
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox m_stConfig;
		private cGeoXPRBuilderCtrl m_geoXPRBuilderCtrl;
		private cBaseAttribEditor m_baseAttribEditor;
        private System.Windows.Forms.GroupBox groupBox1;
        private LORVETEC.Utils.GUI.CommonControls.cEnumComboBox m_cbBufferType;

		/// <summary>
		/// True only while the CurrentObject setter pushes values into the child controls. The
		/// handlers check it so that loading an attribute is not written back into that same
		/// attribute.
		/// </summary>
		private bool m_bSettingObject = false;
        private cExpressionAttrib m_oRefObject = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cExpressionAttribEditor));
            this.m_stConfig = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cbBufferType = new LORVETEC.Utils.GUI.CommonControls.cEnumComboBox();
            this.m_baseAttribEditor = new LORVETEC.Graphics.GeomEngine.GpcPrograms.cBaseAttribEditor();
            this.m_geoXPRBuilderCtrl = new LORVETEC.Graphics.GeomEngine.cGeoXPRBuilderCtrl();
            this.m_stConfig.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_stConfig
            // 
            this.m_stConfig.Controls.Add(this.groupBox1);
            this.m_stConfig.Controls.Add(this.m_baseAttribEditor);
            this.m_stConfig.Controls.Add(this.m_geoXPRBuilderCtrl);
            resources.ApplyResources(this.m_stConfig, "m_stConfig");
            this.m_stConfig.Name = "m_stConfig";
            this.m_stConfig.TabStop = false;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_cbBufferType);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_cbBufferType
            // 
            this.m_cbBufferType.AcceptedValues = null;
            resources.ApplyResources(this.m_cbBufferType, "m_cbBufferType");
            this.m_cbBufferType.EnumType = null;
            this.m_cbBufferType.ItemsImageList = null;
            this.m_cbBufferType.ItemsTexts = null;
            this.m_cbBufferType.Name = "m_cbBufferType";
            this.m_cbBufferType.RejectedValues = null;
            this.m_cbBufferType.Sorted = false;
            this.m_cbBufferType.ToolTip = "";
            this.m_cbBufferType.Value = -1;
            this.m_cbBufferType.SelectionChanged += new System.EventHandler(this.m_cbBufferType_SelectionChanged);
            // 
            // m_baseAttribEditor
            // 
            resources.ApplyResources(this.m_baseAttribEditor, "m_baseAttribEditor");
            this.m_baseAttribEditor.CurrentObject = null;
            this.m_baseAttribEditor.Name = "m_baseAttribEditor";
            this.m_baseAttribEditor.DataChanged += new System.EventHandler(this.m_baseAttribEditor_DataChanged);
            // 
            // m_geoXPRBuilderCtrl
            // 
            resources.ApplyResources(this.m_geoXPRBuilderCtrl, "m_geoXPRBuilderCtrl");
            this.m_geoXPRBuilderCtrl.Expression = "";
            this.m_geoXPRBuilderCtrl.Name = "m_geoXPRBuilderCtrl";
            this.m_geoXPRBuilderCtrl.ExpressionChanged += new System.EventHandler(this.m_geoXPRBuilderCtrl_ExpressionChanged);
            // 
            // cExpressionAttribEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_stConfig);
            this.Name = "cExpressionAttribEditor";
            this.m_stConfig.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region Constructor
		public cExpressionAttribEditor( cGPCUserAttribsComposer oGPCProgram ) 
            : base( oGPCProgram )
		{
			InitializeComponent();

            // The enum type is set here rather than in the designer code, so the combo lists the
            // eBufferType values.
            m_cbBufferType.EnumType = typeof(cExpressionAttrib.eBufferType);

			cFieldsDef oDef = new cFieldsDef( m_oGPCProgram.m_oCurrentFieldsDef );

			if( oDef == null )
			{
				oDef = new cFieldsDef();
			}

            // The expression builder gets the program's current field definitions plus one extra
            // function, BUFFER_SIZE_TAG, which it inserts as "BUFFER_SIZE_TAG()" along with a
            // localized description.
            m_geoXPRBuilderCtrl.Initialize( oDef, "", new string[] { cExpressionAttrib.BUFFER_SIZE_TAG },
                                            new string[] { cExpressionAttrib.BUFFER_SIZE_TAG + "()" },
                                            new string[] { LORVETEC.Data.ResourceHelper.GetString( "BufferSizeDescription" ) } );

            RefreshDialog();
		}
		#endregion

		#region Properties
		public override cGPCUserAttribsComposer.IGPCUserAttrib CurrentObject
		{
			get
			{
				return( m_oRefObject );
			}

			set
			{
				m_bSettingObject = true;
                // The hard cast throws if the value is not a cExpressionAttrib. A null value is
                // accepted and leaves the controls showing their previous contents, but
                // RefreshDialog then disables them.
                m_oRefObject = (cExpressionAttrib)value;
				m_baseAttribEditor.CurrentObject = m_oRefObject;

                if (m_oRefObject != null)
                {
                    m_geoXPRBuilderCtrl.Expression = m_oRefObject.Expression;
                    m_cbBufferType.Value = (long)m_oRefObject.BufferType;
                }

				RefreshDialog();
				m_bSettingObject = false;
			}
		}
        #endregion

        #region Private Methods
        private void RefreshDialog()
        {
            m_stConfig.Enabled = ( m_oRefObject != null);
        }

        private void m_geoXPRBuilderCtrl_ExpressionChanged(object sender, System.EventArgs e)
        {
            if( m_bSettingObject )
            {
                return;
            }

            if (m_oRefObject != null)
			{
				m_oRefObject.Expression = m_geoXPRBuilderCtrl.Expression;
			}
        }

		private void m_baseAttribEditor_DataChanged(object sender, System.EventArgs e)
		{
			FireDataChanged();
		}

        private void m_cbBufferType_SelectionChanged(object sender, EventArgs e)
        {
            if (m_bSettingObject)
            {
                return;
            }

            if (m_oRefObject != null)
            {
                // The combo stores its selection as a long, which is cast back to the enum here.
                cExpressionAttrib.eBufferType eBufferType = (cExpressionAttrib.eBufferType)m_cbBufferType.Value;
                m_oRefObject.BufferType = eBufferType;

                // DataSize is set to the element width in bytes; for example, Short gives 2 and
                // Double gives 8. Any other enum value keeps the DataSize the attribute already
                // had.
                switch( eBufferType )
                {
                    case cExpressionAttrib.eBufferType.Byte:
                    {
                        m_oRefObject.DataSize = 1;
                        break;
                    }
                    case cExpressionAttrib.eBufferType.Short:
                    {
                        m_oRefObject.DataSize = 2;
                        break;
                    }
                    case cExpressionAttrib.eBufferType.Integer:
                    {
                        m_oRefObject.DataSize = 4;
                        break;
                    }
                    case cExpressionAttrib.eBufferType.Long:
                    {
                        m_oRefObject.DataSize = 8;
                        break;
                    }
                    case cExpressionAttrib.eBufferType.Float:
                    {
                        m_oRefObject.DataSize = 4;
                        break;
                    }
                    case cExpressionAttrib.eBufferType.Double:
                    {
                        m_oRefObject.DataSize = 8;
                        break;
                    }
                }

                // Assigning the object again hands the updated attribute to the base editor.
                m_baseAttribEditor.CurrentObject = m_oRefObject;
                FireDataChanged();
            }
        }
        #endregion
    }
}

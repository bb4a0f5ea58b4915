/*
 * Lets the user pick where a GPC program takes its data from: the input file itself (Self), a file
 * on disk, or a parameter from the program's parameter list. The type combo decides which of three
 * panels is shown; the panels sit at the same position and size, so only one is visible at a time.
 * Source gives the choice as one string: a file path, a parameter id written as a number, or null
 * for Self. SetSource reads such a string back and picks the type from it. While it changes the
 * child controls it sets m_bIgnoreEvents, so their change handlers do not react to those changes.
 */
using LORVETEC.Graphics.GeomEngine.GeoProcessor;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
using System;
using System.Text;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using LORVETEC.Data;
using LORVETEC.Utils;
using LORVETEC.Utils.GUI.CommonControls;

    namespace GUI
    {
        [System.ComponentModel.DefaultEvent("SourceChanged")]
        public partial class cGPCSourceChooser : UserControl
        {
            #region Definiciones

            /// <summary>
            /// The member order must match the texts given to m_cbType in the constructor, because
            /// the combo value is cast straight to this enum.
            /// </summary>
            public enum eSourceType
            {
                Self,
                File,
                Parameter              
            }

            #endregion
            #region Variables locales

            /// <summary>
            /// Set only by SetSource while it changes child controls, so the change handlers below
            /// skip their work and do not raise SourceChanged.
            /// </summary>
            private bool m_bIgnoreEvents = false;

            #endregion
            #region Constructores y destructores

            public cGPCSourceChooser()
            {
                InitializeComponent();

                m_cbType.EnumType = typeof(eSourceType);
                // Texts follow the enum order: Self, File, Parameter.
                m_cbType.ItemsTexts = new string[] { ResourceHelper.GetString("Self"),
                                                     ResourceHelper.GetString("File"),
                                                     ResourceHelper.GetString("Parameter") };
            }

            #endregion
            #region Eventos

            public event EventHandler SourceChanged;

            #endregion
            #region Funciones públicas

            /// <summary>
            /// Resets to Self with no file and no parameter selected.
            /// </summary>
            public void Clear()
            {
                Clear(true);
            }

            public void Init(IGpcProgram oGPCProgram)
            {
                Init(oGPCProgram, null);
            }
            /// <summary>
            /// Fills the parameter list first, so a numeric sourceName can select an entry. No
            /// SourceChanged is raised. A null sourceName resets to Self unless Source is already
            /// null.
            /// </summary>
            public void Init(IGpcProgram oGPCProgram, string sourceName)
            {
                m_lvParameters.Initialize(oGPCProgram);
                SetSource(sourceName, false);
            }

            #endregion
            #region Propiedades

            public string AcceptedExtensions
            {
                get { return m_ffcInput.AcceptedExtensions; }
                set { m_ffcInput.AcceptedExtensions = value; }
            }

            /// <summary>
            /// For Parameter this is the selected id as text. It is "-9999" when nothing is
            /// selected, since that is the empty id Clear assigns. Setting it never raises
            /// SourceChanged.
            /// </summary>
            public string Source
            {
                get
                {
                    if (SourceType == eSourceType.File)
                        return m_ffcInput.FileName;
                    else if (SourceType == eSourceType.Parameter)
                        return m_lvParameters.SelectedId.ToString();
                    else
                        return null;
                }
                set
                {
                    SetSource(value, false);
                }
            }

            /// <summary>
            /// The setter writes the combo and shows exactly one panel. Any value other than File
            /// or Parameter shows the Self panel.
            /// </summary>
            [System.ComponentModel.DefaultValue(eSourceType.Self)]
            public eSourceType SourceType
            {
                get
                {
                    return (eSourceType)m_cbType.Value;
                }
                set
                {
                    m_cbType.Value = (int)value;

                    if (value == eSourceType.File)
                    {
                        m_stFilePannel.Visible = true;
                        m_stParametersPannel.Visible = false;
                        m_stSelfPanel.Visible = false;
                    }
                    else if (value == eSourceType.Parameter)
                    {
                        m_stFilePannel.Visible = false;
                        m_stParametersPannel.Visible = true;
                        m_stSelfPanel.Visible = false;
                    }
                    else
                    {
                        m_stFilePannel.Visible = false;
                        m_stParametersPannel.Visible = false;
                        m_stSelfPanel.Visible = true;
                    }
                }
            }

            /// <summary>
            /// Forwards to the group box caption, so the title shown above the chooser can be set
            /// like the control's own text.
            /// </summary>
            [System.ComponentModel.Localizable(true)]
            public string Text
            {
                get
                {
                    return m_stMain.Text;
                }
                set
                {
                    m_stMain.Text = value;
                }
            }

            #endregion
            #region Eventos de arrastre

            /// <summary>
            /// Effect is Move only when DragOver found file names that the file chooser accepted,
            /// so other drops are ignored.
            /// </summary>
            private void cGPCSourceChooser_DragDrop(object sender, DragEventArgs e)
            {
                if (e.Effect == DragDropEffects.Move)
                {
                    string[] sNewFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
                    m_ffcInput.SetItems(sNewFiles, true);
                }
            }

            /// <summary>
            /// The effect starts as None and becomes Move only when the data holds a file-drop list
            /// and m_ffcInput.AcceptItems accepts it.
            /// </summary>
            private void cGPCSourceChooser_DragOver(object sender, DragEventArgs e)
            {
                bool bValidDrop = false;
                e.Effect = DragDropEffects.None;

                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] sNewFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
                    bValidDrop = m_ffcInput.AcceptItems(sNewFiles);
                }

                if (bValidDrop)
                    e.Effect = DragDropEffects.Move;
            }

            #endregion
            #region Eventos de control

            private void m_cbType_SelectionChanged(object sender, EventArgs e)
            {
                if (!m_bIgnoreEvents)
                {
                    // Writing SourceType again keeps the panel visibility in step with what the
                    // user picked.
                    SourceType = (eSourceType)m_cbType.Value;
                    FireSourceChanged();
                }
            }

            private void m_ffcInput_FileSelected(object source, string[] fileNames)
            {
                if (!m_bIgnoreEvents)
                {
                    m_ffcInput.Clear();
                    // Only the first selected name is used, and SourceChanged is raised.
                    SetSource(fileNames[0], true);
                }
            }

            private void m_lvParameters_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (!m_bIgnoreEvents)
                {
                    FireSourceChanged();
                }
            }

            #endregion
            #region Funciones privadas

            private void Clear(bool bNotify)
            {
                // A notification is only wanted when a source was set, since Source is null for
                // Self.
                if (bNotify)
                    bNotify = Source != null;
                m_ffcInput.Clear();
                // -9999 is the same empty id the designer assigns to the list.
                m_lvParameters.SelectedId = -9999;
                SourceType = eSourceType.Self;
            }

            private void FireSourceChanged()
            {
                if (SourceChanged != null)
                {
                    // Raised with null event arguments.
                    SourceChanged(this, null);
                }
            }

            private void SetSource(string sourceName, bool bNotify)
            {
                // Returns without doing anything when the new string equals the current Source.
                if (sourceName != Source)
                {
                    if (string.IsNullOrEmpty(sourceName))
                    {
                        Clear(false);
                    }
                    else
                    {
                        m_bIgnoreEvents = true;

                        if (sourceName != null)
                        {
                            // An existing file path is checked first, so a file named "5" wins
                            // over parameter id 5.
                            if (System.IO.File.Exists(sourceName))
                            {
                                m_ffcInput.FileName = sourceName;
                                SourceType = eSourceType.File;
                            }
                            else if (TextUtils.IsNumeric(sourceName))
                            {
                                // Example: "42" selects parameter id 42 and switches to Parameter,
                                // after which Source returns "42".
                                m_lvParameters.SelectedId = Convert.ToInt32(sourceName);
                                SourceType = eSourceType.Parameter;
                            }
                            else
                            {
                                // Any other text, such as the path of a missing file, falls back
                                // to Self with the file and parameter cleared.
                                SourceType = eSourceType.Self;
                                Clear(false);
                            }
                        }

                        // Only user actions pass true; Init and the Source setter change the
                        // source without raising SourceChanged.
                        if (bNotify)
                            FireSourceChanged();

                        m_bIgnoreEvents = false;
                    }
                }
            }

            #endregion

        }
    }
}

using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using LORVETEC.Data;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Catalog.GeoModel
{
//---------------------- CLASS cMapSymbolMDT -----------------------//

[Serializable] public class cMapSymbolMDT : cMapSymbol, IDisposable
{
    public string MdtSourceName = String.Empty;

    private class _cBuffMdtFile: IDisposable
    {
        public cGisFile File;
        public int RefClients;

        public _cBuffMdtFile(string sMdtSourceName)
        {
            this.File = new cGisFile();
            this.File.Open(sMdtSourceName, true, true);
            this.RefClients = 1;
        }

        ~_cBuffMdtFile()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            if (this.File != null)
            {
                if (this.File.IsOpen())
                    try
                    {
                        this.File.SaveQuadTree();
                        this.File.Close();
                        this.File.Dispose();
                    }
                    catch {}

                this.File = null;
            }
        }
    }


    public cMapSymbolMDT(): base(eSymbolTypes.ZmdtSymbol) {}

    public cMapSymbolMDT(cMapSymbolMDT oSymbol): base(oSymbol) {}

    ~cMapSymbolMDT()
    {
        this.Dispose();
    }

    public override void Dispose()
    {
        if (this.m_oMdtFile != null)
        {
            string sKey = this.m_oMdtFile.SourceName.ToLower();
            if (cMapSymbolMDT.ms_mBuffMdtFiles != null && cMapSymbolMDT.ms_mBuffMdtFiles.Contains(sKey))
            {
                _cBuffMdtFile oBuffFile = (_cBuffMdtFile) cMapSymbolMDT.ms_mBuffMdtFiles[sKey];
                
                --oBuffFile.RefClients;
                if (oBuffFile.RefClients == 0)
                {
                    cMapSymbolMDT.ms_mBuffMdtFiles.Remove(sKey);
                    oBuffFile.Dispose();
                }

                if (cMapSymbolMDT.ms_mBuffMdtFiles.Count == 0)
                    cMapSymbolMDT.ms_mBuffMdtFiles = null;
            }
            else
            {
                this.m_oMdtFile.Close();
                this.m_oMdtFile.Dispose();
            }

            this.m_oMdtFile = null;
        }

        base.Dispose();
    }

    private bool                m_bMdtIsInvalid;
    private cGisFile            m_oMdtFile;
    private static Hashtable    ms_mBuffMdtFiles;

    public bool MdtIsInvalid
    {
        get
        {
            return this.m_bMdtIsInvalid;
        }
    }

    public override bool Equals(object Object)
    {
        if (!base.Equals(Object))
            return false;

        if (!ClassHelper.IsDerivedOfType(Object, typeof(cMapSymbolMDT)))
            return false;

        cMapSymbolMDT oSymbol = (cMapSymbolMDT) Object;

        return (String.Compare(this.MdtSourceName, oSymbol.MdtSourceName) == 0);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public cGisFile GetFile(string sMdtSourceName)
    {
        if (this.m_oMdtFile != null || this.m_bMdtIsInvalid)
            return this.m_oMdtFile;

        _cBuffMdtFile   oBuffFile;

        try
        {
            string sKey = sMdtSourceName.ToLower();

            if (cMapSymbolMDT.ms_mBuffMdtFiles != null)
            {
                oBuffFile = (_cBuffMdtFile) cMapSymbolMDT.ms_mBuffMdtFiles[sKey];

                if (oBuffFile == null)
                {
                    oBuffFile = new _cBuffMdtFile(sMdtSourceName);
                    cMapSymbolMDT.ms_mBuffMdtFiles.Add(sKey, oBuffFile);
                }
                else
                    ++oBuffFile.RefClients;
            }
            else
            {
                oBuffFile = new _cBuffMdtFile(sMdtSourceName);
                
                cMapSymbolMDT.ms_mBuffMdtFiles = new Hashtable();
                cMapSymbolMDT.ms_mBuffMdtFiles.Add(sKey, oBuffFile);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.m_bMdtIsInvalid = true;
            return null;
        }

        this.m_oMdtFile = oBuffFile.File;

        return this.m_oMdtFile;
    }


    public override void ResolveAliases(cMapAliases oAliases)
    {
        if (this.MdtSourceName != null && this.MdtSourceName.Length > 0)
        {
            this.MdtSourceName = oAliases.Expand(this.MdtSourceName);

            // Si no se ha encontrado el fichero, y tiene extensión de fichero, intentar con
            // nombres de fichero más cortos.
            if (IGisRecordset.IsKindOfSourceFile(this.MdtSourceName) && !File.Exists(this.MdtSourceName))
            {
                string sDirName = Path.GetDirectoryName(this.MdtSourceName);
                string sExtName = Path.GetExtension(this.MdtSourceName);
                string sFileName = Path.GetFileNameWithoutExtension(this.MdtSourceName);
                string sNewFileName = String.Empty;

                while (sFileName.Length > 0)
                {
                    sFileName = sFileName.Substring(0, sFileName.Length - 1);
                    sNewFileName = sDirName + "\\" + sFileName + sExtName;
                    if (File.Exists(sNewFileName))
                    {
                        this.MdtSourceName = sNewFileName;
                        break;
                    }
                }
            }
        }

        base.ResolveAliases(oAliases);
    }

    public override void CollapseAliases(cMapAliases oAliases)
    {
        if (this.MdtSourceName != null && this.MdtSourceName.Length > 0)
            this.MdtSourceName = oAliases.Collapse(this.MdtSourceName);

        base.CollapseAliases(oAliases);
    }

    public override eRenderSymbolResults RenderSymbol(System.Drawing.Graphics g, int x, int y, int cx, int cy)
    {
        if (!this.m_bEnabled)
            return eRenderSymbolResults.Disabled;

        // Provisional: nada, no dibujar.

        return eRenderSymbolResults.Ok;
    }

    public override void Copy(cMapSymbol oSymbol)
    {
        base.Copy(oSymbol);
        
        // Se ha comprobado BaseType == eSymbolTypes.ZmdtSymbol, luego el cast es válido...
        if (oSymbol.BaseType == eSymbolTypes.ZmdtSymbol)
            this.MdtSourceName = ((cMapSymbolMDT) oSymbol).MdtSourceName;
    }

    //--- Serialization ---

    public override void Serialize(XmlTextWriter oXwriter, bool bCloseHdrElement)
    {
        base.Serialize(oXwriter, false);

        oXwriter.WriteAttributeString("MdtSourceName", this.MdtSourceName);

        oXwriter.WriteEndElement();
    }

    public override void Serialize(XPathNavigator oXreader)
    {
        base.Serialize(oXreader);

        this.MdtSourceName = oXreader.GetAttribute("MdtSourceName", String.Empty);
    }
}

} // GeoModelHandler namespace

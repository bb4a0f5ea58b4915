/*
 * Geometry-processing program that turns the features of each input GIS file into topology
 * elements. The static constructor points ResourceHelper at the GpcPrograms string table before
 * the title, category and progress texts are read. DoProcess walks the inputs in order; for each
 * one it creates an output-buffer instance, adds the elements from cTopology, and appends a
 * progress line. It returns whatever the shared OutputBuffer dispatches. The program takes no
 * parameters and exposes a single property page.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


using LORVETEC.Data;
using LORVETEC.Graphics;
using LORVETEC.Graphics.GeomEngine;

using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	/// <summary>
    /// Topology Process
	/// </summary>

    public class cGpcTopology : IGpcProgram
    {

        /// <summary>
        /// Has an effect only if ResourceHelper's own auto-detection found no prefix, because the
        /// first initialization wins.
        /// </summary>
        static cGpcTopology()
        {
            ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine.GpcPrograms");
        }

        public cGpcTopology()
        {}

        #region IGpcProgram Impl.

        public override String GetTitle()
        {
            return ResourceHelper.GetString("Application.Description");
        }

        public override String GetCategoryName()
        {
            return ResourceHelper.GetString("Application.Category");
        }

        /// <summary>
        /// An empty definition means the program declares no parameters.
        /// </summary>
        public override cFieldsDef GetParametersDef()
        {
            cFieldsDef oParamsDef = new cFieldsDef();

            return oParamsDef;
        }

        public override void InitializeParameters()
        {}

        public override cGpcResult[] DoProcess(cGpcResult[] pGisFiles,
                                               cEcfConfiguration oEcfContext,
                                               cGpcProgressDlg oProgressDlg)
        { 
            // A null or empty array throws before the progress dialog is touched.
            if (pGisFiles == null || pGisFiles.GetLength(0) <= 0)
                throw new Exception(ResourceHelper.GetString("GisFiles.InvalidInput"));

            try
            {
                if (oProgressDlg != null)
                {
                    oProgressDlg.Message = ResourceHelper.GetString("GisFiles.PromptWorking");
                    oProgressDlg.PercentDone = 0;
                }

                for (int nGf = 0, nGfCount = pGisFiles.GetLength(0);
                     nGf < nGfCount; ++nGf)
                {
                    cGpcResult oGpcRes = pGisFiles[nGf];
                    cGisFile oGf = oGpcRes.GisFile;

                    cFeatureCursor oCursor = oGf.FeatureCursor;
                    // Count is read before processing and used only in the per-file progress line.
                    int nElementsCount = oCursor.NumElements;

                    cTopology oTop = new cTopology();
                    // The file's elements go through a new cTopology for each file, so no topology
                    // state carries from one file to the next.
                    cElements oElems = oTop.CreateTopology(oGf.ToElements());

                    // Each input result gets its own buffer instance, which holds that file's
                    // output.
                    cGpcOutputBuffer oGpcBuff = this.OutputBuffer.CreateInstance(oGpcRes);
                    oGpcBuff.Add(oElems);
                    oTop = null;

                    oCursor = null;
                    oGpcRes = null;

                    // Each finished file appends a line with its table name and element count,
                    // e.g. "roads, 120".
                    if (oProgressDlg != null)
                        oProgressDlg.Message += Environment.NewLine + String.Format(ResourceHelper.GetString("GisFiles.PromptFinished"),
                                                                                    oGf.Recordset.GetTableName(), nElementsCount);
                }
            }
            finally
            {
                // Runs even when a file throws, so the dialog shows finished at 100%; the
                // exception still propagates and Dispatch is skipped.
                if (oProgressDlg != null)
                {
                    oProgressDlg.Message = ResourceHelper.GetString("Application.PromptFinished");
                    oProgressDlg.PercentDone = 100;
                    oProgressDlg = null;
                }
            }

            // Output is produced only after every input has been processed.
            return this.OutputBuffer.Dispatch();
        }

        public override IPropertyPage[] GetPropertyPages()
        {
            // The single page is bound to this program instance.
            IPropertyPage[] pPages = new IPropertyPage[1];
 
            pPages[0] = new cGpcTopologyPage(this);

            return pPages;
        }
        #endregion
    }
}

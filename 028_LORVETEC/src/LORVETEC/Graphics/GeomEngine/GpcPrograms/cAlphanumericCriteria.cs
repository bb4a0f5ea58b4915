/*
 * Selects parcels whose attributes satisfy the SQLWhere text. StartProcessing compiles that text
 * once through cGisFile into a validator object, SelectParcel tests each parcel against it, and
 * StopProcessing drops it, so SelectParcel only has a validator between those two calls.
 */
using System;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
    /// Criterio de selección alfanumérico: se eliminan las parcelas que cumplen SQLWhere.
    /// </summary>
    internal class cAlphanumericCriteria : cGPCEliminator.IGPCEliminatorCriteria
    {
        private object m_oSQLValidator = null;
        private string m_sqlWhere = "";

        public cAlphanumericCriteria()
        {
        }

        public string SQLWhere
        {
            get { return m_sqlWhere; }
            set { m_sqlWhere = value; }
        }

        public override string Name
        {
            get { return "Alfanumérico"; }
        }

        internal override Type EditorType
        {
            get { return typeof(cAlphanumericCriteriaEditor); }
        }

        public override void StartProcessing(cGisFile oGisFile)
        {
            base.StartProcessing(oGisFile);
            // The validator is built from the text at start time; changing SQLWhere mid-run has no
            // effect until the next StartProcessing.
            m_oSQLValidator = cGisFile.GetSQLValidator(m_sqlWhere);
        }

        public override void StopProcessing()
        {
            // Cleared before the base call, so a SelectParcel after stopping passes null to
            // ValidateSQL.
            m_oSQLValidator = null;
            base.StopProcessing();
        }

        public override bool SelectParcel(cElement oParcel)
        {
            return cGisFile.ValidateSQL(m_oSQLValidator, oParcel);
        }
    }
}

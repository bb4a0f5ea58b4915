/*
 * Filters the candidate recipients of a parcel with the condition held in SQLWhere.
 * StartProcessing turns the condition into a validator object once, ProcessParcel keeps only the
 * candidates that cGisFile.ValidateSQL accepts, and StopProcessing drops the validator.
 * StartProcessing therefore has to run before any ProcessParcel call.
 */
using System;
using System.Collections.Generic;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{

    internal class cAlphanumericEliminator : cGPCEliminator.IGPCEliminator
    {
        private object m_oSQLValidator = null;
        private string m_sqlWhere = "";

        public cAlphanumericEliminator()
        { 
            
        }

        public string SQLWhere
        {
            get
            {
                return m_sqlWhere;
            }
            set
            {
                m_sqlWhere = value;
            }
        }

        public override string Name
        {
            get
            {
                return "Alfanumérico";
            }
        }

        internal override Type EditorType
        {
            get
            {
                return typeof(cAlphanumericEliminatorEditor);
            }
        }

        public override void StartProcessing(cGisFile oGisFile)
        {
            base.StartProcessing(oGisFile);

            // Built once per processing run and reused by every ProcessParcel call, so a change to
            // SQLWhere has no effect until the next StartProcessing.
            m_oSQLValidator = cGisFile.GetSQLValidator(m_sqlWhere);

        }
        public override void StopProcessing()
        {
            m_oSQLValidator = null;


            base.StopProcessing();
        }

        public override bool ProcessParcel(cElement oSelected, ref cElements oRecipientCandidates)
        {
            List<cElement> lValid = new List<cElement>();

            for (int i = 0; i < oRecipientCandidates.Count; i++)
            {
                if (cGisFile.ValidateSQL(m_oSQLValidator, oRecipientCandidates[i]))
                {
                    lValid.Add(oRecipientCandidates[i]);
                }
            }
            // The ref parameter is replaced with a new collection that holds the candidates that
            // passed, in their original order. If none pass, the caller gets an empty collection.
            oRecipientCandidates = new cElements(lValid.ToArray());
            return false;
        }
    }
}

/*
 * Selects parcels whose area is strictly below Area, and names its own editor type.
 */
using System;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    /// <summary>
    /// Criterio de selección por superficie: se eliminan las parcelas de área menor que Area.
    /// </summary>
    internal class cSurfaceCriteria : cGPCEliminator.IGPCEliminatorCriteria
    {
        /// <summary>
        /// With the default 0.0, a parcel is selected only if GetArea returns a negative value.
        /// </summary>
        private double m_dArea = 0.0;

        public cSurfaceCriteria()
        {
        }

        public double Area
        {
            get { return m_dArea; }
            set { m_dArea = value; }
        }

        public override string Name
        {
            get { return "Superficie"; }
        }

        internal override Type EditorType
        {
            get { return typeof(cSurfaceCriteriaEditor); }
        }

        public override bool SelectParcel(cElement oParcel)
        {
            // The comparison is strict: with Area 10, a parcel of area 10 is kept and one of 9.5
            // is selected.
            return (oParcel.GetArea() < m_dArea);
        }
    }
}

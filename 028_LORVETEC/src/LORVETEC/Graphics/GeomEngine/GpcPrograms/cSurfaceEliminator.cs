/*
 * Reorders a set of candidate elements by their area as one step of a GPC elimination pass.
 * ProcessParcel copies the candidates into a list, sorts it with a comparer whose direction
 * depends on Mode, and hands the caller a new cElements in that order. Name and EditorType give
 * the label and editor type for this step.
 */
using System;
using System.Collections.Generic;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.GeomEngine.GpcPrograms;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
    internal class cSurfaceEliminator : cGPCEliminator.IGPCEliminator
    {

        public cSurfaceEliminator()
        {
        }

        internal enum eSurfaceEliminatorMode
        {

            BiggestSurface,

            SmallestSurface
        }

        /// <summary>
        /// Read by the comparer on every comparison. It starts as BiggestSurface, the enum's zero
        /// value, until Mode is set.
        /// </summary>
        private eSurfaceEliminatorMode m_mode;
        public eSurfaceEliminatorMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        public override string Name
        {
            get
            {
                return "Superficie";
            }
        }

        internal override Type EditorType
        {
            get { return typeof(cSurfaceEliminatorEditor); }
        }

        public override bool ProcessParcel(cElement oSelected, ref cElements oRecipientCandidates)
        {
            // The candidates are copied into a List so List.Sort can order them; the caller's
            // collection is replaced rather than sorted in place.
            List<cElement> elementsList = new List<cElement>();
            for (int i = 0; i < oRecipientCandidates.Count; i++)
            {
                elementsList.Add(oRecipientCandidates[i]);
            }

            //отсортируем список
            //компаратор для поиска элементы с наибольшей и наименьшей площадью
            elementsList.Sort(
                (cElement o1, cElement o2) =>
                {
                    double s1 = o1.GetArea();
                    double s2 = o2.GetArea();

                    // For areas 5, 2 and 9, SmallestSurface gives 2, 5, 9 and BiggestSurface gives
                    // 9, 5, 2. List.Sort is unstable, so elements with equal areas may come out in
                    // any order.
                    if (m_mode == eSurfaceEliminatorMode.SmallestSurface)
                    {
                        if (s1 < s2)
                        {
                            return -1;
                        }
                        else if (s1 > s2)
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else if (m_mode == eSurfaceEliminatorMode.BiggestSurface)
                    {
                        if (s1 > s2)
                        {
                            return -1;
                        }
                        else if (s1 < s2)
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    return 0;

                });

            // The caller's reference now points to a new collection holding the same elements,
            // with the same count.
            oRecipientCandidates = new cElements(elementsList.ToArray());

            // Always returns false, so the caller gets its result only through the reordered
            // candidates.
            return false;
        }
    }

}

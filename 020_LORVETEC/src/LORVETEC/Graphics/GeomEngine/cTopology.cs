/*
 * Builds topology elements from centroid and line elements, with overloads that all funnel into
 * the pairing of two collections. Arrays are wrapped into cElements, a mixed collection is split
 * by geometry type into centroids and lines, and an ignore handler filters elements out before
 * either path. The configuration-driven path runs one pass per available code. Each pass groups
 * elements by the code's feature and its parent features, builds topology from those groups,
 * relabels the results with the new code and collects them into one output collection.
 */
using System;
using System.Collections.Generic;

using xTP=LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Graphics.GeomEngine
{
    [Serializable()]
    internal class cTopology
    {
        public cElements CreateTopology(cElements oCentroids, cElements oLines)
        {
            return null;

        }

        /// <summary>
        /// Wraps both arrays into collections and defers to the collection pairing overload.
        /// </summary>
        public cElements CreateTopology(cElement[] pCentroids, cElement[] pLines)
        {

            return this.CreateTopology(new cElements(pCentroids), new cElements(pLines));
        }

        public cElements CreateTopology(cElements oElements)
        {
            // A null input yields null for both groups rather than empty collections.
            cElements oCentroids = (oElements != null) ? oElements.GetElements(eGeometryTypes.GT_Centroid) : null;
            cElements oLines = (oElements != null) ? oElements.GetElements(eGeometryTypes.GT_Line) : null;

            return this.CreateTopology(oCentroids, oLines);
        }

        public cElements CreateTopology(cElement[] pElements)
        {
            return this.CreateTopology(new cElements(pElements));
        }



        /// <summary>
        /// A handler returning true drops that element. The survivors are then split into centroids
        /// and lines by the single-collection overload.
        /// </summary>
        public cElements CreateTopology(cElements oElements, IgnoreElementHandler pfMustbeIgnoredHandler)
        {
            cElements oNewElements = new cElements(oElements.Count);

            cElement oElement;

            for (int i = 0; i < oElements.Count; i++)
            {
                if (!pfMustbeIgnoredHandler(oElement = oElements[i]))
                {
                    oNewElements.Add(oElement);
                }
            }

            return this.CreateTopology(oNewElements);
        }

        /// <summary>
        /// Returns a collection that stays empty when the configuration is null or reports no
        /// available codes. Otherwise it holds the topology of every code that produced a result.
        /// </summary>
        public cElements CreateTopology(cElements oElements, xTP.cEcfConfiguration oEcfContext)
        {
            int i;
            int nElements = oElements.Count;
            cElements oNewElements = new cElements(nElements);

            if (oEcfContext != null)
            {
                cElement oElement;
                cProperty oProperty;

                int[] pIDCRs = oEcfContext.AvailableIDCRs();

                if (pIDCRs != null)
                {

                    foreach (int idCR in pIDCRs)
                    {
                        int new_idCR;
                        int idFeature;
                        int parent_idCR;
                        int[] parent_Features;
                        cElements oTopology = null;
                        // Codes for which the configuration supplies no feature mapping are
                        // skipped entirely.
                        if (oEcfContext.GetFeatureByIDCR(idCR, out new_idCR, out idFeature, out parent_idCR, out parent_Features))
                        {
                            cElements oCta = new cElements();
                            cElements oInput = new cElements();
                            for (i = 0; i < nElements; i++)
                            {
                                oElement = oElements[i];

                                // The exact feature match is tested first, so an element whose
                                // feature is both the target and a listed parent goes only to the
                                // input group. One element can still land in different groups for
                                // different configured codes. With no "C" feature (-9999) no element is input.
                                if (idFeature != -9999 && oElement.idFeature == idFeature)
                                {
                                    oInput.Add(oElement);
                                }
                                else if (cTopology.MatchsFeature(oElement.idFeature, parent_Features))
                                {
                                    oCta.Add(oElement);
                                }
                            }

                            // The input group fills the centroid slot and the parent-feature group
                            // fills the line slot of the pairing overload.
                            oTopology = this.CreateTopology(oInput, oCta);

                            // Only a non-null topology is relabeled and appended, so a pass that
                            // builds nothing adds no elements.
                            if (oTopology != null)
                            {
                                for (i = 0; i < oTopology.Count; i++)
                                {
                                    oElement = oTopology[i];

                                    // The field and the "Feature" property are both set so they
                                    // agree. Elements without a "Feature" property get only the
                                    // field.
                                    oElement.idFeature = new_idCR;
                                    if ((oProperty = oElement.GetProperty("Feature")) != null)
                                    {
                                        oProperty.Value = new_idCR;
                                    }
                                }

                                oNewElements.AddRange(oTopology);

                                oTopology.Clear();

                            }

                            oCta.Clear();
                            oInput.Clear();

                        }

                    }


                }
            }
            return oNewElements;
        }

        public cElements CreateTopology(cElements oElements, xTP.cEcfConfiguration oEcfContext, IgnoreElementHandler pfMustbeIgnoredHandler)
        {
            cElements oFiltered = new cElements(oElements.Count);
            for (int i = 0; i < oElements.Count; i++)
            {
                if (!pfMustbeIgnoredHandler(oElements[i]))
                {
                    oFiltered.Add(oElements[i]);
                }
            }
            return CreateTopology(oFiltered, oEcfContext);
        }

        /// <summary>
        /// Linear scan for membership, e.g. feature 12 against {5, 12} returns true and against {5,
        /// 7} returns false.
        /// </summary>
        private static bool MatchsFeature(int idFeature, int[] pCheckFeatures)
        {

            for (int i = 0, n = pCheckFeatures.GetLength(0); i < n; i++)
            {
                if (idFeature == pCheckFeatures[i])
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Returning true marks the element to be left out of topology building.
        /// </summary>
        public delegate bool IgnoreElementHandler(cElement oElement);

    }
}

/*
 * Reads one feature reference from the reader's current element: its title, selection type, an id
 * that also sets its visibility kind, and an optional feature name. It then reads the element's
 * child fields. The attributes are read before the loop that advances the reader.
 */
using System;
using System.Collections;
using System.Xml;

namespace LORVETEC.Controls.Editor.Extensions
{
    internal class cLkLocFeatureInfo
    {
        public int IdFeature;
        public string FeatureName;
        public string Title;
        public cLkItemMenu.eVisibilityTypes VisibilityType;
        public cLkItemMenu.eSelectionTypes SelectionType;
        public ArrayList Fields = new ArrayList();

        public cLkLocFeatureInfo(XmlTextReader oXreader)
        {
            Title = oXreader.GetAttribute("title");
            if (oXreader.GetAttribute("selectiontype") != null)
            {
                // The numeric value is cast to the enum without a range check: 0 is ByPoint and 4
                // is ByPolygon. Other numbers are kept as undefined enum values.
                SelectionType = (cLkItemMenu.eSelectionTypes)Convert.ToInt32(oXreader.GetAttribute("selectiontype"));
            }
            else
                SelectionType = cLkItemMenu.eSelectionTypes.ByPoint;
            // The first attribute found among idfeature, idobject and idlayer wins. An element
            // with both idfeature and idlayer is treated as a feature.
            if (oXreader.GetAttribute("idfeature") != null)
            {
                IdFeature = Convert.ToInt32(oXreader.GetAttribute("idfeature"));
                VisibilityType = cLkItemMenu.eVisibilityTypes.Feature;
            }
            else if (oXreader.GetAttribute("idobject") != null)
            {
                IdFeature = Convert.ToInt32(oXreader.GetAttribute("idobject"));
                VisibilityType = cLkItemMenu.eVisibilityTypes.Object;
            }
            else if (oXreader.GetAttribute("idlayer") != null)
            {
                IdFeature = Convert.ToInt32(oXreader.GetAttribute("idlayer"));
                VisibilityType = cLkItemMenu.eVisibilityTypes.Layer;
            }
            else throw new Exception("Nodo XML de searchTool sin identificador de objeto");
            // FeatureName stays null when the attribute is absent.
            if (oXreader.GetAttribute("featurename") != null)
            {
                FeatureName = oXreader.GetAttribute("featurename");
            }
            // Each child node up to the first end tag becomes a field. An empty or self-closing
            // element gets no fields; a self-closing one is not read past, as it has no end tag.
            if (!oXreader.IsEmptyElement)
            {
                while (oXreader.Read() && oXreader.NodeType != XmlNodeType.EndElement)
                {
                    Fields.Add(new cLkLocField(oXreader));
                }
            }
        }
    }
}

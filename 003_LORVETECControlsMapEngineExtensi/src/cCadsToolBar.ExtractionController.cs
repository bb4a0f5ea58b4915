/*
 * Describes how map data is extracted through types and named targets, and keeps track of which
 * target is current. An ExtractionType carries the extraction rules: query templates for extra
 * searches and a line-priority order built from its Transforms. An ExtractionTarget ties a name
 * and an output folder to one type. ExtractionController registers types first and targets after
 * them by type name, and holds one current target. Every query method hands off to the current
 * target's type, or returns an empty value when there is no current target.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls.MapEngine.Extensions;
using LORVETEC.Data;

namespace LORVETEC.Controls.MapEngine.Extensions
{
    public partial class cCadsToolBar : IMapExtension
    {
        /// <summary>
        /// Kind of geometry a transform produces. GetLineFeaturesPriority looks only at Line.
        /// </summary>
        protected enum TransformOutType
        {
            Point,
            Line,
            Polygon,
            Label
        }

        protected partial class ExtractionType
        {
            public class AdditionalSearch
            {
                public enum AddtSearchMode { LineIntersection, Full }
                public string FileName;
                public string Query;
                public AddtSearchMode Mode;

                /// <summary>
                /// Repeats until no %name% token is left, and each Replace substitutes every copy
                /// of that token at once. Single quotes are doubled, so BLK = O'Hara turns
                /// "BLK='%BLK%'" into "BLK='O''Hara'". An unknown property is written as the bare
                /// text null, giving "BLK='null'".
                /// </summary>
                public string GetSearchQuery(cElement element)
                {
                    string res = Query;

                    Regex r = new Regex("%[a-zA-Z0-9_]*%");
                    while (r.IsMatch(res))
                    {
                        string match = r.Match(res).ToString();
                        string idname = match.Replace("%", "");

                        if (element.IndexOfProperty(idname) >= 0)
                            res = res.Replace(match, element.GetProperty(idname).Value.ToString().Replace("'", "''"));
                        else
                            res = res.Replace(match, "null");
                    }

                    return res;
                }
            }

            /// <summary>
            /// Gathers Line outputs that have a code and a priority of zero or more, keyed by
            /// priority. For a repeated priority, the first one found wins. The codes come back
            /// ordered by ascending priority, so {5→12, 1→30} gives [30, 12]. Returns null when
            /// none qualify.
            /// </summary>
            public int[] GetLineFeaturesPriority()
            {
                SortedList<int, int> sortedlist = new SortedList<int, int>();

                foreach (ElementTransform et in Transforms)
                    foreach (var t in et.OutElements)
                        if (t.OutType == TransformOutType.Line && t.OutCode.HasValue && t.Priority >= 0)
                            if (!sortedlist.ContainsKey(t.Priority))
                                sortedlist.Add(t.Priority, t.OutCode.Value);

                int[] priorities;

                if (sortedlist.Count == 0)
                    return null;

                priorities = new int[sortedlist.Count];
                sortedlist.Values.CopyTo(priorities, 0);

                return priorities;
            }
        }

        /// <summary>
        /// Name is the controller's lookup key, and AddTarget assigns Type.
        /// </summary>
        protected class ExtractionTarget
        {
            public string Name;
            public string Description;
            public string TargetDir;
            public ExtractionType Type;
        }

        protected class ExtractionController
        {
            private Dictionary<string, ExtractionTarget> _extrTargets = new Dictionary<string, ExtractionTarget>();
            /// <summary>
            /// Keyed by ExtractionType.Name, so types must be added before any target that refers
            /// to them.
            /// </summary>
            private Dictionary<string, ExtractionType> _extrTypes = new Dictionary<string, ExtractionType>();
            private ExtractionTarget _currentTarget = null;
            public ExtractionTarget CurrentTarget
            {
                get { return _currentTarget; }
            }

            public void AddType(ExtractionType etype)
            {
                // A duplicate type name throws from Dictionary.Add.
                _extrTypes.Add(etype.Name, etype);
            }

            /// <summary>
            /// A target whose type name is unknown is silently dropped. The first target accepted
            /// becomes current.
            /// </summary>
            public void AddTarget(ExtractionTarget target, string typename)
            {
                if (_extrTypes.ContainsKey(typename))
                {
                    target.Type = _extrTypes[typename];

                    if (_currentTarget == null)
                        _currentTarget = target;

                    _extrTargets.Add(target.Name, target);
                }
            }

            public int GetTargetsCount()
            {
                return _extrTargets.Count;
            }

            /// <summary>
            /// Matches by name only, so a different object with a registered name still becomes
            /// current. Null or unknown targets are ignored.
            /// </summary>
            public void SetCurrentTarget(ExtractionTarget target)
            {
                if (target != null)
                    if (target.Name != null)
                        if (_extrTargets.ContainsKey(target.Name))
                            _currentTarget = target;
            }

            public void SetCurrentTargetByName(string targetName)
            {
                // An unknown name leaves the current target unchanged.
                if (_extrTargets.ContainsKey(targetName))
                    _currentTarget = _extrTargets[targetName];
            }

            public string GetCurrentTargetDir()
            {
                // An empty string means no target has been accepted yet.
                return _currentTarget != null ? _currentTarget.TargetDir : "";
            }

            public string GetCurrentSearchFile()
            {
                return _currentTarget != null ? _currentTarget.Type.SearchFile : "";
            }

            public string GetCurrentBlockField()
            {
                return _currentTarget != null ? _currentTarget.Type.BlockField : "";
            }

            public string GetCurrentParcelField()
            {
                return _currentTarget != null ? _currentTarget.Type.ParcelField : "";
            }

            public string GetExtractedFilename(cElement limits)
            {
                return _currentTarget != null ? _currentTarget.Type.GetExtractedFilename(limits) : "";
            }

            public cElements ExtractElement(cGisFile gisFile, cElement elem, cFieldsDef propsdef)
            {
                if (_currentTarget != null)
                    return _currentTarget.Type.ExtractElement(gisFile, elem, propsdef);

                // Returns an empty collection instead of null, so callers can iterate without
                // checking.
                return new cElements();
            }

            public cElements GetAdditionalElements(cGisFile gisFile, cElement limits)
            {
                if (_currentTarget != null)
                    return _currentTarget.Type.GetAdditionalElements(gisFile, limits);

                return new cElements();
            }

            public int[] GetLineFeaturesPriority()
            {
                if (_currentTarget != null)
                    return _currentTarget.Type.GetLineFeaturesPriority();

                // Null both when there is no current target and when the type defines no line
                // priorities.
                return null;
            }
        }
    }
}

extern alias Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using LORVETEC.Catalog.GeoModel;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Graphics.GeomEngine;
using Xunit;
using EM = Extensions::LORVETEC.Controls.MapEngine.Extensions;

namespace LORVETEC.Tests
{
    /// <summary>Map extensions, second group: 016 errors manager, 055 digitizer.</summary>
    public class ExtensionsSecondGroupTests
    {
        static readonly string Dir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(
            new Uri(typeof(ExtensionsSecondGroupTests).Assembly.CodeBase).LocalPath), "..", "..", "..", "bin", "Extensions"));

        [Fact]
        public void HostFindsAndCreatesExtensionsFromBinExtensions()
        {
            cMapExtensions oExtensions = new cMapExtensions(null, Dir);
            IMapExtension oErrors = oExtensions["LORVETEC.Controls.MapEngine.Extensions.cErrorsManager"];
            Assert.NotNull(oErrors);
            Assert.Equal("Manager de Errores.", oErrors.GetExtensionName());
            oExtensions.Dispose();
        }

        static cEcfConfiguration.cErrorItem Error(int iCode)
        {
            return new cEcfConfiguration.cErrorItem(null, iCode, cEcfConfiguration.cErrorsHandler.eErrorStates.Normal, new tPoint3D(), null, null);
        }

        /// <summary>The filter chain: a disabled filter lets all pass, an enabled code filter keeps the exact code,
        /// and the errors manager's OnFilterError hook has the last word.</summary>
        [Fact]
        public void ErrorsManagerCodeFilterChain()
        {
            EM.cErrorsManager oManager = new EM.cErrorsManager();
            EM.cFiltersManager oFilters = new EM.cFiltersManager(oManager);
            EM.cCodeFilter oCode = new EM.cCodeFilter();
            oCode.Manager = oFilters;
            oCode.Code = 61603;
            oFilters.Filters.Add(oCode);
            List<cEcfConfiguration.cErrorItem> lErrors = new List<cEcfConfiguration.cErrorItem>(new[] { Error(61603), Error(60001) });

            Assert.Equal(2, oFilters.Filter(lErrors).Count);
            oCode.Enabled = true;
            Assert.Equal(new[] { lErrors[0] }, oFilters.Filter(lErrors));
            oManager.OnFilterError += delegate (object o, cEcfConfiguration.cErrorItem e, ref bool b) { b = b || e.Code == 60001; };
            Assert.Equal(2, oFilters.Filter(lErrors).Count);
            Assert.Empty(oFilters.Filter(null));
        }

        /// <summary>Digitizer undo buffer: while grouping, later steps hang on the first one's chain; undoing
        /// the group runs every step of the chain, each telling the map window its elements changed.</summary>
        [Fact]
        public void DigitizerUndoBufferGroupsOperations()
        {
            EM.IOperations oUndo = new EM.IOperations();
            oUndo.Add(new EM.cDummyOperation());
            oUndo.EnableGroupOperations = true;
            EM.IOperation oHead = new EM.cUpdateOperation(eUserToolTypes.None, "Unir", new IMemRecordset(), new cParts[0]);
            EM.IOperation oChild = new EM.cUpdateOperation(eUserToolTypes.None, "Unir", new IMemRecordset(), new cParts[0]);
            Assert.Equal(1, oUndo.Add(oHead));
            Assert.Equal(-1, oUndo.Add(oChild));
            oUndo.EnableGroupOperations = false;
            Assert.Equal(2, oUndo.Count);
            Assert.Same(oChild, oHead.ChildOperation);
            Assert.True(oUndo.HasDummyOperations());

            int n = 0;
            cMapWndCtrl oMapWnd = new cMapWndCtrl("GDI");
            oMapWnd.OnModifiedElements += delegate (IMemRecordset r, eGeometryStates e) { n++; };
            oUndo[1].ExecuteUndo(oMapWnd);
            Assert.Equal(2, n);
        }
    }
}

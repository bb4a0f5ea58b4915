using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;

using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Graphics.Utilities;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Controls.MapEngine
{
	#region Definition of Interface

    /// <summary>
    /// Editing contract for map records and elements. Every operation carries an action message for
    /// the undo/redo history, and each returns true on success.
    /// </summary>
    public interface IEditorProvider
	{
		#region Properties

        bool EnableGroupOperations { get; set; }

        eSharedVertexTypes EnableSharedVertex { get; set; }

		#endregion

		#region Public Methods

        bool DoAppendRecordset(cGisFile oGisFile, IMemRecordset oRecordset, string sActionMessage);

        /// <summary>
        /// The previous geometries let an update be undone. They are given per record, matching the
        /// recordset.
        /// </summary>
        bool DoUpdateRecordset(cGisFile oGisFile, IMemRecordset oRecordset, cParts[] pPrevGeometries, string sActionMessage);

        bool DoDeleteRecordset(cGisFile oGisFile, IMemRecordset oRecordset, string sActionMessage);

        bool DoAppendElements(cGisFile oGisFile, cElements oElements, string sActionMessage);

        bool DoUpdateElements(cGisFile oGisFile, cElements oElements, cParts[] pPrevGeometries, string sActionMessage);

        bool DoDeleteElements(cGisFile oGisFile, cElements oElements, string sActionMessage);

        bool DoAppendElement(cGisFile oGisFile, cElement oElement, string sActionMessage);

        /// <summary>
        /// The previous geometry of the single element, used when undoing the update.
        /// </summary>
        bool DoUpdateElement(cGisFile oGisFile, cElement oElement, cParts oPrevGeometry, string sActionMessage);

        bool DoDeleteElement(cGisFile oGisFile, cElement oElement, string sActionMessage);

        /// <summary>
        /// Commits the pending edit operations.
        /// </summary>
        bool DoSavePendingOperations();

        /// <summary>
        /// Empties the undo and redo history.
        /// </summary>
        bool ClearUndoRedoBufferOperations();

        bool EnableSavePendingOperations();

        #endregion
 	}

	#endregion

    #region IFaceReader

    /// <summary>
    /// Loads a 3D model from a source name.
    /// </summary>
    internal interface IFaceReader
    {
        t3DModel ReadFile(string sSourceName);
    }

    #endregion

    #region IMapProvider

    //
    //LORVETEC.Controls.MapEngine.IMapProvider
    //interface to manage the communication with the MapProvider
    //
    internal interface IMapProvider : IWin32Window
    {
        #region Properties

        /// <summary>
        /// Provides the client rectangle of the rendering surface
        /// </summary>
        /// <returns>The requested window's rectangle</returns>
        Rectangle GetClientRectangle();

        /// <summary>
        /// Provides a helper for snap handling
        /// </summary>
        ISnapProvider SnapProvider { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Invalidates the rendering surface
        /// </summary>
        void Invalidate();

        /// <summary>
        /// Resolves the map coordinates based on a position on map view's window (relative by control)
        /// </summary>
        /// <param name="x">x offset on map view's window</param>
        /// <param name="y">y offset on map view's window</param>
        /// <param name="eSnapMethod">snap method to be applied to point conversion</param>
        /// <param name="outpt">the output map point already resolved</param>
        /// <returns>True on success</returns>
        bool ToMapPoint(ref int x, ref int y, eSnapMethodTypes eSnapMethod, ref tPoint3D outpt);

        /// <summary>
        /// Converts a map point to window pixels. The return value tells whether the conversion
        /// succeeded.
        /// </summary>
        bool ToWndPoint(tPoint3D pt, ref System.Drawing.Point outpt);
        bool ToWndElement(cElement oElement);

        /// <summary>
        /// Does a on-the-fly transformation from a relative point to an absolute point
        /// </summary>
        /// <param name="oRelativePt">the relative point that will be transformed</param>
        /// <returns>the absolute point based on the relative one</returns>
        tPoint3D ApplyTransform(tPoint3D oRelativePt);

        /// <summary>
        /// Does a on-the-fly transformation from an absolute point to a relative point
        /// </summary>
        /// <param name="oAbsolutePt">the absolute point that will be transformed</param>
        /// <returns>the relative point based on the absolute one</returns>
        tPoint3D ResetTransform(tPoint3D oAbsolutePt);

        /// <summary>
        /// Notifies the map view reference that a new location is coming in
        /// </summary>
        /// <param name="x">x position on window</param>
        /// <param name="y">y position on window</param>
        void ChangingCurrentPosition(int x, int y);

        /// <summary>
        /// Notifies the map view reference that a new element is being displayed
        /// </summary>
        /// <param name="oElement">the new element being displayed</param>
        void ChangingCurrentElement(cElement oElement);

        /// <summary>
        /// Notifies the map view reference that a finally element was changed
        /// </summary>
        /// <param name="oElement">the new element finally</param>
        void ChangingFinallyElement(cElement oElement);

        //
        // the next methods are wrappers for the main map rendering system
        //
        bool IsLookAtAs2D();

        /// <summary>
        /// The methods below drive the map view's zoom and centring. The x and y arguments are
        /// window positions.
        /// </summary>
        void DoZoomWnd(cExtent oExtent);

        void DoZoomIn(int x, int y);

        void DoZoomOut(int x, int y);

        void DoCenterAt(tPoint3D pt);

        void DoZoomAll();

        #endregion
    }

    #endregion

    #region ISnapProvider

    //
    //LORVETEC.Controls.MapEngine.ISnapProvider
    //interface to manage the communication with the SnapProvider
    //
    public interface ISnapProvider
    {
        #region IselectProvider Methods

        /// <summary>
        /// Tries to adjust a 3D into the nearby target entities
        /// </summary>
        /// <param name="pt">the original 3D point from an arbitrary source</param>
        /// <param name="eSnapMethod">the snap method being used on process</param>
        /// <param name="outpt">the snapped point close to a target if any</param>
        /// <returns>True on success</returns>
        bool ToSnapPoint(tPoint3D pt,  eSnapMethodTypes eSnapMethod, ref tPoint3D outpt);

        /// <summary>
        /// Enables/Disables all the 3d feature files registered on system to act as a snapper
        /// </summary>
        /// <param name="oFeatureFile">the input 3d feature file as a snapper candidate</param>
        /// <param name="bEnable">Enables the snapping behavior if is true</param>
        /// <returns>True on success</returns>
        bool DoSnapeable(c3dFeatureFile oFeatureFile, bool bEnable);

        /// <summary>
        /// Enables/Disables all the map features that match with the input map feature
        /// </summary>
        /// <param name="oFeature">the input map feature as a snapper candidate</param>
        /// <param name="bEnable">Enables the snapping behavior if is true</param>
        /// <returns>True on success</returns>
        bool DoSnapeable(cMapFeature oFeature, bool bEnable);

        /// <summary>
        /// Enables/Disables all the map features specified by the geometry type
        /// </summary>
        /// <param name="eGeometryType">the input integer value that represents a type of geometry</param>
        /// <param name="bEnable">Enables the snapping behavior if is true</param>
        /// <returns>True on success</returns>
        bool DoSnapeable(eGeometryTypes eGeometryType, bool bEnable);

        /// <summary>
        /// Retrieves the current snapper entity. It could be an element or a map file
        /// </summary>
        /// <returns>the snapper entity or null if is unavaliable</returns>
        object[] GetCurrentSnapperEntities();

        /// <summary>
        /// Retrieves the current snapped element. It could be an element or a map file if is largely
        /// </summary>
        /// <returns>the snapper element or null if is unavaliable</returns>
        cElement[] GetCurrentSnappedElements();

        /// <summary>
        /// Retrieves which snap methods could be handled
        /// </summary>
        eSnapMethodTypes AvailableMethods();

        #endregion
    }

    #endregion
}

/*
 * Georeferences raster images on the map. After an image is selected in the legend, the user
 * places it roughly (fit to view, offset, quarter or free rotation) and then digitises
 * control-point pairs, from which a translation, Helmert, affine or projective 2D matrix is
 * fitted. Per-image state is a nested _cTransformInfo held in a hashtable keyed by the image
 * object. Its pairs are mirrored into a DataSet table bound to a grid, and grid edits are read
 * back into them. Toolbar buttons either change the placement or pick one of five map tools
 * handled in OnMouseDown, and a render hook draws the pairs and their residuals.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using System.Collections;

using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;
using LORVETEC.Controls;
using LORVETEC.Forms;
using LORVETEC.Controls.MapEngine;
using LORVETEC.Catalog.GeoModel;

namespace LORVETEC.Controls.MapEngine.Extensions
{
	/// <summary>
	/// Holds the selected image, the per-image transform state and the attached map window. It
	/// overrides the base class hooks for initialisation, window attachment, description and XML
	/// attributes so the host can load, attach and persist it.
	/// </summary>
	public sealed class cImageLocator : IMapExtension
	{
		///////////////////////////////////////////////////////////////////////
		//	CLASS DATA MEMBERS
		///////////////////////////////////////////////////////////////////////
		#region CLASS DATA MEMBERS
		private static eUserToolTypes	m_eToolID_MyMakeVector	= cMapWndCtrl.MakeUserToolID();
		/// <summary>
		/// These five identifiers are allocated once, when the type is first used. They are
		/// compared with the map window's UserTool to tell this extension's tools apart from
		/// built-in ones such as ZoomWnd.
		/// </summary>
		private static eUserToolTypes	m_eToolID_MyMakeXyzDlg	= cMapWndCtrl.MakeUserToolID();
		private static eUserToolTypes	m_eToolID_MyMoveVector	= cMapWndCtrl.MakeUserToolID();
		private static eUserToolTypes	m_eToolID_MyMtrxOffset	= cMapWndCtrl.MakeUserToolID();
		private static eUserToolTypes	m_eToolID_MyMtrxRotate	= cMapWndCtrl.MakeUserToolID();

		/// <summary>
		/// Keeps everything needed to georeference one image: the placement before any
		/// control-point fit (InitialMatrix), the last fitted adjustment (Matrix), the last saved
		/// placement (BackupMatrix) and the control-point pairs in Items. The image's Transform is
		/// rewritten from these whenever the placement or fit changes.
		/// </summary>
		private class _cTransformInfo
		{
			// Esta clase se define para evitar la perdida de información debida a la sincronización supuesta entre el
			// DataTable y el Dataset, por el AssignedImageFile
			//
			public readonly c3dImageFile	ImageFile = null;
			/// <summary>
			/// Mean error magnitude over the non-ignored items, set by FillVtxErrors and repeated
			/// in every grid row as the global error column.
			/// </summary>
			public double					Error	= 0.0;
			/// <summary>
			/// Control-point pairs as cTransformVTX objects, kept in the same order as the rows
			/// written by FillDataset.
			/// </summary>
			public readonly ArrayList		Items = new ArrayList();
			/// <summary>
			/// Adjustment fitted from the control points, applied on top of InitialMatrix. It is
			/// reset to identity whenever the base placement changes, so points picked afterwards
			/// are not mapped back through a fit that no longer applies.
			/// </summary>
			public cMatrix44				Matrix = new cMatrix44();
			/// <summary>
			/// Placement last saved to the transform file, or the first placement found or set.
			/// Undo reapplies it, and a non-identity value enables the undo button.
			/// </summary>
			public cMatrix44				BackupMatrix = new cMatrix44();
			/// <summary>
			/// Base placement that fitted adjustments are multiplied onto; fit-to-view, offset,
			/// rotation and undo replace it through AssingInitialMatrix.
			/// </summary>
			public cMatrix44				InitialMatrix = new cMatrix44();

			#region Constructor
			/// <summary>
			/// An image that already has a non-identity placement seeds both InitialMatrix and
			/// BackupMatrix, so fits compose with it and undo can return to it; otherwise both keep
			/// their freshly constructed values.
			/// </summary>
			public _cTransformInfo(c3dImageFile oImageFile)
			{
				this.ImageFile = oImageFile;

				cMatrix44	oImageMatrix = this.ImageFile.Transform;
				if (!oImageMatrix.IsIdentity())
				{
					this.InitialMatrix.Copy(oImageMatrix);
					this.BackupMatrix.Copy(oImageMatrix);
				}
			}
			#endregion

			#region Transform classification by number of points
			/// <summary>
			/// Fitting models. Their minimum control-point counts come from GetMinimunNeededPoints,
			/// not from these numeric values.
			/// </summary>
			public enum		eTransformTypes
			{
				Translation		= 0,
				Affine2D		= 1,
				Helmert2D		= 2,
				Projective2D	= 3,
			}

			/// <summary>
			/// Returns the number of non-ignored pairs each model needs. Each pair gives two
			/// equations, so translation needs one, Helmert two (four unknowns), affine three (six
			/// unknowns) and projective four (eight unknowns).
			/// </summary>
			public static int	GetMinimunNeededPoints(eTransformTypes eTransformType)
			{
				switch(eTransformType)
				{
				case eTransformTypes.Translation	:	return 1;
				case eTransformTypes.Helmert2D		:	return 2;
				case eTransformTypes.Affine2D		:	return 3;
				case eTransformTypes.Projective2D	:	return 4;
				}
				// Any other enum value demands int.MaxValue points, so every capability check
				// against it fails.
				return int.MaxValue;
			}

			/// <summary>
			/// Picks a model from a point count: three or more valid points give Affine2D, exactly
			/// two give Helmert2D, and fewer give Translation.
			/// </summary>
			private static eTransformTypes GetAvailableFinnestTransform(int iValidItemCount)
			{
				if (iValidItemCount >= _cTransformInfo.GetMinimunNeededPoints(eTransformTypes.Affine2D))
				{
					return eTransformTypes.Affine2D;
				}
				if (iValidItemCount >= _cTransformInfo.GetMinimunNeededPoints(eTransformTypes.Projective2D))
				{
					return eTransformTypes.Projective2D;
				}
				if (iValidItemCount >= _cTransformInfo.GetMinimunNeededPoints(eTransformTypes.Helmert2D))
				{
					return eTransformTypes.Helmert2D;
				}
				return eTransformTypes.Translation;
			}
			#endregion

			#region Matrix assignment & Dataset read/write
			/// <summary>
			/// Replaces the base placement. Control pairs are discarded and the grid emptied,
			/// because they were digitised against the old placement; the image receives a matrix
			/// built from the argument, and the fitted adjustment is reset to identity.
			/// </summary>
			public void AssingInitialMatrix(Dataset oDataset, cMatrix44 matrix)
			{
				// With Items emptied first, FillDataset writes zero rows and so clears the grid
				// table.
				if (this.Items.Count > 0)
				{
					this.Items.Clear();
					this.FillDataset(oDataset, false);
				}
				//
				// Matrix has been modified
				//
				this.InitialMatrix.Copy(matrix);
				this.ImageFile.Transform = new cMatrix44(matrix);
				this.Matrix.Identity();
			}

			/// <summary>
			/// Rebuilds Items from the grid table after the user edits it, then optionally refits.
			/// Point coordinates and the Ignore flag come from the rows. The picked map point
			/// (Innput) is not a grid column, so it is carried over from the old item whose DataRow
			/// is the same row object.
			/// </summary>
			public void ReadDataset(Dataset oDataset, bool bExecuteAutoAdjust)
			{
				Dataset.cTransformVTXDataTable	oDataTable = oDataset.cTransformVTX;

				// Maps each existing row to the item that produced it. Rows added by hand in the
				// grid have no entry and get a default Innput.
				Hashtable	hSwitcher = new Hashtable();
				foreach(cTransformVTX item in this.Items)
				{
					foreach(DataRow oDataRow in oDataTable.Rows)
					{
						if (item.DataRow == oDataRow)
						{
							hSwitcher.Add(oDataRow, item);
							break;
						}
					}
				}

				this.Items.Clear();

				foreach(DataRow oDataRow in oDataTable.Rows)
				{
					cTransformVTX	oSourceVTX = hSwitcher.ContainsKey(oDataRow) ? hSwitcher[oDataRow] as cTransformVTX : null;
					this.Items.Add(new cTransformVTX(this, oSourceVTX, oDataRow.ItemArray));
				}

				// After refitting, the table is rewritten so the error columns show the new fit.
				// This replaces the row objects, and each item's DataRow is updated to point at
				// the new rows for the next edit.
				if (bExecuteAutoAdjust)
				{
					this.ExecuteAutoAdjust();

					this.FillDataset(oDataset, false);
				}
			}

			/// <summary>
			/// Writes Items into the grid table, refitting first when asked so the error columns
			/// are current. Each item remembers the row it produced, which ReadDataset relies on to
			/// match rows to items.
			/// </summary>
			public void FillDataset(Dataset oDataset, bool bExecuteAutoAdjust)
			{
				if (bExecuteAutoAdjust)
					this.ExecuteAutoAdjust();

				Dataset.cTransformVTXDataTable	oDataTable = oDataset.cTransformVTX;

				// BeginLoadData and EndLoadData turn off notifications, index maintenance and
				// constraints while the table is reloaded as a batch.
				oDataTable.BeginLoadData();

				// The table is emptied and rebuilt in item order, so row index and item index
				// match afterwards.
				oDataTable.Rows.Clear();
				foreach(cTransformVTX oVelem in this.Items)
				{
					oVelem.DataRow = oDataTable.Rows.Add(oVelem.ToItemArray());
				}

				oDataTable.EndLoadData();
			}

			/// <summary>
			/// Empties the grid table; used when no image is selected.
			/// </summary>
			public static void ClearDataset(Dataset oDataset)
			{
				Dataset.cTransformVTXDataTable	oDataTable = oDataset.cTransformVTX;

				oDataTable.Rows.Clear();
			}
			#endregion

			#region Element info in calculation terms
			/// <summary>
			/// Counts items not flagged Ignore, the count that every capability check and the
			/// automatic model choice rely on. Example: five pairs with two ignored give three,
			/// enough for affine but not for projective.
			/// </summary>
			public int GetValidItemCount()
			{
				int	iCount = 0;
				
				foreach(cTransformVTX oVelem in this.Items)
				{
					if (!oVelem.Ignore)
						iCount++;
				}
				return iCount;
			}

			/// <summary>
			/// Each of the four capability checks compares the valid count with a model's minimum;
			/// UpdateInterfaceUI uses them to enable the fit buttons.
			/// </summary>
			public bool CanTransformTranslation()
			{
				return (this.GetValidItemCount() >= _cTransformInfo.GetMinimunNeededPoints(eTransformTypes.Translation));
			}

			public bool CanTransformAffine2D()
			{
				return (this.GetValidItemCount() >= _cTransformInfo.GetMinimunNeededPoints(eTransformTypes.Affine2D));
			}

			public bool CanTransformHelmert2D()
			{
				return (this.GetValidItemCount() >= _cTransformInfo.GetMinimunNeededPoints(eTransformTypes.Helmert2D));
			}

			public bool CanTransformProjective2D()
			{
				return (this.GetValidItemCount() >= _cTransformInfo.GetMinimunNeededPoints(eTransformTypes.Projective2D));
			}
			#endregion

			#region Calculate transformation matrix
			/// <summary>
			/// Fits a model that maps each source point to the output point at the same index,
			/// using x and y only. It returns null and leaves rsErrors null when either array is
			/// null, the lengths differ or there are fewer points than the model needs. Otherwise
			/// rsErrors gets one row per point with the x and y residual of the fit at that point.
			/// </summary>
			public static cMatrix44 CalculateTransform(eTransformTypes eTransformType, tPoint3D[] pSourcePoints, tPoint3D[] pOutputPoints, out double[,] rsErrors)
			{
				rsErrors = null;

				if (pSourcePoints == null || pOutputPoints == null || pSourcePoints.Length != pOutputPoints.Length)
					return null;

				cMatrix44		pTrnsfm = null;
				int				iPointCount = pSourcePoints.Length;
				Matrix			oAmatrix, oBmatrix, oCmatrix;
				Matrix			oErrors = null;

				switch(eTransformType)
				{
				case eTransformTypes.Translation	:	
					{
						if (iPointCount < _cTransformInfo.GetMinimunNeededPoints(eTransformType))
							return null;

						// Only the first pair is used for translation; any further pairs do not
						// affect the shift.
						tPoint3D	tSource = pSourcePoints[0];
						tPoint3D	tOutput = pOutputPoints[0];
					
						// NOTE !!!	: Transformation is calculated for the 2D(plane) case, ignoring Z

						tSource.z = tOutput.z = 0;
					
						pTrnsfm = new cMatrix44();
						// The shift is output minus source. Example: source (10, 20) and output
						// (15, 18) give (5, -2). The residual array built next stays zero for
						// every point.
						pTrnsfm.Translate(tOutput.x - tSource.x, tOutput.y - tSource.y, 0);

						// Errors are not evaluated for the translation, all of them are 0
						rsErrors = new double[iPointCount, 2];
					}
					break;

				case eTransformTypes.Affine2D		:	
					{
						if (iPointCount < _cTransformInfo.GetMinimunNeededPoints(eTransformType))
							return null;

						// Each pair adds two equations, u = a·x + b·y + c and v = d·x + e·y + f,
						// with the unknowns a to f in column order. Three pairs give a square 6×6
						// system; more pairs give 2N rows.
						oAmatrix = new Matrix(iPointCount * 2, 6);
						oBmatrix = new Matrix(iPointCount * 2, 1);

						int		i;
						for(i = 0; i < iPointCount; i++)
						{
							// NOTE !!!	: Transformation is calculated for the 2D(plane) case, ignoring Z

							oAmatrix[i * 2 + 0, 0] = pSourcePoints[i].x;
							oAmatrix[i * 2 + 0, 1] = pSourcePoints[i].y;
							oAmatrix[i * 2 + 0, 2] = 1;
							oAmatrix[i * 2 + 0, 3] = 0;
							oAmatrix[i * 2 + 0, 4] = 0;
							oAmatrix[i * 2 + 0, 5] = 0;

							oAmatrix[i * 2 + 1, 0] = 0;
							oAmatrix[i * 2 + 1, 1] = 0;
							oAmatrix[i * 2 + 1, 2] = 0;
							oAmatrix[i * 2 + 1, 3] = pSourcePoints[i].x;
							oAmatrix[i * 2 + 1, 4] = pSourcePoints[i].y;
							oAmatrix[i * 2 + 1, 5] = 1;

							oBmatrix[i * 2 + 0, 0] = pOutputPoints[i].x;
							oBmatrix[i * 2 + 1, 0] = pOutputPoints[i].y;
						}

						// C holds the six coefficients. A·C − B gives each equation's residual,
						// with x residuals in even rows and y residuals in odd rows.
						oCmatrix = oAmatrix.Solve(oBmatrix);
						oErrors	= (oAmatrix * oCmatrix) - oBmatrix;

						// NOTE!!	m[2, 2] = 1; m[3, 3] = 1; would be enough though !!...
						double[]	m = new double[16];
						// Entries 0–3 hold the u row (a, b, 0, c) and entries 4–7 the v row (d, e,
						// 0, f). Z passes through unchanged and the last row is 0, 0, 0, 1.
						m[0]  = oCmatrix[0, 0];	m[1]  = oCmatrix[1, 0];	m[2]  =  0;		m[3]  = oCmatrix[2, 0];
						m[4]  = oCmatrix[3, 0];	m[5]  = oCmatrix[4, 0];	m[6]  = 0;		m[7]  = oCmatrix[5, 0];
						m[8]  = 0;				m[9]  = 0;				m[10] = 1;		m[11] = 0;
						m[12] = 0;				m[13] = 0;				m[14] = 0;		m[15] = 1;

						pTrnsfm = new cMatrix44(m);
					}
					break;

				case eTransformTypes.Helmert2D		:	
					{
						if (iPointCount < _cTransformInfo.GetMinimunNeededPoints(eTransformType))
							return null;
					
						// Helmert uses four unknowns p, q, tx, ty with u = p·x + q·y + tx and v =
						// −q·x + p·y + ty. This keeps the scale equal on both axes and the axes
						// perpendicular; the odd rows write y and −x to express v in the same
						// unknowns.
						oAmatrix = new Matrix(iPointCount * 2, 4);
						oBmatrix = new Matrix(iPointCount * 2, 1);

						int		i;
						for(i = 0; i < iPointCount; i++)
						{
							// NOTE !!!	: Transformation is calculated for the 2D(plane) case, ignoring Z

							oAmatrix[i * 2 + 0, 0] = pSourcePoints[i].x;
							oAmatrix[i * 2 + 0, 1] = pSourcePoints[i].y;
							oAmatrix[i * 2 + 0, 2] = 1;
							oAmatrix[i * 2 + 0, 3] = 0;

							oAmatrix[i * 2 + 1, 0] =  pSourcePoints[i].y;		// -b
							oAmatrix[i * 2 + 1, 1] = -pSourcePoints[i].x;		// -a
							oAmatrix[i * 2 + 1, 2] = 0;
							oAmatrix[i * 2 + 1, 3] = 1;
						
							oBmatrix[i * 2 + 0, 0] = pOutputPoints[i].x;
							oBmatrix[i * 2 + 1, 0] = pOutputPoints[i].y;
						}

						oCmatrix = (oAmatrix.Solve(oBmatrix));
						oErrors	= (oAmatrix * oCmatrix) - oBmatrix;

						// NOTE!!	m[2,2]=1; m[3,3]=1; would be enough though !!...
						double[]	m = new double[16];
						// The u row is (p, q, 0, tx) and the v row (−q, p, 0, ty), so the result
						// is a rotation combined with a uniform scale and a shift.
						m[0]  = oCmatrix[0, 0];		m[1]  = oCmatrix[1, 0];	m[2]  =  0;		m[3]  = oCmatrix[2, 0];
						m[4]  = -oCmatrix[1, 0];	m[5]  = oCmatrix[0, 0];	m[6]  = 0;		m[7]  = oCmatrix[3, 0];
						m[8]  = 0;					m[9]  = 0;				m[10] = 1;		m[11] = 0;
						m[12] = 0;					m[13] = 0;				m[14] = 0;		m[15] = 1;

						pTrnsfm = new cMatrix44(m);
					}
					break;

				case eTransformTypes.Projective2D	:
					{
						if (iPointCount < _cTransformInfo.GetMinimunNeededPoints(eTransformType))
							return null;

						// x, y : source point
						// u, v : output point

						// u	= ((a.x + b.x * x + c.x * y) / (1 + d.x * x + e.x * y));
						// v	= ((a.y + b.y * x + c.y * y) / (1 + d.y * x + e.y * y));

						// (1 + d.x * x + e.x * y) u	= (a.x + b.x * x + c.x * y);
						// (1 + d.y * x + e.y * y) v	= (a.y + b.y * x + c.y * y);

						// a.x + b.x * x + c.x * y - d.x * x * u - e.x * y * u	= u;
						// a.y + b.y * x + c.y * y - d.y * x * v - e.y * y * v	= v;

						oAmatrix = new Matrix(iPointCount * 2, 8);
						// In the code, each pair is linearised by multiplying out the denominator,
						// giving u = a·x + b·y + c − g·x·u − h·y·u and v = d·x + e·y + f − g·x·v −
						// h·y·v. One g, h pair is shared, in columns 6 and 7, so the output
						// coordinates also appear in A.
						oBmatrix = new Matrix(iPointCount * 2, 1);

						int		i;
						for(i = 0; i < iPointCount; i++)
						{
							// NOTE !!!	: Transformation is calculated for the 2D(plane) case, ignoring Z

							oAmatrix[i * 2 + 0, 0] = pSourcePoints[i].x;
							oAmatrix[i * 2 + 0, 1] = pSourcePoints[i].y;
							oAmatrix[i * 2 + 0, 2] = 1;
							oAmatrix[i * 2 + 0, 3] = 0;
							oAmatrix[i * 2 + 0, 4] = 0;
							oAmatrix[i * 2 + 0, 5] = 0;
							oAmatrix[i * 2 + 0, 6] = (0 - pSourcePoints[i].x) * pOutputPoints[i].x;
							oAmatrix[i * 2 + 0, 7] =( 0 - pSourcePoints[i].y) * pOutputPoints[i].x;

							oAmatrix[i * 2 + 1, 0] = 0;
							oAmatrix[i * 2 + 1, 1] = 0;
							oAmatrix[i * 2 + 1, 2] = 0;
							oAmatrix[i * 2 + 1, 3] = pSourcePoints[i].x;
							oAmatrix[i * 2 + 1, 4] = pSourcePoints[i].y;
							oAmatrix[i * 2 + 1, 5] = 1;
							oAmatrix[i * 2 + 1, 6] = (0 - pSourcePoints[i].x) * pOutputPoints[i].y;
							oAmatrix[i * 2 + 1, 7] = (0 - pSourcePoints[i].y) * pOutputPoints[i].y;
						
							oBmatrix[i * 2 + 0, 0] = pOutputPoints[i].x;
							oBmatrix[i * 2 + 1, 0] = pOutputPoints[i].y;
						}

						oCmatrix = oAmatrix.Solve(oBmatrix);
						oErrors	= (oAmatrix * oCmatrix) - oBmatrix;

						// NOTE!! In theory m[2,2], m[3,3] are scaling factors, and should be = 1
						double[]	m = new double[16];
						// The first six coefficients fill the u and v rows as in the affine case;
						// g and h fill the first two entries of the last row, the terms of the
						// denominator g·x + h·y + 1.
						m[0] =  oCmatrix[0, 0];	m[1] =  oCmatrix[1, 0];	m[2] = 0;		m[3] =  oCmatrix[2, 0];
						m[4] =  oCmatrix[3, 0];	m[5] =  oCmatrix[4, 0];	m[6] = 0;		m[7] =  oCmatrix[5, 0];
						m[8] =  0;				m[9] =  0;				m[10] = 1;		m[11] = 0;
						m[12] = oCmatrix[6, 0];	m[13] = oCmatrix[7, 0];	m[14] = 0;		m[15] = 1;

						pTrnsfm = new cMatrix44(m);
					}
					break;
				}

				// Residuals are unpacked from the interleaved 2N vector: rows 2i and 2i+1 become
				// rsErrors[i, 0] and rsErrors[i, 1]. For translation oErrors stays null, so the
				// zero array built earlier is returned.
				if (oErrors != (Matrix)null)
				{
					rsErrors = new double[iPointCount, 2];
					int	i;
					for(i = 0; i < iPointCount; i++)
					{
						rsErrors[i, 0] = oErrors[i * 2 + 0, 0];
						rsErrors[i, 1] = oErrors[i * 2 + 1, 0];
					}
				}
				return pTrnsfm;
			}

			/// <summary>
			/// Fits the chosen model from the non-ignored items only, then updates each item's
			/// residuals and the global Error. A solver exception is shown to the user and null is
			/// returned; the residuals are then zeroed, because no error array was produced.
			/// </summary>
			public cMatrix44 CalculateTransform(eTransformTypes  eTransformType)
			{
				// Prepara los datos de entrada
				//
				ArrayList	oSources = new ArrayList();
				ArrayList	oOutputs = new ArrayList();
				// Los Item ignorados no son considerados en el cálculo
				//
				foreach(cTransformVTX oVelem in this.Items)
				{
					if (!oVelem.Ignore)
					{
						oSources.Add(oVelem.Source);
						oOutputs.Add(oVelem.Output);
					}
				}

				// Calcula la matriz de transformación
				//
				double[,]	oErrors = null;
				cMatrix44	transform = null;
				try
				{
					transform = _cTransformInfo.CalculateTransform(eTransformType, (tPoint3D[])oSources.ToArray(typeof(tPoint3D)), (tPoint3D[])oOutputs.ToArray(typeof(tPoint3D)), out oErrors);
				}
				catch(Exception oException)
				{
					MessageBox.Show(oException.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				// Ajusta los Error de cada VTX y el error global obtenido
				this.FillVtxErrors(oErrors);

				return transform;
			}

			/// <summary>
			/// On success the image's placement becomes the fitted adjustment multiplied with
			/// InitialMatrix, and Matrix keeps the adjustment alone so later picks and the redraw
			/// can map sources through it. On failure nothing changes and null is returned.
			/// </summary>
			public cMatrix44 CalculateTransformAndUpdate(eTransformTypes  eTransformType)
			{
				cMatrix44	transform = this.CalculateTransform(eTransformType);
				if (transform != (cMatrix44)null)
				{
					cMatrix44	newTransform = new cMatrix44();
					newTransform.Multiply(transform, this.InitialMatrix);

					this.ImageFile.Transform = newTransform;
					this.Matrix = transform;
				}
				return transform;
			}

			/// <summary>
			/// Used when the automatic checkbox is on. With three or more valid points it fits
			/// affine, with exactly two Helmert and with one translation; only the first branch
			/// whose check passes is tried. With no valid points the image goes back to
			/// InitialMatrix and the adjustment is cleared. Returns true only when a fit was
			/// produced.
			/// </summary>
			public bool ExecuteAutoAdjust()
			{
				// Intenta calcular la transformación ideal, de mayor número de parámetros
				//
				if (this.CanTransformAffine2D())
				{
					cMatrix44	oMatrix = CalculateTransformAndUpdate(eTransformTypes.Affine2D);
					return (oMatrix != (cMatrix44)null);
				}
				else if (this.CanTransformProjective2D())
				{
					cMatrix44	oMatrix = CalculateTransformAndUpdate(eTransformTypes.Projective2D);
					return (oMatrix != (cMatrix44)null);
				}
				else if (this.CanTransformHelmert2D())
				{
					cMatrix44	oMatrix = CalculateTransformAndUpdate(eTransformTypes.Helmert2D);
					return (oMatrix != (cMatrix44)null);
				}
				else if (this.CanTransformTranslation())
				{
					cMatrix44	oMatrix = CalculateTransformAndUpdate(eTransformTypes.Translation);
					return (oMatrix != (cMatrix44)null);
				}
				else
				{
					this.ImageFile.Transform = this.InitialMatrix;
					this.Matrix.Identity();
				}
				return false;
			}
			#endregion

			#region c_transformInfo.cTransformVTX
			/// <summary>
			/// Gives the residual rows to the items: the k-th non-ignored item takes row k, ignored
			/// items get zero, and every item gets zero when rsErrors is null. Error becomes the
			/// mean of the magnitudes taken. Example: valid residuals (3, 4) and (0, 0) give item
			/// errors 5 and 0 and Error 2.5.
			/// </summary>
			private void FillVtxErrors(double[,] rsErrors)
			{
				// iIndex starts at one so that iIndex − 1 is both the next residual row and, at
				// the end, the count of valid items used as the divisor.
				int	iIndex = 1;
				this.Error = 0;
				foreach(cTransformVTX vtX in this.Items)
				{
					if (!vtX.Ignore && rsErrors != null)
					{
						vtX.ErrorX = rsErrors[iIndex - 1, 0];
						vtX.ErrorY = rsErrors[iIndex - 1, 1];
						this.Error += vtX.Error;
						iIndex++;
					}
					else
						vtX.ErrorX = vtX.ErrorY = 0;
				}
				this.Error /= (iIndex - 1);
			}

			/// <summary>
			/// One control pair. Innput is the point as picked on the map in world coordinates;
			/// Source is that point mapped back through the inverse of the owner's adjustment at
			/// pick time; Output is the target position. Fitting uses Source and Output, while the
			/// redraw uses Innput and Output.
			/// </summary>
			public class cTransformVTX
			{
				#region Class Data Members
				private readonly _cTransformInfo				OwnerTransform;
				/// <summary>
				/// Row last written for this item by FillDataset; ReadDataset compares it by
				/// reference.
				/// </summary>
				public DataRow									DataRow;
				public tPoint3D									Innput;
				public tPoint3D									Source;
				public tPoint3D									Output;

				/// <summary>
				/// Ignored pairs stay in the list and are drawn in gray, but are left out of
				/// fitting, counts and error averages.
				/// </summary>
				public bool										Ignore;
				/// <summary>
				/// Residual components from the last fit; zero when the pair is ignored or no fit
				/// produced residuals.
				/// </summary>
				public double									ErrorX;
				public double									ErrorY;
				#endregion

				#region Construcor
				/// <summary>
				/// Builds a pair from two picked points. If an adjustment is already applied, the
				/// image on screen includes it, while the next fit is composed onto InitialMatrix
				/// alone; the source is therefore mapped through the adjustment's inverse to
				/// express it in that frame.
				/// </summary>
				public cTransformVTX(_cTransformInfo oOwnerTransform, tPoint3D pt1, tPoint3D pt2)
				{
					this.OwnerTransform = oOwnerTransform;
					this.Innput = pt1;
					if (!this.OwnerTransform.Matrix.IsIdentity())
					{
						// Se tiene en cuenta el Transform resultante anterior (inverso)
						//
						cMatrix44	oInverse = new cMatrix44(this.OwnerTransform.Matrix);
						oInverse.Inverse();

						pt1 = oInverse.Transform(pt1);
					}
					this.Source = pt1;

					this.Output = pt2;
				}

				/// <summary>
				/// Builds a pair from a grid row using the column order of ToItemArray: indices 0–5
				/// are source and output xyz and 7 is Ignore, while 6 and 8 are recomputed and not
				/// read. The casts throw if a cell holds DBNull or another type. Innput is copied
				/// from the previous item for this row when one exists.
				/// </summary>
				public cTransformVTX(_cTransformInfo oOwnerTransform, cTransformVTX oSourceVTX, object[] dgItemArray)
				{
					this.OwnerTransform = oOwnerTransform;

					this.Source.x = (double)dgItemArray[0];
					this.Source.y = (double)dgItemArray[1];
					this.Source.z = (double)dgItemArray[2];

					this.Output.x = (double)dgItemArray[3];
					this.Output.y = (double)dgItemArray[4];
					this.Output.z = (double)dgItemArray[5];

					this.Ignore = (bool)dgItemArray[7];

					if (oSourceVTX != null)
					{
						this.Innput = oSourceVTX.Innput;
					}
				}
				#endregion

				#region Conversion
				/// <summary>
				/// The order matches the grid columns x1, y1, z1, x2, y2, z2, VtxError, Ignore and
				/// GlbError, and the index reads in the row constructor. Every row repeats the
				/// owner's global error.
				/// </summary>
				public object[] ToItemArray()
				{
					return new object[] {Source.x, Source.y, Source.z, Output.x, Output.y, Output.z, Error, Ignore, this.OwnerTransform.Error};
				}
				#endregion

				#region Properties
				/// <summary>
				/// Length of the residual vector. Example: ErrorX 3 and ErrorY 4 give 5.
				/// </summary>
				public double Error
				{
					get { return Math.Sqrt(ErrorX * ErrorX + ErrorY * ErrorY); }
				}
				#endregion
			}
			#endregion
		}
		#endregion

		///////////////////////////////////////////////////////////////////////
		//	DATA MEMBERS
		///////////////////////////////////////////////////////////////////////
		#region DATA MEMBERS
		private cMapWndCtrl				m_oMapWND = null;
		/// <summary>
		/// Host application, used to set the status panel text when one of this extension's tools
		/// becomes active; cleared by Terminate.
		/// </summary>
		private IMapApplication			m_oApplication = null;
		/// <summary>
		/// Image currently selected in the legend, or null. The toolbar, mouse and redraw handlers
		/// all work on its transform state.
		/// </summary>
		private c3dImageFile			m_oSelImageFile = null;
		/// <summary>
		/// Holds one _cTransformInfo per image object, created on first use and dropped when the
		/// workspace reports the image removed, so control pairs survive switching between images.
		/// </summary>
		private Hashtable				m_hTransforms = new Hashtable();
		/// <summary>
		/// Grid row last seen as current, with −1 meaning none; comparing against it limits map
		/// redraws to real row changes.
		/// </summary>
		private int						m_iSelectedRowIndex = -1;

		private System.Windows.Forms.ImageList oImageList;
		private System.Windows.Forms.ToolTip oToolTip;
		private System.Windows.Forms.ToolBar tlbToolBar;
		private System.Windows.Forms.ToolBarButton tbTransformEXT;
		private System.Windows.Forms.ToolBarButton tbDefineVector;
		private System.Windows.Forms.ToolBarButton tbSeparator0;
		private System.Windows.Forms.ToolBarButton tbTransformAFI;
		private System.Windows.Forms.ToolBarButton tbTransformHMR;
		private System.Windows.Forms.ToolBarButton tbTransformPRJ;
		private System.Windows.Forms.ToolBarButton tbShowErrors;
		private System.Windows.Forms.ToolBarButton tbSeparator1;
		private System.Windows.Forms.DataGrid oDataTransform;
		private Dataset oDataSet;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn5;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn6;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn7;
		private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn8;
		private System.Windows.Forms.ToolBarButton tbSaveOutput;
		private System.Windows.Forms.ToolBarButton tbOffsetVector;
		private System.Windows.Forms.ToolBarButton tbMakeUndo;
		private System.Windows.Forms.ToolBarButton tbTransformANG;
		private System.Windows.Forms.ToolBarButton tbTransformRTL;
		private System.Windows.Forms.ToolBarButton tbTransformRTR;
		private System.Windows.Forms.ToolBarButton tbTransformOFF;
		private System.Windows.Forms.CheckBox chkAutomatic;
		private System.Windows.Forms.ToolBarButton tbDefineVecXYZ;
		private System.ComponentModel.IContainer components;

		#endregion

		#region Construction
		public cImageLocator()
		{
			// Resources are registered before InitializeComponent runs, which builds the grid,
			// dataset and toolbar.
			ResourceHelper.InitResourceHelper("LORVETEC.Controls.MapEngine.Extensions");

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Lo siguiente es para mantener sincronizado el Dataset con el DataGrid
			this.oDataSet.cTransformVTX.ColumnChanged += new DataColumnChangeEventHandler(this.OnTransformVTX_ColumnEdited);
			// The two table events send grid edits back into the selected image's items. Deletion
			// is hooked separately because removing a row raises RowDeleted rather than
			// ColumnChanged.
			this.oDataSet.cTransformVTX.RowDeleted += new DataRowChangeEventHandler(this.OnTransformVTX_RowEdited);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(cImageLocator));
			this.oImageList = new System.Windows.Forms.ImageList(this.components);
			this.oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.oDataTransform = new System.Windows.Forms.DataGrid();
			this.oDataSet = new Dataset();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn7 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridBoolColumn1 = new System.Windows.Forms.DataGridBoolColumn();
			this.dataGridTextBoxColumn8 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.chkAutomatic = new System.Windows.Forms.CheckBox();
			this.tlbToolBar = new System.Windows.Forms.ToolBar();
			this.tbTransformEXT = new System.Windows.Forms.ToolBarButton();
			this.tbTransformOFF = new System.Windows.Forms.ToolBarButton();
			this.tbTransformRTL = new System.Windows.Forms.ToolBarButton();
			this.tbTransformRTR = new System.Windows.Forms.ToolBarButton();
			this.tbTransformANG = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator0 = new System.Windows.Forms.ToolBarButton();
			this.tbDefineVector = new System.Windows.Forms.ToolBarButton();
			this.tbOffsetVector = new System.Windows.Forms.ToolBarButton();
			this.tbSaveOutput = new System.Windows.Forms.ToolBarButton();
			this.tbMakeUndo = new System.Windows.Forms.ToolBarButton();
			this.tbSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.tbShowErrors = new System.Windows.Forms.ToolBarButton();
			this.tbTransformAFI = new System.Windows.Forms.ToolBarButton();
			this.tbTransformHMR = new System.Windows.Forms.ToolBarButton();
			this.tbTransformPRJ = new System.Windows.Forms.ToolBarButton();
			this.tbDefineVecXYZ = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.oDataTransform)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.oDataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// oImageList
			// 
			this.oImageList.ImageSize = new System.Drawing.Size(18, 18);
			this.oImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("oImageList.ImageStream")));
			this.oImageList.TransparentColor = System.Drawing.Color.Silver;
			// 
			// oDataTransform
			// 
			this.oDataTransform.CaptionText = "Información de la transformación actualmente definida";
			this.oDataTransform.DataMember = "cTransformVTX";
			this.oDataTransform.DataSource = this.oDataSet;
			this.oDataTransform.Dock = System.Windows.Forms.DockStyle.Fill;
			this.oDataTransform.Enabled = false;
			this.oDataTransform.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.oDataTransform.Location = new System.Drawing.Point(0, 28);
			this.oDataTransform.Name = "oDataTransform";
			this.oDataTransform.Size = new System.Drawing.Size(688, 145);
			this.oDataTransform.TabIndex = 1;
			this.oDataTransform.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																										this.dataGridTableStyle1});
			this.oToolTip.SetToolTip(this.oDataTransform, "Lista de puntos de control de la transformación");
			this.oDataTransform.Click += new System.EventHandler(this.OnTransformVTX_Click);
			this.oDataTransform.CurrentCellChanged += new System.EventHandler(this.OnTransformVTX_CurrentCellChanged);
			// 
			// oDataSet
			// 
			this.oDataSet.DataSetName = "Dataset";
			this.oDataSet.Locale = new System.Globalization.CultureInfo("en-US");
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.DataGrid = this.oDataTransform;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												   this.dataGridTextBoxColumn1,
																												   this.dataGridTextBoxColumn2,
																												   this.dataGridTextBoxColumn3,
																												   this.dataGridTextBoxColumn4,
																												   this.dataGridTextBoxColumn5,
																												   this.dataGridTextBoxColumn6,
																												   this.dataGridTextBoxColumn7,
																												   this.dataGridBoolColumn1,
																												   this.dataGridTextBoxColumn8});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "cTransformVTX";
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn1.Format = "#,##0.00";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			this.dataGridTextBoxColumn1.HeaderText = "X1";
			this.dataGridTextBoxColumn1.MappingName = "x1";
			this.dataGridTextBoxColumn1.NullText = "0";
			this.dataGridTextBoxColumn1.Width = 75;
			// 
			// dataGridTextBoxColumn2
			// 
			this.dataGridTextBoxColumn2.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn2.Format = "#,##0.00";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			this.dataGridTextBoxColumn2.HeaderText = "Y1";
			this.dataGridTextBoxColumn2.MappingName = "y1";
			this.dataGridTextBoxColumn2.NullText = "0";
			this.dataGridTextBoxColumn2.Width = 75;
			// 
			// dataGridTextBoxColumn3
			// 
			this.dataGridTextBoxColumn3.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn3.Format = "#,##0.00";
			this.dataGridTextBoxColumn3.FormatInfo = null;
			this.dataGridTextBoxColumn3.HeaderText = "Z1";
			this.dataGridTextBoxColumn3.MappingName = "z1";
			this.dataGridTextBoxColumn3.NullText = "0";
			this.dataGridTextBoxColumn3.Width = 50;
			// 
			// dataGridTextBoxColumn4
			// 
			this.dataGridTextBoxColumn4.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn4.Format = "#,##0.00";
			this.dataGridTextBoxColumn4.FormatInfo = null;
			this.dataGridTextBoxColumn4.HeaderText = "X2";
			this.dataGridTextBoxColumn4.MappingName = "x2";
			this.dataGridTextBoxColumn4.NullText = "0";
			this.dataGridTextBoxColumn4.Width = 75;
			// 
			// dataGridTextBoxColumn5
			// 
			this.dataGridTextBoxColumn5.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn5.Format = "#,##0.00";
			this.dataGridTextBoxColumn5.FormatInfo = null;
			this.dataGridTextBoxColumn5.HeaderText = "Y2";
			this.dataGridTextBoxColumn5.MappingName = "y2";
			this.dataGridTextBoxColumn5.NullText = "0";
			this.dataGridTextBoxColumn5.Width = 75;
			// 
			// dataGridTextBoxColumn6
			// 
			this.dataGridTextBoxColumn6.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn6.Format = "#,##0.00";
			this.dataGridTextBoxColumn6.FormatInfo = null;
			this.dataGridTextBoxColumn6.HeaderText = "Z2";
			this.dataGridTextBoxColumn6.MappingName = "z2";
			this.dataGridTextBoxColumn6.NullText = "0";
			this.dataGridTextBoxColumn6.Width = 50;
			// 
			// dataGridTextBoxColumn7
			// 
			this.dataGridTextBoxColumn7.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn7.Format = "#,##0.0000";
			this.dataGridTextBoxColumn7.FormatInfo = null;
			this.dataGridTextBoxColumn7.HeaderText = "Error";
			this.dataGridTextBoxColumn7.MappingName = "VtxError";
			this.dataGridTextBoxColumn7.NullText = "0";
			this.dataGridTextBoxColumn7.ReadOnly = true;
			this.dataGridTextBoxColumn7.Width = 75;
			// 
			// dataGridBoolColumn1
			// 
			this.dataGridBoolColumn1.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridBoolColumn1.AllowNull = false;
			this.dataGridBoolColumn1.FalseValue = false;
			this.dataGridBoolColumn1.HeaderText = "Ignorar";
			this.dataGridBoolColumn1.MappingName = "Ignore";
			this.dataGridBoolColumn1.NullValue = ((object)(resources.GetObject("dataGridBoolColumn1.NullValue")));
			this.dataGridBoolColumn1.TrueValue = true;
			this.dataGridBoolColumn1.Width = 75;
			// 
			// dataGridTextBoxColumn8
			// 
			this.dataGridTextBoxColumn8.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn8.Format = "#,##0.0000";
			this.dataGridTextBoxColumn8.FormatInfo = null;
			this.dataGridTextBoxColumn8.HeaderText = "Error global";
			this.dataGridTextBoxColumn8.MappingName = "GlbError";
			this.dataGridTextBoxColumn8.NullText = "0";
			this.dataGridTextBoxColumn8.ReadOnly = true;
			this.dataGridTextBoxColumn8.Width = 75;
			// 
			// chkAutomatic
			// 
			this.chkAutomatic.Checked = true;
			this.chkAutomatic.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkAutomatic.Enabled = false;
			this.chkAutomatic.Location = new System.Drawing.Point(374, 5);
			this.chkAutomatic.Name = "chkAutomatic";
			this.chkAutomatic.Size = new System.Drawing.Size(144, 16);
			this.chkAutomatic.TabIndex = 1;
			this.chkAutomatic.Text = "Ajuste automático";
			this.oToolTip.SetToolTip(this.chkAutomatic, "Permite activar el ajuste de georeferenciación automática");
			// 
			// tlbToolBar
			// 
			this.tlbToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tlbToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						  this.tbTransformEXT,
																						  this.tbTransformOFF,
																						  this.tbTransformRTL,
																						  this.tbTransformRTR,
																						  this.tbTransformANG,
																						  this.tbSeparator0,
																						  this.tbDefineVector,
																						  this.tbDefineVecXYZ,
																						  this.tbOffsetVector,
																						  this.tbSaveOutput,
																						  this.tbMakeUndo,
																						  this.tbSeparator1,
																						  this.tbShowErrors,
																						  this.tbTransformAFI,
																						  this.tbTransformHMR,
																						  this.tbTransformPRJ});
			this.tlbToolBar.ButtonSize = new System.Drawing.Size(25, 24);
			this.tlbToolBar.Divider = false;
			this.tlbToolBar.DropDownArrows = true;
			this.tlbToolBar.ImageList = this.oImageList;
			this.tlbToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.tlbToolBar.Location = new System.Drawing.Point(0, 0);
			this.tlbToolBar.Name = "tlbToolBar";
			this.tlbToolBar.ShowToolTips = true;
			this.tlbToolBar.Size = new System.Drawing.Size(688, 28);
			this.tlbToolBar.TabIndex = 2;
			this.tlbToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tlbToolBar_ButtonClick);
			// 
			// tbTransformEXT
			// 
			this.tbTransformEXT.Enabled = false;
			this.tbTransformEXT.ImageIndex = 0;
			this.tbTransformEXT.Tag = "tbTransformEXT";
			this.tbTransformEXT.ToolTipText = "Posicionar la imagen en el punto de vista actual";
			// 
			// tbTransformOFF
			// 
			this.tbTransformOFF.Enabled = false;
			this.tbTransformOFF.ImageIndex = 13;
			this.tbTransformOFF.Tag = "tbTransformOFF";
			this.tbTransformOFF.ToolTipText = "Desplazar la imagen el vector digitalizado...";
			// 
			// tbTransformRTL
			// 
			this.tbTransformRTL.Enabled = false;
			this.tbTransformRTL.ImageIndex = 11;
			this.tbTransformRTL.Tag = "tbTransformRTL";
			this.tbTransformRTL.ToolTipText = "Girar la imagen 90º a la izquierda";
			// 
			// tbTransformRTR
			// 
			this.tbTransformRTR.Enabled = false;
			this.tbTransformRTR.ImageIndex = 12;
			this.tbTransformRTR.Tag = "tbTransformRTR";
			this.tbTransformRTR.ToolTipText = "Girar la imagen 90º a la derecha";
			// 
			// tbTransformANG
			// 
			this.tbTransformANG.Enabled = false;
			this.tbTransformANG.ImageIndex = 10;
			this.tbTransformANG.Tag = "tbTransformANG";
			this.tbTransformANG.ToolTipText = "Girar la imagen un determinado ángulo digitalizado...";
			// 
			// tbSeparator0
			// 
			this.tbSeparator0.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator0.Tag = "tbSeparator0";
			// 
			// tbDefineVector
			// 
			this.tbDefineVector.Enabled = false;
			this.tbDefineVector.ImageIndex = 1;
			this.tbDefineVector.Tag = "tbDefineVector";
			this.tbDefineVector.ToolTipText = "Digitalizar nuevo par de puntos de control de la transformación";
			// 
			// tbOffsetVector
			// 
			this.tbOffsetVector.Enabled = false;
			this.tbOffsetVector.ImageIndex = 2;
			this.tbOffsetVector.Tag = "tbOffsetVector";
			this.tbOffsetVector.ToolTipText = "Desplazar el vértice más cercano al punto especificado";
			// 
			// tbSaveOutput
			// 
			this.tbSaveOutput.Enabled = false;
			this.tbSaveOutput.ImageIndex = 7;
			this.tbSaveOutput.Tag = "tbSaveOutput";
			this.tbSaveOutput.ToolTipText = "Salvaguardar transformación/georeferenciación";
			// 
			// tbMakeUndo
			// 
			this.tbMakeUndo.Enabled = false;
			this.tbMakeUndo.ImageIndex = 8;
			this.tbMakeUndo.Tag = "tbMakeUndo";
			this.tbMakeUndo.ToolTipText = "Recuperar última georeferenciación salvaguardada";
			// 
			// tbSeparator1
			// 
			this.tbSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.tbSeparator1.Tag = "tbSeparator1";
			// 
			// tbShowErrors
			// 
			this.tbShowErrors.Enabled = false;
			this.tbShowErrors.ImageIndex = 6;
			this.tbShowErrors.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tbShowErrors.Tag = "tbShowErrors";
			this.tbShowErrors.ToolTipText = "Mostrar elipse de residuos de error";
			// 
			// tbTransformAFI
			// 
			this.tbTransformAFI.Enabled = false;
			this.tbTransformAFI.ImageIndex = 3;
			this.tbTransformAFI.Tag = "tbTransformAFI";
			this.tbTransformAFI.ToolTipText = "Posicionar la imagen en base a la transformación AFIN 2D";
			// 
			// tbTransformHMR
			// 
			this.tbTransformHMR.Enabled = false;
			this.tbTransformHMR.ImageIndex = 4;
			this.tbTransformHMR.Tag = "tbTransformHMR";
			this.tbTransformHMR.ToolTipText = "Posicionar la imagen en base a la transformación HELMERT 2D";
			// 
			// tbTransformPRJ
			// 
			this.tbTransformPRJ.Enabled = false;
			this.tbTransformPRJ.ImageIndex = 5;
			this.tbTransformPRJ.Tag = "tbTransformPRJ";
			this.tbTransformPRJ.ToolTipText = "Posicionar la imagen en base a la transformación PROYECTIVA 2D";
			// 
			// tbDefineVecXYZ
			// 
			this.tbDefineVecXYZ.Enabled = false;
			this.tbDefineVecXYZ.ImageIndex = 14;
			this.tbDefineVecXYZ.Tag = "tbDefineVecXYZ";
			this.tbDefineVecXYZ.ToolTipText = "Especificar nuevo par de puntos de control desde mapa y cuadro de valores";
			// 
			// cImageLocator
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(688, 173);
			this.Controls.Add(this.chkAutomatic);
			this.Controls.Add(this.oDataTransform);
			this.Controls.Add(this.tlbToolBar);
			this.MinimumSize = new System.Drawing.Size(50, 50);
			this.Name = "cImageLocator";
			this.Text = " Georeferenciación de imágenes";
			((System.ComponentModel.ISupportInitialize)(this.oDataTransform)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.oDataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handling
		/// <summary>
		/// Dispatches toolbar clicks for the selected image and does nothing without one. Placement
		/// buttons rebuild InitialMatrix, which clears the control pairs; fit buttons apply an
		/// explicit model; the remaining buttons only switch the map tool, so their work happens in
		/// OnMouseDown.
		/// </summary>
		private void tlbToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			_cTransformInfo	oTransformInfo = this.GetCurrentTransform(this.m_oSelImageFile);
			if (oTransformInfo == (_cTransformInfo)null)
				return;

			if (e.Button.Equals(this.tbSaveOutput))
			{
				// Saving needs a non-identity placement and an open image file.
				if (!oTransformInfo.ImageFile.Transform.IsIdentity() && this.m_oSelImageFile.IsOpen())
				{
					try
					{
						string	strFile = cMatrix44.GetTransformFileName(this.m_oSelImageFile.SourceName);

						// The previous transform file is kept as .backup. An older backup is
						// deleted first, because File.Move fails when the destination exists.
						if (File.Exists(strFile))
						{
							if (File.Exists(strFile + ".backup"))
								File.Delete(strFile + ".backup");

							File.Move(strFile, strFile + ".backup");
						}
						// The placement just saved also becomes the new undo point.
						cMatrix44.SaveTransformFile(strFile, oTransformInfo.BackupMatrix = oTransformInfo.ImageFile.Transform);
					}
					catch(Exception oException)
					{
						MessageBox.Show(oException.Message, ResourceHelper.GetString("Application.Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			else if (e.Button.Equals(this.tbMakeUndo))
			{
				// Undo reapplies the saved placement as the base, discarding the control pairs and
				// the current fit.
				if (!oTransformInfo.BackupMatrix.IsIdentity())
				{
					oTransformInfo.AssingInitialMatrix(this.oDataSet, oTransformInfo.BackupMatrix);
					this.UpdateInterfaceUI(oTransformInfo, true);
				}
			}
			else if (e.Button.Equals(this.tbTransformEXT))
			{
				// Transforma el rectángulo actual de la Vista a las
				// Coordenadas mundo de la imagen
				//
				cExtent	oMapExtent = (cExtent)this.m_oMapWND.Workspace.ResetTransform((cExtent)this.m_oMapWND.GetExtent().Clone());

				// A view with no width or height leaves the placement untouched.
				if (oMapExtent.GetWidth() > 0 && oMapExtent.GetHeight() > 0)
				{
					// El extend de la pantalla se escala un 20%
					//
					oMapExtent = oMapExtent.Clone() as cExtent;
					oMapExtent.zLow = oMapExtent.zHigh = 0;
					oMapExtent.ScaleRectangle(0.8);

					c3dImageFile	oImageFile = oTransformInfo.ImageFile;
				
					// Calcula el factor de escalado de la imagen para que entre
					// en el Mapa.
					//
					// + NOTA !!:	La escala en Y es negativa, porque la coordenada Y de
					//				digitalización y Mapa se invierte.
					// 
					double	xScale = (oMapExtent.xHigh - oMapExtent.xLow) / oImageFile.ImageSize.Width;
					double	yScale = (oMapExtent.yHigh - oMapExtent.yLow) / oImageFile.ImageSize.Height;
				
					// Taking the smaller scale keeps the whole image inside the shrunk view.
					// Example: a shrunk view of 800 by 600 and an image of 400 by 200 pixels give
					// xScale 2, yScale 3 and a scale of 2.
					double	fnScale = Math.Min(xScale, yScale);
				
					cMatrix44	pTrnsfm = new cMatrix44();
				
					pTrnsfm.Scale(fnScale, -fnScale, 1);
				
					// Imagen centrada en el Mapa
					//
					tPoint3D	ptMapCenter = oMapExtent.GetCenterPoint();
					// These reduce to the scaled image size. In the example, 2/2·800 = 800 wide
					// and 2/3·600 = 400 high, which is 200 pixels times 2.
					double		fnScaleWidth  = (fnScale / xScale) * oMapExtent.GetWidth();
					double		fnScaleHeight = (fnScale / yScale) * oMapExtent.GetHeight();

					// Shifting by half the scaled size left and up puts pixel (0, 0) at the
					// top-left corner of a box centred on the view; in the example the corner
					// lands 400 left of and 200 above the centre.
					pTrnsfm.Translate(ptMapCenter.x - 0.5 * fnScaleWidth, ptMapCenter.y + 0.5 * fnScaleHeight, 0);

					// Si no tenia ninguna esta es la Georeferenciación INICIAL
					//
					if (oImageFile.Transform.IsIdentity())
						oTransformInfo.BackupMatrix.Copy(pTrnsfm);

					// Setting this as the base placement clears any control pairs before the
					// buttons and map are refreshed.
					oTransformInfo.AssingInitialMatrix(this.oDataSet, pTrnsfm);
					this.UpdateInterfaceUI(oTransformInfo, true);
					return;
				}
			}
			else if (e.Button.Equals(this.tbTransformRTL) || e.Button.Equals(this.tbTransformRTR))
			{
				// Centro de la imagen en coordenadas mundo
				//
				c3dImageFile	oImageFile = oTransformInfo.ImageFile;
				Size			imageSize = oImageFile.ImageSize;

				// The image's centre pixel is taken through the current placement and then through
				// ResetTransform into world coordinates, giving the pivot for the quarter turn.
				tPoint3D	ptOrg = oImageFile.Transform.Transform(new tPoint3D(0.5 * imageSize.Width, 0.5 * imageSize.Height, 0));
				tPoint3D	ptMap = (tPoint3D)this.m_oMapWND.Workspace.ResetTransform(ptOrg);

				// El centro se va al origen de coordenadas
				//
				cMatrix44	pTrnsfmDeltaVTX = new cMatrix44();
				pTrnsfmDeltaVTX.Translate(-ptMap.x, -ptMap.y, 0);

				// RTL rotates by −π/2 and RTR by +π/2 about the z axis through that pivot.
				pTrnsfmDeltaVTX.Rotate(e.Button.Equals(this.tbTransformRTL) ? -Math.PI * 0.5: Math.PI * 0.5, tPoint3D.AxisZ);

				// Retorno al punto de vista
				//
				pTrnsfmDeltaVTX.Translate(ptMap.x, ptMap.y, 0);

				cMatrix44	pTrnsfmTotal = new cMatrix44();
				// The quarter turn is composed onto InitialMatrix, not onto the fitted placement,
				// so the current fit is dropped along with the control pairs.
				pTrnsfmTotal.Multiply(pTrnsfmDeltaVTX, oTransformInfo.InitialMatrix);

				oTransformInfo.AssingInitialMatrix(this.oDataSet, pTrnsfmTotal);
				this.UpdateInterfaceUI(oTransformInfo, true);
				return;
			}
			else if (e.Button.Equals(this.tbTransformAFI) || e.Button.Equals(this.tbTransformHMR) || e.Button.Equals(this.tbTransformPRJ))
			{
				// Affine is the default model. A null result, from too few points or a solver
				// error, leaves the map as it is.
				_cTransformInfo.eTransformTypes	eTransform = _cTransformInfo.eTransformTypes.Affine2D;
				if (e.Button.Equals(this.tbTransformHMR))
					eTransform = _cTransformInfo.eTransformTypes.Helmert2D;
				else if (e.Button.Equals(this.tbTransformPRJ))
					eTransform = _cTransformInfo.eTransformTypes.Projective2D;

				cMatrix44	matrix = oTransformInfo.CalculateTransformAndUpdate(eTransform);

				if (matrix != (cMatrix44)null)
					this.m_oMapWND.Invalidate();
			}
			else if (e.Button.Equals(this.tbDefineVector))
			{
				// Tool buttons only select a map tool; OnChangeUserTool then presses the matching
				// button, and OnMouseDown handles the clicks.
				this.m_oMapWND.UserTool = m_eToolID_MyMakeVector;
			}
			else if (e.Button.Equals(this.tbDefineVecXYZ))
			{
				this.m_oMapWND.UserTool = m_eToolID_MyMakeXyzDlg;
			}
			else if (e.Button.Equals(this.tbOffsetVector))
			{
				this.m_oMapWND.UserTool = m_eToolID_MyMoveVector;
			}
			else if (e.Button.Equals(this.tbTransformOFF))
			{
				this.m_oMapWND.UserTool = m_eToolID_MyMtrxOffset;
			}
			else if (e.Button.Equals(this.tbTransformANG))
			{
				this.m_oMapWND.UserTool = m_eToolID_MyMtrxRotate;
			}
		}
		#endregion

		#region Class Utility Methods
		/// <summary>
		/// Returns the transform state for an image, creating and registering it on first request.
		/// Null, or anything that is not a c3dImageFile, yields null.
		/// </summary>
		private _cTransformInfo GetCurrentTransform(c3dObject oObject)
		{
			if (oObject != (c3dObject)null && ClassHelper.IsDerivedOfType(oObject, typeof(c3dImageFile)))
			{
				// Son gestionadas según el objeto asociado, y son eliminados cuando la
				// imagen asociada ha dejado de figurar en el espacio de trabajo.
				//
				if (!this.m_hTransforms.ContainsKey(oObject))
				{
					_cTransformInfo	oTransformInfo = new _cTransformInfo((c3dImageFile)oObject);
					this.m_hTransforms.Add(oObject, oTransformInfo);
					return oTransformInfo;
				}
				else
					return this.m_hTransforms[oObject] as _cTransformInfo;
			}
			return null;
		}

		/// <summary>
		/// Sets every control's enabled state from the given transform state; null means no image
		/// is selected, which also clears the grid.
		/// </summary>
		private void UpdateInterfaceUI(_cTransformInfo trnsInfo, bool bInvalidateMap)
		{
			if (trnsInfo != null)
			{
				{// Buttons & Data grid are enabled
					this.oDataTransform.Enabled = 
						this.tbDefineVector.Enabled = 
						this.tbDefineVecXYZ.Enabled =
						this.tbTransformEXT.Enabled = true;

					this.chkAutomatic.Enabled = true;
				}

				{// Buttons enabled depending on MapVectors Count and Transform Type
					// Direct offset and rotation need an existing base placement. They are allowed
					// only before any control pair exists, because changing the base discards the
					// pairs.
					this.tbTransformOFF.Enabled = 
					this.tbTransformANG.Enabled = 
					this.tbTransformRTL.Enabled = 
					this.tbTransformRTR.Enabled = (trnsInfo.Items.Count == 0) && !trnsInfo.InitialMatrix.IsIdentity();

					// Moving a pair endpoint needs at least one pair.
					this.tbOffsetVector.Enabled = (trnsInfo.Items.Count > 0);

					// Buttons disabled if not allowed by Num.Points
					this.tbTransformAFI.Enabled	= trnsInfo.CanTransformAffine2D();
					this.tbTransformHMR.Enabled	= trnsInfo.CanTransformHelmert2D();
					this.tbTransformPRJ.Enabled	= trnsInfo.CanTransformProjective2D();

					this.tbMakeUndo.Enabled		= !trnsInfo.BackupMatrix.IsIdentity();
					// Saving becomes possible once there is a saved or initial placement, or once
					// a fit has been applied.
					this.tbSaveOutput.Enabled	= this.tbMakeUndo.Enabled || !trnsInfo.Matrix.IsIdentity();
				}
			}
			else
			{
				_cTransformInfo.ClearDataset(this.oDataSet);

				{// Buttons & Data grid are disabled
					this.oDataTransform.Enabled = 
					this.tbDefineVector.Enabled = 
					this.tbDefineVecXYZ.Enabled =
					this.tbOffsetVector.Enabled =
					this.tbTransformEXT.Enabled = 
					this.tbTransformOFF.Enabled = 
					this.tbTransformANG.Enabled = 
					this.tbTransformRTL.Enabled = 
					this.tbTransformRTR.Enabled = 
					this.tbTransformAFI.Enabled =
					this.tbTransformHMR.Enabled =
					this.tbTransformPRJ.Enabled =
					this.chkAutomatic.Enabled =
					this.tbSaveOutput.Enabled = 
					this.tbMakeUndo.Enabled = 
						false;

					// If one of this extension's tools is active when no image is selected, the
					// map falls back to zoom-window, so none of these tools stays selected.
					if (this.m_oMapWND.UserTool == m_eToolID_MyMakeVector ||
						this.m_oMapWND.UserTool == m_eToolID_MyMakeXyzDlg ||
						this.m_oMapWND.UserTool == m_eToolID_MyMoveVector ||
						this.m_oMapWND.UserTool == m_eToolID_MyMtrxOffset ||
						this.m_oMapWND.UserTool == m_eToolID_MyMtrxRotate)
						this.m_oMapWND.UserTool = eUserToolTypes.ZoomWnd;
				}
			}

			if (bInvalidateMap && this.m_oMapWND != (cMapWndCtrl)null)
				m_oMapWND.Invalidate();
		}

		// Estos tres se definen solo para simplificar la llamada
		//
		private void OnTransformVTX_Edited()
		{
			// Grid edits are read back into the items; the automatic checkbox, when enabled and
			// checked, makes the refit happen at once.
			_cTransformInfo	oTransformInfo = this.GetCurrentTransform(this.m_oSelImageFile);
			if (oTransformInfo != (_cTransformInfo)null)
			{
				bool	bExecuteAutoAdjust = this.chkAutomatic.Enabled && this.chkAutomatic.Checked;

				oTransformInfo.ReadDataset(this.oDataSet, bExecuteAutoAdjust);
				this.UpdateInterfaceUI(oTransformInfo, true);
			}
		}

		private void OnTransformVTX_ColumnEdited(object sender, DataColumnChangeEventArgs e)
		{
			this.OnTransformVTX_Edited();
		}

		private void OnTransformVTX_RowEdited(object sender, DataRowChangeEventArgs e)
		{
			this.OnTransformVTX_Edited();
			// After a deletion the stored row index may no longer point at the same pair, so it is
			// reset and the next cell change redraws the map.
			if (e.Action == DataRowAction.Delete)
			{
				this.m_iSelectedRowIndex = -1;
			}
		}

		private void OnTransformVTX_CurrentCellChanged(object sender, System.EventArgs e)
		{
			if (m_oMapWND != (cMapWndCtrl)null)
			{
				// The map is redrawn only when the current row changes, so the highlight follows
				// the grid selection.
				if (oDataTransform.CurrentRowIndex != this.m_iSelectedRowIndex)
				{
					this.m_iSelectedRowIndex = oDataTransform.CurrentRowIndex;
					this.m_oMapWND.Invalidate();
				}
			}
		}

		private void OnTransformVTX_Click(object sender, System.EventArgs e)
		{
			Point point = oDataTransform.PointToClient(System.Windows.Forms.Control.MousePosition);  
			DataGrid.HitTestInfo hitTest = oDataTransform.HitTest(point);

			// The currency manager's Count is the number of bound rows; a click on the blank
			// new-row line has an index equal to Count and is skipped.
			CurrencyManager cm = (CurrencyManager)oDataTransform.BindingContext[oDataTransform.DataSource, oDataTransform.DataMember];

			// Invert the value of the Boolean field if the user's click is 
			// within a Boolean cell and the row is within 
			// the range of the data source.
			if (hitTest.Column != -1 && hitTest.Type == DataGrid.HitTestType.Cell && hitTest.Row < cm.Count)
			{
				object obj = oDataTransform[hitTest.Row, hitTest.Column];
				// A single click flips a boolean cell, so Ignore toggles without first entering
				// edit mode.
				if (obj is bool)
				{
					oDataTransform[hitTest.Row, hitTest.Column] = !Convert.ToBoolean(obj);
				}
			}
		}

		/// <summary>
		/// Persists the automatic-adjust choice as an AutoAdjust attribute, written before the base
		/// class attributes.
		/// </summary>
		public override void WriteAttributeString(XmlTextWriter oXwriter)
		{
			oXwriter.WriteAttributeString("AutoAdjust", this.chkAutomatic.Checked.ToString());
			base.WriteAttributeString (oXwriter);
		}

		public override void ParseAttributeString(XPathNavigator oXreader)
		{
			string	strValue;
			// A missing or empty attribute keeps the current setting, which starts checked.
			// Convert.ToBoolean accepts True or False in any letter case and throws on other text.
			if ((strValue = oXreader.GetAttribute("AutoAdjust", string.Empty)) != null && strValue.Length > 0)
			{
				this.chkAutomatic.Checked = Convert.ToBoolean(strValue);
			}
			base.ParseAttributeString(oXreader);
		}

		#endregion

		///////////////////////////////////////////////////////////////////////
		//	IMapExtension
		///////////////////////////////////////////////////////////////////////
		#region IMapExtension Members
		/// <summary>
		/// The load method serves to notify the Extension that it should initialize
		/// the applicationVar with which it will communicate.  If it returns false then
		/// the Application will unload this extension.
		/// </summary>
		public override bool Initialize(IMapApplication oApplication)
		{
			// Keeps the host so that tool changes can write to its status panel.
			this.m_oApplication	= oApplication;

			return base.Initialize(oApplication);
		}

		/// <summary>
		/// Notifies the Extension when it is being unloaded and to do the neccessary
		/// actions to allow for a safe unloading.
		/// </summary>
		public override void Terminate ()
		{
			this.m_oApplication	= null;

			base.Terminate ();
		}

		/// <summary>
		/// Notifies the Extension when a new map control has been created without unloading it.
		/// </summary>
		public override void AttachWindow(cMapWndCtrl oMapWnd)
		{
			this.m_oMapWND = oMapWnd;

			// Mouse clicks drive the custom tools, tool changes update the pressed buttons,
			// removal notices prune per-image state, and the render hook draws the control pairs.
			this.m_oMapWND.MouseDown += new MouseEventHandler(this.OnMouseDown);
			this.m_oMapWND.OnChangeUserTool += new cMapWndCtrl.ChangeUserToolEventHandler(this.OnChangeUserTool);
			this.m_oMapWND.Workspace.OnNotifiedState += new c3dWorkspace.NotifyStateEventHandler(this.OnNotifiedState);
			this.m_oMapWND.Workspace.OnAfterRenderWorkspace += new c3dWorkspace.AfterRenderWorkspace(this.OnAfterRenderWorkspace);

			if (this.m_oMapWND.Legend != (cMapLegendCtrl)null)
			{
				this.m_oMapWND.Legend.OnSelectedObject += new cMapLegendCtrl.SelectedObjectEventHandler(this.OnLegendSelectedObject);
			}

			// Syncs the panel with whatever the legend already has selected, or clears it when
			// there is no legend.
			this.OnLegendSelectedObject(this.m_oMapWND.Legend != (cMapLegendCtrl)null ? this.m_oMapWND.Legend.SelectedObject : null);

			base.AttachWindow(oMapWnd);
		}

		/// <summary>
		/// Notifies the Extension when the map control is being detached from it.
		/// </summary>
		public override void DetachWindow()
		{
			// Handlers are removed using new delegate instances; this works because delegates
			// compare equal by target and method.
			if (this.m_oMapWND != (cMapWndCtrl)null && this.m_oMapWND.Workspace != (c3dWorkspace)null)
			{
				if (this.m_oMapWND.Legend != (cMapLegendCtrl)null)
				{
					this.m_oMapWND.Legend.OnSelectedObject -= new cMapLegendCtrl.SelectedObjectEventHandler(this.OnLegendSelectedObject);
				}

				this.m_oMapWND.Workspace.OnAfterRenderWorkspace -= new c3dWorkspace.AfterRenderWorkspace(this.OnAfterRenderWorkspace);
				this.m_oMapWND.Workspace.OnNotifiedState -= new c3dWorkspace.NotifyStateEventHandler(this.OnNotifiedState);
				this.m_oMapWND.OnChangeUserTool -= new cMapWndCtrl.ChangeUserToolEventHandler(this.OnChangeUserTool);
				this.m_oMapWND.MouseDown -= new MouseEventHandler(this.OnMouseDown);

				this.m_oMapWND = null;
			}

			base.DetachWindow();
		}
		#endregion

		///////////////////////////////////////////////////////////////////////
		//	IExtension
		///////////////////////////////////////////////////////////////////////
		#region IExtension Members
		/// <summary>
		/// Returns the description of this Extension.
		/// </summary>
		/// <returns>A string containing the detailed description of this Extension.</returns>
		public override string GetDescription()
		{
			return ResourceHelper.GetString("Application.ExtDescription");
		}

		/// <summary>
		/// Returns the name of the current Extension.
		/// </summary>
		/// <returns>A string containing the short name of the current Extension.</returns>
		public override string GetExtensionName()
		{
			return ResourceHelper.GetString("Application.ExtName");
		}

		/// <summary>
		/// Returns the menu item that this extension will be included under.
		/// </summary>
		/// <returns>A string containing the category that this Extension will be 
		/// grouped under.  This is a loose grouping based on the idea of a file and 
		/// edit grouping, see IMapExtension.Category for a full description.</returns>
		public override string GetCategoryName()
		{
			return ResourceHelper.GetString("Application.ExtCategory");
		}

		#endregion
		
		/// <summary>
		/// Draws over the rendered map for the selected image. Each pair gets a line from its
		/// picked point to its target: gray when ignored, otherwise blue or magenta depending on
		/// the grid selection. With a fit applied and more than three valid pairs, each non-ignored
		/// pair also gets a line and a dot from the target to where the fit sends its source,
		/// showing the residual.
		/// </summary>
		private void OnAfterRenderWorkspace(c3dCamera oCamera)
		{
			_cTransformInfo	oTransformInfo = this.GetCurrentTransform(this.m_oSelImageFile);
			if (oTransformInfo != (_cTransformInfo)null && oTransformInfo.Items.Count > 0)
			{
				int			iMapIndex = 0;
				int			iValidLen = oTransformInfo.GetValidItemCount();

				cMapSymbolLNS	oStyleLNS = new cMapSymbolLNS();
				oStyleLNS.Color = 255;
				oStyleLNS.Width = 2;

				cMapSymbolPNT	oStylePNT = new cMapSymbolPNT();
				oStylePNT.Color = 255;
				oStylePNT.Width = 8;

				// One line element and one point element are reused for every pair; only their
				// points are replaced before each Render call.
				cElement		oLineElement = new cElement();
				oLineElement.Type  = eGeometryTypes.Line;
				oLineElement.State |= eGeometryStates.Edited;
				oLineElement.Geometry.NumPoints = 2;
				oLineElement.Geometry.pPoints = new tPoint3D[2];

				cElement		oPointElement = new cElement();
				oPointElement.Type  = eGeometryTypes.Point;
				oPointElement.State |= eGeometryStates.Edited;
				oPointElement.Geometry.NumPoints = 1;
				oPointElement.Geometry.pPoints = new tPoint3D[1];

				foreach(_cTransformInfo.cTransformVTX vtX in oTransformInfo.Items)
				{
					// Stored points are world coordinates and are taken through the workspace
					// transform for drawing; ptDat is the source after the fitted adjustment.
					tPoint3D ptPic = (tPoint3D)this.m_oMapWND.Workspace.ApplyTransform(vtX.Innput);
					tPoint3D ptVar = (tPoint3D)this.m_oMapWND.Workspace.ApplyTransform(vtX.Output);
					tPoint3D ptDat = (tPoint3D)this.m_oMapWND.Workspace.ApplyTransform(oTransformInfo.Matrix.Transform(vtX.Source));
						
					oStyleLNS.Color = vtX.Ignore ? ClassHelper.ToRGB(Color.Gray) : ClassHelper.ToRGB((this.oDataTransform.IsSelected(iMapIndex++)) ? Color.Magenta : Color.Blue);

					oLineElement.Geometry.pPoints[0] = ptPic;
					oLineElement.Geometry.pPoints[1] = ptVar;
					oLineElement.pExtent = null;

					m_oMapWND.Workspace.Render(oLineElement, oStyleLNS);

					oStyleLNS.Color = 255;

					if (!oTransformInfo.Matrix.IsIdentity() && !vtX.Ignore && iValidLen > 3)
					{
						oLineElement.Geometry.pPoints[0] = ptVar;
						oLineElement.Geometry.pPoints[1] = ptDat;
						oLineElement.pExtent = null;

						m_oMapWND.Workspace.Render(oLineElement, oStyleLNS);

						oPointElement.Geometry.pPoints[0] = ptDat;
						oPointElement.pExtent = null;

						m_oMapWND.Workspace.Render(oPointElement, oStylePNT);
					}
				}
			}
		}

		/// <summary>
		/// This event is triggered when the user does an action in the 
		/// environment.
		/// </summary>
		private bool OnNotifiedState(eNotifyCodes eNotifyCode, object theOwner, object theObject, ref object theOutput)
		{
			// Only image removals matter here. The image's state is dropped and, if it was the
			// selected image, the panel is cleared; false is returned for every notification.
			if (eNotifyCode == eNotifyCodes.ObjectRemoved && ClassHelper.IsDerivedOfType(theObject, typeof(c3dImageFile)))
			{
				if (this.m_hTransforms.ContainsKey(theObject))
					this.m_hTransforms.Remove(theObject);

				if (theObject == this.m_oSelImageFile)
					this.OnLegendSelectedObject(null);
			}
			return false;
		}

		private void OnChangeUserTool(eUserToolTypes eUserTool)
		{
			// Each condition both sets a button's Pushed flag and tests it, so the chain stops at
			// the first matching tool. When no tool matches, all five buttons are released, and
			// the cursor and status text are left alone.
			if (this.tbDefineVector.Pushed = (eUserTool == m_eToolID_MyMakeVector))
			{
				this.m_oMapWND.Cursor = System.Windows.Forms.Cursors.Cross;
				this.m_oMapWND.DrawingEngine.AlwaysSnapping = true;
				this.m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Transform.MakeVector");
			}
			else if (this.tbDefineVecXYZ.Pushed = (eUserTool == m_eToolID_MyMakeXyzDlg))
			{
				this.m_oMapWND.Cursor = System.Windows.Forms.Cursors.Cross;
				this.m_oMapWND.DrawingEngine.AlwaysSnapping = true;
				this.m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Transform.MakeXyzDlg");
			}
			else if (this.tbOffsetVector.Pushed = (eUserTool == m_eToolID_MyMoveVector))
			{
				this.m_oMapWND.Cursor = System.Windows.Forms.Cursors.Hand;
				this.m_oMapWND.DrawingEngine.AlwaysSnapping = true;
				this.m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Transform.MoveVector");
			}
			else if (this.tbTransformOFF.Pushed = (eUserTool == m_eToolID_MyMtrxOffset))
			{
				this.m_oMapWND.Cursor = System.Windows.Forms.Cursors.Cross;
				this.m_oMapWND.DrawingEngine.AlwaysSnapping = true;
				this.m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Transform.MtrxOffset");
			}
			else if (this.tbTransformANG.Pushed = (eUserTool == m_eToolID_MyMtrxRotate))
			{
				this.m_oMapWND.Cursor = System.Windows.Forms.Cursors.Cross;
				this.m_oMapWND.DrawingEngine.AlwaysSnapping = true;
				this.m_oApplication.StatusMessagePanel.Text = ResourceHelper.GetString("Transform.MtrxRotate");
			}
		}

		/// <summary>
		/// Handles map clicks for the five custom tools of the selected image; other tools, or no
		/// selection, do nothing. Each branch works in world coordinates obtained through
		/// ResetTransform. Branches that add or move pairs refill the grid, refitting when
		/// automatic adjust is on.
		/// </summary>
		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			_cTransformInfo	oTransformInfo = this.GetCurrentTransform(this.m_oSelImageFile);
			if (oTransformInfo == (_cTransformInfo)null)
				return;

			bool	bExecuteAutoAdjust = this.chkAutomatic.Enabled && this.chkAutomatic.Checked;

			if (this.m_oMapWND.UserTool == m_eToolID_MyMakeVector)
			{
				// TrackLine lets the user drag a two-point line and returns null when the drag is
				// abandoned; the first point is on the image and the second is its target.
				cElement	oLine = m_oMapWND.DrawingEngine.TrackLine(false, 2);
				if (oLine != (cElement)null)
				{
					tPoint3D	ptTrack1 = (tPoint3D)m_oMapWND.Workspace.ResetTransform(oLine.Geometry.pPoints[0]);
					tPoint3D	ptTrack2 = (tPoint3D)m_oMapWND.Workspace.ResetTransform(oLine.Geometry.pPoints[1]);

					// Añade el nuevo par de puntos de control de la transformación a la lista.
					oTransformInfo.Items.Add(new _cTransformInfo.cTransformVTX(oTransformInfo, ptTrack1, ptTrack2));

					// Organiza la información en el componente de mapa para su posterior
					// actualización/transformación
					oTransformInfo.FillDataset(this.oDataSet, bExecuteAutoAdjust);

					this.UpdateInterfaceUI(oTransformInfo, true);
				}
			}
			else if (this.m_oMapWND.UserTool == m_eToolID_MyMakeXyzDlg)
			{
				// The image point comes from the click position using the current snap method, and
				// IsDummy marks a position that could not be resolved. The target is typed into a
				// dialog; cancelling adds nothing.
				tPoint3D	ptTrack1 = m_oMapWND.ToMapPoint(e.X, e.Y, m_oMapWND.DrawingEngine.SnapMethod);
				if (!ptTrack1.IsDummy())
				{
					ptTrack1 = (tPoint3D)m_oMapWND.Workspace.ResetTransform(ptTrack1);
					tPoint3D ptTrack2 = tPoint3D.Empty;

					if (PointDlg.InputPoint(false, ref ptTrack2) != DialogResult.OK)
						return;

					// Añade el nuevo par de puntos de control de la transformación a la lista.
					oTransformInfo.Items.Add(new _cTransformInfo.cTransformVTX(oTransformInfo, ptTrack1, ptTrack2));

					// Organiza la información en el componente de mapa para su posterior
					// actualización/transformación
					oTransformInfo.FillDataset(this.oDataSet, bExecuteAutoAdjust);

					this.UpdateInterfaceUI(oTransformInfo, true);
				}
			}
			else if (this.m_oMapWND.UserTool == m_eToolID_MyMoveVector)
			{
				cElement	oLine = m_oMapWND.DrawingEngine.TrackLine(false, 2);
				if (oLine != (cElement)null)
				{
					// The drag starts near an existing endpoint and ends where that endpoint
					// should go.
					tPoint3D	origen  = (tPoint3D)m_oMapWND.Workspace.ResetTransform(oLine.Geometry.pPoints[0]);
					tPoint3D	destino = (tPoint3D)m_oMapWND.Workspace.ResetTransform(oLine.Geometry.pPoints[1]);

					_cTransformInfo.cTransformVTX	nearest = null;
					bool							boolIsP1 = false;

					// Candidates are each pair's fitted source position and its output, compared
					// by squared distance, with the source tested first. Strict less-than keeps
					// the earlier candidate on ties. With no pairs nothing is found and nothing
					// changes.
					double	len, minLen = double.MaxValue;
					foreach(_cTransformInfo.cTransformVTX vtx in oTransformInfo.Items)
					{
						if ((len = tPoint3D.LengthSquared(oTransformInfo.Matrix.Transform(vtx.Source), origen)) < minLen) 
						{
							boolIsP1 = true;
							minLen = len;
							nearest = vtx;
						}

						if ((len = tPoint3D.LengthSquared(vtx.Output, origen)) < minLen) 
						{
							boolIsP1 = false;
							minLen = len;
							nearest = vtx;
						}
					}

					if (nearest != (_cTransformInfo.cTransformVTX)null)
					{
						if (boolIsP1)
						{
							// Moving the source end stores the raw drop point as Innput and the
							// inverse-mapped point as Source, the same split the pick constructor
							// makes.
							nearest.Innput = destino;
							// Se tiene en cuenta el Transform resultante anterior (inverso)
							//
							if (!oTransformInfo.Matrix.IsIdentity())
							{
								cMatrix44	oInverse = new cMatrix44(oTransformInfo.Matrix);
								oInverse.Inverse();

								destino = oInverse.Transform(destino);
							}
							nearest.Source = destino;
						}
						else
							nearest.Output = destino;

						// Organiza la información en el componente de mapa para su posterior
						// actualización/transformación
						oTransformInfo.FillDataset(this.oDataSet, bExecuteAutoAdjust);

						this.UpdateInterfaceUI(oTransformInfo, true);
					}
				}
			}
			else if (this.m_oMapWND.UserTool == m_eToolID_MyMtrxOffset)
			{
				cElement	oLine = m_oMapWND.DrawingEngine.TrackLine(false, 2);
				if (oLine != (cElement)null)
				{
					tPoint3D	origen	= (tPoint3D)m_oMapWND.Workspace.ResetTransform(oLine.Geometry.pPoints[0]);
					tPoint3D	destino	= (tPoint3D)m_oMapWND.Workspace.ResetTransform(oLine.Geometry.pPoints[1]);

					cMatrix44	pTrnsfmDeltaVTX = new cMatrix44();
					// Example: dragging from (100, 50) to (130, 40) shifts the base placement by
					// (30, −10). As with every base change, the control pairs are discarded.
					pTrnsfmDeltaVTX.Translate(destino.x - origen.x, destino.y - origen.y, 0);

					cMatrix44	pTrnsfmTotal = new cMatrix44();
					pTrnsfmTotal.Multiply(pTrnsfmDeltaVTX, oTransformInfo.InitialMatrix);

					oTransformInfo.AssingInitialMatrix(this.oDataSet, pTrnsfmTotal);
					this.UpdateInterfaceUI(oTransformInfo, true);
				}
			}
			else if (this.m_oMapWND.UserTool == m_eToolID_MyMtrxRotate)
			{
				// A closed five-point outline of the image corners, with the first point repeated
				// last, is handed to TrackAngle as the shape to rotate interactively.
				cElement	oTrackingElement = new cElement();
				oTrackingElement.Type  = eGeometryTypes.Polygon;
				oTrackingElement.State = eGeometryStates.Edited;
				cElement	oElement = oTrackingElement;
				oElement.pProperties = new cProperty[1]
					{
						new cProperty("shape", ePropertyTypes.Integer, oTrackingElement.Type)
					};

				oElement.Geometry.NumPoints = 5;
				oElement.Geometry.pPoints = new tPoint3D[5];

				Size	imageSize = oTransformInfo.ImageFile.ImageSize;

				// The corners are pixels (0, 0), (width, 0), (width, height) and (0, height),
				// taken through the current placement and then into world coordinates.
				tPoint3D	newPointN = oTransformInfo.ImageFile.Transform.Transform(new tPoint3D(0,				0));
				tPoint3D	newPointE = oTransformInfo.ImageFile.Transform.Transform(new tPoint3D(imageSize.Width,	0));
				tPoint3D	newPointS = oTransformInfo.ImageFile.Transform.Transform(new tPoint3D(imageSize.Width,	imageSize.Height));
				tPoint3D	newPointW = oTransformInfo.ImageFile.Transform.Transform(new tPoint3D(0,				imageSize.Height));
				
				newPointN = (tPoint3D)m_oMapWND.Workspace.ResetTransform(newPointN);
				newPointE = (tPoint3D)m_oMapWND.Workspace.ResetTransform(newPointE);
				newPointS = (tPoint3D)m_oMapWND.Workspace.ResetTransform(newPointS);
				newPointW = (tPoint3D)m_oMapWND.Workspace.ResetTransform(newPointW);

				oElement.Geometry.pPoints[0]	= oElement.Geometry.pPoints[4]	= newPointN;
				oElement.Geometry.pPoints[1]= newPointE;
				oElement.Geometry.pPoints[2]= newPointS;
				oElement.Geometry.pPoints[3]= newPointW;

				tPoint3D	newCenter;
				// TrackAngle returns the angle and the chosen pivot; NaN means no rotation was
				// made, and the placement is kept.
				double		fnRotation = this.m_oMapWND.DrawingEngine.TrackAngle(false, new IMemRecordset(new cElements(oElement), true, null), out newCenter);
				if (!double.IsNaN(fnRotation))
				{
					tPoint3D	origin	= (tPoint3D)m_oMapWND.Workspace.ResetTransform(newCenter);

					// El centro se va al origen de coordenadas
					//
					cMatrix44	pTrnsfmDeltaVTX = new cMatrix44();
					pTrnsfmDeltaVTX.Translate(-origin.x, -origin.y, 0);

					pTrnsfmDeltaVTX.Rotate(fnRotation, tPoint3D.AxisZ);

					// Retorno al punto de vista
					//
					pTrnsfmDeltaVTX.Translate(origin.x, origin.y, 0);

					cMatrix44	pTrnsfmTotal = new cMatrix44();
					// The rotation about the pivot is composed onto InitialMatrix, so the current
					// fit and the control pairs are dropped.
					pTrnsfmTotal.Multiply(pTrnsfmDeltaVTX, oTransformInfo.InitialMatrix);

					oTransformInfo.AssingInitialMatrix(this.oDataSet, pTrnsfmTotal);
					this.UpdateInterfaceUI(oTransformInfo, true);
				}
			}
		}

		/// <summary>
		/// Responds to legend selection. An image becomes the working image and its stored pairs
		/// are written to the grid without refitting; anything else clears the selection and
		/// disables the panel. Either way the map is redrawn when a window is attached.
		/// </summary>
		private void OnLegendSelectedObject(c3dObject oObject)
		{
			if (oObject != (c3dObject)null && ClassHelper.IsDerivedOfType(oObject, typeof(c3dImageFile)))
			{
				this.m_oSelImageFile = (c3dImageFile)oObject;
				_cTransformInfo	oTransformInfo = this.GetCurrentTransform(this.m_oSelImageFile);

				oTransformInfo.FillDataset(this.oDataSet, false);
				this.UpdateInterfaceUI(oTransformInfo, false);
			}
			else
			{
				this.m_oSelImageFile = null;
				this.UpdateInterfaceUI(null, false);
			}

			if (this.m_oMapWND != (cMapWndCtrl)null)
				this.m_oMapWND.Invalidate();
		}
	}
}

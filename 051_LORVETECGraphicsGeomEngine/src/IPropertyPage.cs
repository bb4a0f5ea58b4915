using System;
using System.Windows.Forms;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// A page of a property sheet: edits one object and hands the changes back on UpdateData.
	/// </summary>
	public abstract class IPropertyPage : UserControl
	{
		public abstract string GetTitle();
		public abstract void Initialize();
		public abstract bool IsDirty();
		public abstract void UpdateData();
		public abstract void CancelData();
		public abstract bool HandleObject(object oRefObject);
	}
}

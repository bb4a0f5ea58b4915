namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	public partial class cGPCEliminator
	{
		/// <summary>
		/// Base class for the parcel selection criteria
		/// </summary>
		public abstract class IGPCEliminatorCriteria : cGPCEliminator.IGPCEliminatorModule
		{
			/// <summary>
			/// Public parameterless constructor needed because registration creates modules with
			/// Activator.CreateInstance.
			/// </summary>
			public IGPCEliminatorCriteria(){
			}

			/// <summary>Selector operation</summary>
			public abstract bool SelectParcel(LORVETEC.Graphics.GeomEngine.cElement oParcel);
		}
	}
}

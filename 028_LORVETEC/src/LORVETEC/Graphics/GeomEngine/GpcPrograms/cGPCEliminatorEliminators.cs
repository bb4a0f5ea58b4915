namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	public partial class cGPCEliminator
	{
		/// <summary>
		/// Base class for the eliminators
		/// </summary>
		public abstract class IGPCEliminator : cGPCEliminator.IGPCEliminatorModule
		{
			/// <summary>
			/// Public parameterless constructor needed because registration creates modules with
			/// Activator.CreateInstance.
			/// </summary>
			public IGPCEliminator(){
			}

			/// <summary>Eliminator operation</summary>
			public abstract bool ProcessParcel(LORVETEC.Graphics.GeomEngine.cElement oSelected,
				ref LORVETEC.Graphics.GeomEngine.cElements oRecipientCandidates);
		}
	}
}

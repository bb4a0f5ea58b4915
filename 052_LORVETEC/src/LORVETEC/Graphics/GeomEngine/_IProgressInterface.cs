/*
 * Receives progress as items done out of a total item count.
 */
namespace LORVETEC.Graphics.GeomEngine {
	public interface _IProgressInterface {
		void PercentDone(int iItemDone, int iItemCount);
	}
}

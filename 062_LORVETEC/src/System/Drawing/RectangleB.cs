/*
 * Four booleans, one for each rectangle side, compared side by side.
 */
namespace System.Drawing
{
	public struct RectangleB
	{
		public bool Left;
		public bool Top;
		public bool Right;
		public bool Bottom;

		public RectangleB(bool bLeft, bool bTop, bool bRight, bool bBottom)
		{
			this.Left   = bLeft;
			this.Top    = bTop;
			this.Right  = bRight;
			this.Bottom = bBottom;
		}

		public override bool Equals(object Object)
		{
			// ValueType.Equals compares the four fields, so this agrees with the == operator.
			return base.Equals(Object);
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static bool operator ==(RectangleB r1, RectangleB r2)
		{
			// True only when all four sides match.
			return r1.Left   == r2.Left &&
				   r1.Top    == r2.Top &&
				   r1.Right  == r2.Right &&
				   r1.Bottom == r2.Bottom;
		}

		public static bool operator !=(RectangleB r1, RectangleB r2)
		{
			return !(r1 == r2);
		}
	}
}

/*
 * Carries an integer shift and an upper-shift flag as a mutable value type.
 */
namespace DataMatrix.net
{
	internal struct C40TextState
	{
		internal int Shift
		{
			get;
			set;
		}

		internal bool UpperShift
		{
			get;
			set;
		}
	}
}

/*
 * Value ranges an input control can report, from none up to everything.
 */
namespace InControl
{
	// http://www.kernel.org/doc/Documentation/input/event-codes.txt
	public enum InputRangeType
	{
		None,
		MinusOneToOne,
		ZeroToOne,
		ZeroToMinusOne,
		ZeroToNegativeInfinity,
		ZeroToPositiveInfinity,
		Everything
	}
}

/*
 * IR code encodings, numbered implicitly from None 0 to RC6 3.
 */
namespace Torbelix.Automation.Pcl.Common.IR.STB
{
	public enum StbIRProtocolType
	{
		None = 0,
		Raw,
		RC5,
		RC6
	}
}

/*
 * Names four 32-bit unsigned constants, A to D, in a uint-backed enum.
 */
namespace MD5
{
	public enum MD5InitializerConstant : uint
	{
		A = (uint)0x67452301,
		B = (uint)0xefcdab89,
		C = (uint)0x98badcfe,
		D = (uint)0x10325476
	}
}

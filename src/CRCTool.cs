/*
 * Computes a CRC of a byte array. CRC32 is the IEEE 802.3 CRC-32: polynomial 0x04C11DB7 taken
 * bit-reversed (0xEDB88320), register starting at 0xFFFFFFFF, result inverted; for the ASCII bytes
 * of "123456789" it gives 0xCBF43926.
 */
public class CRCTool
{
	public enum CRCCode { CRC32 }

	private uint polynom;
	private uint crcinit;
	private uint crcxor;

	public void Init(CRCCode code)
	{
		polynom = 0xEDB88320;
		crcinit = 0xFFFFFFFF;
		crcxor = 0xFFFFFFFF;
	}

	// Processes the data a bit at a time, the low bit first.
	public ulong crcbitbybitfast(byte[] p)
	{
		uint crc = crcinit;
		for (int i = 0; i < p.Length; i++)
		{
			crc ^= p[i];
			for (int j = 0; j < 8; j++)
			{
				crc = (crc & 1) != 0 ? (crc >> 1) ^ polynom : crc >> 1;
			}
		}
		return crc ^ crcxor;
	}
}

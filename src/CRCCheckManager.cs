/*
 * Computes CRC32 checksums of strings (as UTF-8) or byte arrays through one static CRCTool and
 * compares them with stored values, given either as decimal strings or as ulongs. CRCData puts the
 * 8-byte checksum in front of the data, and the reader overload checks a buffer in that layout.
 * All methods share the one tool, which is re-initialised on each call.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;

public class CRCCheckManager : MonoBehaviour 
{
	
	static CRCTool 	crcTool = new CRCTool();
	static CRCTool.CRCCode crcCode = CRCTool.CRCCode.CRC32;
	
	static System.Text.UTF8Encoding encoding=new System.Text.UTF8Encoding();
	
	public static byte[] StringToByteArray(string data)
	{
		return encoding.GetBytes(data);
	}
	
	public static string GenerateCRC(string data)
	{
		crcTool.Init(crcCode);
		return crcTool.crcbitbybitfast(StringToByteArray(data)).ToString();
	}
	
	public static string GenerateCRC(byte[] data)
	{
		crcTool.Init(crcCode);
		return crcTool.crcbitbybitfast(data).ToString();
	}
	
	public static ulong GenerateCRCULong(byte[] data)
	{
		crcTool.Init(crcCode);
		return crcTool.crcbitbybitfast(data);
	}
	
	public static bool CheckCRCValid(string data, string crc)
	{
		string localCRC = GenerateCRC(data);
		return (crc == localCRC);
	}
	
	public static bool CheckCRCValid(byte[] data, string crc)
	{
		string localCRC = GenerateCRC(data);
		return (crc == localCRC);
	}

	public static bool CheckCRCValid(byte[] data, ulong crc)
	{
		ulong localCRC = GenerateCRCULong(data);
		return (crc == localCRC);
	}
	
	public static bool CheckCRCValid(ref BinaryReader reader, byte[] crcData, ref ulong crcOut)
	{
		try
		{
			ulong crc = reader.ReadUInt64();
			crcOut = crc;
			// The first 8 bytes read from the reader are compared against the checksum of crcData
			// past its first 8 bytes. A crcData shorter than 8 bytes gives a negative array size,
			// which throws an OverflowException rather than an IOException.
			byte[] data = new byte[crcData.Length - 8];
			System.Buffer.BlockCopy(crcData, 8, data, 0, data.Length);
			return CheckCRCValid(data, crc);			
		}
		catch (IOException e)
		{
			Debug.LogError("CRCCheckManager.CheckCRCValid(): Error occured checking CRC for reader. " + e.Message);
			
		}
		
		return false;
	}

	public static byte[] CRCData (byte[] data, ref ulong crcOut)
	{
		ulong crc = GenerateCRCULong(data);
		crcOut = crc;
		
		byte[] crcBytes = System.BitConverter.GetBytes(crc);
		
		byte[] crcdata = new byte[data.Length + crcBytes.Length];
		
		System.Buffer.BlockCopy(crcBytes, 0, crcdata, 0, crcBytes.Length);
		System.Buffer.BlockCopy(data, 0, crcdata, crcBytes.Length, data.Length);
		return crcdata;
	}
	
}

/*
 * Reads big-endian values from a byte array as the counterpart of DataOutputStream. Multi-byte
 * values are read into a buffer and reversed before BitConverter decodes them in host order, which
 * matches on little-endian hosts.
 */
using System;
using System.IO;
using System.Text;

namespace Sdk
{

public class DataInputStream
{
	public DataInputStream(byte[] buffer)
	{
		ms = new MemoryStream(buffer);
	}
	public byte readByte()
	{
		// At the end of the stream ReadByte gives -1, which the cast turns into 255.
		byte ret = (byte)ms.ReadByte();
		return ret;
	}

	public short readShort()
	{
		byte[] s_byte = new byte[2];
		ms.Read(s_byte,0,s_byte.Length);
		Array.Reverse(s_byte);
		short ret = BitConverter.ToInt16(s_byte,0);
		return ret;
	}

	public int readInt()
	{
		byte[] s_byte = new byte[4];
		ms.Read(s_byte,0,s_byte.Length);
		Array.Reverse(s_byte);
		int ret = BitConverter.ToInt32(s_byte,0);
		return ret;
	}


	public byte[] readLeftBytes()
	{
		long left_length = ms.Length - ms.Position;
		byte[] bytes = new byte[left_length];
		ms.Read(bytes,0,bytes.Length);
		return bytes;
	}

	public string readUTF()
	{
		byte[] s_byte = new byte[2];
		// A string carries a 2-byte big-endian length followed by that many UTF-8 bytes, so 00 02
		// 61 62 reads as "ab".
		ms.Read(s_byte,0,2);
		Array.Reverse(s_byte);

		int len = BitConverter.ToInt16(s_byte,0);
		s_byte = new byte[len];
		ms.Read(s_byte,0,s_byte.Length);

		string ret =  Encoding.UTF8.GetString(s_byte);
		return ret;
	}

	private MemoryStream ms;
}
}

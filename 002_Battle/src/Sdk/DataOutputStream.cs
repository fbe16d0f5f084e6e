/*
 * Builds a big-endian byte buffer in memory. Each write appends to one growing MemoryStream,
 * multi-byte values are reversed from BitConverter's little-endian host order, and toByteArray
 * copies out everything written so far. Paired with DataInputStream, writeUTF and readUTF share a
 * 2-byte length prefix.
 */
using System;
using System.IO;
using System.Text;

namespace Sdk
{
	public class DataOutputStream
	{
		public DataOutputStream()
		{
			ms = new MemoryStream();
		}
		
		public void writeUTF(string str)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(str);
			// The length is a 16-bit count of UTF-8 bytes, not characters, so "é" writes 00 02 and
			// then two bytes.
			writeShort(bytes.Length);
			writeBytes(bytes);
		}
		
		public void writeBytes(byte[] bytes)
		{		
			ms.Write(bytes,0,bytes.Length);
		}
		
		public void writeBytes(byte[] bytes,int offset,int length)
		{			
			ms.Write(bytes,offset,length);
		}
		
		public void writeInt(int i)
		{
			byte[] s_byte = BitConverter.GetBytes(i);
			Array.Reverse(s_byte);
			ms.Write(s_byte,0,s_byte.Length);
		}
		
		public void writeShort(int s)
		{
			// The int is cut to 16 bits first, so 70000 is written as 4464 (70000 − 65536).
			byte[] s_byte = BitConverter.GetBytes((short)s);
			Array.Reverse(s_byte);
			ms.Write(s_byte,0,s_byte.Length);
		}


        public void writeShort(short s)
        {
            byte[] s_byte = BitConverter.GetBytes(s);
            Array.Reverse(s_byte);
            ms.Write(s_byte, 0, s_byte.Length);
        }


		
		public void writeByte(byte b)
		{			
			ms.WriteByte(b);
		}
		
		
		public void writeLong(long i)
		{
			byte[] s_byte = BitConverter.GetBytes(i);
			Array.Reverse(s_byte);
			ms.Write(s_byte,0,s_byte.Length);
		}
		
		public void writeFloat(float i)
		{
			byte[] s_byte = BitConverter.GetBytes(i);
			Array.Reverse(s_byte);
			ms.Write(s_byte,0,s_byte.Length);
		}
		
		public void writeBool(bool i)
		{
			// A bool becomes one byte, 1 or 0, so the reversal changes nothing.
			byte[] s_byte = BitConverter.GetBytes(i);
			Array.Reverse(s_byte);
			ms.Write(s_byte,0,s_byte.Length);
		}
		
		public byte[] toByteArray()
		{
			return ms.ToArray();
		}
		
		private MemoryStream ms;
	}
}

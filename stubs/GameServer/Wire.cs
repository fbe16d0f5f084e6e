// Stand-in for the game's server (not rebuilt): the client's byte layout (big-endian numbers,
// strings as a 16-bit byte length then UTF-8), as its DataOutputStream writes and DataInputStream reads.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace GameServer
{
	public sealed class WireReader
	{
		readonly byte[] b;
		int p;
		public WireReader(byte[] bytes) { b = bytes; }
		byte[] Take(int n)
		{
			if (p + n > b.Length) throw new EndOfStreamException();
			var r = new byte[n];
			Array.Copy(b, p, r, 0, n);
			p += n;
			return r;
		}
		public byte Byte() => Take(1)[0];
		public bool Bool() => Byte() != 0;
		public short Short() => BinaryPrimitives.ReadInt16BigEndian(Take(2));
		public int Int() => BinaryPrimitives.ReadInt32BigEndian(Take(4));
		public long Long() => BinaryPrimitives.ReadInt64BigEndian(Take(8));
		public string Utf() => Encoding.UTF8.GetString(Take((ushort)Short()));
	}

	public sealed class WireWriter
	{
		readonly MemoryStream ms = new MemoryStream();
		public WireWriter Byte(byte v) { ms.WriteByte(v); return this; }
		public WireWriter Short(short v) { var t = new byte[2]; BinaryPrimitives.WriteInt16BigEndian(t, v); ms.Write(t); return this; }
		public WireWriter Int(int v) { var t = new byte[4]; BinaryPrimitives.WriteInt32BigEndian(t, v); ms.Write(t); return this; }
		public WireWriter Bytes(byte[] v) { ms.Write(v); return this; }
		public WireWriter Utf(string s) { var t = Encoding.UTF8.GetBytes(s); Short((short)t.Length); ms.Write(t); return this; }
		public byte[] ToArray() => ms.ToArray();
	}
}

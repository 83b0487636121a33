/*
 * Gives bounds-checked, read-only access to a slice of a shared byte fragment, with big-endian
 * integer reads and hex strings. Every offset passed in is relative to the slice, and FlowOffset
 * adds the slice start to reach the raw fragment. A child slice built from a parent shares the
 * parent's fragment and stacks its offset, so nested records are parsed without copying.
 */
using System;
using System.Text;


namespace ValteMex.Orion.NetFlow
{
	internal class FlowBuffer
	{
		public int FlowOffset { get { return _flowOffset; } }
		public int Length { get { return _length; } }

		public FlowBuffer(ArrayFragment<byte> rawBuffer, int flowOffset, int length)
		{
			// The start must fall inside a non-empty fragment, but a zero length is accepted here,
			// unlike for child slices.
			if (flowOffset < 0 || flowOffset >= rawBuffer.Count) throw new ArgumentOutOfRangeException("flowOffset");
			if (length < 0 || flowOffset+length > rawBuffer.Count) throw new ArgumentOutOfRangeException("length");

			this.rawBuffer = rawBuffer;

			this._flowOffset = flowOffset;
			this._length = length;
		}

		public FlowBuffer(FlowBuffer parentBuffer, int flowOffset, int length) 
		{
			if (parentBuffer == null) throw new ArgumentNullException("parentBuffer");

			if (flowOffset < 0 || flowOffset > parentBuffer.Length) throw new ArgumentOutOfRangeException("flowOffset");
			if (length < 1 || flowOffset+length > parentBuffer.Length) throw new ArgumentOutOfRangeException("length");

			this.rawBuffer = parentBuffer.rawBuffer;

			// Offsets stack: a parent at FlowOffset 10 and a child offset of 4 give a child
			// starting at raw position 14.
			this._flowOffset = parentBuffer.FlowOffset + flowOffset;
			this._length = length;
		}

		public byte this[int index]
		{
			get
			{
				if (index < 0 || index >= _length) throw new ArgumentOutOfRangeException("index");

				return rawBuffer.GetByte(_flowOffset + index);
			}
		}

		/// <summary>
		/// Argument order is source offset, count, then destination offset, and both ranges must
		/// fit whole.
		/// </summary>
		public void CopyTo(byte[] dest, int srcOffset, int length, int destOffset)
		{
			if (srcOffset < 0 || srcOffset >= _length) throw new ArgumentOutOfRangeException("srcOffset");
			if (destOffset < 0 || destOffset >= dest.Length) throw new ArgumentOutOfRangeException("destOffset");
			if (length < 1 || dest.Length < length + destOffset || _length < length + srcOffset) throw new ArgumentOutOfRangeException("length");

			rawBuffer.BlockCopy(srcOffset + _flowOffset, dest, destOffset, length);
		}

		public UInt16 GetUInt16(int offset)
		{
			if (_length < 2) throw new InvalidOperationException("Buffer is too small to convert to UInt32.");
			if (offset < 0 || offset+2 > _length) throw new ArgumentOutOfRangeException("offset");

			offset += _flowOffset;

			// Big-endian: bytes 0x01 0x02 give 0x0102, that is 258.
			return (UInt16)((Convert.ToUInt16(rawBuffer.GetByte(offset)) << 8) + rawBuffer.GetByte(offset + 1));

		}

		public UInt32 GetUInt32(int offset)
		{
			if (_length < 4) throw new InvalidOperationException("Buffer is too small to convert to UInt32.");
			if (offset < 0 || offset + 4 > _length) throw new ArgumentOutOfRangeException("offset");

			// Built from two 16-bit reads, each of which checks its own range again.
			return (Convert.ToUInt32(GetUInt16(offset)) << 16) + GetUInt16(offset+2);
		}

		public UInt64 GetUInt64(int offset)
		{
			if (_length < 8) throw new InvalidOperationException("Buffer is too small to convert to UInt64.");
			if (offset < 0 || offset + 8> _length) throw new ArgumentOutOfRangeException("offset");

			return (Convert.ToUInt64(GetUInt32(offset)) << 32) + GetUInt32(offset + 4);
		}

		public Int32 GetInt(int offset)
		{
			if (_length < 4) throw new InvalidOperationException("Buffer is too small to convert to int.");
			if (offset < 0 || offset + 4 > _length) throw new ArgumentOutOfRangeException("offset");
			
			// Signed result: a first byte of 0xFF makes the value negative, so FF FF FF FE gives
			// -2.
			return (Convert.ToInt32(this[offset]) << 24) +
				(Convert.ToInt32(this[offset + 1]) << 16) +
				(Convert.ToInt32(this[offset + 2]) << 8) +
				Convert.ToInt32(this[offset + 3]);
		}

		public string GetHexString(int offset, int length)
		{
			if (offset < 0 || offset >= _length) throw new ArgumentOutOfRangeException("offset");
			if (length < 1 || _length < length + offset) throw new ArgumentOutOfRangeException("length");

			StringBuilder buf = new StringBuilder();
			// Two lowercase hex digits per byte, so bytes 0x0A 0xFF give "0aff".
			for (int i = 0; i < length; ++i)
				buf.Append(this[offset+i].ToString("x2"));

			return buf.ToString();
		}

		readonly ArrayFragment<byte> rawBuffer;
		readonly int _flowOffset;
		readonly int _length;
	}
}

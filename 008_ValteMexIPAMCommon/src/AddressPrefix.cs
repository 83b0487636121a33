using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Valtemex.IPAM.Common.CommonExt;

namespace ValteMex.IPAM.Common
{
	/// <summary>
	/// An IPv6 prefix: an address whose bits after Length must all be zero, with Length from 0 to
	/// 128.
	/// </summary>
	public class AddressPrefix
	{
		public const int MaxPrefixSize  = 128;
		/// <summary>
		/// Length of prefix
		/// </summary>
		public int Length { get; protected set; }

		/// <summary>
		/// Address for prefix
		/// </summary>
		public IPAddress Address { get; protected set; }

		#region Construction

		/// <summary>
		/// Constructor of Prefix class with less restriction. VALUE SHOULD FIT TO PREFIX
		/// </summary>
		/// <param name="address">value of address</param>
		/// <param name="length">length of prefix</param>
		public AddressPrefix(ulong address, int length)
		{
			// The value fills the top 64-bit half, so at most 64 bits of length fit here.
			if (length > MaxPrefixSize/2)
				throw new ArgumentException("Prefix length is too long");
			// The value must fit in length bits; e.g. length 16 allows values up to 0xFFFF.
			if (length < MaxPrefixSize/2 && (address >> length) != 0)
				throw new ArgumentException("Value does not fit into length");
			// Moves the value up to the top of the 64-bit half: value 0x745a with length 16 shifts
			// by 48 and becomes the address 745a::.
			int shift = MaxPrefixSize/2 - length;
			address <<= shift;
			var list = new List<byte>(MaxPrefixSize/8);
			// BitConverter yields little-endian bytes on usual hardware; reversing puts them in
			// network order for IPAddress.
			list.AddRange(BitConverter.GetBytes(address).Reverse());
			// The lower 64 bits are always zero.
			list.AddRange(new byte[MaxPrefixSize/2/8]);
			var prefix = new IPAddress(list.ToArray());

			Verify(prefix, length, false);
			Address = prefix;
			Length = length;
		}

		/// <summary>
		/// Constructor of Prefix class with strict restriction. VALUE SHOULD FIT TO PREFIX
		/// </summary>
		/// <param name="address">Address in string format e.g. 165.65.0.0</param>
		/// <param name="length">Length of prefix</param>
		public AddressPrefix(String address, int length)
			: this(IPAddress.Parse(address), length)
		{

		}

		/// <summary>
		/// Constructor of Prefix class with strict restriction. VALUE SHOULD FIT TO PREFIX
		/// </summary>
		public AddressPrefix(String address)
		{
			if (address == null) throw new ArgumentNullException("address");
			var prefix = Parse(address);
			Address = prefix.Address;
			Length = prefix.Length;
		}

		/// <summary>
		/// Constructor of Prefix class with strict restriction
		/// </summary>
		/// <param name="address">Address</param>
		/// <param name="length">Length of prefix</param>
		public AddressPrefix(IPAddress address, int length)
		{
			Verify(address, length, false);
			Address = address;
			Length = length;
		}

		/// <summary>
		/// Parse string s and return instance of AddressPrefix. Throw ArgumentNullException 
		/// for null values and FormatExceptionfor invalid string format
		/// </summary>
		/// <param name="s">Valid ip prefix in string format</param>
		/// <returns>Returns AddressPrefix or throw exceptions</returns>
		public static AddressPrefix Parse(String s)
		{
			return InternalParse(s, false);
		}

		/// <summary>
		/// Parse string s and return instance of AddressPrefix even for invalid values. Throw
		/// FormatException for invalid string format
		/// </summary>
		/// <param name="s">Valid ip prefix in string format</param>
		/// <returns>Returns AddressPrefix or throw exceptions</returns>
		public static bool TryParse(String s, out AddressPrefix result)
		{
			// Returns false on a bad string or prefix, but a null string still throws
			// ArgumentNullException from InternalParse.
			result = InternalParse(s, true);
			return result != null;
		}

		private static AddressPrefix InternalParse(String prefixString, bool tryParse)
		{
			if (prefixString == null) throw new ArgumentNullException("prefixString");
			// Exactly one slash is needed; "2001:db8::" or "a/b/c" fails.
			var parts = prefixString.Split('/');
			if (parts.Length != 2)
			{
				if (!tryParse) throw new FormatException("Improper format of IPv6 address prefix");
				return null;
			}

			IPAddress address;
			if (tryParse)
			{
				if (!IPAddress.TryParse(parts[0], out address))
					return null;
			}
			else
				address = IPAddress.Parse(parts[0]);

			int length;
			if (tryParse)
			{
				if (!Int32.TryParse(parts[1], out length))
					return null;
			}
			else
				length = Int32.Parse(parts[1]);

			// The address and length are checked once here and a second time in the constructor.
			return !Verify(address, length, tryParse) ? null : new AddressPrefix(address, length);
		}

		/// <summary>
		/// Checks run in order: length range, null, IPv6 family, then no set bits past the prefix.
		/// With doNotThrow the method returns false instead of throwing.
		/// </summary>
		private static bool Verify(IPAddress address, int length, bool doNotThrow)
		{
			if (length < 0)
			{
				if (doNotThrow)
					return false;
				throw new FormatException("Prefix length is negative");
			}
			if (length > MaxPrefixSize)
			{
				if (doNotThrow)
					return false;
				throw new FormatException("Prefix length is too long");
			}
			if (address == null)
			{
				if (doNotThrow)
					return false;
				throw new ArgumentNullException("address");
			}
			if (address.AddressFamily != AddressFamily.InterNetworkV6)
			{
				if (doNotThrow) 
					return false;
				throw new ArgumentException("Not an IPv6 address");
			}

			// Shifting away the first length bits leaves only the host bits, and these must all be
			// zero; e.g. 2001:db8::1/32 fails.
			var shiftedAddress = ShiftIPBitsLeft(address, length);
			if (!shiftedAddress.Equals(IPAddress.IPv6None))
			{
				if (doNotThrow)
					return false;
				throw new FormatException("Prefix length is too short. There are non zero bits after this prefix");
			}
			return true;
		}

		/// <summary>
		/// Shift IPv6 to left by number of bits
		/// </summary>
		/// <param name="address">Address for shifting</param>
		/// <param name="bits">Number of bits to shift</param>
		/// <returns>Shifted address</returns>
		protected static IPAddress ShiftIPBitsLeft(IPAddress address, int bits)
		{
			var ipBytes = address.GetAddressBytes();
			// Splits the shift into whole bytes and leftover bits; 12 bits gives 1 byte and 4
			// bits.
			int bytes = bits/8;
			int localBits = bits%8;
			int otherNumBits = 8 - localBits;

			for (int i = 0; i < ipBytes.Length; ++i)
			{
				// Each destination byte takes its high part from the byte bytes positions later
				// and its low part from the next one; past the end, bytes become zero.
				if (i + bytes < ipBytes.Length) 
				{
					// A byte is promoted to int before the shift, so the cast to byte discards the
					// bits pushed out of the top.
					byte b = (byte) (ipBytes[i + bytes] << localBits);
					if (i + bytes + 1 < ipBytes.Length)
					{
						b |= (byte) (ipBytes[i + bytes + 1] >> otherNumBits);
					}
					ipBytes[i] = b;
				}
				else
				{
					ipBytes[i] = 0;
				}
			}

			return new IPAddress(ipBytes);
		}

		/// <summary>
		/// Shift IPv6 to right by number of bits
		/// </summary>
		/// <param name="address">Address for shifting</param>
		/// <param name="bits">Number of bits to shift</param>
		/// <returns>Shifted address</returns>
		protected static IPAddress ShiftIPBitsRight(IPAddress address, int bits)
		{
			var ipBytes = address.GetAddressBytes();
			int bytes = bits / 8;
			int localBits = bits % 8;
			int otherNumBits = 8 - localBits;

			// Walks from the end so that source bytes are read before they are overwritten in
			// place.
			for (int i = ipBytes.Length - 1; i >= 0; -- i)
			{
				if (i - bytes >= 0) 
				{
					byte b = (byte)(ipBytes[i - bytes] >> localBits);
					if (i - bytes - 1 >= 0)
					{
						// When localBits is 0, otherNumBits is 8 and this shift adds nothing once
						// cast to byte, so whole-byte shifts stay correct.
						b |= (byte)(ipBytes[i - bytes - 1] << otherNumBits);
					}
					ipBytes[i] = b;
				}
				else
				{
					ipBytes[i] = 0;
				}
			}

			return new IPAddress(ipBytes);
		}

		/// <summary>
		/// Sets the specified number of bits from the right of the specified IPv6Address to zero.
		/// </summary>
		/// <param name="address">The IPv6Address to be modified.</param>
		/// <param name="bits">The number of bits to remove.</param>
		/// <returns>The modified IPv6Address</returns>
		protected static IPAddress ZeroIPBitsFromRight(IPAddress address, int bits)
		{
			var ipBytes = address.GetAddressBytes();
			for (int i = 1; i <= ipBytes.Length; ++i)
			{
				// Counts bytes from the end: whole bytes inside the bit count are cleared, and the
				// one partly covered byte keeps only its high bits. E.g. bits 12 clears the last
				// byte and the low 4 bits of the one before it.
				if (i * 8 <= bits)
				{
					//Zero out these bytes
					ipBytes[ipBytes.Length - i] = 0;
				}
				else if (i * 8 - bits < 8)
				{
					//Zero out these bits
					ipBytes[ipBytes.Length - i] &= (byte)(((byte)0xff) << (bits % 8)); 
				}
			}
			
			return new IPAddress(ipBytes);
		}

		/// <summary>
		/// Combines two IP addresses together using a binary OR function. 
		/// </summary>
		/// <param name="address1">The first IPv6Address.</param>
		/// <param name="address2">The other IPv6Address.</param>
		/// <returns>The combined IPv6Address</returns>
		protected static IPAddress LogicalOrIPBitsOfTwo(IPAddress address1, IPAddress address2)
		{
			// Both addresses must have the same byte length; IPv6 gives 16 bytes each.
			var ipBytes = address1.GetAddressBytes();
			var otherBytes = address2.GetAddressBytes();
			for (int i = 0; i < ipBytes.Length; ++i)
			{
				ipBytes[i] |= otherBytes[i];
			}
			return new IPAddress(ipBytes);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Makes string from the prefix
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return String.Format("{0}/{1}", Address.IPtoString(), Length);
		}

		/// <summary>
		/// Adds another prefix to this prefix. 
		/// </summary>
		/// <remarks>
		/// e.g. bits in the prefix 4567::/32 are added to the prefix 745a::/16, 
		/// providing the result 745a:4567::/48. You can also think of this 
		/// operation as concatenating the bits of the two prefixes together into one prefix.
		/// </remarks>
		/// <param name="prefix">A prefix whose bits are to be added at the end of the current prefix</param>
		/// <returns>A new prefix containing the bits of the combined prefix</returns>
		public AddressPrefix AddAggregation(AddressPrefix prefix)
		{
			// The combined length may not pass 128.
			if (prefix.Length + Length > MaxPrefixSize)
				throw new ArgumentException("Prefix is too long to be added");

			//right shift the prefix over by this.Length of this prefix
			var aggPrefix = ShiftIPBitsRight(prefix.Address, Length);

			//OR them together so that the prefix appears logically after this prefix in an IPv6 address
			var newBits = LogicalOrIPBitsOfTwo(Address, aggPrefix);

			//We now have the new binary representing the IPv6 prefix;
			//The new prefix's length is the sum of the lengths of the two prefixes.
			return new AddressPrefix(newBits, Length + prefix.Length);
		}

		/// <summary>
		/// Removes the specified number of bits from the end of the prefix.
		/// </summary>
		/// <param name="length">The number of bits to extract</param>
		/// <returns></returns>
		public AddressPrefix RemoveAggregation(int length)
		{
			if (length < 0)
				throw new ArgumentOutOfRangeException("length", length, "length has to be bigger or equal to 0");
			if (Length - length < 0)
				throw new ArgumentException("Prefix length is too long to be removed");

			//zero the appropriate number of low-order bits in the prefix
			var newAddress = ZeroIPBitsFromRight(Address, MaxPrefixSize - Length + length);

			//and wez have the new prefix.
			return new AddressPrefix(newAddress, Length - length);
		}

		/// <summary>
		/// Extracts the specified number of bits from the end of the prefix.
		/// </summary>
		/// <param name="length">The number of bits to extract</param>
		/// <returns></returns>
		public AddressPrefix ExtractAggregation(int length)
		{
			if (length < 0)
				throw new ArgumentOutOfRangeException("length", length, "length has to be bigger or equal to 0");
			if (Length - length < 0)
				throw new ArgumentException("Prefix length is too long to be removed");

			//Left shift with the prefix over the by the number of bits being removed
			var newAddress = ShiftIPBitsLeft(Address, Length - length);

			//and wez have the new prefix.
			return new AddressPrefix(newAddress, length);
		}

		/// <summary>
		/// Combines an ip address with a prefix. The ip address is a 128-bit
		/// binary string and the prefix contains a 0 to 128-bit binary string.
		/// The ip address always begins at bit 0 and the prefix is assumed to
		/// start at its first bit.
		/// </summary>
		/// <param name="interfaceId">The IPv6Address to be combined with the prefix</param>
		/// <returns>The combined prefix</returns>
		/// <exception cref="System.ArgumentException">The ip address is too long to fit within the prefix</exception>
		public IPAddress AddInterfaceID(IPAddress interfaceId)
		{
			// Any interface-ID bits that would overlap the prefix's Length bits are rejected.
			var addressPart = ShiftIPBitsRight(interfaceId, MaxPrefixSize - Length);
			if (!addressPart.Equals(IPAddress.IPv6None))
				throw new ArgumentException("Interface ID is too long");

			var newAddress = LogicalOrIPBitsOfTwo(Address, interfaceId);
			return newAddress;
		}

		#endregion

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Only exact AddressPrefix instances compare equal; subclasses never equal a base
			// instance.
			if (obj.GetType() != typeof (AddressPrefix)) return false;
			return Equals((AddressPrefix) obj);
		}
		public bool Equals(AddressPrefix other)
		{
			if (ReferenceEquals(null, other)) return false;
			if (ReferenceEquals(this, other)) return true;
			return other.Length == Length && Equals(other.Address, Address);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// 397 is an odd multiplier that spreads Length before it is combined with the
				// address hash.
				return (Length * 397) ^ (Address != null ? Address.GetHashCode() : 0);
			}
		}
	}
}

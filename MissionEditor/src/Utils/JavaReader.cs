/*
 * BinaryReader variant that reads big-endian integers and floats and Java modified-UTF-8 strings,
 * as written by Java's DataOutputStream. Every other read keeps BinaryReader's own behaviour.
 * ReadString and ReadSingle are built on the overridden ReadInt16 and ReadInt32.
 */
using System;
using System.Text;
using System.IO;

namespace MissionEditor.Utils
{
	public class JavaReader : BinaryReader
	{
		public JavaReader( Stream input )
			: base( input )
		{
		}
		public JavaReader( Stream input, Encoding encoding )
			: base( input, encoding )
		{
		}

		public override int ReadInt32()
		{
			byte ch1 = ReadByte();
			byte ch2 = ReadByte();
			byte ch3 = ReadByte();
			byte ch4 = ReadByte();
			// Big-endian: the first byte is the most significant. For example, bytes 00 00 01 02
			// give 258.
			return ( ch1 << 24 ) + ( ch2 << 16 ) + ( ch3 << 8 ) + ( ch4 );
		}

		public override short ReadInt16()
		{
			byte ch1 = ReadByte();
			byte ch2 = ReadByte();
			return unchecked( (short)( ( ch1 << 8 ) + ( ch2 ) ) );
		}

		public override string ReadString()
		{
			// The length is an unsigned 16-bit value.
			int utflen = (ushort)this.ReadInt16();
			StringBuilder builder = new StringBuilder( utflen );

			int c, char2, char3;
			int count = 0;
			byte[] bytearr = ReadBytes( utflen );
			while( count < utflen )
			{
				c = (int)bytearr[ count ] & 0xff;
				switch( c >> 4 )
				{
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
						/* 0xxxxxxx*/
						count++;
						builder.Append( (char)c );
						break;
					// Two-byte form. For example, C3 A9 gives ((0x03 << 6) | 0x29) = 0xE9.
					case 12:
					case 13:
						/* 110x xxxx   10xx xxxx*/
						count += 2;
						// A multi-byte sequence cut off by the end of the byte count throws
						// IOException.
						if( count > utflen )
							throw new IOException();
						char2 = (int)bytearr[ count - 1 ];
						if( ( char2 & 0xC0 ) != 0x80 )
							throw new IOException();
						builder.Append( (char)( ( ( c & 0x1F ) << 6 ) | ( char2 & 0x3F ) ) );
						break;
					case 14:
						/* 1110 xxxx  10xx xxxx  10xx xxxx */
						count += 3;
						if( count > utflen )
							throw new IOException();
						char2 = (int)bytearr[ count - 2 ];
						char3 = (int)bytearr[ count - 1 ];
						if( ( ( char2 & 0xC0 ) != 0x80 ) || ( ( char3 & 0xC0 ) != 0x80 ) )
							throw new IOException();
						builder.Append( (char)( ( ( c & 0x0F ) << 12 ) | ( ( char2 & 0x3F ) << 6 ) | ( ( char3 & 0x3F ) << 0 ) ) );
						break;
					// Continuation bytes at the start of a character, and four-byte lead bytes,
					// are rejected with IOException.
					default:
						/* 10xx xxxx,  1111 xxxx */
						throw new IOException();
				}
			}
			return builder.ToString();
		}

		public override float ReadSingle()
		{
			// Decodes IEEE 754 single bits by hand. For example, 0x3F800000 has e=127 and m=2^23,
			// giving 2^23 * 2^(127-150) = 1.0.
			int rep = this.ReadInt32();
			int sign = ( rep >> 31 == 0 ) ? 1 : -1;
			int e = ( rep >> 23 & 0xff );
			// When e is 0, the mantissa is doubled instead of given an implicit bit. With the
			// fixed -150 this gives the subnormal value mantissa * 2^-149.
			int m = ( e == 0 ) ? ( rep & 0x7fffff ) << 1 : ( rep & 0x7fffff ) | 0x800000;
			return (float)( sign * m * Math.Pow( 2.0, e - 150 ) );
		}
	}
}

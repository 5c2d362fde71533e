namespace Editor.SFS
{
	using System;
	using System.IO;

	/// <summary>
	/// Decrypting filter for encrypted game files. No decoder is available: creating one closes
	/// the source stream and throws NotSupportedException, so an encrypted file is never read.
	/// </summary>
	public class KryptoInputFilter : Stream
	{
		public KryptoInputFilter(Stream stream, int[] kryptoKey)
		{
			stream.Dispose();
			throw new NotSupportedException("Encrypted game files cannot be read.");
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}
		public override void Flush() {}
		public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
	}
}

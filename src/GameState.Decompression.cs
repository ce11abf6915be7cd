public partial class GameState
{
	/// <summary>
	/// Inflates zlib data into exactly length bytes; a short stream leaves the tail zero-filled,
	/// and any extra data is ignored.
	/// </summary>
	private static byte[] decompressAndDecode(byte[] data, int length)
	{
		byte[] result = new byte[length];
		using (Ionic.Zlib.ZlibStream zlibStream = new Ionic.Zlib.ZlibStream(new System.IO.MemoryStream(data), Ionic.Zlib.CompressionMode.Decompress))
		{
			int total = 0;
			int read;
			// Read can return partial chunks, so keep reading until the buffer is full or the
			// stream is exhausted.
			while (total < length && (read = zlibStream.Read(result, total, length - total)) > 0)
			{
				total += read;
			}
		}
		return result;
	}
}

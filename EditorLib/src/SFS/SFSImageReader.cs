namespace Editor.SFS
{
	using System.IO;

	using Editor.Configuration.WW2Project;

	/// <summary>
	/// Opens image files of the game (textures, maps, icons) as seekable streams.
	/// </summary>
	public static class SFSImageReader
	{
		/// <summary>
		/// The whole file is read into memory, so the caller may seek and read it more than once. A
		/// name that does not exist as given is looked for under the game data folder; if it is
		/// found in neither place, FileNotFoundException is thrown.
		/// </summary>
		public static Stream Load(string fileName)
		{
			string path = fileName;
			if (!SFSStream.Exists(path))
			{
				path = Path.Combine(WW2Options.Instance.Path.WW2_DATA, fileName);
				if (!SFSStream.Exists(path))
					throw new FileNotFoundException("Image not found: " + fileName, fileName);
			}
			MemoryStream result = new MemoryStream();
			using (Stream stream = new SFSStream(path))
			{
				stream.CopyTo(result);
			}
			result.Position = 0;
			return result;
		}
	}
}

/*
 * Reads tree positions from a little-endian forest file. It checks the FourCC header and skips the
 * table of tree types. Then it keeps only x and y from each record and gives every tree radius 3
 * and type 1. Loading appends to the existing list, so Clear must be called first to replace it.
 * Any error is logged and the stream is always disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Editor.Utils;
using Editor.SFS;

namespace MissionEditor.Objects
{
	public class TreeObject
	{
		public float x;
		public float y;
		public float R;
		public int type;
	}

	public class Trees:IEnumerable
	{
		private uint FOREST_FILE_CODE = MakeFourCC('F','R','S','T');

		/// <summary>
		/// Packs four characters with the first in the lowest byte. For example, 'F','R','S','T'
		/// gives 0x54535246, which ReadUInt32 reads from the file bytes "FRST".
		/// </summary>
		private static uint MakeFourCC(int ch0, int ch1, int ch2, int ch3)
		{
			return (byte)ch0 | (uint)(byte)ch1 << 8 | (uint)(byte)ch2 << 16 | (uint)(byte)ch3 << 24;
		}

		private int MAX_PATH = 260;
		private ArrayList trees = new ArrayList();

		public void LoadTrees(string fileName)
		{
			SFSStream fileStream = new Editor.SFS.SFSStream(fileName);

			try
			{
				BinaryReader reader = new BinaryReader(fileStream);

				uint code = reader.ReadUInt32();
				if (code != FOREST_FILE_CODE)
				{
					throw new Exception("FourCC code != FOREST_FILE_CODE "+
						"возможно в файле неправильные данные или изменился формат файла");
				}
				int version = reader.ReadInt32();
				int idTypesCount = reader.ReadInt32();
				for (int i = 0; i < idTypesCount; i++)
				{
					// name
					string name = readString(reader, MAX_PATH);

					// use
					int use = reader.ReadInt32();

					// minRadiusNormal
					float minRadiusNormal = reader.ReadSingle();

					// maxRadiusNormal
					float maxRadiusNormal = reader.ReadSingle();

					// Version 2 type entries carry one more int, which must be read to stay
					// aligned.
					if (version == 2)
					{
						int shade = reader.ReadInt32();
					}
				}
				// Each record is an int, seven floats and an int, 36 bytes in all. Only the second
				// and third fields, x and y, are kept.
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					TreeObject tree = new TreeObject();
					reader.ReadInt32();
					tree.x = reader.ReadSingle();
					tree.y = reader.ReadSingle();
					reader.ReadSingle();
					reader.ReadSingle();
					reader.ReadSingle();
					reader.ReadSingle();
					reader.ReadSingle();
					reader.ReadInt32();
					tree.R = 3f;
					tree.type = 1;
					trees.Add(tree);
				}
			}
			catch(Exception error)
			{
				Editor.Utils.Log.WriteLog(error, true);
			}
			finally
			{
				fileStream.Dispose();
			}
		}

		public void Clear()
		{
			trees.Clear();
		}

		/// <summary>
		/// Reads chars until a zero char or maxChars chars. After maxChars chars without a zero, no
		/// terminator is consumed. Each char is decoded by the reader's encoding, UTF-8 by default.
		/// </summary>
		private string readString(BinaryReader reader, int maxChars)
		{
			string res = "";
			for (int i = 0; i < maxChars; i++)
			{
				char c = reader.ReadChar();
				if (c == 0)
				{
					break;
				}
				else
				{
					res += c;
				}
			}
			return res;
		}

		public IEnumerator GetEnumerator()
		{
			return trees.GetEnumerator();
		}
	}
}

/*
 * An abstract storage surface whose subclasses supply the file and directory operations. On top of
 * them it builds a recursive walk over the tree and a whole-file copy from another StorageSystem.
 * DumpDirectory uses only GetFileNames and GetDirectoryNames. CopyFrom opens a read stream on the
 * source and a write stream here, then passes both to CopyStreams.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BelviNo
{
	public abstract class StorageSystem
	{
		public abstract FileStream OpenFileForReading(string path);

		public abstract FileStream OpenFileForWriting(string path);

		public abstract void DeleteFile(string path);

		public abstract bool FileExists(string path);

		public abstract long GetFileSize(string path);

		public abstract void CreateDirectory(string path);

		public abstract void DeleteDirectory(string path);

		public abstract bool DirectoryExists(string path);

		public abstract IEnumerable<string> GetFileNames(string path);

		public abstract IEnumerable<string> GetDirectoryNames(string path);

		public abstract bool RequestFreeSpace(long amount);

		public abstract bool RequestTotalSpace(long amount);

		/// <summary>
		/// Walks the tree depth first, handing each file's path to fileAction. Child paths are built
		/// with Path.Combine from the empty root, so they stay relative.
		/// </summary>
		public void DumpDirectory(Action<string> fileAction, string path = "")
		{
			// Files at each level are reported before any subdirectory is entered.
			foreach (string fileName in this.GetFileNames(path))
			{
				fileAction(Path.Combine(path, fileName));
			}
			foreach (string directoryName in this.GetDirectoryNames(path))
			{
				this.DumpDirectory(fileAction, Path.Combine(path, directoryName));
			}
		}

		public void CopyFrom(StorageSystem source, string srcPath, string dstPath)
		{
			// A missing source file is skipped without error, and nothing is written at dstPath.
			if (source.FileExists(srcPath))
			{
				using (FileStream inputStream = source.OpenFileForReading(srcPath))
				{
					using (FileStream outputStream = this.OpenFileForWriting(dstPath))
					{
						StorageSystem.CopyStreams(inputStream, outputStream);
					}
				}
			}
		}

		public static void CopyStreams(Stream inputStream, Stream outputStream)
		{
			// Rewinding first makes the copy cover the whole input whatever its current position,
			// so the input stream must support seeking.
			inputStream.Seek(0L, SeekOrigin.Begin);
			// By default, disposing the reader and writer also disposes both streams, so callers
			// cannot use them afterwards.
			using (BinaryReader binaryReader = new BinaryReader(inputStream))
			{
				using (BinaryWriter binaryWriter = new BinaryWriter(outputStream))
				{
					// The whole input is held in one array, so its length must fit in an int.
					byte[] buffer = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
					binaryWriter.Write(buffer);
				}
			}
		}

		protected StorageSystem()
		{
			j.ay.asa();
		}
	}
}

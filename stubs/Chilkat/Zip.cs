// Stand-in for Chilkat.Zip (the commercial Chilkat zip component, a mixed-mode assembly that Mono cannot
// load), written over System.IO.Compression. Only the members that 003_PhoneCtlDesigner calls. Paths may
// use '\' or '/'.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Chilkat
{
	public class FileAddedEventArgs : EventArgs
	{
		public string FileName { get; set; }
		public long FileSize { get; set; }
	}

	public class ToBeAddedEventArgs : EventArgs
	{
		public string FileName { get; set; }
		public long FileSize { get; set; }
		public bool Exclude { get; set; }
	}

	public class Zip
	{
		public delegate void FileAddedEventHandler(object sender, FileAddedEventArgs args);
		public delegate void ToBeAddedEventHandler(object sender, ToBeAddedEventArgs args);

		public event FileAddedEventHandler OnFileAdded;
		public event ToBeAddedEventHandler OnToBeAdded;

		private string m_sZipFile;
		private string m_sLastError = "";
		// entry name -> file on disk
		private Dictionary<string, string> m_aEntries = new Dictionary<string, string>();

		/// <summary>
		/// The folder that relative patterns start from; entries under it keep their path below it.
		/// </summary>
		public string AppendFromDir { get; set; }

		public bool UnlockComponent(string pi_sCode)
		{
			return true;
		}

		public bool NewZip(string pi_sZipFile)
		{
			m_sZipFile = Normalize(pi_sZipFile);
			m_aEntries.Clear();
			return true;
		}

		/// <summary>
		/// Adds the files matching the pattern (a file name or a wildcard in the last part), relative
		/// to AppendFromDir unless rooted. With pi_fSaveExtraPath the entry keeps the path of the
		/// pattern (a rooted one without its root), else only its name. Sub-folders are not searched.
		/// </summary>
		public bool AppendFilesEx(string pi_sPattern, bool pi_fRecurse, bool pi_fSaveExtraPath, bool pi_fArchiveOnly, bool pi_fIncludeHidden, bool pi_fIncludeSystem)
		{
			if (string.IsNullOrEmpty(pi_sPattern))
				return false;
			string l_sPattern = Normalize(pi_sPattern);
			string l_sDir = Path.GetDirectoryName(Path.Combine(Normalize(AppendFromDir ?? Environment.CurrentDirectory), l_sPattern));
			string l_sExtraPath = Path.GetDirectoryName(l_sPattern).Substring(Path.GetPathRoot(l_sPattern).Length);
			if (!Directory.Exists(l_sDir))
				return false;
			string[] l_aFiles = Directory.GetFiles(l_sDir, Path.GetFileName(l_sPattern));
			foreach (string l_sFile in l_aFiles)
			{
				string l_sEntry = Path.GetFileName(l_sFile);
				if (pi_fSaveExtraPath)
					l_sEntry = Path.Combine(l_sExtraPath, l_sEntry).Replace(Path.DirectorySeparatorChar, '/');
				long l_iSize = new FileInfo(l_sFile).Length;
				ToBeAddedEventArgs l_oToBeAdded = new ToBeAddedEventArgs() { FileName = l_sEntry, FileSize = l_iSize };
				if (OnToBeAdded != null)
					OnToBeAdded(this, l_oToBeAdded);
				if (l_oToBeAdded.Exclude)
					continue;
				m_aEntries[l_sEntry] = l_sFile;
				if (OnFileAdded != null)
					OnFileAdded(this, new FileAddedEventArgs() { FileName = l_sEntry, FileSize = l_iSize });
			}
			return l_aFiles.Length > 0;
		}

		/// <summary>
		/// Writes the zip file; an I/O error is kept as the last error and thrown.
		/// </summary>
		public bool WriteZipAndClose()
		{
			try
			{
				if (File.Exists(m_sZipFile))
					File.Delete(m_sZipFile);
				using (ZipArchive l_oZip = ZipFile.Open(m_sZipFile, ZipArchiveMode.Create))
					foreach (KeyValuePair<string, string> l_oEntry in m_aEntries)
						l_oZip.CreateEntryFromFile(l_oEntry.Value, l_oEntry.Key);
				return true;
			}
			catch (Exception e)
			{
				m_sLastError = e.Message;
				throw;
			}
		}

		public bool SaveLastError(string pi_sFile)
		{
			File.WriteAllText(Normalize(pi_sFile), "<ChilkatLog>" + System.Security.SecurityElement.Escape(m_sLastError) + "</ChilkatLog>");
			return true;
		}

		private static string Normalize(string pi_sPath)
		{
			return pi_sPath.Replace('\\', Path.DirectorySeparatorChar);
		}
	}
}

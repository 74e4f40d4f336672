using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.AssetManagement {
	public static class CommonTools {
		static CommonTools( ) {
			// Project root above the Assets folder, with forward slashes to match the paths built
			// elsewhere.
			RootDir = Path.GetFullPath(Path.Combine(Application.dataPath, "../")).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		}

		public static string RootDir {
			get;
			private set;
		}

		/// <summary>
		/// Creates a relative path from one file or folder to another.
		/// </summary>
		/// <param name="filespec">The absolute, relative, or UNC path of what to make relative.</param>
		/// <param name="folder">The folder to make it relative to.</param>
		public static string GetRelativePath( string filespec, string folder ) {
			var pathUri = new Uri(filespec);
			// Folders must end in a slash
			if(!folder.EndsWith(Path.DirectorySeparatorChar.ToString())) {
				folder += Path.DirectorySeparatorChar;
			}
			var folderUri = new Uri(folder);
			// Unescaping restores spaces and other characters that Uri percent-encodes.
			return Uri.UnescapeDataString(
				folderUri.MakeRelativeUri(pathUri).ToString().Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
		}

		public class Folders {
			public Folders(string source, string target) {
				Source = source;
				Target = target;
			}

			public string Source {
				get;
				private set;
			}

			public string Target {
				get;
				private set;
			}
		}

		/// <summary>
		/// Moves The Directory
		/// </summary>
		/// <param name="source">The source directory (can be relative or absolute)</param>
		/// <param name="target">The target directory (must be absolute path)</param>
		public static void MoveDirectory(string source, string target) {
			// Walks the tree iteratively with an explicit stack, moving files level by level and
			// overwriting same-named target files. Directory.Delete runs last to remove the
			// emptied source folders.
			var stack = new Stack<Folders>();
			stack.Push(new Folders(source, target));

			while(stack.Count > 0)
			{
				var folders = stack.Pop();
				Directory.CreateDirectory(folders.Target);
				foreach(var file in Directory.GetFiles(folders.Source, "*.*")) {
					var targetFile = Path.Combine(folders.Target, Path.GetFileName(file));
					if(File.Exists(targetFile)) File.Delete(targetFile);
					File.Move(file, targetFile);
				}

				foreach(var folder in Directory.GetDirectories(folders.Source)) {
					stack.Push(new Folders(folder, Path.Combine(folders.Target, Path.GetFileName(folder))));
				}
			}
			Directory.Delete(source, true);
		}
	}
}

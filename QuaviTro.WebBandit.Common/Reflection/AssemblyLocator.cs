/*
 * A static constructor runs once, on first use of any property. It snapshots the loaded
 * assemblies, loads the base directory's other DLLs, and resolves everything the snapshot
 * references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace QuaviTro.WebBandit.Common.Reflection
{
	public static class AssemblyLocator
	{
		public static IEnumerable<Assembly> LoadedAssemblies { get; private set; }

		public static IEnumerable<Assembly> ReferencedAssemblies { get; private set; }

		public static IEnumerable<Assembly> BinAssemblies { get; private set; }

		static AssemblyLocator()
		{
			LoadedAssemblies = AppDomain.CurrentDomain.GetAssemblies().ToArray();
			// Dynamic assemblies have no file location to compare against.
			var loadedPaths = LoadedAssemblies.Where(a => !a.IsDynamic).Select(a => a.Location).ToArray();

			var referencedPaths = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll");
			var toLoad = referencedPaths.Where(r => !loadedPaths.Contains(r, StringComparer.InvariantCultureIgnoreCase)).ToList();
			var binAssemblies = new List<Assembly>();
			// Files that fail to load are skipped silently.
			toLoad.ForEach(path => { try { binAssemblies.Add(Assembly.LoadFile(path)); } catch (Exception) { } });
			BinAssemblies = binAssemblies;
			// The list is not deduplicated, so an assembly referenced from several places appears
			// once per reference.
			ReferencedAssemblies = LoadedAssemblies.SelectMany(a => a.GetReferencedAssemblies()).Select(Assembly.Load).ToArray();
		}
	}
}

/*
 * Inspects assembly files by path: finds concrete classes assignable to a given type, reads the
 * assembly name, and collects the file locations of non-GAC references transitively.
 * AssemblyHelper derives from MarshalByRefObject, so another application domain can call it
 * through a proxy behind IAssemblyHelper. Every method loads the file with Assembly.LoadFrom,
 * which leaves it loaded in the domain that runs the code.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Evtaria.Common.Reflection
{
	#region IAssemblyHelper
	public interface IAssemblyHelper
	{
		bool IsTypeInAssembly(string strAssemblyPath);
		bool IsTypeInAssembly(string strAssemblyPath, Type typeAssignableFrom, string strFullTypeName);
		string[] FindTypesInAssembly(string strAssemblyPath, Type baseType);
		AssemblyName GetAssemblyName(string strAssemblyPath);
		string[] GetReferencedAssemblies(string strAssemblyPath);
	}
	#endregion

	#region AssemblyHelper
	[Serializable]
	public class AssemblyHelper : MarshalByRefObject, IAssemblyHelper
	{
		#region IAssemblyHelper Members
		public bool IsTypeInAssembly(string strAssemblyPath)
		{
			return true;
		}

		public bool IsTypeInAssembly(string strAssemblyPath, Type typeAssignableFrom, string strFullTypeName)
		{
			Assembly a = Assembly.LoadFrom(strAssemblyPath);

			foreach (Type t in a.GetTypes())
			{
				// A type counts only if it is a non-abstract class, its FullName equals
				// strFullTypeName exactly, and it is assignable to typeAssignableFrom. GetTypes
				// throws ReflectionTypeLoadException if any type in the file cannot be loaded.
				if (!t.IsAbstract && t.IsClass && t.FullName == strFullTypeName && typeAssignableFrom.IsAssignableFrom(t))
					return true;
			}

			return false;
		}

		public string[] FindTypesInAssembly(string strAssemblyPath, Type baseType)
		{
			List<string> lstTypes = new List<string>();

			Assembly a = Assembly.LoadFrom(strAssemblyPath);

			foreach (Type t in a.GetTypes())
			{
				if (!t.IsAbstract && t.IsClass && baseType.IsAssignableFrom(t))
					lstTypes.Add(t.FullName);
			}

			return lstTypes.ToArray();
		}

		public AssemblyName GetAssemblyName(string strAssemblyPath)
		{
			Assembly a = Assembly.LoadFrom(strAssemblyPath);
			return a.GetName();
		}

		public string[] GetReferencedAssemblies(string strAssemblyPath)
		{
			List<string> lstRefAssemblies = new List<string>();

			Assembly a = Assembly.LoadFrom(strAssemblyPath);
			AssemblyName[] assemblyNames = a.GetReferencedAssemblies();

			// Each reference is resolved by name with Assembly.Load. GAC assemblies and everything
			// below them are skipped. Any other reference adds its Location, then its own
			// references, each appended only if not already listed.
			foreach (AssemblyName an in assemblyNames)
			{
				Assembly ra = Assembly.Load(an);

				if (ra.GlobalAssemblyCache)
					continue;

				lstRefAssemblies.Add(ra.Location);

				string[] refRefAssemblies = GetReferencedAssemblies(ra.Location);
				foreach (string s in refRefAssemblies)
				{
					if (!lstRefAssemblies.Contains(s))
						lstRefAssemblies.Add(s);
				}
			}

			return lstRefAssemblies.ToArray();
		}

		#endregion IAssemblyHelper Members
	}
	#endregion AssemblyHelper
}

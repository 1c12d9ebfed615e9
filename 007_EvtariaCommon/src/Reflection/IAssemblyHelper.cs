/*
 * Contract for inspecting an assembly file by path: checking or listing types against a base type,
 * listing its references and reading its name.
 */
using System;
using System.Reflection;

namespace Evtaria.Common.Reflection
{
	public interface IAssemblyHelper
	{
		bool IsTypeInAssembly(string strAssemblyPath, Type typeAssignableFrom, string strFullTypeName);

		string[] FindTypesInAssembly(string strAssemblyPath, Type baseType);

		string[] GetReferencedAssemblies(string strAssemblyPath);

		AssemblyName GetAssemblyName(string strAssemblyPath);
	}
}

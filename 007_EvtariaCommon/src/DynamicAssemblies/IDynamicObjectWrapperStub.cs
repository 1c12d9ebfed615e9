/*
 * Contract for a disposable stub that creates, checks and unloads a wrapped object and creates
 * child stubs.
 */
using System;

namespace Evtaria.Common.DynamicAssemblies
{
	public interface IDynamicObjectWrapperStub : IDisposable
	{
		void CreateNewWrappedObject();
		string ExecutionDir { get; }
		string Name { get; }
		void UnloadWrappedObject();
		bool WrappedObjectLoaded();
		IDynamicObjectWrapperStub CreateChild();
	}
}

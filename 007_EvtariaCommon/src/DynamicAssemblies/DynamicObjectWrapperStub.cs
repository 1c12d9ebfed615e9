using System;
using System.Linq;
using System.Reflection;

namespace Evtaria.Common.DynamicAssemblies
{
	/// <summary>
	/// Holds an object of type TInterface created in its own AppDomain and forwards calls to it by
	/// method name. Exceptions of the object arrive wrapped in TargetInvocationException.
	/// </summary>
	public abstract class DynamicObjectWrapperStub<TInterface> : IDynamicObjectWrapperStub where TInterface : class
	{
		private AppDomain m_AppDomain;
		private string m_strAssemblyPath;
		private string m_strFullTypeName;
		private object m_WrappedObject;

		public string ExecutionDir { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// Keeps the leases of the wrapped object and of the objects handed to it alive.
		/// </summary>
		protected LifeTimeServicesSponsor LifeTimeServicesSponsor { get; private set; }

		protected DynamicObjectWrapperStub()
		{
			LifeTimeServicesSponsor = new LifeTimeServicesSponsor();
		}

		public void Init(AppDomain appDomain, string strAssemblyPath, string strFullTypeName)
		{
			m_AppDomain = appDomain;
			m_strAssemblyPath = strAssemblyPath;
			m_strFullTypeName = strFullTypeName;
		}

		public void CreateNewWrappedObject()
		{
			object wrappedObject = m_AppDomain.CreateInstanceFromAndUnwrap(m_strAssemblyPath, m_strFullTypeName);
			if (!(wrappedObject is TInterface))
				throw new InvalidOperationException(string.Format("Type {0} does not implement {1}", m_strFullTypeName, typeof(TInterface).FullName));

			MarshalByRefObject remoteObject = wrappedObject as MarshalByRefObject;
			if (remoteObject != null)
				LifeTimeServicesSponsor.Register(remoteObject, Name ?? m_strFullTypeName);
			m_WrappedObject = wrappedObject;
		}

		public bool WrappedObjectLoaded()
		{
			return m_WrappedObject != null;
		}

		/// <summary>
		/// Unloads the AppDomain, and with it every object created in it.
		/// </summary>
		public void UnloadWrappedObject()
		{
			m_WrappedObject = null;
			LifeTimeServicesSponsor.UnregisterAll();
			if (m_AppDomain != null)
			{
				AppDomain appDomain = m_AppDomain;
				m_AppDomain = null;
				AppDomain.Unload(appDomain);
			}
		}

		/// <summary>
		/// A second wrapper of the same type with a new object in the same AppDomain.
		/// </summary>
		public IDynamicObjectWrapperStub CreateChild()
		{
			var child = (DynamicObjectWrapperStub<TInterface>)Activator.CreateInstance(GetType());
			child.Init(m_AppDomain, m_strAssemblyPath, m_strFullTypeName);
			child.ExecutionDir = ExecutionDir;
			child.Name = Name;
			child.CreateNewWrappedObject();
			return child;
		}

		/// <summary>
		/// Calls the method of TInterface (or of an interface it extends) with that name and as
		/// many parameters as given.
		/// </summary>
		protected object Invoke(string strMethodName, params object[] args)
		{
			if (m_WrappedObject == null)
				throw new InvalidOperationException(string.Format("Dynamic object {0} is not loaded.", Name));
			if (args == null)
				args = new object[0];

			MethodInfo method = new Type[] { typeof(TInterface) }.Concat(typeof(TInterface).GetInterfaces())
				.SelectMany(t => t.GetMethods())
				.FirstOrDefault(m => m.Name == strMethodName && m.GetParameters().Length == args.Length);
			if (method == null)
				throw new MissingMethodException(typeof(TInterface).FullName, strMethodName);
			return method.Invoke(m_WrappedObject, args);
		}

		/// <summary>
		/// Disposes the wrapped object where it is disposable, then unloads its AppDomain.
		/// </summary>
		public void Dispose()
		{
			try
			{
				IDisposable disposable = m_WrappedObject as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
			finally
			{
				UnloadWrappedObject();
			}
		}
	}
}

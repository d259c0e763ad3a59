/*
 * Registers a bridge creator for IAdWebServicesObserver and defines managed wrappers for native
 * IAdWebServicesObserver and AdWebServicesBase objects. Each wrapper pairs an owned native pointer
 * with a weak handle. getNativeObject returns the owned pointer when it is set, and otherwise
 * returns the handle's getValidPtr result after managed and native validation. Dispose(true)
 * releases owned resources and then, in a finally block, the weak handle, while the finalizer path
 * releases owned resources only. Each weak handle clears its pointer in a finally block, so
 * repeated Dispose calls skip the release.
 */
namespace Autodesk.Revit.SSONET
{
	internal class IAdWebServicesObserverBridgeCreator : InterfaceBridgeCreator
	{
		private static IAdWebServicesObserverBridgeCreator s_bridgeCreator;

		/// <summary>
		/// Each call constructs and registers a new instance; s_bridgeCreator keeps only the latest
		/// one.
		/// </summary>
		public static void create()
		{
			s_bridgeCreator = new IAdWebServicesObserverBridgeCreator();
		}

		private IAdWebServicesObserverBridgeCreator()
		{
			// Registration happens in the constructor, keyed by the observer interface type, so
			// calling create is enough to put this creator in the map.
			MapOfBridgeCreators.add(typeof(IAdWebServicesObserver), this);
		}

		static IAdWebServicesObserverBridgeCreator()
		{
		}
	}
}
namespace Autodesk.Revit
{
	internal class ObserverWeakHandle : System.IDisposable
	{
		private unsafe NativeHandleBlock8D* m_weakPtr;

		~ObserverWeakHandle()
		{
			Dispose(false);
		}

		/// <summary>
		/// The weak block is validated before it is passed to Module1.tw, and the resulting native
		/// pointer is validated before it is returned.
		/// </summary>
		internal unsafe global::IAdWebServicesObserver* getValidPtr()
		{
			Module1.validateManagedInstance((void*)m_weakPtr);
			global::IAdWebServicesObserver* cPtr = (global::IAdWebServicesObserver*)Module1.tw((ProxyLink*)m_weakPtr);
			Module1.validateNativeInstance((void*)cPtr);
			return cPtr;
		}

		private unsafe void deleteWeakPointer()
		{
			try
			{
				NativeHandleBlock8D* weakPtr = m_weakPtr;
				if (weakPtr != null)
				{
					Module1.ql(weakPtr, 1u);
				}
			}
			finally
			{
				// The pointer is cleared even if the release throws, so a later Dispose or the
				// finalizer does not release the same block again.
				m_weakPtr = null;
			}
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			deleteWeakPointer();
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
namespace Autodesk.Revit.SSONET
{
	internal partial class IAdWebServicesObserverProxy : IAdWebServicesObserver, System.IDisposable
	{
		private readonly Autodesk.Revit.ObserverWeakHandle m_wpRefObject;

		private unsafe global::IAdWebServicesObserver* m_pOwnedObject;

		~IAdWebServicesObserverProxy()
		{
			Dispose(false);
		}

		protected unsafe global::IAdWebServicesObserver* getNativeObject()
		{
			global::IAdWebServicesObserver* cPtr = m_pOwnedObject;
			// The weak handle is consulted only when m_pOwnedObject is null.
			cPtr = ((cPtr != null) ? cPtr : m_wpRefObject.getValidPtr());
			return cPtr;
		}

		internal unsafe global::IAdWebServicesObserver* getNativeObjectAsIAdWebServicesObserver()
		{
			return getNativeObject();
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseUnmanagedResources(true);
				}
				finally
				{
					// Disposed in finally so the weak link is freed even when releasing the owned
					// object throws; the finalizer branch leaves the handle to its own finalizer.
					m_wpRefObject.Dispose();
				}
			}
			else
			{
				ReleaseUnmanagedResources(false);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
namespace Autodesk.Revit
{
	internal class BaseWeakHandle : System.IDisposable
	{
		private unsafe NativeHandleBlock8C* m_weakPtr;

		~BaseWeakHandle()
		{
			Dispose(false);
		}

		internal unsafe global::AdWebServicesBase* getValidPtr()
		{
			Module1.validateManagedInstance((void*)m_weakPtr);
			global::AdWebServicesBase* cPtr = (global::AdWebServicesBase*)Module1.tw((ProxyLink*)m_weakPtr);
			Module1.validateNativeInstance((void*)cPtr);
			return cPtr;
		}

		private unsafe void deleteWeakPointer()
		{
			try
			{
				NativeHandleBlock8C* weakPtr = m_weakPtr;
				if (weakPtr != null)
				{
					Module1.qm(weakPtr, 1u);
				}
			}
			finally
			{
				// Same clear-in-finally rule as the other handles; after the first call m_weakPtr
				// is null and later calls do nothing.
				m_weakPtr = null;
			}
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			deleteWeakPointer();
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}

	public partial class AdWebServicesBase : System.IDisposable
	{
		private readonly BaseWeakHandle m_wpRefObject;

		private unsafe global::AdWebServicesBase* m_pOwnedObject;

		~AdWebServicesBase()
		{
			Dispose(false);
		}

		private protected unsafe global::AdWebServicesBase* getNativeObject()
		{
			global::AdWebServicesBase* cPtr = m_pOwnedObject;
			// Same lookup order as the proxy: the owned pointer first, then the validated weak
			// target.
			cPtr = ((cPtr != null) ? cPtr : m_wpRefObject.getValidPtr());
			return cPtr;
		}

		internal unsafe global::AdWebServicesBase* getNativeObjectAsAdWebServicesBase()
		{
			return getNativeObject();
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseUnmanagedResources(true);
				}
				finally
				{
					// Keeps the weak handle released on explicit disposal even if
					// ReleaseUnmanagedResources throws.
					m_wpRefObject.Dispose();
				}
			}
			else
			{
				ReleaseUnmanagedResources(false);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// After explicit disposal the finalizer is skipped, so the release path does not run a
			// second time.
			System.GC.SuppressFinalize(this);
		}
	}
}

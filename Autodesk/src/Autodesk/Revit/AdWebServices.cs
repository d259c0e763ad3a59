/*
 * Wraps a native RequestParam for managed code, either through an owned pointer in m_pOwnedObject
 * or through a non-owning link held by RequestParamWeakHandle. getNativeObject prefers the owned
 * pointer and falls back to the handle's validated getValidPtr. Explicit Dispose releases the
 * owned object and then the weak link. The finalizer path releases only the owned object and
 * leaves the handle to its own finalizer.
 */
namespace Autodesk.Revit
{
	internal class RequestParamWeakHandle : System.IDisposable
	{
		private unsafe NativeHandleBlock8E* m_weakPtr;

		internal unsafe RequestParamWeakHandle()
		{
			m_weakPtr = null;
		}

		~RequestParamWeakHandle()
		{
			Dispose(false);
		}

		internal unsafe void assign(global::RequestParam* pObject)
		{
			// The previous link is released first, so m_weakPtr stays null until the new block is
			// stored at the end.
			deleteWeakPointer();
			NativeHandleBlock8E* link = (NativeHandleBlock8E*)Module1.@new(8ul);
			bool constructed = false;
			NativeHandleBlock8E* weakPtr;
			try
			{
				if (link != null)
				{
					// A null pObject still yields a link, passed a null referenceable; only a null
					// allocation leaves weakPtr null.
					ReferenceableClass* referenceable = (pObject != null) ? Module1.ty((ReferenceableClass*)pObject) : null;
					Module1.tz((ProxyLink*)link, referenceable);
					weakPtr = link;
				}
				else
				{
					weakPtr = null;
				}
				constructed = true;
			}
			finally
			{
				// constructed stays false only if Module1.ty or Module1.tz throws; the new block
				// is then freed and m_weakPtr keeps null.
				if (!constructed)
				{
					Module1.delete((void*)link);
				}
			}
			m_weakPtr = weakPtr;
		}

		internal unsafe global::RequestParam* getValidPtr()
		{
			Module1.validateManagedInstance((void*)m_weakPtr);
			global::RequestParam* cPtr = (global::RequestParam*)Module1.tw((ProxyLink*)m_weakPtr);
			Module1.validateNativeInstance((void*)cPtr);
			return cPtr;
		}

		private unsafe void deleteWeakPointer()
		{
			try
			{
				NativeHandleBlock8E* weakPtr = m_weakPtr;
				if (weakPtr != null)
				{
					Module1.qk(weakPtr, 1u);
				}
			}
			finally
			{
				// Clearing in finally keeps the field from pointing at a released block if the
				// release throws, and a repeated call skips the release.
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

	public class RequestParam : System.IDisposable
	{
		private readonly RequestParamWeakHandle m_wpRefObject;

		private unsafe global::RequestParam* m_pOwnedObject;

		~RequestParam()
		{
			Dispose(false);
		}

		protected virtual unsafe void ReleaseUnmanagedResources([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			global::RequestParam* ownedObject = m_pOwnedObject;
			if (ownedObject != null)
			{
				// On explicit disposal the object goes to Module1.ts and is then deleted; on the
				// finalizer path it goes to Module1.qp only while Module1.vr returns non-null.
				if (disposing)
				{
					Module1.ts(ownedObject);
					Module1.delete((void*)ownedObject);
				}
				else if (Module1.vr() != null)
				{
					RevitApplication* application = Module1.vr();
					Module1.qp(Module1.tr(application), m_pOwnedObject);
				}
				m_pOwnedObject = null;
			}
		}

		private protected unsafe global::RequestParam* getNativeObject()
		{
			global::RequestParam* cPtr = m_pOwnedObject;
			cPtr = ((cPtr != null) ? cPtr : m_wpRefObject.getValidPtr());
			return cPtr;
		}

		internal unsafe global::RequestParam* getNativeObjectAsRequestParam()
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
					// Runs even when the release throws, so explicit disposal frees the weak link
					// too.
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

// Stand-in for the host's native sign-in library internals that 005's pointer files name.
// There is no native library here: every handle stays null, allocation is plain unmanaged memory,
// and the validate calls throw on a null pointer the way the real checks refuse a dead handle.
// Internal, so no other assembly sees these global names.
using System;
using System.Runtime.InteropServices;

internal struct AdWebServicesBase { }
internal struct RequestParam { }
internal struct IAdWebServicesObserver { }
internal struct NativeHandleBlock8C { }
internal struct NativeHandleBlock8D { }
internal struct NativeHandleBlock8E { }
internal struct ProxyLink { internal IntPtr target; }
internal struct ReferenceableClass { }
internal struct RevitApplication { }
internal struct DiscardQueue { }

internal class InterfaceBridgeCreator { }

internal static class MapOfBridgeCreators
{
    // Nothing native asks for a bridge here, so the creators are not kept.
    internal static void add(Type type, InterfaceBridgeCreator creator) { }
}

internal static unsafe class Module1
{
    internal static void validateManagedInstance(void* p)
    {
        if (p == null) throw new ObjectDisposedException("native handle");
    }

    internal static void validateNativeInstance(void* p)
    {
        if (p == null) throw new InvalidOperationException("native object is gone");
    }

    internal static void* tw(ProxyLink* link) => link == null ? null : (void*)link->target;

    internal static void ql(NativeHandleBlock8D* p, uint flags) => delete(p);
    internal static void qm(NativeHandleBlock8C* p, uint flags) => delete(p);
    internal static void qk(NativeHandleBlock8E* p, uint flags) => delete(p);

    internal static void* @new(ulong size) => (void*)Marshal.AllocHGlobal((IntPtr)(long)size);

    internal static void delete(void* p)
    {
        if (p != null) Marshal.FreeHGlobal((IntPtr)p);
    }

    internal static ReferenceableClass* ty(ReferenceableClass* p) => p;

    internal static void tz(ProxyLink* link, ReferenceableClass* target) => link->target = (IntPtr)target;

    internal static void ts(RequestParam* p) { }

    // No host application runs natively here.
    internal static RevitApplication* vr() => null;

    internal static DiscardQueue* tr(RevitApplication* app) => null;

    internal static void qp(DiscardQueue* queue, RequestParam* p) { }
}

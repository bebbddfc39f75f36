using System.Runtime.InteropServices;

// The native library's own types. Module1 only passes pointers to them along, so each stays opaque.
internal struct _GError { }
internal struct _GCancellable { }
internal struct _GVariant { }
internal struct _GVariantIter { }
internal struct _GVariantType { }
internal struct _GBytes { }
internal struct _GHashTable { }
internal struct _GHashTableIter { }
internal struct _GClosure { }
internal struct _FridaDevice { }
internal struct _FridaDeviceList { }
internal struct _FridaDeviceManager { }
internal struct _FridaSession { }
internal struct _FridaSessionOptions { }
internal struct _FridaSpawnOptions { }
internal struct _FridaScript { }
internal struct _FridaScriptOptions { }
internal struct _FridaProcess { }
internal struct _FridaProcessList { }
internal struct _FridaProcessQueryOptions { }
internal struct _FridaCrash { }
internal struct __std_exception_data { }
internal struct _EXCEPTION_POINTERS { }

internal enum GSignalMatchType { }

internal enum FridaScope { }

internal enum FridaDeviceType { }

internal enum __scrt_native_startup_state { }

/// <summary>
/// Why the native side ended a session. Frida.SessionDetachReason keeps the same numbers.
/// </summary>
internal enum FridaSessionDetachReason
{
    FRIDA_SESSION_DETACH_REASON_APPLICATION_REQUESTED = 1,
    FRIDA_SESSION_DETACH_REASON_PROCESS_REPLACED,
    FRIDA_SESSION_DETACH_REASON_PROCESS_TERMINATED,
    FRIDA_SESSION_DETACH_REASON_CONNECTION_TERMINATED,
    FRIDA_SESSION_DETACH_REASON_DEVICE_LOST
}

/// <summary>
/// An 8-byte slot holding the raw value of a GCHandle; Module1 reads and writes it as a long.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct StringHandle { }

namespace msclr
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct LockSlot { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct HandleSlot { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct RefSlot { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct GuardSlot { }

    namespace interop.details
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        internal struct DetailSlot { }
    }
}

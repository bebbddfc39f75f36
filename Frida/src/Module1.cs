using System.Runtime.CompilerServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// The module's own exit list, set up by _initatexit_m as the __onexit*_app_domain statics are
    /// for the app domain: begin and end are stored encoded, and __exit_list_size_m counts entries.
    /// </summary>
    [FixedAddressValueType]
    internal static void** __onexitbegin_m;

    [FixedAddressValueType]
    internal static void** __onexitend_m;

    [FixedAddressValueType]
    internal static ulong __exit_list_size_m;

    /// <summary>
    /// How many starts of the module are not yet undone; RunFinalShutdown() runs when it falls back
    /// to 0.
    /// </summary>
    internal static int StartCount;

    /// <summary>
    /// Start-up has run to its end.
    /// </summary>
    internal static bool StartupComplete;

    /// <summary>
    /// IsPerProcessInitialized, IsNativeInitialized, IsNativeInitializedByModule: the per-process
    /// part, the native part, and the native part from the module constructor are initialised. Only
    /// native start-up sets them; RunFinalExit clears them.
    /// </summary>
    internal static bool IsPerProcessInitialized;

    internal static bool IsNativeInitialized;

    internal static bool IsNativeInitializedByModule;

    internal static uint __scrt_native_dllmain_reason;

    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    /// <summary>
    /// Starts the module when the assembly loads.
    /// </summary>
    [ModuleInitializer]
    internal static void StartModule()
    {
        global::CrtImplementationDetails.LanguageSupport languageSupport;
        CreateHandle(&languageSupport);
        try
        {
            InitializeModule(&languageSupport);
        }
        finally
        {
            ReleaseHandle(&languageSupport);
        }
    }

    /// <summary>
    /// The start-up steps. A step that throws is reported with the last message stored in
    /// languageSupport.
    /// </summary>
    internal static void RunStartupSteps(global::CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        OnAppDomainInitFailed(languageSupport);
        _initatexit_m();
        _initatexit_app_domain();
        OnUnloadRegistrationFailed(languageSupport);
        UnloadRegistered = 1;
        StartupComplete = true;
    }

    /// <summary>
    /// The default-domain step: runs the default domain's callback, with no cookie, in this domain.
    /// </summary>
    internal static void InitializeDefaultDomain()
    {
        KeepAliveCookie(null);
    }

    /// <summary>
    /// The final shutdown: runs the module's exit list while it has one, then leaves the flags
    /// as they were before start-up.
    /// </summary>
    internal static void RunFinalShutdown()
    {
        if (ShouldRunNativeShutdown())
        {
            RunFinalExit(null);
        }
        ResetUnloadRegistered();
        ResetUnloadStarted();
        ResetRegistrationProgress();
        ResetStartupProgress();
        ResetExitProgress();
        ResetShutdownProgress();
    }

    /// <summary>
    /// The per-process part is the module's own exit list.
    /// </summary>
    internal static bool HasPerProcessPart()
    {
        return __onexitbegin_m != null;
    }

    /// <summary>
    /// A module with a native part is not IL-only.
    /// </summary>
    internal static bool HasNativePart()
    {
        typeof(global::CrtImplementationDetails.ThisModule).Module.GetPEKind(out global::System.Reflection.PortableExecutableKinds kind, out _);
        return (kind & global::System.Reflection.PortableExecutableKinds.ILOnly) == 0;
    }

    /// <summary>
    /// Keeps value as the loader-lock object; SetExitHandle has cleared ExitHandle first.
    /// </summary>
    internal static void StoreExitHandle(object value)
    {
        ExitHandle = global::System.Runtime.InteropServices.GCHandle.ToIntPtr(global::System.Runtime.InteropServices.GCHandle.Alloc(value)).ToPointer();
    }

    /// <summary>
    /// The loader-lock object, or null when there is no handle.
    /// </summary>
    internal static object GetLoaderLockObject()
    {
        global::System.ValueType handle = GetExitHandleTarget();
        return handle == null ? null : ((global::System.Runtime.InteropServices.GCHandle)handle).Target;
    }

    /// <summary>
    /// Frees the loader-lock handle, so that HasExitHandle is false.
    /// </summary>
    internal static void FreeExitHandle()
    {
        global::System.ValueType handle = GetExitHandleTarget();
        if (handle != null)
        {
            ((global::System.Runtime.InteropServices.GCHandle)handle).Free();
            ExitHandle = null;
        }
    }

    internal static void _app_exit_callback()
    {
        RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain, ref __exit_list_size_app_domain);
    }

    internal static void _exit_callback()
    {
        RunExitList(ref __onexitbegin_m, ref __onexitend_m, ref __exit_list_size_m);
    }

    /// <summary>
    /// Runs the entries of an exit list set up by _initatexit_m or _initatexit_app_domain, last
    /// first and each through DecodePointer, under the loader lock; then frees the list and drops
    /// the loader reference that its set-up took. A list that was never set up is left alone.
    /// </summary>
    private static void RunExitList(ref void** begin, ref void** end, ref ulong size)
    {
        if (begin == null)
        {
            return;
        }
        IsLoaderLocked = TryEnterLoaderLock();
        try
        {
            void** first = (void**)DecodePointer(begin);
            for (void** entry = (void**)DecodePointer(end); entry > first;)
            {
                entry--;
                ((delegate*<void>)DecodePointer(*entry))();
            }
            global::System.Runtime.InteropServices.Marshal.FreeHGlobal((global::System.IntPtr)first);
            begin = null;
            end = null;
            size = 0;
        }
        finally
        {
            if (IsLoaderLocked)
            {
                TryExitLoaderLock();
            }
            ResetLoaderLocked();
        }
        EndLoaderCheck();
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The attribute that the compiler looks for; net48 does not have it.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : global::System.Attribute
    {
    }
}

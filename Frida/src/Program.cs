/*
 * Declares the native Frida, GLib, Win32 and C runtime entry points this class calls, and bridges
 * native callbacks back to managed objects. Each callback's user_data points at a slot whose first
 * 64 bits hold a GCHandle value; the helpers turn that value back into the Device, DeviceManager,
 * Script or Session and raise its event. Module start and stop state is kept here too.
 * InitializeModule writes a default error message into a GCHandle-backed string slot, counts the
 * start in StartCount and, on failure, undoes the count before throwing ModuleLoadException.
 * OnModuleUnload runs its work once, guarded by UnloadStarted, and calls RunFinalShutdown only for
 * the last start. A reference-counted lock object (AcquireLoaderRef and ReleaseLoaderRef) is
 * entered and left through Monitor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    
    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one address for the life of the app
    /// domain, so native code can hold pointers to them. The exit lists are void**, each entry an
    /// encoded delegate*&lt;void&gt;, since Mono aborts on a pointer to a function-pointer type.
    /// </summary>
    [FixedAddressValueType]
    internal static void** __onexitend_app_domain;
    
    /// <summary>
    /// Holds a GCHandle as a raw pointer, with null meaning no handle is set; GetExitHandleTarget
    /// reads it back and SetExitHandle clears it before storing a new one.
    /// </summary>
    [FixedAddressValueType]
    internal static void* ExitHandle;
    
    /// <summary>
    /// Reference count for the loader lock object. AcquireLoaderRef resets it to 0 when it creates
    /// the object and then adds 1, and ReleaseLoaderRef subtracts 1.
    /// </summary>
    [FixedAddressValueType]
    internal static int LoaderDepth;
    
    /// <summary>
    /// Capacity of the app-domain exit list in entries, not bytes. _initatexit_app_domain sets it
    /// to 32 to match a 256-byte block of 8-byte entries.
    /// </summary>
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;
    
    /// <summary>
    /// Encoded start of the app-domain exit list; an end pointer equal to it means the list holds
    /// no entries yet.
    /// </summary>
    [FixedAddressValueType]
    internal static void** __onexitbegin_app_domain;
    
    /// <summary>
    /// Stays 0 until OnModuleUnload swaps in 1, so the unload work inside that method runs at most
    /// once until ResetUnloadStarted clears it again.
    /// </summary>
    [FixedAddressValueType]
    internal static int UnloadStarted;
    
    /// <summary>
    /// Progress value that ResetStartupProgress puts back to its default (all-zero) state.
    /// </summary>
    [FixedAddressValueType]
    internal static global::CrtImplementationDetails.Progress StartupProgress;
    
    /// <summary>
    /// Progress value that ResetShutdownProgress puts back to its default state.
    /// </summary>
    [FixedAddressValueType]
    internal static global::CrtImplementationDetails.Progress ShutdownProgress;
    
    /// <summary>
    /// OnModuleUnload does nothing while this is 0; ResetUnloadRegistered sets it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int UnloadRegistered;
    
    /// <summary>
    /// ResetLoaderLocked sets this back to false.
    /// </summary>
    [FixedAddressValueType]
    internal static bool IsLoaderLocked;
    
    /// <summary>
    /// Progress value that ResetRegistrationProgress puts back to its default state.
    /// </summary>
    [FixedAddressValueType]
    internal static global::CrtImplementationDetails.Progress RegistrationProgress;
    
    /// <summary>
    /// Progress value that ResetExitProgress puts back to its default state.
    /// </summary>
    [FixedAddressValueType]
    internal static global::CrtImplementationDetails.Progress ExitProgress;
    
    /// <summary>
    /// Win32 DecodePointer reverses EncodePointer within the same process; the exit list pointers
    /// must pass through it before they are read.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Security.SecurityCritical]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    public static extern void* DecodePointer(void* _Ptr);
    
    /// <summary>
    /// Win32 EncodePointer returns a process-specific encoded form of the pointer. _initatexit_m
    /// and _initatexit_app_domain store only this encoded form in the exit list fields.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    [global::System.Security.SecurityCritical]
    public static extern void* EncodePointer(void* _Ptr);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_init();
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_deinit();
    
    /// <summary>
    /// GLib call that decrements the integer atomically and returns nonzero only when the new value
    /// is zero.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int g_atomic_int_dec_and_test(int* p0);
    
    /// <summary>
    /// GLib call that increments the integer atomically; it pairs with g_atomic_int_dec_and_test
    /// for reference counting.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void g_atomic_int_inc(int* p0);
    
    /// <summary>
    /// Sets which detail level process enumeration asks for on the query options object passed to
    /// frida_device_enumerate_processes_sync.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_process_query_options_set_scope(_FridaProcessQueryOptions* p0, FridaScope p1);
    
    /// <summary>
    /// Drops one GObject reference, and the object is finalized when the count reaches zero.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void g_object_unref(void* p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_spawn_options_set_cwd(_FridaSpawnOptions* p0, sbyte* p1);
    
    /// <summary>
    /// GLib call that disconnects every handler on the instance that matches the fields chosen by
    /// the mask, and returns how many it removed.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint g_signal_handlers_disconnect_matched(void* p0, GSignalMatchType p1, uint p2, uint p3, _GClosure* p4, void* p5, void* p6);
    
    /// <summary>
    /// Resumes the process with the given pid, typically one created by frida_device_spawn_sync. On
    /// failure it fills the GError out-parameter instead of returning a status.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_device_resume_sync(_FridaDevice* p0, uint p1, _GCancellable* p2, _GError** p3);
    
    /// <summary>
    /// Creates a spawn options object that the frida_spawn_options_set_* calls fill in before it is
    /// passed to frida_device_spawn_sync.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _FridaSpawnOptions* frida_spawn_options_new();
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* frida_device_get_name(_FridaDevice* p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* frida_device_get_id(_FridaDevice* p0);
    
    /// <summary>
    /// Counts the entries of a NULL-terminated string array, not counting the terminating NULL.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint g_strv_length(sbyte** p0);
    
    /// <summary>
    /// Returns the device's process list, filtered by the query options. On failure it sets the
    /// GError out-parameter, and the size and get calls then read that list.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _FridaProcessList* frida_device_enumerate_processes_sync(_FridaDevice* p0, _FridaProcessQueryOptions* p1, _GCancellable* p2, _GError** p3);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern FridaDeviceType frida_device_get_dtype(_FridaDevice* p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int frida_process_list_size(_FridaProcessList* p0);
    
    /// <summary>
    /// Frees a NULL-terminated string array together with every string in it.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void g_strfreev(sbyte** p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void g_free(void* p0);
    
    /// <summary>
    /// Returns the process at the given index; valid indexes run from 0 to frida_process_list_size
    /// minus 1.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _FridaProcess* frida_process_list_get(_FridaProcessList* p0, int p1);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void delete(void* p0);
    
    /// <summary>
    /// Starts a program on the device from the program path and spawn options, and returns its pid.
    /// On failure it sets the GError out-parameter instead.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint frida_device_spawn_sync(_FridaDevice* p0, sbyte* p1, _FridaSpawnOptions* p2, _GCancellable* p3, _GError** p4);
    
    /// <summary>
    /// Sets the argument vector; the int gives the number of entries in the array.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_spawn_options_set_argv(_FridaSpawnOptions* p0, sbyte** p1, int p2);
    
    /// <summary>
    /// Sets the full environment block as an array plus a count.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_spawn_options_set_envp(_FridaSpawnOptions* p0, sbyte** p1, int p2);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* @new(ulong p0);
    
    /// <summary>
    /// Restricts process enumeration to the given pid; it is applied to a query options object
    /// before enumeration.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_process_query_options_select_pid(_FridaProcessQueryOptions* p0, uint p1);
    
    /// <summary>
    /// Attaches to the process with the given pid and returns a session. On failure it sets the
    /// GError out-parameter instead.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _FridaSession* frida_device_attach_sync(_FridaDevice* p0, uint p1, _FridaSessionOptions* p2, _GCancellable* p3, _GError** p4);
    
    /// <summary>
    /// Sets environment entries as an array plus a count.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_spawn_options_set_env(_FridaSpawnOptions* p0, sbyte** p1, int p2);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _FridaProcessQueryOptions* frida_process_query_options_new();
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _GVariant* frida_device_get_icon(_FridaDevice* p0);
    
    /// <summary>
    /// Frees the GError that the pointer refers to, if there is one, and sets the pointer to null,
    /// so the same variable can be reused for the next *_sync call.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void g_clear_error(_GError** p0);
    
    /// <summary>
    /// Converts UTF-8 to UTF-16. A length of -1 means the input ends at its NUL byte, and the
    /// result is freed with g_free.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern ushort* g_utf8_to_utf16(sbyte* p0, int p1, int* p2, int* p3, _GError** p4);
    
    /// <summary>
    /// Converts UTF-16 to UTF-8 under the same length and error rules as g_utf8_to_utf16.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* g_utf16_to_utf8(ushort* p0, int p1, int* p2, int* p3, _GError** p4);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int g_variant_is_of_type(_GVariant* p0, _GVariantType* p1);
    
    /// <summary>
    /// Returns a pointer to the bytes and writes their length to the size out-parameter; the GBytes
    /// object still owns the memory.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("libglib-2.0.so.0")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* g_bytes_get_data(_GBytes* p0, ulong* p1);
    
    /// <summary>
    /// Win32 conversion from UTF-16 to a multibyte code page. When the output size is 0 it returns
    /// the buffer size needed, so it is called once to measure and once to convert.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "WideCharToMultiByte", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void g_variant_unref(_GVariant* p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* AllocateMemory(ulong p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int g_variant_get_boolean(_GVariant* p0);
    
    /// <summary>
    /// Copies the given number of bytes into a new GLib allocation that the caller frees with
    /// g_free.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* g_memdup(void* p0, uint p1);
    
    /// <summary>
    /// Returns the next child value with a new reference, or null once the iterator is past the
    /// last child; each returned value is released with g_variant_unref.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _GVariant* g_variant_iter_next_value(_GVariantIter* p0);
    
    /// <summary>
    /// Allocates count times element size bytes, all zeroed; GLib checks that product for overflow.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* g_malloc0_n(ulong p0, ulong p1);
    
    /// <summary>
    /// Prepares a stack iterator over the hash table; g_hash_table_iter_next then yields its key
    /// and value pairs.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void g_hash_table_iter_init(_GHashTableIter* p0, _GHashTable* p1);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void delete(void* p0, ulong p1);
    
    [global::System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__std_exception_copy", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);
    
    /// <summary>
    /// Returns the string held by the variant, which the variant still owns, and writes its length
    /// to the out-parameter.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* g_variant_get_string(_GVariant* p0, ulong* p1);
    
    /// <summary>
    /// Writes the next key and value into the out-parameters and returns 0 when no entries remain.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int g_hash_table_iter_next(_GHashTableIter* p0, void** p1, void** p2);
    
    /// <summary>
    /// Creates a GBytes object holding a copy of the given number of bytes from the source.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("libglib-2.0.so.0")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _GBytes* g_bytes_new(void* p0, ulong p1);
    
    /// <summary>
    /// C runtime byte copy. The regions must not overlap, and it returns the destination.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("ucrtbase.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "memcpy", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void* memcpy(void* p0, void* p1, ulong p2);
    
    /// <summary>
    /// Sets up the iterator over the variant's children and returns how many children it has.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern ulong g_variant_iter_init(_GVariantIter* p0, _GVariant* p1);
    
    /// <summary>
    /// Returns a pointer into the variant's packed array and writes the element count. The last
    /// argument is the size of one element in bytes.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* g_variant_get_fixed_array(_GVariant* p0, ulong* p1, ulong p2);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern long g_variant_get_int64(_GVariant* p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void FreeMemory(void* p0, ulong p1);
    
    /// <summary>
    /// ReleaseNativeHandle passes the pointer read from its slot to this overload.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void FreeMemory(void* p0);

    /// <summary>
    /// Frees the message held in the exception data when the data owns it; it pairs with
    /// __std_exception_copy.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__std_exception_destroy", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void __std_exception_destroy(__std_exception_data* p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _FridaDeviceManager* frida_device_manager_new();
    
    /// <summary>
    /// Closes the device manager and reports failure through the GError out-parameter.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_device_manager_close_sync(_FridaDeviceManager* p0, _GCancellable* p1, _GError** p2);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int frida_device_list_size(_FridaDeviceList* p0);
    
    /// <summary>
    /// Returns the device list, which frida_device_list_size and frida_device_list_get then read,
    /// or sets the GError out-parameter on failure.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _FridaDeviceList* frida_device_manager_enumerate_devices_sync(_FridaDeviceManager* p0, _GCancellable* p1, _GError** p2);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _FridaDevice* frida_device_list_get(_FridaDeviceList* p0, int p1);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint frida_process_get_pid(_FridaProcess* p0);
    
    /// <summary>
    /// Returns the process's parameter table, which g_hash_table_iter_init and
    /// g_hash_table_iter_next can walk.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _GHashTable* frida_process_get_parameters(_FridaProcess* p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern sbyte* frida_process_get_name(_FridaProcess* p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_script_unload_sync(_FridaScript* p0, _GCancellable* p1, _GError** p2);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_script_load_sync(_FridaScript* p0, _GCancellable* p1, _GError** p2);
    
    /// <summary>
    /// Sends a message string, with an optional GBytes payload, to the loaded script.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_script_post(_FridaScript* p0, sbyte* p1, _GBytes* p2);
    
    [global::System.Runtime.InteropServices.DllImport("libglib-2.0.so.0")]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void g_bytes_unref(_GBytes* p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_script_eternalize_sync(_FridaScript* p0, _GCancellable* p1, _GError** p2);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_session_detach_sync(_FridaSession* p0, _GCancellable* p1, _GError** p2);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _FridaScriptOptions* frida_script_options_new();
    
    /// <summary>
    /// Enables the session's debugger on the given 16-bit port.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_session_enable_debugger_sync(_FridaSession* p0, ushort p1, _GCancellable* p2, _GError** p3);
    
    /// <summary>
    /// Creates a script in the session from source text plus script options, or sets the GError
    /// out-parameter on failure.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _FridaScript* frida_session_create_script_sync(_FridaSession* p0, sbyte* p1, _FridaScriptOptions* p2, _GCancellable* p3, _GError** p4);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_script_options_set_name(_FridaScriptOptions* p0, sbyte* p1);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint frida_session_get_pid(_FridaSession* p0);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void frida_session_disable_debugger_sync(_FridaSession* p0, _GCancellable* p1, _GError** p2);
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* _getFiberPtrId();

    /// <summary>
    /// C runtime call that runs the registered exit handlers without ending the process;
    /// RunFinalExit calls it only when IsNativeInitializedByModule is set.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("ucrtbase.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "_cexit", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void _cexit();
    
    /// <summary>
    /// Win32 Sleep; the argument is in milliseconds.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "Sleep", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint p0);
    
    [global::System.Runtime.InteropServices.DllImport("ucrtbase.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "abort", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void abort();
    
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();
    
    [global::System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
    
    [global::System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__current_exception_context", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void** __current_exception_context();
    
    [global::System.Runtime.InteropServices.DllImport("ucrtbase.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "terminate", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void terminate();
    
    [global::System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "__current_exception", SetLastError = true)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    internal static extern void** __current_exception();
    
    
    internal static unsafe void OnDeviceLost(_FridaDevice* device, void* user_data)
    {
        // Native device-lost callback. The device pointer is not consulted; both the target and
        // the sender come from the GCHandle whose value sits in the slot that user_data points to,
        // and the event carries EventArgs.Empty.
        GetDevice((global::msclr.LockSlot*) user_data).OnLost(GetDeviceForEvent((global::msclr.LockSlot*)user_data), global::System.EventArgs.Empty);
    }

    
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe global::Frida.Device GetDevice(global::msclr.LockSlot* slot)
    {
        // Reads the first 64 bits of the slot as a GCHandle value. If the slot is 0, for example
        // after FreeDeviceHandle, the conversion throws InvalidOperationException.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        // The cast throws InvalidCastException if the handle's target is not a Device.
        return (global::Frida.Device)handle.Target;
    }

    
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe global::Frida.Device GetDeviceForEvent(global::msclr.LockSlot* slot)
    {
        // Decodes the slot exactly as GetDevice does, so both calls in OnDeviceLost yield the same
        // Device.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        return (global::Frida.Device)handle.Target;
    }

    
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    internal static unsafe void FreeDeviceHandle(global::msclr.LockSlot* slot)
    {
        // Reads the handle from the slot before freeing it, which makes the slot's own value the
        // only record of the handle.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        // Once freed, the handle value must not be used again. Zeroing the slot next means a later
        // read fails at the conversion instead of using a freed handle.
        handle.Free();
        *(long*)slot = 0;
    }

    
    internal static unsafe void ReleaseNativeHandle(global::msclr.interop.details.DetailSlot* slot)
    {
        // Reads the slot's first 64 bits as a native pointer and passes it to FreeMemory. Unlike
        // the Free*Handle methods, this leaves the slot's value unchanged.
        FreeMemory((void*)*(long*)slot);
    }

    
    internal static unsafe void OnDeviceManagerChanged(_FridaDeviceManager* manager, void* user_data)
    {
        // Native device-manager callback. It recovers the DeviceManager from the GCHandle in the
        // user_data slot and raises OnChanged with that same object as sender.
        GetDeviceManager((global::msclr.HandleSlot*) user_data).OnChanged(GetDeviceManagerForEvent((global::msclr.HandleSlot*)user_data), global::System.EventArgs.Empty);
    }

    
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe global::Frida.DeviceManager GetDeviceManager(global::msclr.HandleSlot* slot)
    {
        // A zero slot makes this conversion throw; a target that is not a DeviceManager makes the
        // cast throw.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        return (global::Frida.DeviceManager)handle.Target;
    }

    
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe global::Frida.DeviceManager GetDeviceManagerForEvent(global::msclr.HandleSlot* slot)
    {
        // Decodes the slot exactly as GetDeviceManager does.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        return (global::Frida.DeviceManager)handle.Target;
    }

    
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    internal static unsafe void FreeDeviceManagerHandle(global::msclr.HandleSlot* slot)
    {
        // Frees the GCHandle and then zeroes the slot, so the same slot cannot be freed twice
        // without throwing at the conversion.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        handle.Free();
        *(long*)slot = 0;
    }

    
    internal static unsafe void OnScriptMessage(_FridaScript* script, sbyte* message, _GBytes* data, void* user_data)
    {
        // The message text and payload are copied into managed objects first, so the handler never
        // sees native memory owned by the script.
        global::Frida.ScriptMessageEventArgs args = new global::Frida.ScriptMessageEventArgs(global::Frida.Marshal.UTF8CStringToClrString(message), global::Frida.Marshal.BytesToClrArray(data));
        // The GCHandle in the user_data slot gives both the target Script and the sender passed
        // with the message arguments.
        GetScript((global::msclr.RefSlot*) user_data).OnMessage(GetScriptForEvent((global::msclr.RefSlot*)user_data), args);
    }

    
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe global::Frida.Script GetScript(global::msclr.RefSlot* slot)
    {
        // Same slot decoding as the other getters: 0 throws at the conversion, and a target that
        // is not a Script throws at the cast.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        return (global::Frida.Script)handle.Target;
    }

    
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe global::Frida.Script GetScriptForEvent(global::msclr.RefSlot* slot)
    {
        // Decodes the slot exactly as GetScript does.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        return (global::Frida.Script)handle.Target;
    }

    
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    internal static unsafe void FreeScriptHandle(global::msclr.RefSlot* slot)
    {
        // Frees the script's GCHandle and then clears the slot to 0.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        handle.Free();
        *(long*)slot = 0;
    }

    
    internal static unsafe void OnSessionDetached(_FridaSession* session, FridaSessionDetachReason reason, _FridaCrash* crash, void* user_data)
    {
        // The native detach reason is cast by numeric value, so each FridaSessionDetachReason
        // member must have the same number as its SessionDetachReason counterpart.
        global::Frida.SessionDetachedEventArgs args = new global::Frida.SessionDetachedEventArgs((global::Frida.SessionDetachReason)reason);
        // Session and sender both come from the GCHandle in the user_data slot; the native session
        // pointer is not read.
        GetSession((global::msclr.GuardSlot*) user_data).OnDetached(GetSessionForEvent((global::msclr.GuardSlot*)user_data), args);
    }

    
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe global::Frida.Session GetSession(global::msclr.GuardSlot* slot)
    {
        // Same slot decoding: 0 throws at the conversion, and a target that is not a Session
        // throws at the cast.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        return (global::Frida.Session)handle.Target;
    }

    
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe global::Frida.Session GetSessionForEvent(global::msclr.GuardSlot* slot)
    {
        // Decodes the slot exactly as GetSession does.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        return (global::Frida.Session)handle.Target;
    }

    
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    internal static unsafe void FreeSessionHandle(global::msclr.GuardSlot* slot)
    {
        // Frees the session's GCHandle and then clears the slot to 0.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        handle.Free();
        *(long*)slot = 0;
    }

    
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe global::System.ValueType GetExitHandleTarget()
    {
        // Null means no handle is stored, and the method then returns null rather than throwing.
        if (ExitHandle != null)
        {
            // Rebuilds the GCHandle from the stored pointer and returns it boxed as a ValueType;
            // the handle is not freed here.
            return global::System.Runtime.InteropServices.GCHandle.FromIntPtr(new global::System.IntPtr(ExitHandle));
        }
        // Callers must test for null before unboxing the result as a GCHandle.
        return null;
    }

    
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    internal static unsafe void SetExitHandle(object value)
    {
        // ExitHandle is null by the time StoreExitHandle(value) runs.
        ExitHandle = null;
        // StoreExitHandle receives the new lock object after ExitHandle has been cleared.
        StoreExitHandle(value);
    }

    
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasExitHandle()
    {
        // The result depends only on GetLoaderLockObject(), not on ExitHandle directly.
        return GetLoaderLockObject() != null;
    }

    /// <summary>
    /// Takes one reference on the loader lock object and creates the object on first use.
    /// </summary>
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static void AcquireLoaderRef()
    {
        // Creation happens only when no lock object exists; a later acquire just adds to the
        // count.
        if (!HasExitHandle())
        {
            // A new plain object serves as the Monitor lock for EnterLoaderLock and
            // ExitLoaderLock.
            SetExitHandle(new object());
            // Resets the count when the object is created, so a depth left from an earlier cycle
            // does not carry over.
            LoaderDepth = 0;
        }
        // Example: acquire, acquire, release, release gives depths 1, 2, 1 and then 0, and only
        // the last release frees the handle.
        LoaderDepth = LoaderDepth + 1;
    }

    /// <summary>
    /// Gives back one reference taken by AcquireLoaderRef.
    /// </summary>
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static void ReleaseLoaderRef()
    {
        // Each release must match an earlier acquire. An extra release takes the depth from 0 to
        // -1, and FreeExitHandle() is then not called again until the count returns to exactly 0.
        LoaderDepth = LoaderDepth - 1;
        if (LoaderDepth == 0)
        {
            // Runs only when the count reaches exactly 0; a later AcquireLoaderRef then finds no
            // lock object and creates a new one.
            FreeExitHandle();
        }
    }

    /// <summary>
    /// Blocks until the current thread holds the lock object's monitor. Monitor locks are
    /// re-entrant, so nested entries from one thread each need a matching exit.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    internal static void EnterLoaderLock()
    {
        // Monitor.Enter throws ArgumentNullException when GetLoaderLockObject() returns null.
        // TryEnterLoaderLock checks HasExitHandle first to avoid this.
        global::System.Threading.Monitor.Enter(GetLoaderLockObject());
    }

    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static void ExitLoaderLock()
    {
        // Monitor.Exit throws SynchronizationLockException if the current thread does not hold
        // this object's monitor, so it must follow a successful EnterLoaderLock on the same
        // thread.
        global::System.Threading.Monitor.Exit(GetLoaderLockObject());
    }

    
    /// <summary>
    /// Enters the lock only when a lock object exists, and reports whether it did.
    /// </summary>
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEnterLoaderLock()
    {
        // Stays false when there is no lock object, so callers know not to call TryExitLoaderLock
        // or ExitLoaderLock for this attempt.
        bool entered = false;
        if (HasExitHandle())
        {
            // Runs only after HasExitHandle returned true, so Monitor.Enter receives a non-null
            // object.
            EnterLoaderLock();
            entered = true;
        }
        return entered;
    }

    
    /// <summary>
    /// Leaves the lock only when a lock object exists, and reports whether it did.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryExitLoaderLock()
    {
        bool exited = false;
        // When there is no lock object, the method returns false and does not call Monitor.Exit.
        if (HasExitHandle())
        {
            ExitLoaderLock();
            exited = true;
        }
        return exited;
    }

    
    /// <summary>
    /// Takes a loader reference and reports whether a lock object exists afterwards.
    /// </summary>
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool BeginLoaderCheck()
    {
        // The reference is taken whatever the result is, so a matching EndLoaderCheck is still
        // needed to balance LoaderDepth.
        AcquireLoaderRef();
        return HasExitHandle();
    }

    /// <summary>
    /// Releases the reference taken by BeginLoaderCheck; a depth reaching 0 frees the exit handle.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    internal static void EndLoaderCheck()
    {
        ReleaseLoaderRef();
    }

    /// <summary>
    /// Sets up the module exit list and returns 1 on success or 0 when BeginLoaderCheck reports no
    /// lock object.
    /// </summary>
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_m()
    {
        int result = 0;
        if (BeginLoaderCheck())
        {
            // Allocates 0x100 = 256 bytes of unmanaged memory. AllocHGlobal throws
            // OutOfMemoryException on failure rather than returning zero.
            global::System.IntPtr list = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(0x100);
            // Only the encoded pointer is kept, so readers of __onexitbegin_m must decode it
            // first.
            __onexitbegin_m = (void**)EncodePointer((void*)list);
            // Setting end equal to begin marks the list as empty.
            __onexitend_m = __onexitbegin_m;
            // 0x20 = 32 entries; at 8 bytes per pointer, 32 × 8 = 256 bytes, which fills the block
            // allocated above.
            __exit_list_size_m = 0x20;
            result = 1;
        }
        // Still 0 when the loader check fails, in which case the exit list fields are left
        // unchanged.
        return result;
    }

    /// <summary>
    /// Same setup as _initatexit_m, but for the app-domain exit list fields.
    /// </summary>
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        if (BeginLoaderCheck())
        {
            // Allocates the same 256-byte block as _initatexit_m.
            global::System.IntPtr list = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(0x100);
            // Stored only in encoded form; it must be decoded before the list is read.
            __onexitbegin_app_domain = (void**)EncodePointer((void*)list);
            // End equal to begin means the app-domain list starts empty.
            __onexitend_app_domain = __onexitbegin_app_domain;
            // 32 eight-byte entries fill the 256-byte block exactly.
            __exit_list_size_app_domain = 0x20;
        }
        // Returns 1 whether or not the list was set up, so the caller cannot tell from the result
        // whether the fields were written.
        return 1;
    }

    
    /// <summary>
    /// Throws ModuleLoadExceptionHandlerException, which keeps both the first failure and the one
    /// raised while handling it.
    /// </summary>
    internal static void ThrowNestedException(global::System.Exception innerException, global::System.Exception nestedException)
    {
        // HandleUnloadException reaches this line when cleanup after a load failure itself throws.
        throw new global::CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    
    /// <summary>
    /// Throws ModuleLoadException carrying only the message.
    /// </summary>
    internal static void ThrowLoadException(string errorMessage)
    {
        throw new global::CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    
    /// <summary>
    /// Throws ModuleLoadException with the message and the exception that caused the failure;
    /// InitializeModule uses this overload.
    /// </summary>
    internal static void ThrowLoadException(string errorMessage, global::System.Exception innerException)
    {
        throw new global::CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    
    /// <summary>
    /// Adds the handler to ModuleUninitializer's shared instance, which OnUnloadRegistrationFailed
    /// uses to hook OnModuleUnload.
    /// </summary>
    internal static void RegisterUnloadHandler(global::System.EventHandler handler)
    {
        global::CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        // Values 0 and 1 give false, and any larger value gives true.
        return __scrt_native_dllmain_reason > 1u;
    }

    
    /// <summary>
    /// Ignores its argument and returns 0 in every case.
    /// </summary>
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        // GC.KeepAlive receives a boxed Int32.MaxValue, not the cookie.
        global::System.GC.KeepAlive(global::System.Int32.MaxValue);
        return 0;
    }

    
    /// <summary>
    /// Decides whether native shutdown work is still outstanding. Example: a per-process part that
    /// is present but not initialized gives true, whatever the native flags hold.
    /// </summary>
    [global::System.Security.SecuritySafeCritical]
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShouldRunNativeShutdown()
    {
        // && binds tighter than ||, so this reads as (HasPerProcessPart() &&
        // !IsPerProcessInitialized) || (HasNativePart() && !IsNativeInitialized && state ==
        // default). The startup-state test applies only to the second branch.
        return HasPerProcessPart() && !IsPerProcessInitialized || HasNativePart() && !IsNativeInitialized && __scrt_current_native_startup_state == default(__scrt_native_startup_state);
    }

    /// <summary>
    /// Returns the StartupComplete flag unchanged.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsStartupComplete()
    {
        return StartupComplete;
    }

    /// <summary>
    /// The Reset* methods below each put one piece of unload or progress state back to zero or its
    /// default, so a later load cycle starts fresh.
    /// </summary>
    internal static void ResetUnloadRegistered()
    {
        // With UnloadRegistered at 0, OnModuleUnload returns without doing anything.
        UnloadRegistered = 0;
    }

    internal static void ResetUnloadStarted()
    {
        // Clearing this lets the Interlocked.Exchange in OnModuleUnload succeed once more.
        UnloadStarted = 0;
    }

    internal static void ResetLoaderLocked()
    {
        IsLoaderLocked = false;
    }

    internal static void ResetRegistrationProgress()
    {
        // Default Progress is the all-zero value of the struct.
        RegistrationProgress = default(global::CrtImplementationDetails.Progress);
    }

    internal static void ResetStartupProgress()
    {
        StartupProgress = default(global::CrtImplementationDetails.Progress);
    }

    internal static void ResetExitProgress()
    {
        ExitProgress = default(global::CrtImplementationDetails.Progress);
    }

    internal static void ResetShutdownProgress()
    {
        ShutdownProgress = default(global::CrtImplementationDetails.Progress);
    }

    
    /// <summary>
    /// Error path for default-domain setup: it records a specific message, then calls
    /// InitializeDefaultDomain().
    /// </summary>
    [global::System.Security.SecuritySafeCritical]
    internal static unsafe void OnAppDomainInitFailed(global::CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        // languageSupport is read as a StringHandle, so the first 8 bytes of LanguageSupport must
        // hold the GCHandle of the error string. The message is stored before
        // InitializeDefaultDomain() runs.
        SetErrorMessage((StringHandle*) languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        // If InitializeDefaultDomain throws, GetErrorMessage on the same handle returns the
        // message set just above.
        InitializeDefaultDomain();
    }

    
    /// <summary>
    /// Records the unload-registration message, then hooks OnModuleUnload into the module
    /// uninitializer.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    internal static unsafe void OnUnloadRegistrationFailed(global::CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        // The message is stored first, so a throw from the registration that follows reports this
        // text.
        SetErrorMessage((StringHandle*) languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        // Once OnModuleUnload is registered, the uninitializer can run it, and it then acts only
        // when UnloadRegistered is nonzero.
        RegisterUnloadHandler(new global::System.EventHandler(OnModuleUnload));
    }

    
    [global::System.Security.SecurityCritical]
    internal static void RunAppExitCallback()
    {
        // OnModuleUnload and HandleUnloadException call this between decrementing StartCount and
        // running final shutdown.
        _app_exit_callback();
    }

    
    /// <summary>
    /// Runs the exit callback and then clears the per-process and native initialized flags.
    /// </summary>
    [global::System.Security.SecurityCritical]
    internal static unsafe int RunFinalExit(void* cookie)
    {
        // _exit_callback runs before the flags are cleared. _cexit runs only when
        // IsNativeInitializedByModule is set, and clearing IsNativeInitializedByModule afterwards
        // keeps a second call from running it again. This always returns 0.
        _exit_callback();
        // Cleared right after the exit callback, whether or not native state is torn down below.
        IsPerProcessInitialized = false;
        if (IsNativeInitializedByModule)
        {
            _cexit();
            // The startup state returns to its default, which ShouldRunNativeShutdown compares
            // against.
            __scrt_current_native_startup_state = default(__scrt_native_startup_state);
            IsNativeInitializedByModule = false;
        }
        // Cleared on both paths, whether or not _cexit ran.
        IsNativeInitialized = false;
        return 0;
    }

    /// <summary>
    /// Unload handler that ModuleUninitializer invokes. Its reliability attributes mark it as a
    /// method the runtime prepares in advance.
    /// </summary>
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    [global::System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [global::System.Security.SecurityCritical]
    internal static void OnModuleUnload(object sender, global::System.EventArgs e)
    {
        // Interlocked.Exchange returns the previous value, so only the first caller sees 0 and
        // continues; later or concurrent calls do nothing.
        if (UnloadRegistered != 0 && global::System.Threading.Interlocked.Exchange(ref UnloadStarted, 1) == 0)
        {
            // The decrement is taken before the app exit callback runs, and RunFinalShutdown() runs
            // after that callback only when this call brought StartCount to zero. For example, with
            // StartCount at 2 the first call leaves 1 and skips RunFinalShutdown().
            bool isLastStart = global::System.Threading.Interlocked.Decrement(ref StartCount) == 0;
            // Runs on every first unload call, even when other starts are still counted.
            RunAppExitCallback();
            if (isLastStart)
            {
                // Runs only for the call that brought StartCount to 0.
                RunFinalShutdown();
            }
        }
    }

    /// <summary>
    /// Undoes one start after a load failure and turns any failure during that cleanup into a
    /// nested exception.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThrough]
    [global::System.Security.SecurityCritical]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void HandleUnloadException(global::CrtImplementationDetails.LanguageSupport* languageSupport, global::System.Exception innerException)
    {
        try
        {
            // Balances the Interlocked.Increment made in InitializeModule. Example: StartCount 1
            // drops to 0, so final shutdown runs.
            bool isLastStart = global::System.Threading.Interlocked.Decrement(ref StartCount) == 0;
            // Runs before RunFinalShutdown, the same order as in OnModuleUnload.
            RunAppExitCallback();
            if (isLastStart)
            {
                RunFinalShutdown();
            }
        }
        catch (global::System.Exception nestedException)
        {
            // Always throws, carrying both the load failure and the cleanup failure. When this
            // happens, the ThrowLoadException in InitializeModule is not reached.
            ThrowNestedException(innerException, nestedException);
        }
    }

    /// <summary>
    /// Allocates the error-message GCHandle in the LanguageSupport slot and returns the same
    /// pointer for chaining.
    /// </summary>
    [global::System.Security.SecurityCritical]
    internal static unsafe global::CrtImplementationDetails.LanguageSupport* CreateHandle(global::CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        // The handle starts with a null target, and SetErrorMessage later fills it in.
        AllocStringHandle((StringHandle*) languageSupport);
        return languageSupport;
    }

    /// <summary>
    /// Frees the error-message handle and zeroes the slot. It must come after the last
    /// GetErrorMessage, because reading a zero slot throws.
    /// </summary>
    [global::System.Security.SecurityCritical]
    internal static unsafe void ReleaseHandle(global::CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        FreeStringHandle((StringHandle*) languageSupport);
    }

    /// <summary>
    /// Counts one module start, runs the startup steps and turns any failure into
    /// ModuleLoadException. CreateHandle must have run on languageSupport first, since
    /// SetErrorMessage needs an allocated handle.
    /// </summary>
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void InitializeModule(global::CrtImplementationDetails.LanguageSupport* languageSupport)
    {
        // Tells the catch block whether StartCount was raised, so a failure before the increment
        // does not decrement it.
        bool incremented = false;
        // The empty try with the work in its finally makes the counter increment and the flag set
        // happen together, because a finally block is not cut short by a thread abort on .NET
        // Framework. The catch below relies on incremented to know whether the increment must be
        // undone.
        global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // This generic message is written first so that a failure anywhere in
            // RunStartupSteps(languageSupport) still reports a message; code that runs later may
            // replace it through the same handle.
            SetErrorMessage((StringHandle*) languageSupport, "The C++ module failed to load.\n");
            global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The try block is left empty on purpose, because all the work must sit in the finally
            // block below.
            try
            {
            }
            finally
            {
                // Raises the count of active starts, which OnModuleUnload and
                // HandleUnloadException later lower.
                global::System.Threading.Interlocked.Increment(ref StartCount);
                incremented = true;
            }
            // Any exception from the startup steps reaches the catch below with incremented
            // already true.
            RunStartupSteps(languageSupport);
        }
        catch (global::System.Exception exception)
        {
            // Only undoes a start that was actually counted.
            if (incremented)
            {
                // May itself throw a nested exception, in which case the line below does not run.
                HandleUnloadException(languageSupport, exception);
            }
            // Uses whatever message is current in the handle, which is the generic one unless a
            // later step replaced it.
            ThrowLoadException(GetErrorMessage((StringHandle*)languageSupport), exception);
        }
    }

    [global::System.Security.SecuritySafeCritical]
    internal static unsafe string GetErrorMessage(StringHandle* slot)
    {
        // Reads the GCHandle value from the slot. A zero slot, from before AllocStringHandle or
        // after FreeStringHandle, throws here.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        // The cast throws if the target is not a string, and returns null if no message was ever
        // set.
        return (string)handle.Target;
    }

    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe StringHandle* SetErrorMessage(StringHandle* slot, string message)
    {
        // Rebuilds the existing handle from the slot instead of allocating a new one, so only the
        // target changes.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        // Changes the object the GCHandle refers to; the handle value stored in the slot stays the
        // same.
        handle.Target = message;
        // Returns the slot so the call can be chained.
        return slot;
    }

    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeStringHandle(StringHandle* slot)
    {
        // Frees the handle read from the slot.
        global::System.Runtime.InteropServices.GCHandle handle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(long*)slot);
        // Zeroing the slot makes any later GetErrorMessage or SetErrorMessage on it throw at the
        // conversion instead of using a freed handle.
        handle.Free();
        *(long*)slot = 0;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and writes its value into the slot's first 64
    /// bits.
    /// </summary>
    [global::System.Security.SecuritySafeCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe StringHandle* AllocStringHandle(StringHandle* slot)
    {
        // GCHandle.Alloc with the default type gives a normal, non-pinning handle whose target can
        // be replaced later through SetErrorMessage.
        global::System.IntPtr handle = (global::System.IntPtr) global::System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(long*)slot = (long)handle.ToPointer();
        // Returns the same slot so CreateHandle can pass it on.
        return slot;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    internal static global::System.ModuleHandle GetThisModuleHandle()
    {
        // Takes the module of the ThisModule type, so tokens are resolved against the module that
        // holds this code.
        return typeof(global::CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// Treats the pointer argument as a method metadata token and returns that method's native
    /// entry point.
    /// </summary>
    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        global::System.IntPtr pointer;
        global::System.RuntimeMethodHandle method;
        // All tokens are resolved within this module; a token from another module names a
        // different method or fails.
        global::System.ModuleHandle module = GetThisModuleHandle();
        // Only the low 32 bits are kept through the cast to int, which is the width of a metadata
        // token. ResolveMethodHandle throws if the token does not name a method in this module.
        method = module.ResolveMethodHandle((int)(nint)methodToken);
        // GetFunctionPointer returns the entry point the runtime has for the method.
        pointer = method.GetFunctionPointer();
        // The caller receives a typed function pointer and must call it with the signature the
        // method really has.
        return (delegate*<void*>)pointer.ToPointer();
    }
}

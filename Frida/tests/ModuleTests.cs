/*
 * Checks the module's start-up state in the test's own domain and runs each scenario that changes
 * that state in a throwaway app domain. RunInNewDomain copies the test folder, creates the domain,
 * hands it the shared Log and a GCHandle made in the test domain, and runs the scenario. It then
 * unloads the domain, so handlers that run during unload can still write to the log. Each test
 * compares the whole list of recorded lines, in order, with what it expects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using CrtImplementationDetails;
using Xunit;

/// <summary>
/// The module's start-up, loader lock and shutdown. A scenario that changes the module's state
/// runs in an app domain of its own and reports to a log kept in the test's domain. Mono starts
/// a module once for each loaded file, so that domain loads a copy of the test's folder. Mono also
/// lets another thread use the module while its start-up still runs, so xunit.runner.json runs
/// the test classes one after another.
/// </summary>
public unsafe class ModuleTests
{
    /// <summary>
    /// Deriving from MarshalByRefObject gives the scenario domain a proxy, so its Add calls land in
    /// this single instance. Lines is then read here after the other domain is gone.
    /// </summary>
    public class Log : MarshalByRefObject
    {
        public readonly List<string> Lines = new List<string>();

        public void Add(string line)
        {
            Lines.Add(line);
        }
    }

    private static List<string> RunInNewDomain(CrossAppDomainDelegate scenario)
    {
        var log = new Log();
        // The handle is passed as a number so that a scenario can plant a handle belonging to
        // another domain.
        GCHandle foreign = GCHandle.Alloc(log);
        string copy = Path.Combine(Path.GetTempPath(), "frida-tests-" + Guid.NewGuid());
        Directory.CreateDirectory(copy);
        foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
        {
            File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
        }
        AppDomain domain = AppDomain.CreateDomain("module", null, new AppDomainSetup { ApplicationBase = copy });
        domain.SetData("log", log);
        domain.SetData("foreign", (long)GCHandle.ToIntPtr(foreign));
        try
        {
            domain.DoCallBack(scenario);
        }
        finally
        {
            // Unloading comes first so that the domain's unload handlers can record while the
            // handle still exists and the copied files are still in place.
            AppDomain.Unload(domain);
            foreign.Free();
            Directory.Delete(copy, true);
        }
        return log.Lines;
    }

    /// <summary>
    /// Works only inside a domain made by RunInNewDomain, which stores the Log under this key.
    /// </summary>
    private static void Record(string line)
    {
        ((Log)AppDomain.CurrentDomain.GetData("log")).Add(line);
    }

    [Fact]
    public void TheModuleStartsOnceWhenTheAssemblyLoads()
    {
        Assert.True(Module1.IsStartupComplete());
        Assert.Equal(1, Module1.UnloadRegistered);
        Assert.Equal(1, Module1.StartCount);
        Assert.Equal(0x20ul, Module1.__exit_list_size_app_domain);
        Assert.Equal(0x20ul, Module1.__exit_list_size_m);
        Assert.True(Module1.DecodePointer(Module1.__onexitbegin_app_domain) != null);
        Assert.True(Module1.DecodePointer(Module1.__onexitbegin_m) != null);
    }

    [Fact]
    public void UnloadRunsBothExitListsOnceLastFirstAndShutsTheModuleDown()
    {
        List<string> lines = RunInNewDomain(ArmExitLists);
        // The app-domain list runs its newest entry first, then the module list runs. StartCount
        // is already zero by then, and the loader lock is held during the module entry.
        Assert.Equal(new[] { "app second, StartCount=0", "app first, StartCount=0", "module, StartCount=0, locked=True", "after: StartCount=0, registered=0, lists freed, lock freed" }, lines);
    }

    private static void ArmExitLists()
    {
        Add(ref Module1.__onexitend_app_domain, &AppFirst);
        Add(ref Module1.__onexitend_app_domain, &AppSecond);
        Add(ref Module1.__onexitend_m, &ModuleExit);
        // The expected log shows this handler running after both lists, so it records the state
        // that shutdown leaves behind.
        AppDomain.CurrentDomain.DomainUnload += (s, e) => Record($"after: StartCount={Module1.StartCount}, registered={Module1.UnloadRegistered}, lists {(Module1.__onexitbegin_app_domain == null && Module1.__onexitbegin_m == null ? "freed" : "kept")}, lock {(Module1.HasExitHandle() ? "kept" : "freed")}");
    }

    /// <summary>
    /// Decodes the end pointer, writes the encoded entry there, and stores the encoded end one slot
    /// further on. This keeps the list in the encoded form the module reads. The list must have
    /// room for one more entry.
    /// </summary>
    private static void Add(ref void** end, delegate*<void> entry)
    {
        void** e = (void**)Module1.DecodePointer(end);
        *e = Module1.EncodePointer(entry);
        end = (void**)Module1.EncodePointer(e + 1);
    }

    private static void AppFirst()
    {
        Record($"app first, StartCount={Module1.StartCount}");
    }

    private static void AppSecond()
    {
        Record($"app second, StartCount={Module1.StartCount}");
    }

    private static void ModuleExit()
    {
        Record($"module, StartCount={Module1.StartCount}, locked={Module1.IsLoaderLocked}");
    }

    [Fact]
    public void AFailedStartUpStepIsReportedWithItsMessageAndTheCountRolledBack()
    {
        List<string> lines = RunInNewDomain(StartWithoutAppExitList);
        // With the app-domain exit list cleared, the undo step adds no second failure. StartCount
        // is back to the single start made at load.
        Assert.Equal(new[] { "ModuleLoadException: The C++ module failed to load while attempting to initialize the default appdomain.\n <- ArgumentException in _initatexit_m", "StartCount=1" }, lines);
    }

    [Fact]
    public void AFailureWhileUndoingAFailedStartUpKeepsBothExceptions()
    {
        List<string> lines = RunInNewDomain(StartWithAppExitList);
        // With the list in place, the undo step's _app_exit_callback also throws. The handler
        // exception keeps the first cause as InnerException and the second as NestedException.
        Assert.Equal(new[] { "ModuleLoadExceptionHandlerException: A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n <- ArgumentException in _initatexit_m + ArgumentException in _app_exit_callback", "StartCount=1" }, lines);
    }

    private static void StartWithoutAppExitList()
    {
        StartWithForeignLoaderLock(true);
    }

    private static void StartWithAppExitList()
    {
        StartWithForeignLoaderLock(false);
    }

    /// <summary>
    /// Starts the module a second time while its loader-lock handle belongs to another domain,
    /// which makes the first step that takes the lock throw.
    /// </summary>
    private static void StartWithForeignLoaderLock(bool withoutAppExitList)
    {
        // The real handle and list are restored in finally, so the domain still shuts down with
        // its own state after the failed start.
        void* own = Module1.ExitHandle;
        void** appExitList = Module1.__onexitbegin_app_domain;
        if (withoutAppExitList)
        {
            Module1.__onexitbegin_app_domain = null;
        }
        Module1.ExitHandle = (void*)(long)AppDomain.CurrentDomain.GetData("foreign");
        LanguageSupport e;
        Module1.CreateHandle(&e);
        try
        {
            Module1.InitializeModule(&e);
        }
        catch (ModuleLoadException x)
        {
            string nested = x is ModuleLoadExceptionHandlerException h ? " + " + Where(h.NestedException) : "";
            Record($"{x.GetType().Name}: {x.Message} <- {Where(x.InnerException)}{nested}");
        }
        finally
        {
            Module1.ReleaseHandle(&e);
            Module1.ExitHandle = own;
            Module1.__onexitbegin_app_domain = appExitList;
        }
        Record($"StartCount={Module1.StartCount}");
    }

    private static string Where(Exception x)
    {
        // Names the start-up step that threw by finding it in the stack trace. Any other exception
        // is logged whole, so an unexpected failure shows in the assertion's diff.
        foreach (string step in new[] { "_initatexit_m", "_app_exit_callback" })
        {
            if (x.StackTrace.Contains(step))
            {
                return x.GetType().Name + " in " + step;
            }
        }
        return x.ToString();
    }

    [Fact]
    public void TheLoaderLockKeepsItsDepthAndHandle()
    {
        List<string> lines = RunInNewDomain(UseLoaderLock);
        // Depth rises from 2 to 3 and falls back, and a thread that does not hold the lock cannot
        // exit it. Two releases take depth to zero and free the handle, entering without a handle
        // throws, and a new begin recreates the handle at depth 1.
        Assert.Equal(new[] { "depth=2", "depth=3", "entered=True", "SynchronizationLockException", "exited=True", "depth=0, handle=False, entered=False", "ArgumentNullException", "begin=True, depth=1" }, lines);
    }

    private static void UseLoaderLock()
    {
        // Start-up took one reference for each exit list.
        Record($"depth={Module1.LoaderDepth}");
        Module1.BeginLoaderCheck();
        Record($"depth={Module1.LoaderDepth}");
        Module1.EndLoaderCheck();
        Record($"entered={Module1.TryEnterLoaderLock()}");
        var other = new Thread(() =>
        {
            try
            {
                Module1.ExitLoaderLock();
            }
            catch (SynchronizationLockException x)
            {
                Record(x.GetType().Name);
            }
        });
        other.Start();
        other.Join();
        Record($"exited={Module1.TryExitLoaderLock()}");
        // These two releases give back the two start-up references.
        Module1.EndLoaderCheck();
        Module1.EndLoaderCheck();
        Record($"depth={Module1.LoaderDepth}, handle={Module1.HasExitHandle()}, entered={Module1.TryEnterLoaderLock()}");
        try
        {
            Module1.EnterLoaderLock();
        }
        catch (ArgumentNullException x)
        {
            Record(x.GetType().Name);
        }
        Record($"begin={Module1.BeginLoaderCheck()}, depth={Module1.LoaderDepth}");
        // The exit lists give their references back at unload.
        Module1.BeginLoaderCheck();
    }

    [Fact]
    public void AMethodTokenOfThisModuleResolvesToACallablePointer()
    {
        // Only NonPublic is set, so IsStartupComplete must be non-public. Its metadata token is
        // passed in the place of a pointer, and calling the resolved pointer returns true because
        // start-up has completed.
        int token = typeof(Module1).GetMethod(nameof(Module1.IsStartupComplete), BindingFlags.Static | BindingFlags.NonPublic).MetadataToken;
        delegate*<void*> method = Module1.ResolveMethodPointer((delegate*<void*>)token);
        Assert.True(((delegate*<bool>)method)());
    }
}

using System.Runtime.InteropServices;

namespace CrtImplementationDetails
{
    internal enum Progress { }

    /// <summary>
    /// The module's start-up state as Module1 passes it around: its first 8 bytes are the
    /// StringHandle of the error message.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport { }

    /// <summary>
    /// A type of this assembly, so that Module1 can find its own module.
    /// </summary>
    internal class ThisModule { }

    internal class ModuleLoadException : global::System.Exception
    {
        internal ModuleLoadException(string message) : base(message)
        {
        }

        internal ModuleLoadException(string message, global::System.Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A failure while a failed load was being undone: InnerException is the load failure and
    /// NestedException the failure of the clean-up.
    /// </summary>
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        internal ModuleLoadExceptionHandlerException(string message, global::System.Exception innerException, global::System.Exception nestedException) : base(message, innerException)
        {
            NestedException = nestedException;
        }

        internal global::System.Exception NestedException { get; }
    }

    /// <summary>
    /// Calls the handlers added to it, last added first, once: when the app domain unloads or
    /// the process exits, whichever comes first.
    /// </summary>
    internal class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        private readonly global::System.Collections.Generic.Stack<global::System.EventHandler> handlers = new global::System.Collections.Generic.Stack<global::System.EventHandler>();

        private ModuleUninitializer()
        {
            global::System.AppDomain.CurrentDomain.DomainUnload += SingletonDomainUnload;
            global::System.AppDomain.CurrentDomain.ProcessExit += SingletonDomainUnload;
        }

        internal void AddHandler(global::System.EventHandler handler)
        {
            lock (handlers)
            {
                handlers.Push(handler);
            }
        }

        private void SingletonDomainUnload(object source, global::System.EventArgs arguments)
        {
            lock (handlers)
            {
                while (handlers.Count > 0)
                {
                    handlers.Pop()(source, arguments);
                }
            }
        }
    }
}

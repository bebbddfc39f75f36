/*
 * Holds the managed objects that Module1's callbacks raise events on, their event-argument types,
 * and helpers that copy native strings and byte buffers into managed values. Each On method passes
 * the sender it is given and does nothing when no handler is subscribed.
 */
namespace Frida
{
    public class Device
    {
        public event global::System.EventHandler Lost;

        internal void OnLost(object sender, global::System.EventArgs e)
        {
            Lost?.Invoke(sender, e);
        }
    }

    public class DeviceManager
    {
        public event global::System.EventHandler Changed;

        internal void OnChanged(object sender, global::System.EventArgs e)
        {
            Changed?.Invoke(sender, e);
        }
    }

    public class Script
    {
        public event global::System.EventHandler<ScriptMessageEventArgs> Message;

        internal void OnMessage(object sender, ScriptMessageEventArgs e)
        {
            Message?.Invoke(sender, e);
        }
    }

    public class Session
    {
        public event global::System.EventHandler<SessionDetachedEventArgs> Detached;

        internal void OnDetached(object sender, SessionDetachedEventArgs e)
        {
            Detached?.Invoke(sender, e);
        }
    }

    public class ScriptMessageEventArgs : global::System.EventArgs
    {
        public ScriptMessageEventArgs(string message, byte[] data)
        {
            Message = message;
            Data = data;
        }

        public string Message { get; }

        /// <summary>
        /// The bytes sent with the message, or null when it carries none.
        /// </summary>
        public byte[] Data { get; }
    }

    public class SessionDetachedEventArgs : global::System.EventArgs
    {
        public SessionDetachedEventArgs(SessionDetachReason reason)
        {
            Reason = reason;
        }

        public SessionDetachReason Reason { get; }
    }

    /// <summary>
    /// The same numbers as the native FridaSessionDetachReason, which is cast to it.
    /// </summary>
    public enum SessionDetachReason
    {
        /// <summary>
        /// Counting from 1 keeps each member equal to the native value at the same position, so
        /// ProcessReplaced is 2 and DeviceLost is 5.
        /// </summary>
        ApplicationRequested = 1,
        ProcessReplaced,
        ProcessTerminated,
        ConnectionTerminated,
        DeviceLost
    }

    internal static unsafe class Marshal
    {
        internal static string UTF8CStringToClrString(sbyte* str)
        {
            int length = 0;
            // The scan counts bytes, not characters, so a two-byte UTF-8 character such as ü adds
            // 2.
            while (str[length] != 0)
            {
                length++;
            }
            // Decoding stops at the counted length, so the terminator is not part of the string.
            return new string(str, 0, length, global::System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Copies the bytes out of a GBytes; a null GBytes gives null.
        /// </summary>
        internal static byte[] BytesToClrArray(_GBytes* bytes)
        {
            if (bytes == null)
            {
                return null;
            }
            ulong size;
            // g_bytes_get_data writes size, which sets the array length, so a size of 0 gives an
            // empty array rather than null.
            byte* data = (byte*)Module1.g_bytes_get_data(bytes, &size);
            byte[] result = new byte[size];
            // The copy lets the array outlive the GBytes; a five-byte payload runs this loop five
            // times.
            for (ulong i = 0; i < size; i++)
            {
                result[i] = data[i];
            }
            return result;
        }
    }
}

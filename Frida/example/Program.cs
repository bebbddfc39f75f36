/*
 * Hands four objects to Module1's callbacks as the native side would, passing each one's GCHandle
 * in an 8-byte slot as user_data and printing what each event delivers, then frees the handles and
 * shows that one more callback through a freed slot throws.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Frida;

/// <summary>
/// Plays the native side: puts each object's GCHandle into its slot, calls the callbacks as the
/// native library would, then frees the handles.
/// </summary>
internal static unsafe class Program
{
    private static void Main()
    {
        // UTF-8 without a byte-order mark lets the console print the non-ASCII message that is
        // posted further down.
        Console.OutputEncoding = new UTF8Encoding(false);
        var device = new Device();
        var manager = new DeviceManager();
        var script = new Script();
        var session = new Session();
        device.Lost += (sender, e) => Console.WriteLine($"Device.Lost from {Name(sender, device)}");
        manager.Changed += (sender, e) => Console.WriteLine($"DeviceManager.Changed from {Name(sender, manager)}");
        script.Message += (sender, e) => Console.WriteLine($"Script.Message from {Name(sender, script)}: {e.Message} data={(e.Data == null ? "none" : BitConverter.ToString(e.Data))}");
        session.Detached += (sender, e) => Console.WriteLine($"Session.Detached from {Name(sender, session)}: {e.Reason} ({(int)e.Reason})");

        // Each slot is written as a long through its address, so it must be exactly the 8 bytes
        // that its Size attribute gives.
        msclr.LockSlot deviceSlot;
        msclr.HandleSlot managerSlot;
        msclr.RefSlot scriptSlot;
        msclr.GuardSlot sessionSlot;
        *(long*)&deviceSlot = (long)GCHandle.ToIntPtr(GCHandle.Alloc(device));
        *(long*)&managerSlot = (long)GCHandle.ToIntPtr(GCHandle.Alloc(manager));
        *(long*)&scriptSlot = (long)GCHandle.ToIntPtr(GCHandle.Alloc(script));
        *(long*)&sessionSlot = (long)GCHandle.ToIntPtr(GCHandle.Alloc(session));

        Module1.OnDeviceLost(null, &deviceSlot);
        Module1.OnDeviceManagerChanged(null, &managerSlot);
        byte[] payload = { 0xDE, 0xAD, 0xBE, 0xEF, 0x01 };
        _GBytes* bytes;
        fixed (byte* p = payload)
        {
            bytes = Module1.g_bytes_new(p, (ulong)payload.Length);
        }
        Post(&scriptSlot, "{\"type\":\"send\",\"payload\":\"ping\"}", bytes);
        // The callback has already copied the bytes into a managed array, so the GBytes can be
        // released as soon as Post returns.
        Module1.g_bytes_unref(bytes);
        // Null data becomes a null Data array, so the handler prints data=none.
        Post(&scriptSlot, "{\"type\":\"log\",\"payload\":\"Grüße, 世界\"}", null);
        // 3 casts to ProcessTerminated, so the handler prints ProcessTerminated (3).
        Module1.OnSessionDetached(null, (FridaSessionDetachReason)3, null, &sessionSlot);

        Module1.FreeDeviceHandle(&deviceSlot);
        Module1.FreeDeviceManagerHandle(&managerSlot);
        Module1.FreeScriptHandle(&scriptSlot);
        Module1.FreeSessionHandle(&sessionSlot);
        try
        {
            // FreeDeviceHandle zeroed this slot, so turning it back into a GCHandle throws
            // InvalidOperationException before any handler runs.
            Module1.OnDeviceLost(null, &deviceSlot);
        }
        catch (InvalidOperationException e)
        {
            Console.WriteLine($"Device.Lost through the freed slot: {e.GetType().Name}: {e.Message}");
        }
    }

    private static void Post(msclr.RefSlot* slot, string message, _GBytes* data)
    {
        // The appended NUL is the terminator that UTF8CStringToClrString scans for.
        byte[] utf8 = Encoding.UTF8.GetBytes(message + "\0");
        fixed (byte* text = utf8)
        {
            Module1.OnScriptMessage(null, (sbyte*)text, data, slot);
        }
    }

    private static string Name(object sender, object expected)
    {
        return sender.GetType().Name + (ReferenceEquals(sender, expected) ? " (the subscribed object)" : " (another object)");
    }
}

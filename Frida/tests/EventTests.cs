/*
 * Calls each native event callback directly, with a pointer to a long that holds a GCHandle to the
 * managed object. Each test checks which object raises the event and what the event carries, then
 * frees the handle with the matching Free call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Frida;
using Xunit;

/// <summary>
/// The native callbacks, called as the native library calls them: with a slot that holds the
/// GCHandle of the managed object.
/// </summary>
public unsafe class EventTests
{
    /// <summary>
    /// Allocates a normal GCHandle, which keeps target alive until a Free*Handle call releases it.
    /// The handle is stored as a long so the slot's address can be cast to any slot pointer type.
    /// </summary>
    private static long Slot(object target)
    {
        return (long)GCHandle.ToIntPtr(GCHandle.Alloc(target));
    }

    [Fact]
    public void DeviceLostIsRaisedByTheDeviceInTheSlot()
    {
        var device = new Device();
        object sender = null;
        device.Lost += (s, e) => sender = s;
        long slot = Slot(device);
        Module1.OnDeviceLost(null, (msclr.LockSlot*)&slot);
        Module1.FreeDeviceHandle((msclr.LockSlot*)&slot);
        Assert.Same(device, sender);
    }

    [Fact]
    public void DeviceManagerChangedIsRaisedByTheManagerInTheSlot()
    {
        var manager = new DeviceManager();
        object sender = null;
        manager.Changed += (s, e) => sender = s;
        long slot = Slot(manager);
        Module1.OnDeviceManagerChanged(null, (msclr.HandleSlot*)&slot);
        Module1.FreeDeviceManagerHandle((msclr.HandleSlot*)&slot);
        Assert.Same(manager, sender);
    }

    [Fact]
    public void ScriptMessageCarriesTheTextAndACopyOfTheBytes()
    {
        var script = new Script();
        var received = new System.Collections.Generic.List<ScriptMessageEventArgs>();
        script.Message += (s, e) => { Assert.Same(script, s); received.Add(e); };
        long slot = Slot(script);
        // The trailing NUL makes each array a terminated C string for the sbyte* argument, and the
        // expected messages leave it out.
        byte[] json = Encoding.UTF8.GetBytes("{\"type\":\"send\"}\0");
        byte[] text = Encoding.UTF8.GetBytes("Grüße, 世界\0");
        // The zero and the 255 inside the payload check that Data is taken by length and not cut
        // at a zero byte.
        byte[] payload = { 1, 2, 0, 255 };
        fixed (byte* p = payload, j = json, t = text)
        {
            _GBytes* bytes = Module1.g_bytes_new(p, (ulong)payload.Length);
            Module1.OnScriptMessage(null, (sbyte*)j, bytes, (msclr.RefSlot*)&slot);
            // The GBytes is released before the assertions run, so received[0].Data must hold
            // bytes of its own.
            Module1.g_bytes_unref(bytes);
            // A null GBytes must give a null Data rather than an empty array.
            Module1.OnScriptMessage(null, (sbyte*)t, null, (msclr.RefSlot*)&slot);
        }
        Module1.FreeScriptHandle((msclr.RefSlot*)&slot);
        Assert.Equal("{\"type\":\"send\"}", received[0].Message);
        Assert.Equal(payload, received[0].Data);
        Assert.Equal("Grüße, 世界", received[1].Message);
        Assert.Null(received[1].Data);
    }

    [Fact]
    public void SessionDetachedCarriesTheReasonByNumber()
    {
        var session = new Session();
        object sender = null;
        SessionDetachReason reason = 0;
        session.Detached += (s, e) => { sender = s; reason = e.Reason; };
        long slot = Slot(session);
        Module1.OnSessionDetached(null, (FridaSessionDetachReason)3, null, (msclr.GuardSlot*)&slot);
        Module1.FreeSessionHandle((msclr.GuardSlot*)&slot);
        Assert.Same(session, sender);
        Assert.Equal(SessionDetachReason.ProcessTerminated, reason);
    }

    [Fact]
    public void ACallbackThroughAFreedSlotThrows()
    {
        long slot = Slot(new Device());
        Module1.FreeDeviceHandle((msclr.LockSlot*)&slot);
        // Freeing writes zero into the slot, and the callback below meets that zero.
        Assert.Equal(0, slot);
        msclr.LockSlot* freed = (msclr.LockSlot*)&slot;
        Assert.Throws<InvalidOperationException>(() => Module1.OnDeviceLost(null, freed));
    }

    [Fact]
    public void ASlotHoldingAnotherTypeThrows()
    {
        long slot = Slot(new Session());
        msclr.LockSlot* session = (msclr.LockSlot*)&slot;
        try
        {
            Assert.Throws<InvalidCastException>(() => Module1.OnDeviceLost(null, session));
        }
        finally
        {
            // The handle holds a Session, so it is freed with the session's free call. This runs
            // in finally, so a failed assertion still releases it.
            Module1.FreeSessionHandle((msclr.GuardSlot*)&slot);
        }
    }
}

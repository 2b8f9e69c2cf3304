/*
 * Exercises the static ByteBuffer store, which keeps bytes under string keys. The tests check that
 * stored bytes read back, that entries survive when a neighbour is removed, that the store grows
 * past its configured size, and that calls are ignored before Initialize.
 */
using System.Linq;
using Xunit;

public class ByteBufferTests
{
    static void Restart(int sizeInMegabytes)
    {
        // Clearing the flag lets Initialize run again after an earlier test, and SetSize comes
        // first so the new size is set when it does.
        ByteBuffer._isInited = false;
        ByteBuffer.SetSize(sizeInMegabytes);
        ByteBuffer.Initialize();
    }

    [Fact]
    public void BytesAddedReadBackAndRemovingClosesTheGap()
    {
        Restart(1);
        byte[] a = { 1, 2, 3 }, b = { 4, 5 }, c = { 6, 7, 8, 9 };
        ByteBuffer.AddBytes("gap/a", a);
        ByteBuffer.AddBytes("gap/b", b);
        ByteBuffer.AddBytes("gap/c", c);
        Assert.Equal(b, ByteBuffer.GetBytes("gap/b"));

        ByteBuffer.RemoveBytes("gap/b");

        Assert.False(ByteBuffer.HasBytes("gap/b"));
        Assert.Equal(a, ByteBuffer.GetBytes("gap/a"));
        Assert.Equal(c, ByteBuffer.GetBytes("gap/c"));
    }

    [Fact]
    public void GrowsWhenFull()
    {
        Restart(1);
        // 1536 KiB is half again the 1 MB set by Restart(1), so this add only succeeds if the
        // buffer grows.
        byte[] big = Enumerable.Range(0, 1536 * 1024).Select(i => (byte)i).ToArray();
        ByteBuffer.AddBytes("grow/big", big);
        Assert.Equal(big, ByteBuffer.GetBytes("grow/big"));
    }

    [Fact]
    public void NothingWorksBeforeInitialize()
    {
        ByteBuffer._isInited = false;
        // An add before Initialize is expected to be dropped, and Initialize afterwards must not
        // bring it back.
        ByteBuffer.AddBytes("early/a", new byte[] { 1 });
        Assert.False(ByteBuffer.HasBytes("early/a"));
        Assert.Null(ByteBuffer.GetBytes("early/a"));
        ByteBuffer.Initialize();
        Assert.False(ByteBuffer.HasBytes("early/a"));
    }
}

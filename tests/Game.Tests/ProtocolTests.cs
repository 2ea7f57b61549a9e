/*
 * Checks the framing that PostStream writes and reads, and the id packing in XUtil. One writer
 * frames a key and a JSON value. The same bytes are then read back whole, with the last byte
 * dropped, and across an EndRead. The second test packs four-character ids into ints and back.
 */
using System.Linq;
using Xunit;

/// <summary>The rules the net jobs rest on: the request and reply framing, the four-character ids.</summary>
public class ProtocolTests
{
    [Fact]
    public void PostStreamFramesStringsInOrderStopsAtTheEndOrATruncationAndReadsOnAfterEndRead()
    {
        PostStream write = new PostStream();
        write.BeginWrite(true);
        write.Write("json", "{\"名\":1}");
        write.EndWrite();
        // The frame opens with the key's byte count, 4 for "json", as four bytes with the high
        // byte first.
        Assert.Equal(new byte[] { 0, 0, 0, 4 }, write.BYTES.Take(4));

        PostStream read = new PostStream();
        read.BeginRead(true, write.BYTES);
        string key = string.Empty, value = string.Empty, more = "none";
        Assert.True(read.ReadString(ref key));
        Assert.True(read.ReadString(ref value));
        Assert.Equal("json", key);
        Assert.Equal("{\"名\":1}", value);
        // Past the last string the read fails and leaves the ref argument as it was, so "none"
        // stays.
        Assert.False(read.ReadString(ref more));
        Assert.Equal("none", more);

        read.BeginRead(true, write.BYTES.Take(write.BYTES.Length - 1).ToArray());
        Assert.True(read.ReadString(ref key));
        // With one byte dropped the key still reads, but the cut value does not.
        Assert.False(read.ReadString(ref more));

        // The error ack read, reading ended, and the reply behind it still read (NetRenameNickName).
        read.BeginRead(true, write.BYTES);
        Assert.True(read.ReadString(ref key));
        read.EndRead();
        Assert.True(read.ReadString(ref more));
        Assert.Equal("{\"名\":1}", more);
    }

    [Fact]
    public void FourCharacterIdsPackIntoOneIntAndBackAndAnythingElseIsZero()
    {
        Assert.Equal(0x55413031, XUtil.IDStrToInt("UA01"));
        Assert.Equal("SB02", XUtil.IDIntToStr(XUtil.IDStrToInt("SB02")));
        // Three characters, four Chinese characters and null each give 0 rather than a partial id.
        Assert.Equal(0, XUtil.IDStrToInt("UA1"));
        Assert.Equal(0, XUtil.IDStrToInt("赵云赵云"));
        Assert.Equal(0, XUtil.IDStrToInt(null));
    }
}

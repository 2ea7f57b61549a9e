using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// The body of a request to the game's server and the reply read back, both a run of strings:
/// each is its byte length in four bytes (in network order when bigEndian) followed by its UTF-8
/// bytes. A request is key and value pairs; a reply is the strings in the order the server wrote
/// them. The server stand-in frames its side with this class too.
/// </summary>
public class PostStream
{
    public Hashtable m_headers = new Hashtable();
    private MemoryStream m_writeStream;
    private byte[] m_bytes = new byte[0];
    private int m_readPos;
    private bool m_bigEndian;

    public PostStream()
    {
        m_headers["Content-Type"] = "application/octet-stream";
    }

    public byte[] BYTES
    {
        get { return m_bytes; }
    }

    public void BeginWrite(bool bigEndian)
    {
        m_bigEndian = bigEndian;
        m_writeStream = new MemoryStream();
    }

    public void Write(string key, string value)
    {
        WriteString(key);
        WriteString(value);
    }

    public void WriteString(string value)
    {
        byte[] data = Encoding.UTF8.GetBytes(value ?? string.Empty);
        byte[] length = BitConverter.GetBytes(data.Length);
        if (m_bigEndian == BitConverter.IsLittleEndian)
        {
            Array.Reverse(length);
        }
        m_writeStream.Write(length, 0, 4);
        m_writeStream.Write(data, 0, data.Length);
    }

    public void EndWrite()
    {
        m_bytes = m_writeStream.ToArray();
        m_writeStream = null;
    }

    public void BeginRead(bool bigEndian, byte[] bytes)
    {
        m_bigEndian = bigEndian;
        m_bytes = bytes ?? new byte[0];
        m_readPos = 0;
    }

    /// <summary>
    /// The next string; false, with value unchanged, when none is left.
    /// </summary>
    public bool ReadString(ref string value)
    {
        if (m_readPos + 4 > m_bytes.Length)
        {
            return false;
        }
        byte[] length = new byte[4];
        Array.Copy(m_bytes, m_readPos, length, 0, 4);
        if (m_bigEndian == BitConverter.IsLittleEndian)
        {
            Array.Reverse(length);
        }
        int count = BitConverter.ToInt32(length, 0);
        if (count < 0 || m_readPos + 4 + count > m_bytes.Length)
        {
            return false;
        }
        value = Encoding.UTF8.GetString(m_bytes, m_readPos + 4, count);
        m_readPos += 4 + count;
        return true;
    }

    /// <summary>
    /// Reading holds nothing to release, so the strings after the read position stay readable:
    /// callers end reading after the error ack and still read the reply behind it.
    /// </summary>
    public void EndRead()
    {
    }
}

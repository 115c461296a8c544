// A tiny DICOM Part 10 writer for the tests: the 128-byte preamble, "DICM", the file meta group with its transfer
// syntax, a few text tags, rows, columns, bits allocated and 16-bit pixels, in explicit VR little endian.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

static class DicomWriter
{
    const string ExplicitLittleEndian = "1.2.840.10008.1.2.1";

    /// <summary>Writes a slice; each text tag is (tag, VR, value), e.g. (0x00100010, "PN", "Doe^Jane").</summary>
    public static void Write(string path, int width, int height, ushort[] pixels, params (uint tag, string vr, string value)[] texts)
    {
        var body = new SortedDictionary<uint, byte[]>();
        foreach (var t in texts) body[t.tag] = Element(t.tag, t.vr, Text(t.vr, t.value));
        body[0x00280010] = Element(0x00280010, "US", BitConverter.GetBytes((ushort)height));
        body[0x00280011] = Element(0x00280011, "US", BitConverter.GetBytes((ushort)width));
        body[0x00280100] = Element(0x00280100, "US", BitConverter.GetBytes((ushort)16));
        body[0x7FE00010] = Element(0x7FE00010, "OW", pixels.SelectMany(BitConverter.GetBytes).ToArray());

        using (var file = new BinaryWriter(File.Create(path)))
        {
            file.Write(new byte[128]);
            file.Write(Encoding.ASCII.GetBytes("DICM"));
            file.Write(Element(0x00020010, "UI", Text("UI", ExplicitLittleEndian)));
            foreach (byte[] element in body.Values) file.Write(element);
        }
    }

    // Values have even lengths: UIDs are padded with a zero byte, other texts with a space.
    static byte[] Text(string vr, string value)
    {
        if (value.Length % 2 == 1) value += vr == "UI" ? "\0" : " ";
        return Encoding.ASCII.GetBytes(value);
    }

    static byte[] Element(uint tag, string vr, byte[] value)
    {
        var bytes = new List<byte>();
        bytes.AddRange(BitConverter.GetBytes((ushort)(tag >> 16)));
        bytes.AddRange(BitConverter.GetBytes((ushort)tag));
        bytes.AddRange(Encoding.ASCII.GetBytes(vr));
        if (vr == "OB" || vr == "OW" || vr == "SQ" || vr == "UN" || vr == "UT")
        {
            bytes.AddRange(new byte[2]);
            bytes.AddRange(BitConverter.GetBytes((uint)value.Length));
        }
        else bytes.AddRange(BitConverter.GetBytes((ushort)value.Length));
        bytes.AddRange(value);
        return bytes.ToArray();
    }
}

// Stand-in for the CodeProject DicomDecoder (Amarnath S.): reads a DICOM Part 10 file's header tags and 16-bit pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class DicomDecoder
{
    const string ImplicitLittleEndian = "1.2.840.10008.1.2";
    const string ExplicitBigEndian = "1.2.840.10008.1.2.2";
    const uint UndefinedLength = 0xFFFFFFFF;

    // Descriptions of the tags the project reads, and of those the decoder itself needs; other tags are "Unknown".
    static readonly Dictionary<uint, KeyValuePair<string, string>> Dictionary = new Dictionary<uint, KeyValuePair<string, string>>
    {
        { 0x00020010, Entry("UI", "Transfer Syntax UID") },
        { 0x00080020, Entry("DA", "Study Date") },
        { 0x00080030, Entry("TM", "Study Time") },
        { 0x00080060, Entry("CS", "Modality") },
        { 0x00080070, Entry("LO", "Manufacturer") },
        { 0x00080080, Entry("LO", "Institution Name") },
        { 0x00080090, Entry("PN", "Referring Physician's Name") },
        { 0x00100010, Entry("PN", "Patient's Name") },
        { 0x00100020, Entry("LO", "Patient ID") },
        { 0x00100030, Entry("DA", "Patient's Birth Date") },
        { 0x00100040, Entry("CS", "Patient's Sex") },
        { 0x00180050, Entry("DS", "Slice Thickness") },
        { 0x00185100, Entry("CS", "Patient Position") },
        { 0x00200013, Entry("IS", "Instance Number") },
        { 0x00280002, Entry("US", "Samples per Pixel") },
        { 0x00280004, Entry("CS", "Photometric Interpretation") },
        { 0x00280010, Entry("US", "Rows") },
        { 0x00280011, Entry("US", "Columns") },
        { 0x00280030, Entry("DS", "Pixel Spacing") },
        { 0x00280100, Entry("US", "Bits Allocated") },
        { 0x00280101, Entry("US", "Bits Stored") },
        { 0x00280103, Entry("US", "Pixel Representation") },
        { 0x00281050, Entry("DS", "Window Center") },
        { 0x00281051, Entry("DS", "Window Width") },
        { 0x7FE00010, Entry("OW", "Pixel Data") },
    };

    static readonly HashSet<string> LongVRs = new HashSet<string> { "OB", "OD", "OF", "OL", "OV", "OW", "SQ", "SV", "UC", "UN", "UR", "UT", "UV" };
    static readonly HashSet<string> TextVRs = new HashSet<string> { "AE", "AS", "CS", "DA", "DS", "DT", "IS", "LO", "LT", "PN", "SH", "ST", "TM", "UC", "UI", "UR", "UT" };

    public bool dicmFound;
    public int width;
    public int height;
    public int bitsAllocated;
    public Dictionary<string, string> tagLookup = new Dictionary<string, string>();

    string fileName;
    byte[] data;
    int position;
    bool explicitVR = true;
    int pixelRepresentation;
    int samplesPerPixel = 1;
    List<ushort> pixels16 = new List<ushort>();

    public string DicomFileName
    {
        get { return fileName; }
        set
        {
            fileName = value;
            Read();
        }
    }

    public void GetPixels16(ref List<ushort> pixels)
    {
        pixels = new List<ushort>(pixels16);
    }

    static KeyValuePair<string, string> Entry(string vr, string description) { return new KeyValuePair<string, string>(vr, description); }

    void Read()
    {
        dicmFound = false;
        width = height = bitsAllocated = pixelRepresentation = 0;
        samplesPerPixel = 1;
        explicitVR = true;
        tagLookup.Clear();
        pixels16.Clear();
        data = File.ReadAllBytes(fileName);
        // 128-byte preamble, then "DICM", then the file meta group in explicit VR little endian.
        if (data.Length < 132 || Encoding.ASCII.GetString(data, 128, 4) != "DICM") return;
        dicmFound = true;
        position = 132;
        string transferSyntax = "";
        uint tag; string vr; uint length;
        // A file cut short keeps what was read before the cut.
        while (position + 4 <= data.Length && BitConverter.ToUInt16(data, position) == 0x0002)
        {
            if (!ReadHeader(out tag, out vr, out length) || position + length > data.Length) return;
            if (tag == 0x00020010) transferSyntax = Text(position, (int)length);
            Record(tag, vr, length);
        }
        // A big-endian file stops here after only the meta group, so width, height and the pixel
        // list stay zero and empty. The CodeProject decoder instead switches its byte order and
        // goes on reading such a file.
        if (transferSyntax == ExplicitBigEndian)
        {
            UnityEngine.Debug.LogWarning("DicomDecoder: big endian transfer syntax is not read: " + fileName);
            return;
        }
        explicitVR = transferSyntax != ImplicitLittleEndian;
        while (ReadHeader(out tag, out vr, out length))
        {
            if (length == UndefinedLength) { SkipUndefinedLength(); continue; }
            if (position + length > data.Length) return;
            if (tag == 0x7FE00010) ReadPixels(length);
            else Record(tag, vr, length);
        }
    }

    // Reads a tag, its VR (explicit, or from the dictionary when implicit) and its length; position is left at the value.
    // False at the end of the data.
    bool ReadHeader(out uint tag, out string vr, out uint length)
    {
        tag = length = 0;
        vr = "";
        if (position + 8 > data.Length) return false;
        ushort group = BitConverter.ToUInt16(data, position);
        ushort element = BitConverter.ToUInt16(data, position + 2);
        tag = (uint)group << 16 | element;
        position += 4;
        bool explicitHere = (explicitVR || group == 0x0002) && group != 0xFFFE;
        if (!explicitHere)
        {
            KeyValuePair<string, string> entry;
            vr = group == 0xFFFE ? "" : Dictionary.TryGetValue(tag, out entry) ? entry.Key : "UN";
            length = BitConverter.ToUInt32(data, position);
            position += 4;
            return true;
        }
        vr = Encoding.ASCII.GetString(data, position, 2);
        if (LongVRs.Contains(vr))
        {
            if (position + 8 > data.Length) return false;
            length = BitConverter.ToUInt32(data, position + 4);
            position += 8;
        }
        else
        {
            length = BitConverter.ToUInt16(data, position + 2);
            position += 4;
        }
        return true;
    }

    // Skips a sequence or encapsulated data of undefined length: items up to the sequence delimiter, nested ones too.
    void SkipUndefinedLength()
    {
        uint tag; string vr; uint length;
        while (ReadHeader(out tag, out vr, out length))
        {
            if (tag == 0xFFFEE0DD || tag == 0xFFFEE00D) return;
            if (length == UndefinedLength) SkipUndefinedLength();
            else position = (int)Math.Min((long)position + length, data.Length);
        }
    }

    void Record(uint tag, string vr, uint length)
    {
        int start = position;
        position += (int)length;
        int number = length >= 2 ? BitConverter.ToUInt16(data, start) : 0;
        if (tag == 0x00280010) height = number;
        else if (tag == 0x00280011) width = number;
        else if (tag == 0x00280100) bitsAllocated = number;
        else if (tag == 0x00280103) pixelRepresentation = number;
        else if (tag == 0x00280002) samplesPerPixel = number;
        string value = Value(vr, start, (int)length);
        if (value == null) return;
        KeyValuePair<string, string> entry;
        // Only the few tags in this stub's dictionary get a description. The CodeProject decoder
        // carries a full DICOM dictionary, so tags shown as "Unknown" here are mostly named there.
        string description = Dictionary.TryGetValue(tag, out entry) ? entry.Value : "Unknown";
        // "Description: value", with any ':' taken out of the value so that the text splits into exactly two parts.
        tagLookup[tag.ToString("X8")] = description + ": " + value.Replace(":", "");
    }

    string Value(string vr, int start, int length)
    {
        if (TextVRs.Contains(vr)) return Text(start, length);
        var parts = new List<string>();
        switch (vr)
        {
            case "US": for (int i = 0; i + 2 <= length; i += 2) parts.Add(BitConverter.ToUInt16(data, start + i).ToString()); break;
            case "SS": for (int i = 0; i + 2 <= length; i += 2) parts.Add(BitConverter.ToInt16(data, start + i).ToString()); break;
            case "UL": for (int i = 0; i + 4 <= length; i += 4) parts.Add(BitConverter.ToUInt32(data, start + i).ToString()); break;
            case "SL": for (int i = 0; i + 4 <= length; i += 4) parts.Add(BitConverter.ToInt32(data, start + i).ToString()); break;
            case "FL": for (int i = 0; i + 4 <= length; i += 4) parts.Add(BitConverter.ToSingle(data, start + i).ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
            case "FD": for (int i = 0; i + 8 <= length; i += 8) parts.Add(BitConverter.ToDouble(data, start + i).ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
            case "UN":
                string text = Text(start, length);
                foreach (char c in text) if (c < 32 || c > 126) return null;
                return text;
            default: return null;
        }
        return string.Join("\\", parts);
    }

    string Text(int start, int length)
    {
        return Encoding.ASCII.GetString(data, start, Math.Min(length, data.Length - start)).TrimEnd('\0', ' ');
    }

    // Uncompressed 16-bit samples. Signed pixels (pixel representation 1) are shifted by +32768 so that the whole signed range
    // maps in order onto 0..65535, as the CodeProject viewer does.
    void ReadPixels(uint length)
    {
        int start = position;
        position += (int)length;
        // This stub keeps only 16-bit samples, so 8-bit and RGB images leave the pixel list empty.
        // The CodeProject decoder also reads those images into its 8-bit and 24-bit pixel lists.
        if (bitsAllocated != 16) return;
        int count = Math.Min((int)length / 2, width * height * samplesPerPixel);
        for (int i = 0; i < count; i++)
        {
            int offset = start + 2 * i;
            pixels16.Add(pixelRepresentation == 1 ? (ushort)(BitConverter.ToInt16(data, offset) + 32768) : BitConverter.ToUInt16(data, offset));
        }
    }
}

using System.IO;

/// <summary>
/// Writes a small data file: the parts in the reader's order, each with the fields that the version
/// gates, and three top-level objects of kinds 0, 1 and 2 (ids firstId, +1, +2). The kind-2 object
/// holds a nested object (id 900) and one chunk of each layout; its last chunk ends in 0x5C.
/// </summary>
internal static class DataFile
{
    public static string Write(string path, float version, ushort firstId)
    {
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(version);

            // FileHeader
            for (var i = 0; i < 364; i++)
            {
                w.Write((uint)i);
            }

            for (var i = 0; i < 5; i++)
            {
                Text(w, "sec" + i);
            }

            Text(w, "hdr-title");
            Text(w, "hdr-sub");
            for (var i = 1; i <= (version > 3.9f ? 12 : 9); i++)
            {
                w.Write((ushort)1);
                Text(w, "blk-" + i);
            }

            // Document: 88 bytes of fixed fields, the gated blocks, then one trailing record
            w.Write(new byte[88]);
            if (version > 6.1)
            {
                w.Write((byte)0x7E);
                w.Write(new byte[99]);
            }

            if (version > 5.1)
            {
                w.Write(0x1234);
                w.Write(1);
                Text(w, "doc-name");
                Text(w, "doc-label");
                Text(w, "doc-foot");
                w.Write(new byte[100]);
                for (var i = 0; i < 5; i++)
                {
                    w.Write((byte)i);
                    Text(w, "src" + i);
                    Text(w, "dst" + i);
                }
            }

            w.Write((byte)1);
            Text(w, "trail-src");
            Text(w, "trail-dst");

            // EntryTable
            w.Write(0x0BADF00D);
            w.Write((ushort)1);
            w.Write((ushort)0xCAFE);
            w.Write(new byte[15]);
            w.Write((ushort)1);
            Text(w, "table-foot");

            // ItemList
            w.Write(1);
            Text(w, "rs-head");
            w.Write((byte)1);
            Text(w, "rs-item");

            // StringListSection
            Text(w, "sls-title");
            w.Write((byte)1);
            Text(w, "sls-name");
            w.Write((byte)0);
            w.Write((byte)0);
            w.Write((byte)1);
            w.Write((ushort)0xBEEF);

            // ItemSection
            w.Write((ushort)7);
            w.Write((ushort)1);
            w.Write((ushort)0xD00D);
            w.Write(new byte[15]);
            w.Write((byte)0);
            w.Write((byte)0);

            // ObjectGroup
            w.Write((ushort)3);
            Object(w, version, firstId, 0);
            Object(w, version, (ushort)(firstId + 1), 1);
            Object(w, version, (ushort)(firstId + 2), 2);
        }

        return path;
    }

    private static void Object(BinaryWriter w, float version, ushort id, byte kind)
    {
        w.Write(kind);
        if (version > 3)
        {
            w.Write(new byte[] { 1, 2, 3, 4, 5 });
            w.Write(id);
        }

        w.Write((ushort)7); // Name
        w.Write((ushort)(kind == 2 ? 4 : 3)); // Target: an outlet for kind 1, a doc for kind 2
        w.Write((ushort)2); // Source, a doc
        w.Write((ushort)1); // Link, an outlet
        Text(w, "size" + id);
        w.Write((byte)0); // Width
        if (version > 3)
        {
            w.Write((byte)0); // Height
        }

        w.Write(new byte[10]); // Depth, Mode, Offset, Length, Scale, Table, Stride, Bias, Range
        w.Write((ushort)0); // Tag
        w.Write((ushort)1);
        w.Write(131077u);
        w.Write((ushort)2); // Data
        w.Write((ushort)1);
        w.Write((ushort)0x99);
        if (kind == 1)
        {
            w.Write((ushort)3);
            w.Write((byte)0x5A);
        }

        if (kind == 2)
        {
            w.Write(new byte[7]); // Title, Subtitle, Minimum, Maximum, Unit
            if (version > 3.1)
            {
                w.Write((byte)0); // Extra
            }

            if (version > 5.1)
            {
                w.Write((ushort)0); // Level
            }

            w.Write((ushort)1);
            Object(w, version, 900, 0);
            w.Write((ushort)2);
            w.Write((byte)1);
            w.Write((ushort)0xA1);
            w.Write(new byte[7]);
            w.Write((byte)0);
            w.Write((ushort)1);
            w.Write((ushort)0x77);
            Text(w, "chunk-tail");
            w.Write(new byte[6]);
            w.Write((byte)0x5C);
            if (version > 5.1)
            {
                Text(w, "sec-footer");
                w.Write((byte)0);
                w.Write((byte)0);
            }
        }
    }

    private static void Text(BinaryWriter w, string text)
    {
        w.Write((byte)text.Length);
        w.Write(text.ToCharArray());
    }
}

/*
 * Decodes one variable-length object record from a binary stream and renders it as text. The
 * constructor builds the version-dependent Headers list and then calls ReadObject, so building an
 * instance consumes the record's bytes at once. ReadObject reads Kind, Description, every header
 * field, the key list, Data and the index list, then any kind-specific payload, writing most
 * values to Dump as it goes. ObjectText replays the same layout as text and looks up some header
 * values in the two name tables given to the constructor. A kind 2 record holds a SectionGroup,
 * whose ObjectGroup can hold further ObjectEntry records, so reading and rendering can recurse.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One object record. The Headers list fixes the order of the common fields, and Kind selects the
/// extra payload (1: Primary/Secondary, 2: a nested SectionGroup).
/// </summary>
internal sealed class ObjectEntry
{
    /// <summary>
    /// Read as a raw 16-bit word, so at most 65535 keys, and it bounds the key loops in both
    /// ReadObject and ObjectText.
    /// </summary>
    public ushort KeyCount;

    public ushort IndexCount;

    public ValueField Primary;

    public IntegerField Secondary;

    public SectionGroup Nested;

    /// <summary>
    /// The two name tables are only stored here. ObjectText uses them for lookups, and a kind 2
    /// record passes them on to its nested SectionGroup.
    /// </summary>
    private NameTable outlet;

    private NameTable doc;

    public IntegerField Kind = new IntegerField(StringResolver.Resolve(-1133822702));

    /// <summary>
    /// Four names, indexed directly by the Kind value, so only kinds 0 to 3 can be rendered.
    /// </summary>
    public string[] KindNames = { StringResolver.Resolve(-1133817988), StringResolver.Resolve(-1133818041), StringResolver.Resolve(-1133829577), StringResolver.Resolve(-1133818038)};

    public DescriptionField Description = new DescriptionField();

    public CountField Id = new CountField(StringResolver.Resolve(-1133818024));

    public CountField Name = new CountField(StringResolver.Resolve(-1133825671));

    public CountField Target = new CountField(StringResolver.Resolve(-1133818067));

    public CountField Source = new CountField(StringResolver.Resolve(-1133822966));

    public CountField Link = new CountField(StringResolver.Resolve(-1133818061));

    public TailRecord Size = new TailRecord(StringResolver.Resolve(-1133829462));

    public IntegerField Width = new IntegerField(StringResolver.Resolve(-1133818111));

    public IntegerField Height = new IntegerField(StringResolver.Resolve(-1133818089));

    public IntegerField Depth = new IntegerField(StringResolver.Resolve(-1133833521));

    public CountField Mode = new CountField(StringResolver.Resolve(-1133818086));

    public IntegerField Offset = new IntegerField(StringResolver.Resolve(-1133817874));

    public IntegerField Length = new IntegerField(StringResolver.Resolve(-1133817871));

    public IntegerField Scale = new IntegerField(StringResolver.Resolve(-1133817913));

    public TableField Table = new TableField(StringResolver.Resolve(-1133817910));

    public IntegerField Stride = new IntegerField(StringResolver.Resolve(-1133817891));

    public IntegerField Bias = new IntegerField(StringResolver.Resolve(-1133822641));

    public IntegerField Range = new IntegerField(StringResolver.Resolve(-1133817951));

    public CountField Tag = new CountField(StringResolver.Resolve(-1133817931));

    public List<ulong> Keys = new List<ulong>();

    public ValueField Data = new ValueField(StringResolver.Resolve(-1133817928));

    public List<ushort> Indexes = new List<ushort>();

    public List<ILogItem> Items = new List<ILogItem>();

    /// <summary>
    /// Holds references to the same field objects as the named fields, so reading through this list
    /// fills Id, Name and the rest. ObjectText also relies on reference equality against Target,
    /// Source and Link.
    /// </summary>
    public List<ILogItem> Headers = new List<ILogItem>();

    public ObjectEntry(BinaryReader binaryReader, float version, NameTable dtOutlet, NameTable dtDoc)
    {
        this.outlet = dtOutlet;
        this.doc = dtDoc;
        // Id and Height exist only when the version is above 3. Building Headers conditionally
        // keeps ReadObject a plain loop over the stream layout.
        if (version > 3f)
        {
            this.Headers.Add(this.Id);
        }

        this.Headers.Add(this.Name);
        this.Headers.Add(this.Target);
        this.Headers.Add(this.Source);
        this.Headers.Add(this.Link);
        this.Headers.Add(this.Size);
        this.Headers.Add(this.Width);
        if (version > 3f)
        {
            this.Headers.Add(this.Height);
        }

        this.Headers.Add(this.Depth);
        this.Headers.Add(this.Mode);
        this.Headers.Add(this.Offset);
        this.Headers.Add(this.Length);
        this.Headers.Add(this.Scale);
        this.Headers.Add(this.Table);
        this.Headers.Add(this.Stride);
        this.Headers.Add(this.Bias);
        this.Headers.Add(this.Range);
        this.Headers.Add(this.Tag);

        // Headers must be complete before this call, because ReadObject reads exactly the fields
        // in the list.
        this.ReadObject(binaryReader, version);
    }

    public void ReadObject(BinaryReader binaryReader, float version)
    {
        // Description is present only above version 3. For older streams it is still written to
        // the dump without having been read.
        this.Kind.ReadValue(binaryReader, version);
        Dump.Write(this.Kind.log());
        if (version > 3f)
        {
            this.Description.ReadFields(binaryReader, version);
        }

        Dump.Write(this.Description.Describe());
        // 18 fields are read when the version is above 3 and 16 otherwise, since Id and Height are
        // left out.
        for (var i = 0; i < this.Headers.Count; i++)
        {
            this.Headers[i].ReadValue(binaryReader, version);
            Dump.Write(this.Headers[i].log());
        }

        // KeyCount and IndexCount are raw 16-bit counts read directly, not through a field object.
        // Each key is stored as 4 bytes.
        this.KeyCount = binaryReader.ReadUInt16();
        Dump.Write(StringResolver.Resolve(-1133817969) + this.KeyCount.ToString());

        for (var j = 0; j < this.KeyCount; j++)
        {
            // Each 32-bit key is widened to ulong, so its upper 32 bits are always zero and
            // ObjectText's two 16-bit halves cover the whole value.
            this.Keys.Add(binaryReader.ReadUInt32());
            Dump.Write(
                StringResolver.Resolve(-1133817955) + j.ToString()
                + StringResolver.Resolve(-1133819805) + this.Keys[j].ToString());
        }

        this.Data.ReadValue(binaryReader, version);
        Dump.Write(this.Data.log());

        // Unlike the keys, the index values are not written to Dump while they are read.
        this.IndexCount = binaryReader.ReadUInt16();
        for (var k = 0; k < this.IndexCount; k++)
        {
            this.Indexes.Add(binaryReader.ReadUInt16());
        }

        // Only kinds 1 and 2 carry extra data. Any other kind leaves Primary, Secondary and Nested
        // null.
        if (this.Kind.GetValue() == 1ul)
        {
            this.Primary = new ValueField(StringResolver.Resolve(-1133819788));
            this.Secondary = new IntegerField(StringResolver.Resolve(-1133819781));
            this.Primary.ReadValue(binaryReader, version);
            this.Secondary.ReadValue(binaryReader, version);
        }

        // Kind 1 and kind 2 exclude each other, so at most one payload is read and it always comes
        // last in the record.
        if (this.Kind.GetValue() == 2ul)
        {
            // Reads a whole section inline from the same reader and continues at the byte after
            // it, with the same name tables.
            this.Nested = new SectionGroup(binaryReader, version, this.outlet, this.doc);
        }
    }

    /// <summary>
    /// Indexes KindNames with the raw Kind value, so a Kind of 4 or more throws here.
    /// </summary>
    public string ObjectText()
    {
        var trc = StringResolver.Resolve(-1133819832);
        trc = trc + this.Kind.log() + StringResolver.Resolve(-1133818861) + this.KindNames[this.Kind.GetValue()]
              + StringResolver.Resolve(-1133819813);
        trc = trc + this.Description.Describe() + System.Environment.NewLine;
        for (var i = 0; i < this.Headers.Count; i++)
        {
            trc += this.Headers[i].log();
            // Target is resolved against the outlet table for kind 1 and the doc table for kind 2.
            // Other kinds get no name.
            if (this.Headers[i] == this.Target)
            {
                if (this.Kind.GetValue() == 1ul)
                {
                    // Only the low 16 bits of Target are used as the lookup key, so a value of
                    // 65536 looks up name 0.
                    trc += StringResolver.Resolve(-1133826623) + this.outlet.GetName((ushort)this.Target.GetValue());
                }

                if (this.Kind.GetValue() == 2ul)
                {
                    trc += StringResolver.Resolve(-1133826623) + this.doc.GetName((ushort)this.Target.GetValue());
                }
            }

            // Source is always looked up in the doc table and Link in the outlet table, whatever
            // the kind.
            if (this.Headers[i] == this.Source)
            {
                trc += StringResolver.Resolve(-1133826623) + this.doc.GetName((ushort)this.Source.GetValue());
            }

            if (this.Headers[i] == this.Link)
            {
                trc += StringResolver.Resolve(-1133826623) + this.outlet.GetName((ushort)this.Link.GetValue());
            }

            trc += System.Environment.NewLine;
        }

        trc = trc + StringResolver.Resolve(-1133819859) + this.KeyCount.ToString() + StringResolver.Resolve(-1133818328);

        for (var j = 0; j < this.KeyCount; j++)
        {
            // A key packs a day count in bits 16–31 and a small number in bits 0–15. For example,
            // key 131077 = 2·65536 + 5 gives days 2 (1900-01-01 from the 1899-12-30 origin) and
            // low 5.
            var low = (ushort)(this.Keys[j] & 65535UL);
            var days = (ushort)((this.Keys[j] >> 16) & 65535UL);
            // Day 0 is this origin, so the largest 16-bit day count, 65535, gives a date in 2079.
            var origin = new System.DateTime(1899, 12, 30);
            var date = origin.AddDays(days);
            // ToShortDateString follows the current culture, so the date text differs from one
            // machine locale to another.
            var line = string.Format(
                StringResolver.Resolve(-1133819844),
                this.Keys[j],
                date.ToShortDateString(),
                low);
            trc = trc + line + StringResolver.Resolve(-1133826623);
        }

        trc = trc + "\r\n" + this.Data.log() + StringResolver.Resolve(-1133819883) + this.IndexCount.ToString()
              + StringResolver.Resolve(-1133818328);
        for (var k = 0; k < this.IndexCount; k++)
        {
            trc = trc + this.Indexes[k].ToString() + StringResolver.Resolve(-1133826623);
        }

        trc += System.Environment.NewLine;
        // Primary and Secondary are non-null only for kind 1, and this check uses the same
        // condition as ReadObject, so the calls below are never made on null fields.
        if (this.Kind.GetValue() == 1ul)
        {
            trc = trc + this.Primary.log() + System.Environment.NewLine;
            trc = trc + this.Secondary.log() + System.Environment.NewLine;
        }

        if (this.Kind.GetValue() == 2ul)
        {
            // Renders the nested section with its own layout, which may in turn render further
            // object entries.
            trc = trc + this.Nested.SectionText() + System.Environment.NewLine;
        }

        trc += StringResolver.Resolve(-1133819674);
        return trc;
    }
}

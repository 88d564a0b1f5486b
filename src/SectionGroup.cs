/*
 * Reads a versioned section from a binary stream, dumping each field's log text right after
 * reading it, and can render the section as text afterwards. The read order is title, subtitle,
 * minimum, maximum, unit, the version-gated extra and level, a nested object group, a counted list
 * of chunks, and a trailer read only above version 5.1. SectionText emits the same fields but puts
 * the chunks before the object group. It also logs fields that were skipped for the given version.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A section that is read inline, either nested inside an object entry of kind 2 or on its own.
/// Which fields are present depends on the format version.
/// </summary>
internal sealed class SectionGroup
{
    public ObjectGroup Groups;

    public IntegerField Title = new IntegerField(StringResolver.Resolve(-1133818349));

    public IntegerField Subtitle = new IntegerField(StringResolver.Resolve(-1133818131));

    public ValueField Minimum = new ValueField(StringResolver.Resolve(-1133818127));

    public ValueField Maximum = new ValueField(StringResolver.Resolve(-1133818169));

    public IntegerField Unit = new IntegerField(StringResolver.Resolve(-1133818160));

    public IntegerField Extra = new IntegerField(StringResolver.Resolve(-1133818202));

    public CountField Level = new CountField(StringResolver.Resolve(-1133818192));

    public CountField ChunkCount = new CountField(StringResolver.Resolve(-1133818227));

    public List<ChunkSection> Chunks = new List<ChunkSection>();

    public TailRecord Footer = new TailRecord(StringResolver.Resolve(-1133818215)); // if version > 5.1

    public IntegerField Version = new IntegerField(StringResolver.Resolve(-1133824137)); // if version > 5.1

    public IntegerField Revision = new IntegerField(StringResolver.Resolve(-1133818002)); // if version > 5.1

    private NameTable outlet;

    private NameTable doc;

    public SectionGroup(BinaryReader binaryReader, float version, NameTable dtOutlet, NameTable dtDoc)
    {
        this.outlet = dtOutlet;
        this.doc = dtDoc;
        // The nested group gets no progress listener, so reading it reports nothing.
        this.Groups = new ObjectGroup(StringResolver.Resolve(-1133833386), this.outlet, this.doc, null);
        this.ReadSection(binaryReader, version);
    }

    public void ReadSection(BinaryReader binaryReader, float version)
    {
        this.Title.ReadValue(binaryReader, version);
        Dump.WriteAt(this.Title.log(), binaryReader);
        this.Subtitle.ReadValue(binaryReader, version);
        Dump.WriteAt(this.Subtitle.log(), binaryReader);
        this.Minimum.ReadValue(binaryReader, version);
        Dump.WriteAt(this.Minimum.log(), binaryReader);
        this.Maximum.ReadValue(binaryReader, version);
        Dump.WriteAt(this.Maximum.log(), binaryReader);
        this.Unit.ReadValue(binaryReader, version);
        Dump.WriteAt(this.Unit.log(), binaryReader);

        // The float version is compared with a double literal, and 3.1f widens to about 3.0999999.
        // A version of exactly 3.1 therefore skips Extra, as does 3.0, while 4.0 reads it.
        if (version > 3.1)
        {
            this.Extra.ReadValue(binaryReader, version);
        }

        // Extra is dumped whether or not it was read, so older versions log its initial state.
        Dump.WriteAt(this.Extra.log(), binaryReader);

        if (version > 5.1)
        {
            this.Level.ReadValue(binaryReader, version);
        }

        Dump.WriteAt(this.Level.log(), binaryReader);
        this.Groups.ReadValue(binaryReader, version);
        Dump.WriteAt(this.Groups.log(), binaryReader);
        this.ChunkCount.ReadValue(binaryReader, version);
        Dump.WriteAt(this.ChunkCount.log(), binaryReader);

        // Each chunk is dumped as soon as it is read, so chunk text appears in the dump in stream
        // order between the group and the trailer.
        for (var i = 0; i < (int)this.ChunkCount.GetValue(); i++)
        {
            this.Chunks.Add(new ChunkSection(binaryReader, version));
            Dump.WriteAt(this.Chunks[i].ChunkText(), binaryReader);
        }

        // The same widening applies here: 5.1f compares below 5.1, so only versions above it read
        // the footer, version and revision fields.
        if (version > 5.1)
        {
            this.Footer.ReadValue(binaryReader, version);
            Dump.WriteAt(this.Footer.log(), binaryReader);
            this.Version.ReadValue(binaryReader, version);
            Dump.WriteAt(this.Version.log(), binaryReader);
            this.Revision.ReadValue(binaryReader, version);
            Dump.WriteAt(this.Revision.log(), binaryReader);
        }
    }

    public string SectionText()
    {
        var trc = this.Title.log() + "\r\n" + this.Subtitle.log() + "\r\n" + this.Minimum.log()
                  + "\r\n" + this.Maximum.log() + "\r\n";
        trc = trc + this.Unit.log() + "\r\n" + this.Extra.log() + "\r\n" + this.Level.log()
              + "\r\n" + this.ChunkCount.log() + "\r\n";
        for (var i = 0; i < (int)this.ChunkCount.GetValue(); i++)
        {
            trc = trc + this.Chunks[i].ChunkText() + "\r\n";
        }

        // Groups is emitted after the chunks here, although the stream carries it before them.
        trc = trc + this.Groups.log() + "\r\n";
        trc = trc + this.Footer.log() + "\r\n" + this.Version.log() + "\r\n" + this.Revision.log();
        return trc;
    }
}

/*
 * Parses one fixed-layout chunk from a binary stream and renders it as text. ReadChunk reads
 * Header first, and its value picks one of two branches: it creates either Alternate, or the
 * Count, Values and Tail trio. The four trailing fields are then read in a fixed order in both
 * branches. ChunkText repeats the same Header test, so it touches only the fields the chosen
 * branch created; the other branch's fields stay null.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class ChunkSection
{
    public IntegerField Header = new IntegerField(StringResolver.Resolve(-1133818449));

    public CountField Flags = new CountField(StringResolver.Resolve(-1133822641));

    public CountField Offsets = new CountField(StringResolver.Resolve(-1133818446));

    public CountField Padding = new CountField(StringResolver.Resolve(-1133818490));

    public IntegerField Checksum = new IntegerField(StringResolver.Resolve(-1133818475));

    public CountField Alternate; // if mask != 0

    public CountField Count; // if mask == 0

    public List<ushort> Values; // if mask == 0

    public TailRecord Tail; // if mask == 0

    public ChunkSection(BinaryReader binaryReader, float version)
    {
        this.ReadChunk(binaryReader, version);
    }

    public void ReadChunk(BinaryReader binaryReader, float version)
    {
        this.Header.ReadValue(binaryReader, version);
        // Any nonzero Header selects the short branch and zero selects the list branch, so the
        // header must be read before anything else in the chunk.
        if (this.Header.GetValue() != 0UL)
        {
            // if mask != 0
            this.Alternate = new CountField(StringResolver.Resolve(-1133818269));
            this.Alternate.ReadValue(binaryReader, version);
        }
        else
        {
            // if mask == 0
            this.Count = new CountField(StringResolver.Resolve(-1133818254));
            this.Values = new List<ushort>();
            this.Tail = new TailRecord(StringResolver.Resolve(-1133822945));
            this.Count.ReadValue(binaryReader, version);
            // Each value is a two-byte little-endian ushort taken straight from the reader, so a
            // Count of 3 consumes 6 bytes before Tail is read.
            for (var i = 0; i < (int)this.Count.GetValue(); i++)
            {
                this.Values.Add(binaryReader.ReadUInt16());
            }

            this.Tail.ReadValue(binaryReader, version);
        }

        // These four reads follow either branch in this exact order, and reordering them would
        // shift every later byte read from the stream.
        this.Flags.ReadValue(binaryReader, version);
        this.Offsets.ReadValue(binaryReader, version);
        this.Padding.ReadValue(binaryReader, version);
        this.Checksum.ReadValue(binaryReader, version);
    }

    public string ChunkText()
    {
        var trc = StringResolver.Resolve(-1133818290) + this.Header.log() + "\r\n";

        if (this.Header.GetValue() != 0UL)
        {
            trc = trc + this.Alternate.log() + "\r\n";
        }
        else
        {
            trc = trc + StringResolver.Resolve(-1133818279) + this.Count.GetValue().ToString() + StringResolver.Resolve(-1133818328);
            // Uses the same bound as the read loop, so Values holds exactly Count items when this
            // runs after ReadChunk.
            for (var i = 0; i < (int)this.Count.GetValue(); i++)
            {
                trc += string.Format(
                    StringResolver.Resolve(-1133818319),
                    this.Values[i]);
            }

            trc = trc + "\r\n" + this.Tail.log() + "\r\n";
        }

        trc = trc + this.Flags.log() + "\r\n" + this.Offsets.log()
              + "\r\n" + this.Padding.log() + "\r\n" + this.Checksum.log() + "\r\n";

        trc += StringResolver.Resolve(-1133818362);
        return trc;
    }
}

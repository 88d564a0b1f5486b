/*
 * Reads a section made of a two-byte type, a two-byte count, that many 17-byte ItemEntry records
 * and two trailing single bytes. Describe renders it as a multi-line block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using mia_conv;

internal sealed class ItemSection
{
    public CountField Type = new CountField("Unknown u16");
    public CountField EntryCount = new CountField("Unknown u16");
    public List<ItemEntry> Entries = new List<ItemEntry>();
    public IntegerField Checksum = new IntegerField("Unknown u8");
    public IntegerField Padding = new IntegerField("Unknown u8");

    public ItemSection(BinaryReader file, float version)
    {
        Type.ReadValue(file, version);
        EntryCount.ReadValue(file, version);
        // With a count of 3 the section spans 4 + 3 × 17 + 2 = 57 bytes; a count of 0 still reads
        // the two trailing bytes.
        for (int i = 0; i < (int)EntryCount.GetValue(); ++i)
        {
            Entries.Add(new ItemEntry(file, version));
        }
        Checksum.ReadValue(file, version);
        Padding.ReadValue(file, version);
    }
    public String Describe()
    {
        String outString = "mcfOption" + Environment.NewLine;
        outString += Type.log() + Environment.NewLine;
        outString += EntryCount.log() + Environment.NewLine;
        for (int i = 0; i < (int)EntryCount.GetValue(); ++i)
        {
            outString += "[mcfOption[" + i + "]" + Entries[i].Describe() + Environment.NewLine;
        }
        outString += Checksum.log() + Environment.NewLine;
        outString += Padding.log() + Environment.NewLine;
        return outString + "}";
    }
}

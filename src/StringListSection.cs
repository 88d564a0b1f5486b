/*
 * Reads a block of: a title string, a one-byte count of name strings, two single-byte values, and
 * a one-byte count of 16-bit indices. Describe renders each part on its own line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using mia_conv;

internal sealed class StringListSection
{
    public TailRecord Title = new TailRecord("Companion Character Name");
    public IntegerField ItemCount = new IntegerField("Unanimous Army Character Name Entries");
    public List<TailRecord> Items = new List<TailRecord>();
    public IntegerField Flag1 = new IntegerField("Companion Character Models");
    public IntegerField Flag2 = new IntegerField("Companion Character Colours");
    public IntegerField IndexCount = new IntegerField("Companion Character Colour Entries");
    public List<ushort> Indices = new List<ushort>();

    public StringListSection(BinaryReader file, float version)
    {
        Title.ReadValue(file, version);
        // The count is one unsigned byte, so at most 255 names follow, each with its own length
        // byte.
        ItemCount.ReadValue(file, version);
        for (int i = 0; i < (int)ItemCount.GetValue(); ++i)
        {
            Items.Add(new TailRecord(file, version));
        }
        Flag1.ReadValue(file, version);
        Flag2.ReadValue(file, version);
        IndexCount.ReadValue(file, version);
        // Each index takes two bytes, so a count of 4 reads 8 bytes. This loop ends the block, so
        // the next reader starts right after the last index.
        for (int i = 0; i < (int)IndexCount.GetValue(); ++i)
        {
            Indices.Add(file.ReadUInt16());
        }
    }
    public String Describe()
    {
        String outString = "Companion Character";
        outString += Title.log() + Environment.NewLine;
        outString += ItemCount.log() + Environment.NewLine;
        for(int i = 0; i < (int)ItemCount.GetValue(); ++i)
            outString += "Name[" + i + "]" + Items[i].GetText() + Environment.NewLine;
        outString += Flag1.log() + Environment.NewLine;
        outString += Flag2.log() + Environment.NewLine;
        outString += IndexCount.log() + Environment.NewLine;
        outString += "Unk4List note reformatted tried fit into params";
        for (int i = 0; i < (int)IndexCount.GetValue(); ++i)
            outString += String.Format("Unk4List[]={0}", Indices[i]);
        return outString + Environment.NewLine + "}";
    }
}

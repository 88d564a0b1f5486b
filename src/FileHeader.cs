/*
 * Reads the header that opens the data: a fixed run of unsigned 32-bit values, a fixed number of
 * length-prefixed strings, two named strings and nine counted string lists, plus three more lists
 * only for versions above 3.9. Each part is read in sequence straight from the reader, so the
 * order of calls in ReadValue is the file layout. strval prints the same parts in the same order
 * for the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using mia_conv;

internal sealed class FileHeader : MFCommon, ILogItem
{
    /// <summary>
    /// LinkCount and SectionCount drive both the read loops and the strval loops. Changing them
    /// after ReadValue makes strval index past the filled lists or skip entries.
    /// </summary>
    public int LinkCount = 364;
    public int SectionCount = 5;
    public List<ulong> Links = new List<ulong>();
    public List<TailRecord> Sections = new List<TailRecord>();
    public TailRecord Title = new TailRecord("Project Name");
    public TailRecord Subtitle = new TailRecord("Destination File Name");
    public CountedStringList Block1 = new CountedStringList("Backup Destination Directory");
    public CountedStringList Block2 = new CountedStringList("Backup Destination File List");
    public CountedStringList Block3 = new CountedStringList("Loaded Project Files Backup Dumpster");
    public CountedStringList Block4 = new CountedStringList("Loaded Project Files Backup Dumpster - Destination Files");
    public CountedStringList Block5 = new CountedStringList("Converted Project Files Backup");
    public CountedStringList Block6 = new CountedStringList("Converted Project Files Backup - File List");
    public CountedStringList Block7 = new CountedStringList("Converted Project Files Backup - Destination Files");
    public CountedStringList Block8 = new CountedStringList("Converted Project Files Backup - Destination File List");
    public CountedStringList Block9 = new CountedStringList("Backup Destination Directory with Version");

    public CountedStringList Block10 = new CountedStringList("Backup Converted Files To Separate Directory");
    public CountedStringList Block11 = new CountedStringList("Backup Old Files To Excluded Directory");
    public CountedStringList Block12 = new CountedStringList("Backup File - Non-Slipstreamable Resource data");

    public FileHeader(String path, int backup) : base(path, backup) { }
    public FileHeader(String path) : base(path) { }

    public void ReadValue(BinaryReader file, float version)
    {
        for(int i = 0; i < LinkCount; ++i)
            Links.Add(file.ReadUInt32());

        for (int i = 0; i < SectionCount; ++i)
            Sections.Add(new TailRecord(file, version));

        Title.ReadValue(file, version);
        Subtitle.ReadValue(file, version);
        Block1.ReadValue(file, version);
        Block2.ReadValue(file, version);
        Block3.ReadValue(file, version);
        Block4.ReadValue(file, version);
        Block5.ReadValue(file, version);
        Block6.ReadValue(file, version);

        Block7.ReadValue(file, version);
        Block8.ReadValue(file, version);
        Block9.ReadValue(file, version);

        // The comparison is done in float, so a version of exactly 3.9 reads only nine lists;
        // those older layouts end after Block9.
        if(version > 3.9f)
        {
            Block10.ReadValue(file, version);
            Block11.ReadValue(file, version);
            Block12.ReadValue(file, version);
        }
    }

    public override string strval()
    {
        string outString = "//Backup Settings";
        // Each link is followed by a "}" separator, with no newline between links.
        for (int i = 0; i < LinkCount; ++i)
            outString += Links[i] + "}";

        outString += "//Strings";
        for (int i = 0; i < SectionCount; ++i)
            outString += Sections[i].log();

        outString += Environment.NewLine;
        outString += Title.log() + Environment.NewLine;
        outString += Subtitle.log() + Environment.NewLine;
        outString += Block1.log() + Environment.NewLine;
        outString += Block2.log() + Environment.NewLine;
        outString += Block3.log() + Environment.NewLine;
        outString += Block4.log() + Environment.NewLine;
        outString += Block5.log() + Environment.NewLine;
        outString += Block6.log() + Environment.NewLine;

        outString += Block7.log() + Environment.NewLine;
        outString += Block8.log() + Environment.NewLine;
        outString += Block9.log() + Environment.NewLine;

        // For versions at or below 3.9 these three lists were never read, so they log a zero count
        // and no strings.
        outString += Block10.log() + Environment.NewLine;
        outString += Block11.log() + Environment.NewLine;
        outString += Block12.log() + Environment.NewLine;

        return outString + "}";
    }
}

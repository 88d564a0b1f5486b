/*
 * Reads a large settings block in three stages: 72 fixed numeric fields of mixed widths, then
 * version-gated extras, then a one-byte count of trailing two-string records. The fixed fields are
 * gathered into Parts in file order and read in one loop, and each field's log text goes to
 * Dump.Write as soon as it is read. Versions above 6.1 add one byte and 99 raw bytes. Versions
 * above 5.1 add a tag, a counted name list, two strings, 100 raw bytes and five prefixed records.
 * strval replays the same parts into one text block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using mia_conv;

internal sealed class Document : MFCommon, ILogItem
{
    /// <summary>
    /// Reserved holds the 99 bytes read only for versions above 6.1, and stays null otherwise.
    /// </summary>
    public byte[] Reserved;
    /// <summary>
    /// Extra holds the 100 bytes read only for versions above 5.1, and stays null otherwise.
    /// </summary>
    public byte[] Extra;

    /// <summary>
    /// The Record fields are read purely in the order ReadValue adds them to Parts, not by name.
    /// Each field's type sets its width: IntegerField takes 1 byte, ValueField, Int16Field and
    /// CountField take 2, and UInt32Field takes 4.
    /// </summary>
    public IntegerField Record01 = new IntegerField("Mass Copy Setting - Self Health");
    public IntegerField Record02 = new IntegerField("Mass Copy Setting - Reinforcement Proportion");
    public IntegerField Record03 = new IntegerField("Mass Copy Setting - Camera Key Start");

    public IntegerField Record04 = new IntegerField("Mass Copy Setting - Battle Formation");
    public IntegerField Record05 = new IntegerField("Mass Copy Setting - Player Side");
    public IntegerField Record06 = new IntegerField("Mass Copy Setting - Map Type");
    public IntegerField Record07 = new IntegerField("Mass Copy Setting - Battle Capability");
    public IntegerField Record08 = new IntegerField("Mass Copy Setting - Battle Widescreen");
    public IntegerField Record09 = new IntegerField("");
    public IntegerField Record10 = new IntegerField("Mass Copy Setting - Battle Speed");
    public IntegerField Record11 = new IntegerField("Mass Copy Setting - Battle Sound");

    public IntegerField Record12 = new IntegerField("Mass Copy Setting - Archive Donation Size");
    public IntegerField Record13 = new IntegerField("Mass Copy Setting - Archive Donation BGM");
    public IntegerField Record14 = new IntegerField("Mass Copy Setting - Archive Donation Sound");
    public IntegerField Record15 = new IntegerField("Mass Copy Setting - Archive Donation ResourceFile");

    public IntegerField Record16 = new IntegerField("Mass Copy Setting - Archive GenealogyLimit");
    public IntegerField Record17 = new IntegerField("Mass Copy Setting - Archive BgType");
    public IntegerField Record18 = new IntegerField("Mass Copy Setting - Archive BgControl");
    public IntegerField Record19 = new IntegerField("Mass Copy Setting - Archive BgMusic");

    public IntegerField Record20 = new IntegerField("Mass Copy Setting - Archive X-Ray Backup");
    public IntegerField Record21 = new IntegerField("Mass Copy Setting - Archive Guide Backup");
    public IntegerField Record22 = new IntegerField("Mass Copy Setting - Archive Manual Backup");
    public IntegerField Record23 = new IntegerField("Mass Copy Setting - Archive Guide URL Backup");

    public IntegerField Record24 = new IntegerField("Mass Copy Setting - Archive Mission Enabled -1");
    public IntegerField Record25 = new IntegerField("Mass Copy Setting - Archive Mission Enabled -1");
    public IntegerField Record26 = new IntegerField("Mass Copy Setting - Archive Mission Details Enabled");
    public IntegerField Record27 = new IntegerField("Mass Copy Setting - Archive Mission Details Enabled");

    public IntegerField Record28 = new IntegerField("Mass Copy Setting - Archive Mission Enabled +1");
    public IntegerField Record29 = new IntegerField("Mass Copy Setting - Archive Mission Enabled +1");
    public IntegerField Record30 = new IntegerField("Mass Copy Setting - Archive Mission Details Enabled");
    /// <summary>
    /// Record31 to Record34 are two-byte day counts, so their widths differ from their single-byte
    /// neighbours despite similar labels.
    /// </summary>
    public ValueField Record31 = new ValueField("Mass Copy Setting - Archive Mission Details Enabled");

    public ValueField Record32 = new ValueField("Mass Copy Setting - Archive Mission Enabled Reduced");
    public ValueField Record33 = new ValueField("Mass Copy Setting - Archive Mission Enabled Reduced");
    public ValueField Record34 = new ValueField("Mass Copy Setting - Archive Mission Details Enabled Reduced");
    public IntegerField Record35 = new IntegerField("Mass Copy Setting - Archive Mission Details Enabled Reduced");

    public IntegerField Record36 = new IntegerField("Mass Copy Setting - Archive Scout Enabled");
    public IntegerField Record37 = new IntegerField("Mass Copy Setting - Archive Scout Details Enabled");

    public IntegerField Record38 = new IntegerField("Mass Copy Setting - Archive News Enabled");
    public Int16Field Record39 = new Int16Field("Mass Copy Setting - Archive News Details Enabled");

    public ValueField Record40 = new ValueField("Mass Copy Setting - Archive Qmedia_timing_seq");
    public IntegerField Record41 = new IntegerField("Mass Copy Setting - Archive Archive_timing_seq");
    public IntegerField Record42 = new IntegerField("Mass Copy Setting - Archive Magazine_timing_seq");
    /// <summary>
    /// Record43 is the only four-byte field among the 72.
    /// </summary>
    public UInt32Field Record43 = new UInt32Field("Mass Copy Setting - Archive News_timing_seq");
    public IntegerField Record44 = new IntegerField("Mass Copy Setting - Archive Market_timing_seq");
    public IntegerField Record45 = new IntegerField("Mass Copy Setting - Archive Scout_timing_seq");
    public IntegerField Record46 = new IntegerField("Mass Copy Setting - Archive Scout_history_timing_seq");
    public IntegerField Record47 = new IntegerField("Mass Copy Setting - Archive Scout_market_timing_seq");
    public IntegerField Record48 = new IntegerField("Mass Copy Setting - Archive War_history_timing_seq");
    public IntegerField Record49 = new IntegerField("Mass Copy Setting - Archive War_market_timing_seq");
    public IntegerField Record50 = new IntegerField("Mass Copy Setting - Archive Missionlist_timing_seq");

    public IntegerField Record51 = new IntegerField("Mass Copy Setting - Title Opening Loop");
    public IntegerField Record52 = new IntegerField("Mass Copy Setting - Title BGM Loop");

    public IntegerField Record53 = new IntegerField("Mass Copy Setting - X-Ray Open");
    public IntegerField Record54 = new IntegerField("Mass Copy Setting - X-Ray Calc Probability");
    public CountField Record55 = new CountField("Mass Copy Setting - X-Ray Seq");

    public CountField Record56 = new CountField("Mass Copy Setting - Title Timing Movie Type 0");
    public IntegerField Record57 = new IntegerField("Mass Copy Setting - Title Timing Movie Type 1");
    public IntegerField Record58 = new IntegerField("Mass Copy Setting - Title Timing Loop 0");
    public IntegerField Record59 = new IntegerField("Mass Copy Setting - Title Timing Loop 1");
    public IntegerField Record60 = new IntegerField("Mass Copy Setting - Title Timing Pause Loop");
    public Int16Field Record61 = new Int16Field("Mass Copy Setting - Title Timing Speed Scroll");
    public Int16Field Record62 = new Int16Field("Mass Copy Setting - Title Timing Speed Wipe");
    public IntegerField Record63 = new IntegerField("Mass Copy Setting - Title Timing Frame Count Press Start 0");
    public IntegerField Record64 = new IntegerField("Mass Copy Setting - Title Timing Frame Count Press Start 1");

    public IntegerField Record65 = new IntegerField("Mass Copy Setting - Map Battle Start Event Timing");
    public Int16Field Record66 = new Int16Field("Mass Copy Setting - Map Battle Start Stop BGM Timing");
    public IntegerField Record67 = new IntegerField("Mass Copy Setting - Map Battle Start Screen Shake");
    public IntegerField Record68 = new IntegerField("Mass Copy Setting - Map Battle Start Counter");

    public CountField Record69 = new CountField("Mass Copy Setting - Cursor Speed");
    public CountField Record70 = new CountField("Mass Copy Setting - Cursor Random Rect Limit");
    public IntegerField Record71 = new IntegerField("Mass Copy Setting - Cursor Blink Seq");

    public IntegerField Record72 = new IntegerField("Mass Copy Setting - Mission Result Seq");

    /// <summary>
    /// Padding, Tag, NameCount, the names, Label and Footnote are read only when the version
    /// allows, yet strval logs them every time, showing whatever unread defaults they hold.
    /// </summary>
    public IntegerField Padding = new IntegerField("Mass Copy Setting - Unknown");
    public Int32Field Tag = new Int32Field(StringResolver.Resolve(-1133825962));
    /// <summary>
    /// Tag and NameCount are signed 32-bit fields, four bytes each, and are read before the name
    /// strings.
    /// </summary>
    public Int32Field NameCount = new Int32Field(StringResolver.Resolve(-1133826010));
    public List<TailRecord> NameStrings = new List<TailRecord>();
    /// <summary>
    /// Label and Footnote are single length-prefixed strings, read back to back after the names.
    /// </summary>
    public TailRecord Label = new TailRecord("Mass Copy Setting - ");
    public TailRecord Footnote = new TailRecord("Mass Copy Setting - ");
    /// <summary>
    /// OptionalRecords gets exactly five records when the version is above 5.1 and stays empty
    /// otherwise; strval uses that emptiness to decide whether to print them.
    /// </summary>
    public List<ConditionalRecord> OptionalRecords = new List<ConditionalRecord>();
    public IntegerField TrailerCount = new IntegerField(StringResolver.Resolve(-1133826020));
    /// <summary>
    /// TrailingRecords are read without a prefix byte, so each one is just two length-prefixed
    /// strings.
    /// </summary>
    public List<ConditionalRecord> TrailingRecords = new List<ConditionalRecord>();

    /// <summary>
    /// ReadValue must run once per instance: each call appends all 72 fields to Parts again, so a
    /// second call would read 144 fields from the stream.
    /// </summary>
    public List<ILogItem> Parts = new List<ILogItem>();

    public Document(String path, int backup) : base(path, backup) { }
    public Document(String path) : base(path) { }

    public void ReadValue(BinaryReader file, float version)
    {
        // The order of these Add calls is the stored order. Swapping two of them would read bytes
        // into the wrong fields, and would shift every later read when the two widths differ.
        Parts.Add(Record01);
        Parts.Add(Record02);
        Parts.Add(Record03);
        Parts.Add(Record04);
        Parts.Add(Record05);
        Parts.Add(Record06);
        Parts.Add(Record07);
        Parts.Add(Record08);
        Parts.Add(Record09);
        Parts.Add(Record10);
        Parts.Add(Record11);
        Parts.Add(Record12);
        Parts.Add(Record13);
        Parts.Add(Record14);
        Parts.Add(Record15);
        Parts.Add(Record16);
        Parts.Add(Record17);
        Parts.Add(Record18);
        Parts.Add(Record19);
        Parts.Add(Record20);
        Parts.Add(Record21);
        Parts.Add(Record22);
        Parts.Add(Record23);
        Parts.Add(Record24);
        Parts.Add(Record25);
        Parts.Add(Record26);
        Parts.Add(Record27);
        Parts.Add(Record28);
        Parts.Add(Record29);
        Parts.Add(Record30);
        Parts.Add(Record31);
        Parts.Add(Record32);
        Parts.Add(Record33);
        Parts.Add(Record34);
        Parts.Add(Record35);
        Parts.Add(Record36);
        Parts.Add(Record37);
        Parts.Add(Record38);
        Parts.Add(Record39);
        Parts.Add(Record40);
        Parts.Add(Record41);
        Parts.Add(Record42);
        Parts.Add(Record43);
        Parts.Add(Record44);
        Parts.Add(Record45);
        Parts.Add(Record46);
        Parts.Add(Record47);
        Parts.Add(Record48);
        Parts.Add(Record49);
        Parts.Add(Record50);
        Parts.Add(Record51);
        Parts.Add(Record52);
        Parts.Add(Record53);
        Parts.Add(Record54);
        Parts.Add(Record55);
        Parts.Add(Record56);
        Parts.Add(Record57);
        Parts.Add(Record58);
        Parts.Add(Record59);
        Parts.Add(Record60);
        Parts.Add(Record61);
        Parts.Add(Record62);
        Parts.Add(Record63);
        Parts.Add(Record64);
        Parts.Add(Record65);
        Parts.Add(Record66);
        Parts.Add(Record67);
        Parts.Add(Record68);
        Parts.Add(Record69);
        Parts.Add(Record70);
        Parts.Add(Record71);
        Parts.Add(Record72);

        // The 72 fields take 88 bytes in total: 58 single-byte fields, 13 two-byte fields and one
        // four-byte field.
        for (int i = 0; i < Parts.Count; ++i)
        {
            Parts[i].ReadValue(file, version);
            Dump.Write(Parts[i].log());
        }

        // The float version is widened to double here, so a stored 6.1f (about 6.0999999) is not
        // above 6.1 and skips this block; only later versions read it.
        if(version > 6.1)
        {
            Padding.ReadValue(file, version);
            Dump.Write(Padding.log());
            // ReadBytes returns fewer than 99 bytes if the stream ends first, rather than
            // throwing.
            Reserved = file.ReadBytes(99);
            Dump.Write(BitConverter.ToString(Reserved));
        }

        // The same widening applies here: 5.1f is just below 5.1, so only versions strictly above
        // it read the tag, names, strings, extra bytes and five records.
        if(version > 5.1)
        {
            Tag.ReadValue(file, version);
            Dump.Write(Tag.log());
            NameCount.ReadValue(file, version);
            Dump.Write(NameCount.log());

            // NameCount is signed, so a zero or negative count reads no names.
            for (int i = 0; i < NameCount.GetValue(); ++i)
            {
                NameStrings.Add(new TailRecord(file, version));
                // Unlike the other fields, names are dumped with GetText and an index label
                // instead of their log text.
                Dump.Write("unkStrings[" + i.ToString() + "]" + NameStrings[i].GetText());
            }

            Label.ReadValue(file, version);
            Dump.Write(Label.log());
            Footnote.ReadValue(file, version);
            Dump.Write(Footnote.log());

            Extra = file.ReadBytes(100);
            // Exactly five prefixed records follow the 100 raw bytes; this count is fixed in code,
            // not stored in the data.
            for (int i = 0; i < 5; ++i)
            {
                OptionalRecords.Add(new ConditionalRecord(file, version, false));
            }
        }

        // The trailer count is read for every version and is one unsigned byte, so at most 255
        // trailing records follow.
        TrailerCount.ReadValue(file, version);
        Dump.Write(TrailerCount.log());

        for (int i = 0; i < (int)TrailerCount.GetValue(); ++i)
        {
            // A trailer count of 2 therefore reads four strings in a row, two per record.
            TrailingRecords.Add(new ConditionalRecord(file, version, true));
        }
    }
    public override String strval()
    {
        // The heading is followed directly by the first field's log text, with no newline in
        // between.
        String outString = "//Mass Copy Setting";
        for (int i = 0; i < Parts.Count; ++i)
        {
            // Each fixed field's log text ends with a newline, giving one field per line.
            outString += Parts[i].log() + Environment.NewLine;
        }
        outString += Padding.log() + StringResolver.Resolve(-1133825855);

        outString += Environment.NewLine + Tag.log() + Environment.NewLine + NameCount.log() + StringResolver.Resolve(-1133825837);
        // The names loop uses the same signed count as ReadValue, so the read and the output agree
        // on how many entries exist.
        for (int i = 0; i < NameCount.GetValue(); ++i)
        {
            outString += NameStrings[i].GetText() + Environment.NewLine;
        }
        outString += StringResolver.Resolve(-1133825867) + Label.log() + Environment.NewLine + Footnote.log() + StringResolver.Resolve(-1133825915);
        outString += Environment.NewLine;

        // OptionalRecords is empty exactly when the version was 5.1 or lower, so this check
        // mirrors the read-side gate; the loop's indices 0 to 4 match the fixed count of five.
        if (OptionalRecords.Count > 0)
        {
            for (int i = 0; i < 5; ++i)
            {
                outString += "mcfConvertSettings.work106[" + i + "]" + OptionalRecords[i].Describe() + Environment.NewLine;
            }
        }

        outString += TrailerCount.log() + Environment.NewLine;

        // Each trailing record prints its two strings joined by "}" with no prefix, matching how
        // it was read with the last flag set.
        for (int i = 0; i < (int)TrailerCount.GetValue(); ++i)
        {
            outString += "Source File" + i + "]" + TrailingRecords[i].Describe() + Environment.NewLine;
        }
        return outString + "}";
    }
}

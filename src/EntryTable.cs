using System;
using System.Collections.Generic;
using System.IO;
using mia_conv;

/// <summary>
/// Entry table laid out as a signed 32-bit signature, a two-byte count, that many ItemEntry
/// entries, then a counted string list as footer.
/// </summary>
internal sealed class EntryTable : MFCommon, ILogItem
{
    public CountedStringList Footer = new CountedStringList("Backup Last Convert");

    public Int32Field Signature = new Int32Field("Total File Length");
    public CountField ItemCount = new CountField("Destination Desc");
    public List<ItemEntry> Items = new List<ItemEntry>();

    public EntryTable(String path, int backup) : base(path, backup) { }
    public EntryTable(String path) : base(path) { }

    public void ReadValue(BinaryReader file, float version)
    {
        Signature.ReadValue(file, version);
        ItemCount.ReadValue(file, version);

        // The count is an unsigned 16-bit value, so the cast to int cannot overflow and at most
        // 65535 records are read.
        for (int i = 0; i < (int)ItemCount.GetValue(); ++i)
        {
            Items.Add(new ItemEntry(file, version));
        }

        // The footer comes right after the last record, so each ItemEntry must consume exactly
        // its own bytes or the footer is misread.
        Footer.ReadValue(file, version);
    }

    public override string strval()
    {
        String outString = "mcfStateInfo" + Environment.NewLine;
        outString += Signature.log() + Environment.NewLine;
        outString += ItemCount.log() + Environment.NewLine;
        // This indexes Items by the stored count, so it should only run after ReadValue has filled
        // the list.
        for (int x = 0; x < (int)ItemCount.GetValue(); ++x)
        {
            outString += "mcfInitData[" + x + "]" + Items[x].Describe() + Environment.NewLine;
        }

        outString += Footer.log() + Environment.NewLine;
        return outString + "}";
    }
}

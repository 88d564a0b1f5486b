/*
 * Reads a signed 32-bit count, then that many RecordSet items straight from the reader, optionally
 * reporting progress. strval prints the items as indexed lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using mia_conv;

internal sealed class ItemList : MFCommon, ILogItem
{
    public Int32Field Count = new Int32Field("Text List Count");
    public List<RecordSet> Items = new List<RecordSet>();

    public ItemList(String path, int backup) : base(path, backup) { }
    public ItemList(String path) : base(path) { }

    public void ReadItems(BinaryReader file, float version, IProgressListener progress)
    {
        Count.ReadValue(file, version);
        // A zero or negative count reads nothing.
        int count = (int)Count.GetValue();

        for (int i = 0; i < Count.GetValue(); ++i)
        {
            // The listener is optional. When present, Report is called before each record with the
            // index and the total.
            if (progress != null)
                progress.Report(i, count);

            Items.Add(new RecordSet(file, version));
        }
    }

    public void ReadValue(BinaryReader file, float version)
    {
        // Reading without a listener skips every progress report.
        ReadItems(file, version, null);
    }

    public override String strval()
    {
        String outString = "mcfStringHeader";
        outString += Count.log() + Environment.NewLine;
        for (int i = 0; i < Count.GetValue(); ++i)
        {
            // strval indexes Items by the stored count, so it expects a completed read.
            outString += "Strings[" + i + "]" + Items[i].log() + Environment.NewLine;
        }
        return outString + "}";
    }
}

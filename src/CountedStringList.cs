/*
 * Reads a two-byte count followed by that many length-prefixed strings, and renders them as a
 * bracketed list. The stream-taking constructor reads at once; the other constructors expect
 * ReadValue to be called later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using mia_conv;

internal sealed class CountedStringList : MFCommon, ILogItem
{
    public CountField ItemCount = new CountField("String Length");
    public List<TailRecord> Strings = new List<TailRecord>();

    public CountedStringList(String path) : base(path) { }
    public CountedStringList(String path, int backup) : base(path, backup) { }

    public CountedStringList(BinaryReader file, float version) : base(String.Empty)
    {
        ReadValue(file, version);
    }
    public void ReadValue(BinaryReader file, float version)
    {
        ItemCount.ReadValue(file, version);
        for (int i = 0; i < (int)ItemCount.GetValue(); ++i)
        {
            Strings.Add(new TailRecord(file, version));
        }
    }

    public override String strval()
    {
        String outString = "Container[]";

        outString += ItemCount.log() + "}" + "ByteArray[]";
        for (int i = 0; i < (int)ItemCount.GetValue(); ++i)
            outString += String.Format(".character[{0}]={1}}}", i, Strings[i].log());

        outString += "End ByteArray[]";

        return outString;
    }
}

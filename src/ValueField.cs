/*
 * Reads a two-byte unsigned day count and adds it to the fixed epoch in ReadValue, so counts of 0
 * to 65535 span about 179 years. strval shows the culture's short date, then the raw count.
 */
using System;
using System.IO;
using mia_conv;

internal sealed class ValueField : MFCommon, ILogItem
{
    private DateTime dVal;
    private ushort u16Val;
    public ValueField(String path) : base(path) { }
    public ValueField(String path, int backup) : base(path, backup) { }
    public DateTime GetDate()
    {
        return dVal;
    }
    public ushort GetSerial()
    {
        return u16Val;
    }
    public void ReadValue(BinaryReader file, float version)
    {
        u16Val = file.ReadUInt16();
        dVal = new DateTime(1899, 12, 30).AddDays(u16Val);
    }

    public override string strval()
    {
        return dVal.ToShortDateString() + 
            "}" + String.Format("{0}", u16Val) +
            "}";
    }
}

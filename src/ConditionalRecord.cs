/*
 * Reads a record made of two length-prefixed strings, preceded by one byte unless it is flagged as
 * last. Describe joins the parts with "}" for logging.
 */
using System;
using System.IO;
using mia_conv;

internal sealed class ConditionalRecord
{
    public IntegerField Prefix = new IntegerField("Unknown");
    public bool HasPrefix = true;
    public TailRecord Primary = new TailRecord("Source File");
    public TailRecord Secondary = new TailRecord("Destination File");

    public ConditionalRecord(BinaryReader file, float version, bool last)
    {
        // Document passes true for its trailing records, so those records hold only the two
        // strings.
        HasPrefix = !last;
        if(HasPrefix)
            Prefix.ReadValue(file, version);

        Primary.ReadValue(file, version);
        Secondary.ReadValue(file, version);
    }
    public String Describe()
    {
        return (HasPrefix ? Prefix.log() : String.Empty) + "}" + Primary.log() + "}" + Secondary.log();
    }
}

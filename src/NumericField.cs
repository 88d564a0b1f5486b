/*
 * Base class for unsigned fields, holding the value in a ulong. The default ReadValue takes four
 * bytes as an unsigned 32-bit number, and narrower subclasses override it. strval prints uppercase
 * hex, so 255 gives "0xFF".
 */
using System;
using System.IO;
using mia_conv;

internal class NumericField : MFCommon, ILogItem
{
    private uint len;
    protected ulong val;

    public NumericField(String path) : this(4, path) { }
    public NumericField(uint size, String name) : this(4, name, -1) { }
    public NumericField(String path, int backup) : this(4, path, backup) { }
    public NumericField(uint size, String name, int backup) : base(name, backup) { len = size; }

    public ulong GetValue()
    {
        return val;
    }

    public override String strval()
    {
        return String.Format("0x{0:X}", val);
    }

    public virtual void ReadValue(BinaryReader file, float version)
    {
        val = file.ReadUInt32();
    }
}

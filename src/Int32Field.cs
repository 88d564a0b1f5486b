/*
 * Base class for signed integer fields. ReadValue reads four bytes as a signed 32-bit value into a
 * long, and subclasses override it with narrower reads; strval prints the value in uppercase hex.
 */
using System;
using System.IO;
using mia_conv;

internal class Int32Field : MFCommon, ILogItem
{
    private uint len;
    protected long val;

    public Int32Field(String path) : this(4, path) { }
    public Int32Field(uint size, String name) : this(4, name, -1) { }
    public Int32Field(String path, int backup) : this(4, path, backup) { }
    public Int32Field(uint size, String name, int backup) : base(name, backup) { len = size; }

    public long GetValue()
    {
        return val;
    }

    public override String strval()
    {
        return String.Format("0x{0:X}", val);
    }

    public virtual void ReadValue(BinaryReader file, float version)
    {
        val = file.ReadInt32();
    }
}

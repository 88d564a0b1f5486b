/*
 * Signed 16-bit field: reads two bytes and sign-extends them into the inherited long, so 0xFFFF
 * becomes -1.
 */
using System;
using System.IO;
using mia_conv;

internal sealed class Int16Field : Int32Field, ILogItem
{
    public Int16Field(String path) : base(path) { }
    public Int16Field(String path, int backup) : base(2, path, backup) { }

    public override void ReadValue(BinaryReader file, float version)
    {
        val = file.ReadInt16();
    }
}

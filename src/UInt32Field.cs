/*
 * Reads four bytes as an unsigned 32-bit value, the same read as the NumericField default.
 */
using System;
using System.IO;
using mia_conv;

internal sealed class UInt32Field : NumericField, ILogItem
{
    public UInt32Field(String path) : base(path) { }
    public UInt32Field(String path, int backup) : base(4, path, backup) { }

    public override void ReadValue(BinaryReader file, float version)
    {
        val = file.ReadUInt32();
    }
}

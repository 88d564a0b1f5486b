/*
 * Numeric field stored as an unsigned 16-bit value, so it holds 0 to 65535 and consumes two bytes.
 */
using System;
using System.IO;
using mia_conv;

internal sealed class CountField : NumericField, ILogItem
{
    public CountField(String path) : base(path) { }
    public CountField(String path, int backup) : base(2, path, backup) { }

    public override void ReadValue(BinaryReader file, float version)
    {
        val = file.ReadUInt16();
    }
}

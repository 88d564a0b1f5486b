/*
 * Reads a single unsigned byte into the inherited ulong, giving values 0 to 255 that print as hex.
 */
using System;
using System.IO;
using mia_conv;

internal sealed class IntegerField : NumericField, ILogItem
{
    public IntegerField(String path) : base(path) { }
    public IntegerField(String path, int backup) : base(1, path, backup) { }

    public override void ReadValue(BinaryReader file, float version)
    {
        val = file.ReadByte();
    }
}

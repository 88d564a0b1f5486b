/*
 * Reads one signed byte, so a stored 0xFF becomes -1, which prints as sixteen F digits through the
 * long hex format.
 */
using System;
using System.IO;
using mia_conv;

internal sealed class TableField : Int32Field, ILogItem
{
    public TableField(String path) : base(path) { }
    public TableField(String path, int backup) : base(1, path, backup) { }

    public override void ReadValue(BinaryReader file, float version)
    {
        val = file.ReadSByte();
    }
}

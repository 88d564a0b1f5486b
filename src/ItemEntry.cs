/*
 * Reads one fixed-size entry of eight numeric fields in a set order, 17 bytes in all: a 16-bit
 * value, three bytes, two signed 32-bit values and two more 16-bit values. Describe joins their
 * log text with "}".
 */
using System;
using System.IO;
using mia_conv;

internal sealed class ItemEntry
{
    public CountField Id = new CountField("Unknown u16");
    public IntegerField Kind = new IntegerField("Unknown u8");
    public IntegerField Flags = new IntegerField("Unknown u8");
    public IntegerField Status = new IntegerField("Unknown u8");
    public Int32Field Offset = new Int32Field("Unknown s32");
    public Int32Field Length = new Int32Field("Unknown s32");
    public CountField Checksum = new CountField("Unknown u16");
    public CountField Version = new CountField("Unknown u16");

    /// <summary>
    /// The read order must match the stored layout. Containers read entries back to back, so being
    /// one byte off shifts every later field.
    /// </summary>
    public ItemEntry(BinaryReader file, float version)
    {
        Id.ReadValue(file, version);
        Kind.ReadValue(file, version);
        Flags.ReadValue(file, version);
        Status.ReadValue(file, version);
        Offset.ReadValue(file, version);
        Length.ReadValue(file, version);
        Checksum.ReadValue(file, version);
        Version.ReadValue(file, version);
    }
    public String Describe()
    {
        return Id.log() + "}" + Kind.log() +
            "}" + Flags.log() +
            "}" + Status.log() +
            "}" + Offset.log() +
            "}" + Length.log() +
            "}" + Checksum.log() +
            "}" + Version.log();
    }
}

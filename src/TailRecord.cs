/*
 * Reads a string stored as a one-byte length followed by that many characters, at most 255; a
 * length of zero gives the empty string.
 */
using System;
using System.IO;
using mia_conv;

internal sealed class TailRecord : MFCommon, ILogItem
{
    private String val;


    public TailRecord(String path) : base(path) { }
    public TailRecord(String path, int backup) : base(path, backup) { }

    public TailRecord(BinaryReader file, float version) : this(String.Empty)
    {
        ReadValue(file, version);
    }
    public void ReadValue(BinaryReader file, float version)
    {
        byte val_len = file.ReadByte();
        val = String.Empty;
        for (int i = 0; i < val_len; ++i)
        {
            // ReadChar decodes using the reader's encoding, so the length counts characters, and a
            // character may span several bytes.
            val += file.ReadChar();
        }
    }

    public String GetText()
    {
        return val;
    }

    public override string strval()
    {
        return GetText();
    }
}

using System.IO;

/// <summary>
/// A part that reads itself from the stream and renders itself as one text line.
/// </summary>
internal interface ILogItem
{
    void ReadValue(BinaryReader reader, float version);

    string log();
}

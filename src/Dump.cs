using System.IO;

using log4net;

/// <summary>
/// Writes the parts read from a data file to the log, one line each, at Debug level.
/// </summary>
internal static class Dump
{
    private static readonly ILog log = LogManager.GetLogger(typeof(Dump));

    public static void Write(string line)
    {
        log.Debug(line);
    }

    public static void WriteAt(string line, BinaryReader reader)
    {
        Write(line + " @" + reader.BaseStream.Position);
    }
}

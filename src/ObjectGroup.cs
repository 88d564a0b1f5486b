/*
 * Reads a counted run of object entries from a binary stream and renders them as text. ReadValue
 * reads Count, then builds that many ObjectEntry instances, passing each one the two name tables
 * kept from construction. Before each entry it reports progress, but only when a listener was
 * given. strval walks the same count and joins each entry's text.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class ObjectGroup : mia_conv.MFCommon, ILogItem
{
    public CountField Count = new CountField(StringResolver.Resolve(-1133822855));

    public List<ObjectEntry> Objects = new List<ObjectEntry>();

    private NameTable outlet;

    private NameTable doc;

    private IProgressListener progress;

    public ObjectGroup(string prefix, NameTable dtOutlet, NameTable dtDoc, IProgressListener oDecodeProgress)
        : base(prefix)
    {
        this.outlet = dtOutlet;
        this.doc = dtDoc;
        this.progress = oDecodeProgress;
    }

    public ObjectGroup(string prefix, int level, NameTable dtOutlet, NameTable dtDoc, IProgressListener oDecodeProgress)
        : base(prefix, level)
    {
        this.outlet = dtOutlet;
        this.doc = dtDoc;
        this.progress = oDecodeProgress;
    }

    public void ReadValue(BinaryReader binaryReader, float version)
    {
        this.Count.ReadValue(binaryReader, version);
        var count = (int)this.Count.GetValue();
        // Progress is reported before each entry as (index, total), so a Count of 3 gives the
        // calls (0,3), (1,3) and (2,3), and none of them reports completion.
        for (var i = 0; i < (int)this.Count.GetValue(); i++)
        {
            if (this.progress != null)
            {
                this.progress.Report(i, count);
            }

            this.Objects.Add(new ObjectEntry(binaryReader, version, this.outlet, this.doc));
        }
    }

    public override string strval()
    {
        var trc = StringResolver.Resolve(-1133819661) + this.Count.log() + System.Environment.NewLine;
        // Relies on ReadValue having filled Objects with Count entries. Calling ReadValue twice
        // appends a second run, while Count keeps only the last value read.
        for (var i = 0; i < (int)this.Count.GetValue(); i++)
        {
            trc = trc + this.Objects[i].ObjectText() + System.Environment.NewLine;
        }

        trc += StringResolver.Resolve(-1133819697);
        return trc;
    }
}

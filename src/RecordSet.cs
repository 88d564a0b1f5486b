/*
 * Reads a record set from a binary stream and renders it as text for logging: a header record, an
 * integer count, then that many tail records. It also reads and renders a group of five integer
 * codes. Each field takes its bytes from the shared reader in turn and is passed the version, so
 * the order of the read calls must match the stream layout.
 */
using System.Collections.Generic;

internal sealed class RecordSet : mia_conv.MFCommon, ILogItem
{
    public TailRecord Header = new TailRecord(StringResolver.Resolve(-1133825642));
    public IntegerField ItemCount = new IntegerField(StringResolver.Resolve(-1133818746));
    public List<TailRecord> Items = new List<TailRecord>();
    public RecordSet() : base(StringResolver.Resolve(-1133818731))
    {
    }
    public RecordSet(System.IO.BinaryReader reader, float version) : base(StringResolver.Resolve(-1133818731))
    {
        // Reads at once, so this constructor yields a filled set, while the parameterless one
        // leaves the fields at their defaults.
        ReadValue(reader, version);
    }
    public void ReadValue(System.IO.BinaryReader reader, float version)
    {
        Header.ReadValue(reader, version);
        ItemCount.ReadValue(reader, version);
        // The count is read before the loop and bounds it, so a count of zero or below reads no
        // items. Items are appended, so a second call adds to those already held.
        for (int i = 0; i < (int)ItemCount.GetValue(); i++)
        {
            Items.Add(new TailRecord(reader, version));
        }
    }
    public override string strval()
    {
        string text = Header.log() + StringResolver.Resolve(-1133826623) + ItemCount.log() + StringResolver.Resolve(-1133826623);
        // Loops over ItemCount rather than Items.Count, so it expects ReadValue to have filled at
        // least that many items.
        for (int index = 0; index < (int)ItemCount.GetValue(); index++)
        {
            text += StringResolver.Resolve(-1133818722) + index + StringResolver.Resolve(-1133829748) + Items[index].GetText()
                    + StringResolver.Resolve(-1133826623);
        }
        return text;
    }
}

/// <summary>
/// The five one-byte codes that describe an object; the first four are shown with their labels.
/// </summary>
internal sealed class DescriptionField
{
    public IntegerField Type = new IntegerField(StringResolver.Resolve(-1133822845));
    public IntegerField Category = new IntegerField(StringResolver.Resolve(-1133818591));
    public IntegerField Priority = new IntegerField(StringResolver.Resolve(-1133818572));
    public IntegerField Severity = new IntegerField(StringResolver.Resolve(-1133818561));
    public IntegerField Note = new IntegerField(StringResolver.Resolve(-1133818621));
    public DescriptionField()
    {
    }
    public static string[] Labels = new string[]{StringResolver.Resolve(-1133818608), StringResolver.Resolve(-1133818400), StringResolver.Resolve(-1133818378), StringResolver.Resolve(-1133818427), StringResolver.Resolve(-1133818421), StringResolver.Resolve(-1133818407)};
    public string FormatDescriptor(IntegerField field)
    {
        // The code's value indexes Labels, which has six entries, so only values 0 to 5 get a
        // label and any other value throws IndexOutOfRangeException.
        return field.log() + StringResolver.Resolve(-1133831232) + Labels[field.GetValue()] + StringResolver.Resolve(-1133829009);
    }
    public void ReadFields(System.IO.BinaryReader reader, float version)
    {
        // The five fields are read back to back from the same reader in this order.
        Type.ReadValue(reader, version);
        Category.ReadValue(reader, version);
        Priority.ReadValue(reader, version);
        Severity.ReadValue(reader, version);
        Note.ReadValue(reader, version);
    }
    public string Describe()
    {
        // Note is logged without a label lookup, unlike the other four codes.
        return StringResolver.Resolve(-1133818531) + FormatDescriptor(Type) + FormatDescriptor(Category)
               + FormatDescriptor(Priority) + FormatDescriptor(Severity) + Note.log();
    }
}

/// <summary>
/// Gets a report before each entry of a list is read: its 0-based index and the total.
/// </summary>
internal interface IProgressListener
{
    void Report(int index, int total);
}

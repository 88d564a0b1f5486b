using System;

/// <summary>
/// One schedule row. Every setter marks the entry as changed, and nothing here clears that flag.
/// </summary>
internal sealed class ScheduleEntry
{
    private readonly int crd_id;

    private int sqrs;

    private int sqleft;

    /// <summary>
    /// Стартовое время.
    /// </summary>
    private DateTime dtStart;

    /// <summary>
    /// Конечное время.
    /// </summary>
    private DateTime dtEnd;

    /// <summary>
    /// Тип.
    /// </summary>
    private EntryKind type;

    private int pCount;

    private bool _Modified;

    internal ScheduleEntry(
        int crd_id,
        int sqrs,
        int sqleft,
        DateTime dtStart,
        DateTime dtEnd,
        string type,
        int pCount)
    {
        this.crd_id = crd_id;
        this.sqrs = sqrs;
        this.sqleft = sqleft;
        this.dtStart = dtStart;
        this.dtEnd = dtEnd;
        // Type text that matches none of the three strings leaves the enum default, which is
        // Sukrol, the first member.
        if (type == StringResolver.Resolve(-1133833521))
        {
            this.type = EntryKind.Okrol;
        }
        else if (type == StringResolver.Resolve(-1133827857))
        {
            this.type = EntryKind.Sukrol;
        }
        else if (type == StringResolver.Resolve(-1133820795))
        {
            this.type = EntryKind.Proholost;
        }

        this.pCount = pCount;
    }

    internal int GetId()
    {
        return this.crd_id;
    }

    internal int GetStartSlot()
    {
        return this.sqrs;
    }

    internal void SetStartSlot(int val)
    {
        this._Modified = true;
        this.sqrs = val;
    }

    internal int GetEndSlot()
    {
        return this.sqleft;
    }

    internal void SetEndSlot(int val)
    {
        this._Modified = true;
        this.sqleft = val;
    }

    internal DateTime GetBeginDate()
    {
        return this.dtStart;
    }

    internal void SetBeginDate(DateTime val)
    {
        this._Modified = true;
        this.dtStart = val;
    }

    internal DateTime GetFinishDate()
    {
        return this.dtEnd;
    }

    internal void SetFinishDate(DateTime val)
    {
        this._Modified = true;
        this.dtEnd = val;
    }

    internal EntryKind GetKind()
    {
        return this.type;
    }

    internal void SetKind(EntryKind val)
    {
        this._Modified = true;
        this.type = val;
    }

    internal int GetPriority()
    {
        return this.pCount;
    }

    internal void SetPriority(int val)
    {
        this._Modified = true;
        this.pCount = val;
    }

    /// <summary>
    /// True once any setter has been called, even if the value assigned equals the old one.
    /// </summary>
    internal bool IsChanged()
    {
        return this._Modified;
    }

    /// <summary>
    /// The member order fixes the numeric values: Sukrol is 0 and therefore the default.
    /// </summary>
    internal enum EntryKind
    {
        Sukrol,
        Okrol,
        Proholost
    }
}

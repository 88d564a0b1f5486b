/*
 * Holds one schedule row with its slots, dates, kind and priority, and tracks whether any setter
 * has been called. The constructor maps the type text to a kind and leaves the entry unmarked.
 * Each Set method stores its value and marks the entry as changed, which IsChanged then reports.
 */
using System;

internal sealed class ScheduleEntry
{
    private readonly int id;

    private int startSlot;

    private int endSlot;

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

    private int priority;

    private bool _Modified;

    internal ScheduleEntry(
        int id,
        int startSlot,
        int endSlot,
        DateTime dtStart,
        DateTime dtEnd,
        string type,
        int priority)
    {
        this.id = id;
        this.startSlot = startSlot;
        this.endSlot = endSlot;
        this.dtStart = dtStart;
        this.dtEnd = dtEnd;
        // Type text matching none of the three resolved strings leaves the field at its default
        // value, Sukrol, which is the enum's first member.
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

        this.priority = priority;
    }

    internal int GetId()
    {
        return this.id;
    }

    internal int GetStartSlot()
    {
        return this.startSlot;
    }

    internal void SetStartSlot(int val)
    {
        // The flag is set even when the new value equals the old one, and nothing in the class
        // ever resets it.
        this._Modified = true;
        this.startSlot = val;
    }

    internal int GetEndSlot()
    {
        return this.endSlot;
    }

    internal void SetEndSlot(int val)
    {
        this._Modified = true;
        this.endSlot = val;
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
        return this.priority;
    }

    internal void SetPriority(int val)
    {
        this._Modified = true;
        this.priority = val;
    }

    internal bool IsChanged()
    {
        return this._Modified;
    }

    /// <summary>
    /// Member order fixes the values Sukrol 0, Okrol 1 and Proholost 2. Reordering the members
    /// changes the default kind that unmatched type text receives.
    /// </summary>
    internal enum EntryKind
    {
        Sukrol,
        Okrol,
        Proholost
    }
}

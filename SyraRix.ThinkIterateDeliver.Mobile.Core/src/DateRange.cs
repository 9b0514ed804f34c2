/*
 * Holds an optional start and end date; either may be null.
 */
using System;

public class DateRange
{
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
}

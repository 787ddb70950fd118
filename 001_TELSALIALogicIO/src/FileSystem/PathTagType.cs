/*
 * Kinds of tag a path may carry: date and time parts in several formats, plus User, Domain,
 * Machine and MyPictures.
 */
namespace TELSALIA.Logic.IO.FileSystem
{
    public enum PathTagType
    {
        Date,
        Time,
        YearWithoutCentury,
        Year,
        MonthNumeric,
        MonthAbbreviated,
        MonthFull,
        DayNumeric,
        DayAbbreviated,
        DayFull,
        Hour24,
        Hour12,
        Minute,
        Second,
        User,
        Domain,
        Machine,
        MyPictures
    }
}

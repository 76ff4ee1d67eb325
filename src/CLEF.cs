// Short names for the tables, for files with `using static CLEF;`: SDB_UNIT.dic is SDBase<SD_UNIT>.dic.
public static class CLEF
{
    public abstract class SDB_UNIT : SDBase<SD_UNIT> { }
    public abstract class SDB_Effect : SDBase<SD_Effect> { }
}

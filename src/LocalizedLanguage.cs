// Values are the indices of SD_Localization.strings, in the table's column order (en == 1).
public enum LocalizedLanguage
{
    zh_CN,
    en,
    zh_TW,
    fr,
    de,
    ja,
    ko,
    ru,
    es,
    pt,
    vi
}

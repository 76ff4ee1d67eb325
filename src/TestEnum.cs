/// <summary>
/// Each value is its own bit, so they combine: A | C is 5.
/// </summary>
[System.Flags]
public enum TestEnum
{
    A = 1,
    B = 2,
    C = 4
}

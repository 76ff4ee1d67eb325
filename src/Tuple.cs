/// <summary>
/// Mutable generic pairs and triples whose fields the constructor sets and callers may reassign;
/// they compare by reference, not by content.
/// </summary>
public class Tuple<T1, T2>
{
    public T1 First;
    public T2 Second;

    public Tuple(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }
}

public class Tuple<T1, T2, T3>
{
    public T1 First;
    public T2 Second;
    public T3 Third;

    public Tuple(T1 first, T2 second, T3 third)
    {
        First = first;
        Second = second;
        Third = third;
    }
}

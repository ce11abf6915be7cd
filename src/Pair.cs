/// <summary>
/// Two values kept together, e.g. an amount and a profile id (First and Second).
/// </summary>
public class Pair<T1, T2>
{
    public T1 First;
    public T2 Second;

    public Pair()
    {
    }

    public Pair(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }

    public override bool Equals(object obj)
    {
        var other = obj as Pair<T1, T2>;
        return other != null && Equals(First, other.First) && Equals(Second, other.Second);
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(First, Second);
    }

    public override string ToString()
    {
        return string.Format("({0}, {1})", First, Second);
    }
}

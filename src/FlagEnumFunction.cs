/*
 * Extension methods that add, remove, test and print bits of [Flags] enums through their integer
 * values. Add and Remove silently do nothing on enums without FlagsAttribute, while Has falls back
 * to plain equality for them.
 */
using UnityEngine;
using System;
using System.Text;



public class ComplexBool
{
    enum E
    {
        A,
        B,
        C
    }

    int _inner_value = 0;

    public void SetBool(Enum e,  bool value)
    {

    }

    public bool GetValue()
    {
        return true;
    }

    public void Test()
    {
        ComplexBool b = new ComplexBool();
        b.SetBool(E.A, true);
    }
}

public static class FlagEnumFunction
{
    public static void Add<T>(this ref T e, Enum value) where T : struct, IComparable, IFormattable, IConvertible
    {
        var type = e.GetType();
        if (type.GetCustomAttributes(typeof(FlagsAttribute), false).Length == 0)
            return;

        // ORs the bits through Convert.ToInt32, so the values must fit in an int.
        int value_int = Convert.ToInt32(e) | Convert.ToInt32(value);
        e = (T)Enum.ToObject(typeof(T), value_int);
    }
    public static void Remove<T>(this ref T e,Enum value) where T : struct, IComparable, IFormattable, IConvertible
    {
        var type = e.GetType();
        if (type.GetCustomAttributes(typeof(FlagsAttribute), false).Length == 0)
            return;

        // Clears every bit of value: A|C with C removed leaves A.
        int value_int = Convert.ToInt32(e) & ~Convert.ToInt32(value);
        e = (T)Enum.ToObject(typeof(T), value_int);
    }
    public static bool Has(this Enum e,Enum value)
    {
        var type = e.GetType();
        if (type.GetCustomAttributes(typeof(FlagsAttribute), false).Length == 0)
            return e.Equals(value);

        // True if any bit is shared, so A|C has B|C; a zero value never matches.
        return (Convert.ToInt32(e) & Convert.ToInt32(value)) != 0;
    }
    


    /// <summary>
    /// Lists only single-bit members that are set in e, separated by ", ". Zero and composite
    /// members are skipped, and the trailing separator is trimmed.
    /// </summary>
    public static string Print<T>(this T e) where T : Enum
    {
        var sb = new StringBuilder();

        foreach (var value in Enum.GetValues(typeof(T)))
        {
            //只输出复合类型中的单个单独的类型
            if (IsExactlyOneBitSet((int)value))
            {
                if (e.HasFlag((Enum)value))
                    sb.Append($"{(T)value}, ");
            }
        }

        if (sb.Length > 0)
            sb.Length -= ", ".Length;

        return sb.ToString();
    }
    static bool IsExactlyOneBitSet(int i)
    {
        // Clearing the lowest bit leaves zero only for powers of two: 4 & 3 is 0, while 6 & 5 is
        // 4.
        return i != 0 && (i & (i - 1)) == 0;
    }


    public static void Test()
    {
        TestEnum test = TestEnum.A;
        test.Has(TestEnum.B);
        test.Print();

        test.Has(TestEnum.A);
        test.Print();

        test.Add(TestEnum.C);
        test.Print();

        test.Add(TestEnum.B);
        test.Print();

        test.Remove(TestEnum.C);
        test.Print();

        test.Has(TestEnum.C);
        test.Print();
    }
}

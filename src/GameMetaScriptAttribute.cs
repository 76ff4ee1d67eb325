/*
 * Declares two marker attributes that carry no data and can be put once on a field or property.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public sealed class DontSaveAttribute : Attribute
{
    public DontSaveAttribute() { }
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public sealed class MustSaveAttribute : Attribute
{
    public MustSaveAttribute() { }
}

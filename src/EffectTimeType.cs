/// <summary>
/// Four effect timing kinds valued 0 to 3; TIME_PASS, being 0, is the default.
/// </summary>
public enum EffectTimeType
{
    TIME_PASS,
    FIXED,
    LAYER_PASS,
    LAYER
}

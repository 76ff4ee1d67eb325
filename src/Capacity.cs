/// <summary>
/// Tracks a consumable amount against a maximum. value_left starts from the "start" entry of the
/// command's capacity data, falling back to the current max. AddCapacity clamps only when the max
/// is positive, so a max of zero or less means no upper bound. TryUse deducts only when enough
/// remains and otherwise leaves the amount untouched. GetPercent returns 1 when there is no
/// positive max. GetDesText shows a percentage above a max of 99 (40 of 200 gives "20%"), the bare
/// amount when the max is zero or less, and "left/max" otherwise.
/// </summary>
public class Capacity
{
    public EqCmd eq;
    public SuperValue<float> value_max;
    public float value_left;

    public Capacity(EqCmd eq, SuperValue<float> value_max)
    {
        this.Init(eq, value_max);
    }

    public void Init(EqCmd eq, SuperValue<float> value_max)
    {
        this.eq = eq;
        this.value_max = value_max;
        this.value_left = eq.sd.po_capacity.GetAsFloat("start", value_max.value);
    }

    public void AddCapacity(float value)
    {
        this.value_left += value;
        if(this.value_max.value > 0 && this.value_left > this.value_max.value)
        {
            this.value_left = this.value_max.value;
        }
    }

    public bool TryUse(float value)
    {
        if (this.value_left >= value)
        {
            this.value_left -= value;
            return true;
        }

        return false;
    }

    public float GetPercent()
    {
        if(this.value_max.value > 0)
        {
            return this.value_left / this.value_max.value;
        }

        return 1f;
    }

    public string GetDesText()
    {
        string value = "";

        if(this.value_max.value > 99f)
        {
            value = ((int)(this.eq.capacity.GetPercent() * 100f)).ToString() + "%";
        }
        else if (this.value_max.value <= 0f)
        {
            value = ((int)this.value_left).ToString();
        }
        else
        {
            value = ((int)this.eq.capacity.value_left).ToString() + "/" + ((int)this.eq.capacity.value_max.value).ToString();
        }

        return value;
    }
}

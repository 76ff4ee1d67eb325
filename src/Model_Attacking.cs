// One attack of a model (model table row): gun points used, their order, and the attack timings.
[System.Serializable]
public class Model_Attacking
{
    public string des;
    public int[] wp_points;
    public bool wpp_random;
    public bool seperate_backswing;
    public bool not_found_in_model;
    public float charge;
    public float backswing;
    public float trigger_recover;
}

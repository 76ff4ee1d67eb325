//战备资金，接受邮件后，每次给指挥官发放基金奖励（10-30电子资源），最终奖励将在指挥官【入梦】时结算发放

public class Effect_PS_Currency_Fund : CmdEffect
{
    /// <summary>
    /// Both fields keep the float default of zero in this class.
    /// </summary>
    float num;
    float time;
}

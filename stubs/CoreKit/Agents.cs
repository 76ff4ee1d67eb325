// Stand-in for the studio's CoreKit.Agent channel agents: AgentLinker only names these types in fields; nothing runs.
namespace CoreKit.Agent
{
    public class BaseAccountAgent { }
    public class BaseAdAgent { }
    public class BaseNativeAgent { }
    public class BasePayAgent { }
    public class BaseSpecialAgent { }
    public class AndroidAccountAgent : BaseAccountAgent { }
    public class AndroidAdAgent : BaseAdAgent { }
    public class AndroidPayAgent : BasePayAgent { }
    public class AndroidSpecialAgent : BaseSpecialAgent { }
    public class EmptyAccountAgent : BaseAccountAgent { }
    public class EmptyAdAgent : BaseAdAgent { }
    public class EmptyPayAgent : BasePayAgent { }
    public class EmptySpecialAgent : BaseSpecialAgent { }
    public class BiliBiliPayAgent : BasePayAgent { }
    public class Game4399AdAgent : BaseAdAgent { }
    public class Game4399PayAgent : BasePayAgent { }
    public class GooglePlayPayAgent : BasePayAgent { }
    public class PingXXPayAgent : BasePayAgent { }
    public class ShangYouAccountAgent : BaseAccountAgent { }
    public class ShangYouAdAgent : BaseAdAgent { }
}

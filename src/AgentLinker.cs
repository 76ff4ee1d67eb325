/*
 * Declares one private field for each agent type in CoreKit.Agent. The [Preserve] attribute keeps
 * this class through Unity's managed code stripping, so the agent types that its fields refer to
 * stay in the build with it.
 */
using CoreKit.Agent;
using UnityEngine.Scripting;

[Preserve]
public class AgentLinker
{
    /// <summary>
    /// Each field is named after its own type, and nothing in the class reads or assigns any of
    /// them.
    /// </summary>
    private AndroidAccountAgent AndroidAccountAgent;
    private AndroidAdAgent AndroidAdAgent;
    private AndroidPayAgent AndroidPayAgent;
    private AndroidSpecialAgent AndroidSpecialAgent;
    private BaseAccountAgent BaseAccountAgent;
    private BaseAdAgent BaseAdAgent;
    private BaseNativeAgent BaseNativeAgent;
    private BasePayAgent BasePayAgent;
    private BaseSpecialAgent BaseSpecialAgent;
    private EmptyAccountAgent EmptyAccountAgent;
    private EmptyAdAgent EmptyAdAgent;
    private EmptyPayAgent EmptyPayAgent;
    private EmptySpecialAgent EmptySpecialAgent;
    private BiliBiliPayAgent BiliBiliPayAgent;
    private Game4399AdAgent Game4399AdAgent;
    private Game4399PayAgent Game4399PayAgent;
    private GooglePlayPayAgent GooglePlayPayAgent;
    private PingXXPayAgent PingXXPayAgent;
    private ShangYouAccountAgent ShangYouAccountAgent;
    private ShangYouAdAgent ShangYouAdAgent;
}

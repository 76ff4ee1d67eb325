// Stand-in for the studio's CoreKit.Config (SdkConfigManager): no channel config is shipped, so gameConfig stays null.
namespace CoreKit.Config
{
    public class GameConfig
    {
        public string Name;
    }

    public static class SdkConfigManager
    {
        public static GameConfig gameConfig;
    }
}

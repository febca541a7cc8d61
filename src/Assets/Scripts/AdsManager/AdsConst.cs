/// <summary>
/// 广告类型与广告sdk事件号
/// </summary>
public class AdsConst
{
    // 广告类型
    public const int AD_INTERSTITIAL_VIDEO = 1;
    public const int AD_REWAND_VIDEO = 3;

    // sdk事件号
    public const int AD_INIT_DONE = 0;
    public const int AD_INIT_FAILED = 1;
    public const int AD_FINISHED = 2;
    public const int AD_CLOSED = 3;
    public const int AD_ONE_THIRD_REWORD_LOADED = 4;
    public const int AD_ONE_THIRD_INTERS_LOADED = 5;
    public const int AD_NEXT_AD_LOADED = 6;
}

/*
 * Static fields that hold the SDK objects, the more-games list and the rewarded-ad settings for
 * any script.
 */
using System.Collections.Generic;
using SDK.Api;

public static class ConstantSdk
{
    public static SDKControl sdkControl;
    public static RewaredAdControl rewardAds;
    public static List<MoreAppObject> listMoreApp;
    public static RewardedInfor rewardAdsInforObject;
}

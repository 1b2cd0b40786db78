/// <summary>
/// Reports reward-video availability, plays a video for a zone, and checks rewards, answering
/// through callback delegates.
/// </summary>
public interface IVideoAdsManager
{
    bool IsRewardVideoAvailable { get; }
    void PlayRewardVideo(string zone, RewardVideoCompleteDelegate completeDelegate);
    void CheckVideoReward(CheckVideoCompleteDelegate completeDelegate);
}

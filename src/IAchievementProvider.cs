/*
 * Reports float values keyed by task type as achievements, and identifies its social network.
 */
using System.Collections.Generic;

public interface IAchievementProvider {
    void ReportAchievement(Dictionary<TaskType, float> achievements);

    SocialUserInformation.SocialNetworkIdentifier GetSocialNetworkIdentifier();
}

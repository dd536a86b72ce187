/*
 * A social network user entry: its user information and its name.
 */
using UnityEngine;

public interface ISocialEntry {
    SocialUserInformation UserInformation { get; }
    string Name { get; }
}

/*
 * Describes the user profile used by analytics. The user id and friend count are read-only, while
 * the gender, birth year, platform, device, OS version, language and IP address can be set by
 * callers. Two enums list the gender options and the supported platforms.
 */
using UnityEngine;

namespace Weldarix.Analytics.User
{
	public interface AnalyticsUser
	{
		string UserId
		{
			get;
		}

		UserGender Gender
		{
			get;
			set;
		}

		int BirthYear
		{
			get;
			set;
		}

		int FriendCount
		{
			get;
		}
	
		Platform Platform
		{
			get;
			set;
		}

		string Device
		{
			get;
			set;
		}

		string OSMajorVersion
		{
			get;
			set;
		}
	
		string OSMinorVersion
		{
			get;
			set;
		}

		string Language
		{
			get;
			set;
		}

		string IpAddress
		{
			get;
			set;
		}
	}

	public enum UserGender
	{
		NotSpecified, Male, Female
	}

	public enum Platform
	{
		Editor, Android, IOS, AndroidFacebook, IOSFacebook
	}
}

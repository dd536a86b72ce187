/*
 * Runs Facebook SDK login and Graph API requests from public UI handlers, and keeps the user's
 * token in tokenString. LoadAccessToken sets that token; it is reached from Start, from
 * OnInitComplete or from the read-permission login callback. The share flow is a chain of
 * callbacks. A screenshot is captured at end of frame and uploaded to /me/photos. The returned id
 * is used to fetch that photo's image sizes. The largest image's link is then posted to me/feed. A
 * separate chain creates an Open Graph game object and then posts a games.plays action that refers
 * to its id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using Weldarix.JSON;

public class FacebookTest : MonoBehaviour
{
    /// <summary>
    /// Stays null until a non-null AccessToken is loaded, and keeps its last value when a later
    /// token is null.
    /// </summary>
    public string tokenString { get; private set; }

    private void Start()
    {
        // FB.Init runs once per app. An instance that starts after that loads the current token
        // here, as it never gets OnInitComplete.
        if (FB.IsInitialized)
        {
            LoadAccessToken(AccessToken.CurrentAccessToken);
            return;
        }
        // OnInitComplete runs once initialization finishes and loads whatever token the SDK
        // already holds; the hide-Unity callback does nothing.
        FB.Init(OnInitComplete, OnHideUnity);
    }

    private void OnInitComplete()
    {
        var log = string.Format("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
                    FB.IsLoggedIn,
                    FB.IsInitialized);
        Logger.Log(log);
        LoadAccessToken(AccessToken.CurrentAccessToken);
    }

    private void OnHideUnity(bool isGameShown)
    {
        
    }


    private void LoadAccessToken(AccessToken accessToken)
    {
        // A null token is ignored, so a failed or cancelled login never clears an earlier
        // tokenString.
        if (accessToken != null)
        {
            string fbId = accessToken.UserId;
            tokenString = accessToken.TokenString;

            var log = string.Format("LogInCallback fbId='{0}'",
                       fbId);
            Logger.Log(log);
        }
    }

    public void OnLogInClicked()
    {        
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends","user_photos" }, LogInWithReadCallback);
    }    

    private void LogInWithReadCallback(ILoginResult result)
    {
        // Only the first matching warning is logged: cancellation is checked before an error
        // string, and that before the logged-in flag.
        if (result.Cancelled)
        {
            Logger.Warning("Log in Failed, User Canceled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Logger.Warning("Log in Failed, Error :" + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            Logger.Warning("Log in Failed, LOGGER FIALED");
        }

        // Runs whatever the outcome above; a missing token on a failed result leaves tokenString
        // unchanged through the null check.
        LoadAccessToken(result.AccessToken);
    }


    public void OnLogInWithPublish()
    {
        FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, LogInWithPublishCallback);
    }

    /// <summary>
    /// Checks the same failure cases as the read login but never loads the token, so tokenString is
    /// not updated by a publish login.
    /// </summary>
    public void LogInWithPublishCallback(ILoginResult result)
    {
        if (result.Cancelled)
        {
            Logger.Warning("Log in Failed, User Canceled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Logger.Warning("Log in Failed, Error :" + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            Logger.Warning("Log in Failed, LOGGER FIALED");
        }
    }
    
    public void OnShareClicked()
    {
        StartCoroutine(TaskScreenShot());
    }

    IEnumerator TaskScreenShot()
    {
        // ReadPixels reads the screen buffer, so it waits until the frame has finished rendering
        // before capturing.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;

        // One uncompressed RGB texture of full screen size without mipmaps; at 1920x1080 that is
        // 1920*1080*3 = 6,220,800 bytes before PNG encoding.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);


        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);


        tex.Apply();

        byte[] screenShot = tex.EncodeToPNG();
        // The PNG bytes are already in screenShot, so the texture can be destroyed before the
        // upload starts.
        Destroy(tex);

        WWWForm wwwForm = new WWWForm();
        // The file name carries the local time, formatted as month-day-year and then hour, minutes
        // and seconds.
        string pngName =string.Format("Weldarix2{0:MM-dd-yy H:mm:ss}.png", DateTime.Now);
        wwwForm.AddBinaryData("image", screenShot, pngName);
        // Asks the Graph API to store the photo without publishing a feed story for it.
        wwwForm.AddField("no_story", "true");
        string request = "/me/photos";
        FB.API(request, HttpMethod.POST, sendScreenShotAPICallback, wwwForm);
    }

    void sendScreenShotAPICallback(IGraphResult result)
    {
		JSONObject respose = JSONObject.Parse(result.RawResult);
        Logger.Log(result.RawResult);
        // Parse may give null for an unreadable response; only a response with an id continues the
        // chain to GetPhotoLink.
        if (respose != null && respose.ContainsKey("id"))
        {
            string ID = respose.GetString("id");
            GetPhotoLink(ID);
        }

    }

    void GetPhotoLink(string id)
    {
        // Requests only the images field, which lists the stored sizes of the photo with their
        // source links.
        string request = string.Format("/{0}?fields=images", id);
        FB.API(request, HttpMethod.GET, GetPhotoCallback);
    }

    void GetPhotoCallback(IGraphResult result)
    {
		JSONObject response = JSONObject.Parse(result.RawResult);
        Logger.Log(result.RawResult);
        if (response != null && response.ContainsKey("images"))
        {
			JSONArray images = response.GetArray("images");
            if (images!=null && images.Length > 0)
            {
                List<FacebookImage> afbImages = new List<FacebookImage>();
                for (int i = 0; i < images.Length; i++)
                {
					JSONObject image = images[i].Obj;
                    string link = image.GetString("source");
                    // Removes backslashes so that escaped slashes in the source link become plain
                    // slashes.
                    link = link.Replace("\\", string.Empty);
                    int width = (int)image.GetNumber("width");
                    int height = (int)image.GetNumber("height");
                    Logger.Log(string.Format("link={0}  ,width={1},height={2}", link, width, height));
                    afbImages.Add(new FacebookImage(link, width, height));
                }
                // FacebookImage sorts by descending area, so index 0 is the largest size; for
                // example, 720x720 (518,400) comes before 130x130 (16,900).
                afbImages.Sort();
                Logger.Log(string.Format("Shared Link={0}  ,width={1},height={2}", afbImages[0].link, afbImages[0].width, afbImages[0].height));
                SharePhotoWithAPI(afbImages[0].link);
            }

        }
    }


    /// <summary>
    /// Posts a feed entry that uses the photo link as its picture; every other field is a fixed
    /// text.
    /// </summary>
    public void SharePhotoWithAPI(string photoLink)
    {
        WWWForm form = new WWWForm();
        form.AddField("link", @"https://developers.facebook.com/");
        form.AddField("picture", photoLink);
        form.AddField("name", "Name");
        form.AddField("caption", "Caption");
        form.AddField("description", "Description");
        form.AddField("message", "Message");

        FB.API("me/feed", Facebook.Unity.HttpMethod.POST, ShareApiCallback, form);
    }

    private void ShareApiCallback(IGraphResult result)
    {
        Logger.Log(result.RawResult);
    }


    /**
*Call with FB.ShareLink 
*/
    private void SharePhoto(string photoLink)
    {
        Logger.Log("photo to share" + photoLink);
        FB.ShareLink(new Uri("https://developers.facebook.com/"), "test Title", "test Description", new Uri(photoLink), ShareCallback);
    }

    private void ShareCallback(IShareResult result)
    {
        // A cancelled share is logged through this branch too, where the error text may be empty.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Logger.Log("ShareLink Error: " + result.Error);
        }
        else
        {
            
        }
    }

    public void OnReadPermissionClicked()
    {
        FB.API("/me/permissions", Facebook.Unity.HttpMethod.GET, OnReadPermissionCallback);
    }

    /// <summary>
    /// Walks the data array and skips entries that lack a permission or status key; granted is true
    /// only for the exact, case-sensitive status "granted".
    /// </summary>
    private void OnReadPermissionCallback(IGraphResult result)
    {
		JSONObject respose = JSONObject.Parse(result.RawResult);
		if (respose != null && respose.ContainsKey("data"))
        {
			JSONArray permissions = respose.GetArray("data");
            if (permissions!=null && permissions.Length > 0)
            {
                for (int i = 0; i < permissions.Length; i++)
                {
					JSONObject permission = permissions[i].Obj;
                    if (!permission.ContainsKey("permission") || !permission.ContainsKey("status"))
                    {
                        continue;
                    }
                    string reading = permission.GetString("permission");
                    string status = permission.GetString("status");
                    bool granted = status.Equals("granted");
                }
            }
        }
    }

    public void OnAccountInfoClicked()
    {
        FB.API("/me/accounts", Facebook.Unity.HttpMethod.GET, GetAccountCallback);
    }

    private void GetAccountCallback(IGraphResult result)
    {
        Logger.Log(result.RawResult);
    }

    
     public void OnAppObjectClicked()
     {
         // The object value is JSON text giving the app id, og:type, og:title and og:url, and it
         // is sent as a single form field.
         Dictionary<string,string> postData = new Dictionary<string,string>()
         {
                {"object",@"{""fb:app_id"":""YOUR_FACEBOOK_APP_ID"",""og:type"":""game"",""og:title"":""OG TITLE"",""og:url"":""http://news.example/news/136756249803614""}"}
         };
         FB.API("/me/objects/game", Facebook.Unity.HttpMethod.POST, AppObjectCallback, postData);
     }

     private void AppObjectCallback(IGraphResult result)
     {
		JSONObject response = JSONObject.Parse(result.RawResult);
        if (response != null && response.ContainsKey("id"))
        {
            string ogbId = response.GetString("id");
            Logger.Log("Open graph object ID = "+ogbId);
            // The new object's id becomes the game field of a games.plays action in GetActionId.
            GetActionId(ogbId);
        }
     }

     void GetActionId(string ogbId)
     {

         WWWForm wwwForm = new WWWForm();
         wwwForm.AddField("game", ogbId);
         FB.API("/me/games.plays", Facebook.Unity.HttpMethod.POST, GetActionCallbacK, wwwForm);
     }

     void GetActionCallbacK(IGraphResult result)
     {
		JSONObject response = JSONObject.Parse(result.RawResult);
         if (response != null && response.ContainsKey("id"))
         {
             string actionId = response.GetString("id");
             Logger.Log("og action ID = " + actionId);
         }
     }

     public void OnStagingPictureClicked()
     {
         WWWForm wwwForm = new WWWForm();
         // Posts an empty form and uses the action callback, so any returned id is logged under
         // the og action label.
         FB.API("me/staging_resources", Facebook.Unity.HttpMethod.POST, GetActionCallbacK, wwwForm);
     }

     public void OnMePhotoClicked()
     {
         FB.API("me/photos", Facebook.Unity.HttpMethod.GET, LogResult);
     }

     private void LogResult(IGraphResult result)
     {
         Logger.Log(result.RawResult);
     }


     public struct FacebookImage : IComparable<FacebookImage>
     {
         public string link;
         public int width;
         public int height;

         public FacebookImage(string Link, int Width, int Height)
         {
             link = Link;
             width = Width;
             height = Height;
         }

         public int CompareTo(FacebookImage y)
         {
             // The operands are reversed, comparing the other image's area with this one's, so
             // larger images sort first; for this=100x100 (10,000) and y=200x100 (20,000) the
             // result is 1, placing this after y.
             return (y.width * y.height).CompareTo(width * height);
         }
     }
}

/*
 * Static front end for platform services. On Android it sends calls to a native adapter class for
 * rating prompts, analytics events and ads. It uses EtceteraBinding for the mail composer, alerts
 * and web pages. String and flag values come through GetString, GetBool and SetBool. The
 * newsletter and rating flags are cached in nullable statics on first read and written through to
 * storage on set. Tell-a-friend mail is built by replacing placeholders in those strings. The one
 * instance method, meant to be called by message, returns the game to its title scene when the
 * current mode allows it.
 */
using UnityEngine;

/*
 * Attached to a game object; implements common games functionality. Also wraps
 * around EtceteraBinding so you don't need to call Etc functions yourself.
 */
public class BFGLib : MonoBehaviour
{
    /// <summary>
    /// Native Android class that receives the static rating, analytics and ad calls.
    /// </summary>
    public const string kJavaClass = "com.torreno.primate.BFGLibAdapter";

    /// <summary>
    /// Lookup keys; the slash-separated ones used here are read with GetString, and the bare ones
    /// are bool flags read and written with GetBool and SetBool.
    /// </summary>
    protected const string BFGSETTING_NEWSLETTER_SENT = "bfgsplash_newsletter_sent";
    protected const string BFGRATING_APP_NAME = "bfgrating/app_name";
    protected const string BFGRATING_APP_ID = "bfgrating/apple_store_id";
    protected const string TELL_A_FRIEND_URL = "tellAFriend/tell_a_friend_url_template";
    protected const string TELL_A_FRIEND_CONCAT_NAME = "tellAFriend/tell_a_friend_concatenated_name";
    protected const string TELL_A_FRIEND_HYPH_NAME = "tellAFriend/tell_a_friend_hyphenated_name";
    protected const string TELL_A_FRIEND_SUBJECT = "tellAFriend/tell_a_friend_subject";
    protected const string TELL_A_FRIEND_BODY = "tellAFriend/tell_a_friend_body";
    protected const string kbfgRatingDeclinedToRate = "kbfgRatingDeclinedToRate";
    protected const string kbfgRatingRatedCurrentVersion = "kbfgRatingRatedCurrentVersion";
    protected const string MORE_GAMES_URL = "moreGames/more_games_url";
    protected const string MORE_GAMES_BUNDLE_ID_SUFFIX = "moreGames/more_games_bundle_id_suffix";
    //------------------------------------------------------------
    // Support Functions
    protected static bool? m_newsletterSent;
    /// <summary>
    /// Null means not yet loaded; after the first read of AlreadyRated the cached value is returned
    /// without consulting storage again.
    /// </summary>
    protected static bool? m_alreadyRated;
    /// <summary>
    /// Records the last ShowAds/HideAds request, so repeated calls do not repeat the native call.
    /// </summary>
    protected static bool m_showingAds = false;

    /// <summary>
    /// Only logs an error and lets the caller continue; in this class only the NewsletterSent
    /// getter calls it.
    /// </summary>
    protected static void ComplainIfNotEnabled()
    {
        if (!BFGLibSettings.EnableBFGLib)
        {
            Debug.LogError("BFGLib accessed when BFGLib is not enabled!");
        }
    }

    public static bool NewsletterSent
    {
        get
        {
            ComplainIfNotEnabled();
            // Loaded once; later reads return the cached value.
            if (m_newsletterSent == null)
                m_newsletterSent = GetBool(BFGSETTING_NEWSLETTER_SENT);
            return (bool)m_newsletterSent;
        }

        set
        {
            // Updates the cache and the stored flag together, so later reads agree with what was
            // written.
            m_newsletterSent = value;
            SetBool(BFGSETTING_NEWSLETTER_SENT, value);
        }
    }

    public static bool AlreadyRated
    {
        get
        {
            if (m_alreadyRated == null)
            {
                // Counts as rated if the user either declined or rated the current version.
                m_alreadyRated = GetBool(kbfgRatingDeclinedToRate) || GetBool(kbfgRatingRatedCurrentVersion);
            }
            return (bool)m_alreadyRated;
        }

        set
        {
            // Assigning false does nothing, so the flag cannot be cleared; assigning true stores
            // only the rated-current-version key.
            if (value)
            {
                m_alreadyRated = true;
                SetBool(kbfgRatingRatedCurrentVersion, true);
            }
        }
    }

    protected static void SendEmailIfPossible(string to, string subject, string body)
    {
        /* EtceteraBinding lets us use the same parameter name as emailTo, but it has an optional
        * cc and bcc parameter, so hopefully this should also be compatible with backwards with
        * all versions of EtceteraBinding we're using. */
        if(EtceteraBinding.isEmailAvailable())
        {
            EtceteraBinding.showMailComposer(to, subject, body, true);
        }
        else
        {
            // Without mail capability, shows an alert whose title and message come from GetString,
            // with an OK button, instead of the composer.
            string alertText = GetString("bfgsplash/text_unabletosend");
            string alertDesc = GetString("bfgsplash/text_notconfigured");
            EtceteraBinding.showAlertWithTitleMessageAndButton(alertText, alertDesc, "OK");
        }
    }

    public static void SendNewsletterRequest()
    {
        SendEmailIfPossible(
            GetString("bfgsplash/newsletter_emailaddress"),
            GetString("bfgsplash/newsletter_emailtitle"),
            GetNewsletterContent()
            );
    }

    public static void SendFeedback()
    {
        SendEmailIfPossible(
            GetString("bfgsplash/feedback_emailaddress"),
            GetString("bfgsplash/feedback_emailtitle"),
            GetFeedbackContent()
            );
    }

    public static void SendFriendTell()
    {
        string appName = GetString(BFGRATING_APP_NAME);
        string appleStoreID = GetString(BFGRATING_APP_ID);
        string friendSubject = GetString(TELL_A_FRIEND_SUBJECT);
        string friendBody = GetString(TELL_A_FRIEND_BODY);
        string destination = GetString(TELL_A_FRIEND_URL);
        string tellAFriendConcatName = GetString(TELL_A_FRIEND_CONCAT_NAME);
        string tellAFriendHyphenatedName = GetString(TELL_A_FRIEND_HYPH_NAME);

        Debug.Log(appName + "\n" + appleStoreID + "\n" + friendSubject + "\n" + friendBody + "\n" + destination + "\n" + tellAFriendConcatName + "\n" + tellAFriendHyphenatedName);

        // The URL placeholders are filled in before the finished URL is put into the body at the
        // end; in the reverse order the body would keep the raw URL placeholders.
        friendSubject = friendSubject.Replace("BFGRATING_APP_NAME", appName);
        friendBody = friendBody.Replace("BFGRATING_APP_NAME", appName);
        destination = destination.Replace("TELL_A_FRIEND_CONCAT_NAME", tellAFriendConcatName);
        destination = destination.Replace("TELL_A_FRIEND_HYPH_NAME", tellAFriendHyphenatedName);
        destination = destination.Replace("BFGRATING_APP_ID", appleStoreID);
        friendBody = friendBody.Replace("TELL_A_FRIEND_URL", destination);

        // No recipient is filled in, so the user chooses one in the composer.
        SendEmailIfPossible(string.Empty, friendSubject, friendBody);
    }

    public static void ShowMoreGames()
    {
        // Currently Primate has no first-party products
        FlurryEvent("Free Games");
    }

    public static void ShowSupport()
    {
        FlurryEvent("Support");
        // Read from the BFGLibSettings asset, or its default if the asset is missing.
        string fullUrl = BFGLibSettings.SupportUrl;
        Debug.Log("BFGlib: Going to support page: " + fullUrl);
        EtceteraBinding.showWebPage(fullUrl);
    }

    /// <summary>
    /// Invokes bfgRating when we're in a situation where it would be appropriate for the
    /// user to be rated
    /// </summary>
    public static void RatingOpportunity()
    {
        Debug.Log("BFGlib: Sending significant event to bfgRating...");
        // Logs on every platform but only reaches the native side on Android.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(kJavaClass))
            {
                jc.CallStatic("ratingOpportunity");
            }
        }
    }

    /// <summary>
    /// Force the dialog to show immediately (does not Respect target of remindMeIssueCount)
    /// </summary>
    public static void RateGameImmediately()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(kJavaClass))
            {
                jc.CallStatic("rateGameImmediately");
            }
        }
    }

    /// <summary>
    /// Calls into flurry for analytics
    /// </summary>
    /// <param name="eventName"></param>
    public static void FlurryEvent(string eventName)
    {
        Debug.Log("BFGlib: Sending event to flurry...");
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(kJavaClass))
            {
                jc.CallStatic("flurryEvent", eventName);
            }
        }
    }

    public static void ShowAds()
    {
        // Returns without doing anything if ads are already shown or turned off in settings; the
        // flag is set before the platform check, so off Android it still records ads as showing.
        if (m_showingAds || BFGLibSettings.DisableAds)
            return;

        Debug.Log("BFGlib: Showing ads...");
        m_showingAds = true;
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(kJavaClass))
            {
                jc.CallStatic("showAds");
            }
        }
    }

    public static void HideAds()
    {
        // Checks only the flag and not DisableAds, so it undoes exactly what ShowAds recorded.
        if (!m_showingAds)
            return;

        Debug.Log("BFGlib: Hiding ads...");
        m_showingAds = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(kJavaClass))
            {
                jc.CallStatic("hideAds");
            }
        }
    }

    public static string GetString(string key)
    {
        Debug.Log("BFGlib: Getting string from BFGlib...");
        return string.Empty;
    }

    public static string GetNewsletterContent()
    {
        Debug.Log("BFGlib: Getting newsletter signup content from BFGlib...");
        return string.Empty;
    }

    public static string GetFeedbackContent()
    {
        Debug.Log("BFGlib: Getting feedback signup content from BFGlib...");
        return string.Empty;
    }

    public static bool GetBool(string key)
    {
        Debug.Log("BFGlib: Getting bool...");
        return false;
    }

    public static void SetBool(string key, bool value)
    {
        Debug.Log("BFGlib: Setting bool...");
    }

    public static string GetUDID()
    {
        Debug.Log("BFGlib: Getting UDID...");
        return "0000000000000000000000000000000000000000";
    }

    public void ExitToTitleIfPossible(string ignoredParam)
    {
        // Acts only when no SkippableLockout is active and the GUI is in MAIN or INGAME mode;
        // otherwise the call is ignored.
        if (!SkippableLockout.Active())
        {
            if (SystemGUI.GetCurrentMode() == SystemGUIMode.MAIN || SystemGUI.GetCurrentMode() == SystemGUIMode.INGAME)
            {
                // Book and hint state are reset before the title scene is loaded through black.
                Book.ResetAndHide();
                HintStatus.ResetStatus();
                SceneLoader.LoadSceneThroughBlack(SystemGUI.GetTitleSceneName());
            }
        }
    }
}

/*
 * Test screen that lets a user trigger native social dialogs for Facebook and Twitter and see the
 * outcome in the log. A menu window picks one of three topics, and a scrollable window lays out
 * button groups for that topic, each wired to a static executor. Executors without input call a
 * native method directly, while input executors receive values drawn from a table of label and
 * default-value pairs kept per dialog in inputValuesDictionary. Every native call gets a fresh
 * GenericCallback that only logs success, error or cancel.
 */
using UnityEngine;
using System.Collections.Generic;
using Gree.Unity;

public class SocialSample : BaseUI{
    public enum eSocialTopic
    {
        Facebook,
        Twitter,
        Share
    }


    // Input Fields
    public GUISkin guiSkin;
    private Vector2 scrollPos = new Vector2 ();
    /// <summary>
    /// Defaults to Facebook, the enum's first value, until a menu button is pressed.
    /// </summary>
    private eSocialTopic viewTopic;

    // Input values dictionary
    private Dictionary<string, string [,] > inputValuesDictionary = new Dictionary<string, string [,]> ();

    // Sub-Menu Positions
    private Rect menuButtonRect0;
    private Rect menuButtonRect1;
    private Rect menuButtonRect2;

    // Scrollview Positions
    private Rect menuRect = new Rect(0f, BaseUI.menuTopMargin, BaseUI.modelScreenWidth, BaseUI.menuWindowHeight);
    private Rect subMenuRect = new Rect(0f, BaseUI.subMenuTopMargin, BaseUI.modelScreenWidth, BaseUI.subMenuHeight);
    private Vector3 GUIsF;

    // Executor Objects
    protected static IExecutor launchloginFacebookExec = new LaunchloginFacebookExecutor ();
    /// <summary>
    /// Static, so one set serves every instance of this screen; none of these executor classes has
    /// fields, so each call depends only on its input.
    /// </summary>
    protected static IExecutor launchloginTwitterExec = new LaunchloginTwitterExecutor ();
    protected static IExecutor launchIsFacebookExec = new LaunchIsFacebookConnectedExecutor ();
    protected static IExecutor launchIsTwitterExec = new LaunchIsTwitterConnectedExecutor ();
    protected static IInputExecutor launchShareFaceExec = new LaunchShareFaceExecutor ();
    protected static IInputExecutor launchShareTwitterExec = new LaunchShareTwitterExecutor ();
    protected static IInputExecutor launchFBAppFriendRequestExec = new LaunchFBAppFriendRequestExecutor ();
    protected static IInputExecutor launchFBAppFriendInvitationExec = new LaunchFBAppFriendInvitationExecutor ();
    protected static IInputExecutor launchFindTwitterFriendsExec = new LaunchFindTwitterFriendsExecutor ();


    /// <summary>
    /// Identifies this screen to the navigation code as the Social entry.
    /// </summary>
    public override eNavScreen getID()
    {
        return eNavScreen.Social;
    }

    // Use this for initialization
    public override void initializeInterface ()
    {
        // Sub-Menu Positions
        menuButtonRect0 = BaseUI.menuButtonRectForButton (0);
        menuButtonRect1 = BaseUI.menuButtonRectForButton (1);
        menuButtonRect2 = BaseUI.menuButtonRectForButton (2);

        //Configuration management
        CallbackFetcherProperties.OnPropertiesLoaded += InitializeWithConfiguration;

        // Rebuilt here after the field initializer, so each initialization starts again from the
        // default values.
        initializeInputValuesDictionary ();
    }

    private void initializeInputValuesDictionary()
    {
        // Each entry is an n-by-2 table of label and default value; the keys must match the
        // lookups in the Draw methods, which throw KeyNotFoundException for a missing key.
        inputValuesDictionary = new Dictionary<string, string [,]> ();
        
        // dialogShareOnFacebook
        inputValuesDictionary.Add ("shareOnFacebook", new string[,]{
            {"Title", "Share!"},
            {"Description", "Share with your friends"},
            {"Message", "Look at this!!"},
            {"ImageUrl", "http://cache.kotaku.com/assets/images/9/2012/01/3a86d08bcc844961a1d1050af76b122b.jpg"},
            {"linkUrl", string.Empty}
        });

        // dialogShareOnTwitter
        inputValuesDictionary.Add ("shareOnTwitter", new string[,]{
            {"Title", "Share!"},
            {"Description", "Share with your friends"},
            {"Message", "Look at this!!"},
            {"ImageUrl", "http://cache.kotaku.com/assets/images/9/2012/01/3a86d08bcc844961a1d1050af76b122b.jpg"},
            {"linkUrl", string.Empty}
        });

        // Single-row tables feed executors that read only input[0]; the five-row share tables
        // match the five strings the share executors read.
        inputValuesDictionary.Add ("FBAppFriendRequest", new string[,]{
            {"Request text", "Check out this awesome game!"}        
        });

        inputValuesDictionary.Add ("FBAppFriendInvitation", new string[,]{
            {"Invitation text", "Check out this awesome game!"}        
        });

        inputValuesDictionary.Add ("findTwitterFriends", new string[,]{
            {"Invitation text", "Check out this awesome game!"}        
        });

        inputValuesDictionary.Add ("dialogWithUrl", new string[,]{
            {"URL", "http://www.google.com.ar"}    
        });

    }
    
    /// <summary>
    /// Runs when the configuration properties finish loading; it only logs and ignores the success
    /// flag.
    /// </summary>
    private void InitializeWithConfiguration(bool initSuccess){
        Debug.Log ("Properties Loaded");
    }
    
    /// <summary>
    /// Called on each GUI pass; returns true and skips both windows when DrawTitleBar returns true.
    /// </summary>
    public override bool DrawGUI (){
        
        // Check to see if the Title Bar exists
        if (DrawTitleBar ("Unity Test Bridge", "Social", true)){
            return true;
        }
        
        // Make a menu window
        menuRect = GUI.Window(0, menuRect, DrawMenu, "Menu");
        
        // ViewTopic scroll windows
        subMenuRect = GUI.Window(1, subMenuRect, DrawScrollView, viewTopicTitle);
        
        return false;
    }
    
    
    // Draw the Menu
    // Select to view one of the three options:  
    //  Facebook
    //  Twitter
    //  Share
    //
    private void DrawMenu (int windowID){

        // Each button also resets the scroll position, so switching topic always starts at the
        // top; pressing the current topic's button does the same.
        if (GUI.Button(menuButtonRect0, "Facebook")){
            scrollPos = Vector2.zero;                       // Reset the scroll view
            viewTopic = eSocialTopic.Facebook;
        }
        if (GUI.Button(menuButtonRect1, "Twitter")){
            scrollPos = Vector2.zero;                       // Reset the scroll view
            viewTopic = eSocialTopic.Twitter;
        }
        
        if (GUI.Button(menuButtonRect2, "Share")){
            scrollPos = Vector2.zero;                       // Reset the scroll view
            viewTopic = eSocialTopic.Share;
        }
    }
    
    
    // Draw the contents for inside the scroll window
    void DrawScrollView(int windowID)
    {
        // scrollView receives the content height measured on the previous pass, and the Draw
        // method then returns the height for the next one, so a changed layout takes one frame to
        // resize the scroll area.
        switch (viewTopic) {
        case eSocialTopic.Facebook:
            viewTopicTitle = "Facebook";
            scrollPos = scrollView (scrollPos, 3, scrollViewSize);
            scrollViewSize = DrawFacebookGUI ();
            break;
        case eSocialTopic.Twitter:
            viewTopicTitle = "Twitter";
            scrollPos = scrollView (scrollPos, 5, scrollViewSize);
            scrollViewSize = DrawTwitterGUI ();
            break;
        case eSocialTopic.Share:
            viewTopicTitle = "Share";
            scrollPos = scrollView (scrollPos, 2, scrollViewSize);
            scrollViewSize = DrawShareGUI ();
            break;
        }
        
        // Runs after whichever case ran, pairing with the scrollView call that each case makes
        // first.
        GUI.EndScrollView();
    }

    private float DrawFacebookGUI ()
    {
        // Groups stack vertically: blockStart begins one separator down, each draw call returns
        // the height it used, and the running sum is the next group's top and finally the total
        // content height.
        float blockStart = 0f + BaseUI.groupHeightSeparator;
        blockStart += drawGroup ("Login To Facebook", "Login", blockStart, launchloginFacebookExec);
        blockStart += drawGroup ("Is Facebook connected?", "Check", blockStart, launchIsFacebookExec);
        // The table array is passed as a reference, so any change the drawing code makes to its
        // entries stays in inputValuesDictionary across frames.
        blockStart += drawGroupWithInput ("Send Facebook app request", "Request", blockStart, launchFBAppFriendRequestExec, inputValuesDictionary ["FBAppFriendRequest"]);
        blockStart += drawGroupWithInput ("Send Facebook app invitation", "Invitation", blockStart, launchFBAppFriendInvitationExec, inputValuesDictionary ["FBAppFriendInvitation"]);
        return blockStart;
    }

    private float DrawTwitterGUI ()
    {
        float blockStart = 0f + BaseUI.groupHeightSeparator;
        blockStart += drawGroup ("Login To Twitter", "Login", blockStart, launchloginTwitterExec);
        blockStart += drawGroup ("Is Twitter connected?", "Check", blockStart, launchIsTwitterExec);
        blockStart += drawGroupWithInput ("Find Twitter friends", "Find", blockStart, launchFindTwitterFriendsExec, inputValuesDictionary ["findTwitterFriends"]);
        return blockStart;
    }
    
    private float DrawShareGUI ()
    {
        float blockStart = 0f + BaseUI.groupHeightSeparator;
        // The two share groups draw from separate tables, so edits to the Facebook share values
        // leave the Twitter ones unchanged.
        blockStart += drawGroupWithInput ("Share with Facebook", "Share on Facebook", blockStart, launchShareFaceExec, inputValuesDictionary ["shareOnFacebook"]);
        blockStart += drawGroupWithInput ("Share with Twitter", "Share on Twitter", blockStart, launchShareTwitterExec, inputValuesDictionary ["shareOnTwitter"]);
        return blockStart;
    }

    // Inner Classes
    private class GenericCallback : BasicCallback
    {
        /// <summary>
        /// One instance is created per native call; the three overrides only log which outcome
        /// occurred.
        /// </summary>
        public override void OnSucceed()
        {
            Debug.Log ("SocialSample - OnSucceed");
        }

        public override void OnError()
        {
            Debug.Log ("SocialSample - OnError");
        }

        public override void OnCancel()
        {
            Debug.Log ("SocialSample - OnCancel");
        }
    }

    private class LaunchShareTwitterExecutor: IInputExecutor
    {
        public void execute(object[] input){
            // Reads exactly input[0] to input[4] as strings; fewer than five elements throws
            // IndexOutOfRangeException and a non-null, non-string element InvalidCastException.
            UnityToNativeSocial.DialogShareOnTwitter(
                (string) input[0],
                (string) input[1],
                (string) input[2],
                (string) input[3],
                (string) input[4], 
                new GenericCallback()
                );
        }
    }

    private class LaunchShareFaceExecutor: IInputExecutor
    {
        /// <summary>
        /// Same five-string contract as the Twitter share executor, sent to the Facebook share
        /// dialog.
        /// </summary>
        public void execute(object[] input){
            UnityToNativeSocial.DialogShareOnFacebook(
                (string) input[0],
                (string) input[1],
                (string) input[2],
                (string) input[3],
                (string) input[4], 
                new GenericCallback()
                );
        }
    }

    private class LaunchFBAppFriendRequestExecutor: IInputExecutor
    {
        public void execute(object[] input){
            // Uses only input[0]; any further values are ignored.
            UnityToNativeSocial.DialogFacebookAppFriendRequest (
                (string) input[0],
                new GenericCallback()
                ); 
        } 
    }

    private class LaunchFBAppFriendInvitationExecutor: IInputExecutor
    {
        public void execute(object[] input){
            // Like the request executor, reads only input[0], here for the invitation dialog.
            UnityToNativeSocial.DialogFacebookAppFriendInvitation (
                (string) input[0],
                new GenericCallback()           
            ); 
        } 
    }
    
    private class LaunchFindTwitterFriendsExecutor: IInputExecutor
    {
        public void execute(object[] input){
            UnityToNativeSocial.DialogFindFriendsFromTwitter (
                (string) input[0],
                new GenericCallback()
                );     
        }
    }


    private class LaunchloginFacebookExecutor: IExecutor
    {
        /// <summary>
        /// Opens the native login dialog; the result arrives only through the callback's log
        /// output.
        /// </summary>
        public void execute(){
            UnityToNativeSocial.DialogFacebookAuthentication (new GenericCallback ());
        }
        
    }
    
    private class LaunchloginTwitterExecutor: IExecutor
    {
        public void execute(){
            UnityToNativeSocial.DialogTwitterAuthentication (new GenericCallback());
        }
        
    }

    private class LaunchIsFacebookConnectedExecutor: IExecutor
    {
        public void execute(){
            // Shows the connection check as a native notification; the bool is appended via
            // ToString, giving True or False.
            UnityToNativeUtility.NativeInGameNotification ("Is Faceboook connected?: " + UnityToNativeSocial.HasFacebookConnected ());
        }
     
    }

    private class LaunchIsTwitterConnectedExecutor: IExecutor
    {
        public void execute(){
            UnityToNativeUtility.NativeInGameNotification ("Is Twitter connected?: " + UnityToNativeSocial.HasTwitterConnected ());
        }
        
    }
}

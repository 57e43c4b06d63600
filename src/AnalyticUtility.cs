/*
 * Collects the event names, parameter keys and label tables the game reports to analytics, and
 * wraps each report as a call into the transport layer's analytic manager. Most Log methods build
 * a fresh string-to-object dictionary of named parameters and send it under one of three category
 * names from EventLabel. The category travels as the event name and the detail travels as
 * parameters. The Set...Dimension methods pass a raw count plus one of the threshold tables below
 * to the analytic manager twice. All members are static, so the tables and names are shared by
 * every caller.
 */
using UnityEngine;
using System.Collections.Generic;
using DalraVo.TransportLayer;

public static class AnalyticUtility
{
    /// <summary>
    /// Event names used as the category for parameterised sends. GDPlayerLabel groups player stats,
    /// skins, weapons, achievements and badges, while the UI labels group button and popup reports.
    /// </summary>
    public static class EventLabel
    {
        public readonly static string UIButtonLabel = "UI_Button";
        public readonly static string UIPopupLabel = "UI_Popup";
        public readonly static string GDPlayerLabel = "GD_Player";
    }

    /// <summary>
    /// The last three name the dimensions set by SetKillDimension, SetVictoryDimension and
    /// SetTimeDimension.
    /// </summary>
    public static class PropertyLabel
    {
        public readonly static string InterstitialPropertyLabel = "Interstitial";
        public readonly static string RewardedPropertyLabel = "Rewarded";
        public readonly static string RatePropertyLabel = "Rate";
        public readonly static string SocialPropertyLabel = "Social";
        public readonly static string UnlockedSkinPropertyLabel = "UnlockedSkinCount";

        public readonly static string KillPropertyLabel = "Kills";
        public readonly static string VictoryPropertyLabel = "Victory";
        public readonly static string TimePropertyLabel = "Time";
    }

    // UI_Button

    // MainP_x_PlayButton
    public readonly static string PlayButtonClicked = "UI_Button_Play";

    // MainP_x_StartBiggerButton
    public readonly static string StartBiggerButtonClicked = "UI_Button_StartBigger";

    // MainP_x_CloseStartBiggerButton
    public readonly static string CloseStartBiggerButtonClicked = "UI_Button_Close_StartBigger";

    // MainP_x_ReviveButton
    public readonly static string ReviveButtonClicked = "UI_Button_Revive";

    // MainP_x_CloseReviveButton
    public readonly static string CloseReviveButtonClicked = "UI_Button_Close_Revive";

    // SkinsP_x_OpenFacebookPageButton
    public readonly static string OpenFacebookPageForSkin = "UI_Skin_Button_OpenFacebookPage";
    // SkinsP_x_OpenTwitterPageButton
    public readonly static string OpenTwitterPageForSkin = "UI_Skin_Button_OpenTwitterPage";

    // SkinsP_x_ShareSkinOnFacebookButton
    public readonly static string ShareSkinOnFacebook = "UI_Button_ShareSkinOnFacebook";
    // SkinsP_x_ShareSkinOnTwitterButton
    public readonly static string ShareSkinOnTwitter = "UI_Button_ShareSkinOnTwitter";
    // SkinsP_x_ShareSkinOnInstagramButton
    public readonly static string ShareSkinOnInstagram = "UI_Button_ShareSkinOnInstagram";

    // ScreenshotP_x_ShareScreenshotOnInstagramButton
    public readonly static string ShareScreenshotOnInstagram = "UI_Button_ShareScreenshotOnInstagram";

    // GD_Player

    // MainP_x_PlayTimeText
    public readonly static string PlayTime = "GD_PlayTime";

    // GameP_x_FinishText
    // GameP_x_FinishButton
    public readonly static string LastScore = "GD_Last_Score";
    public readonly static string LastLevel = "GD_Last_Level";
    public readonly static string LastKill = "GD_Last_Kill";

    /// <summary>
    /// Static and dynamic controller modes are separate event names rather than one name with a
    /// parameter.
    /// </summary>
    public readonly static string SwitchControllerDynamic = "UI_Toggle_SwitchController_Dynamic";
    public readonly static string SwitchControllerStatic = "UI_Toggle_SwitchController_Static";

    // GameP_x_StartBigger
    public readonly static string StartBiggerScreenOpened = "UI_Screen_StartBigger";

    // GameP_x_Revive
    public readonly static string ReviveScreenOpened = "UI_Screen_ReviveScreen";

    public readonly static string ControllerTypeStatic = "GD_ControllerType_Static";
    public readonly static string ControllerTypeDynamic = "GD_ControllerType_Dynamic";

    public readonly static string BackButtonPressed = "UI_BackPressed";
    public readonly static string ExitFromGame = "UI_ExitFromGame";

    public readonly static string OpenFacebookPage = "UI_Button_OpenFacebookPage";
    public readonly static string OpenTwitterPage = "UI_Button_OpenTwitterPage";
    public readonly static string ShareGame = "UI_Button_ShareGame";
    public readonly static string RateGame = "UI_Button_RateGame";

    /// <summary>
    /// Threshold table for kill counts, where each key names the count it holds. Values rise in
    /// steps of 1 to 5, then 5 to 50, then 10 to 80, then 100. The final _Inf entry sits above 100.
    /// SetKillDimension hands over the whole table with the count, so no key is chosen here.
    /// </summary>
    public static Dictionary<string, int> KillDimension = new Dictionary<string, int>
    {
        { "Kills_0", 0},
        { "Kills_1", 1},
        { "Kills_2", 2},
        { "Kills_3", 3},
        { "Kills_4", 4},
        { "Kills_5", 5},
        { "Kills_10", 10},
        { "Kills_15", 15},
        { "Kills_20", 20},
        { "Kills_25", 25},
        { "Kills_30", 30},
        { "Kills_35", 35},
        { "Kills_40", 40},
        { "Kills_45", 45},
        { "Kills_50", 50},
        { "Kills_60", 60},
        { "Kills_70", 70},
        { "Kills_80", 80},
        { "Kills_100", 100},
        { "Kills_Inf", 125}
    };
    /// <summary>
    /// Victory thresholds rise in steps of 1 up to 15, then 20, 25 and 50. The _Inf entry at 100
    /// closes the table, and the whole table is passed with the count.
    /// </summary>
    public static Dictionary<string, int> VictoryDimension = new Dictionary<string, int>
    {
        { "Victories_0", 0},
        { "Victories_1", 1},
        { "Victories_2", 2},
        { "Victories_3", 3},
        { "Victories_4", 4},
        { "Victories_5", 5},
        { "Victories_6", 6},
        { "Victories_7", 7},
        { "Victories_8", 8},
        { "Victories_9", 9},
        { "Victories_10", 10},
        { "Victories_11", 11},
        { "Victories_12", 12},
        { "Victories_13", 13},
        { "Victories_14", 14},
        { "Victories_15", 15},
        { "Victories_20", 20},
        { "Victories_25", 25},
        { "Victories_50", 50},
        { "Victories_Inf", 100}
    };
    /// <summary>
    /// Time thresholds start at 5 rather than 0 and rise in steps of 5 to 60, then in steps of 10
    /// to 130. They end with the _Inf entry at 140.
    /// </summary>
    public static Dictionary<string, int> TimeDimension = new Dictionary<string, int>
    {
        { "Time_5", 5},
        { "Time_10", 10},
        { "Time_15", 15},
        { "Time_20", 20},
        { "Time_25", 25},
        { "Time_30", 30},
        { "Time_35", 35},
        { "Time_40", 40},
        { "Time_45", 45},
        { "Time_50", 50},
        { "Time_55", 55},
        { "Time_60", 60},
        { "Time_70", 70},
        { "Time_80", 80},
        { "Time_90", 90},
        { "Time_100", 100},
        { "Time_110", 110},
        { "Time_120", 120},
        { "Time_130", 130},
        { "Time_Inf", 140}
    };
    /// <summary>
    /// Twenty ascending milestones, the same values as InterstitialList. Each list is its own
    /// instance, so editing one leaves the other unchanged.
    /// </summary>
    public static List<int> RewardedList = new List<int> { 0, 1, 2, 3, 4, 5,
        10, 15, 20, 25, 30, 35, 40, 45, 50, 60, 75, 100, 150, 250
    };
    public static List<int> InterstitialList = new List<int> { 0, 1, 2, 3, 4, 5,
        10, 15, 20, 25, 30, 35, 40, 45, 50, 60, 75, 100, 150, 250
    };

    /// <summary>
    /// Bare event name. The second argument is a new one-element AnalyticPlatform array holding
    /// that type's default value.
    /// </summary>
    public static void SendEvent(string eventName)
    {
        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(eventName, new AnalyticPlatform[1]);
    }

    /// <summary>
    /// The float goes straight to the manager beside the name, with no parameter dictionary.
    /// </summary>
    public static void SendEvent(string eventName, float value)
    {
        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(eventName, value);
    }

    /// <summary>
    /// StatusType and Stats become parameters, while the numeric value is passed as a separate
    /// argument rather than as a dictionary entry.
    /// </summary>
    public static void LogGD_PlayerEvent(string statusType, string stats, float value)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["StatusType"] = statusType;
        eventParameters["Stats"] = stats;

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.GDPlayerLabel, eventParameters, value);
    }

    /// <summary>
    /// This outcome report uses a Result key instead of Stats and carries no numeric value, under
    /// the same GD_Player category.
    /// </summary>
    public static void LogGD_PlayerEvent(string statusType, string result)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["StatusType"] = statusType;
        eventParameters["Result"] = result;

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.GDPlayerLabel, eventParameters);
    }

    /// <summary>
    /// Adds SkinName to the StatusType and Stats pair and sends without a value.
    /// </summary>
    public static void LogGD_PlayerSkinEvent(string statusType, string stats, string skinName)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["StatusType"] = statusType;
        eventParameters["Stats"] = stats;
        eventParameters["SkinName"] = skinName;

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.GDPlayerLabel, eventParameters);
    }

    /// <summary>
    /// A call with only a screen type and a button name binds to the two-string overload below,
    /// because C# prefers the overload that needs no default argument. That overload files the
    /// second argument under Extra, not ButtonName. Pass skinName explicitly to get the ButtonName
    /// and SkinName keys.
    /// </summary>
    public static void LogUI_ButtonEvent(string screenType, string buttonName, string skinName = "")
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["ScreenType"] = screenType;
        eventParameters["ButtonName"] = buttonName;
        eventParameters["SkinName"] = skinName;

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.UIButtonLabel, eventParameters);
    }

    /// <summary>
    /// PopupCount is stored as text using the current culture's float formatting, so 3 becomes "3"
    /// but 2.5 may become "2,5". AdCount in the next overload stays a boxed float.
    /// </summary>
    public static void LogUI_ButtonEvent(string screenType, string buttonName, float popupCount)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["ScreenType"] = screenType;
        eventParameters["ButtonName"] = buttonName;
        eventParameters["PopupCount"] = popupCount.ToString();

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.UIButtonLabel, eventParameters);
    }

    /// <summary>
    /// A call such as (screen, button, status, 2) stores AdCount as the boxed float 2, not as text.
    /// </summary>
    public static void LogUI_ButtonEvent(string screenType, string buttonName, string adStatus, float adCount)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["ScreenType"] = screenType;
        eventParameters["ButtonName"] = buttonName;
        eventParameters["AdStatus"] = adStatus;
        eventParameters["AdCount"] = adCount;

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.UIButtonLabel, eventParameters);
    }

    /// <summary>
    /// Button report with free-form Extra text. Any two-argument LogUI_ButtonEvent call resolves
    /// here.
    /// </summary>
    public static void LogUI_ButtonEvent(string screenType, string extra)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["ScreenType"] = screenType;
        eventParameters["Extra"] = extra;

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.UIButtonLabel, eventParameters);
    }

    /// <summary>
    /// Same shape as the Extra button overload but filed under the UI_Popup category.
    /// </summary>
    public static void LogUI_PopupEvent(string screenType, string extra)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["ScreenType"] = screenType;
        eventParameters["Extra"] = extra;

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.UIPopupLabel, eventParameters);
    }

    /// <summary>
    /// Player and enemy weapon names travel together in one GD_Player event.
    /// </summary>
    public static void LogGD_PlayerWeaponEvent(string statusType, string playerWeapon, string enemyWeapon)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["StatusType"] = statusType;
        eventParameters["PlayerWeapon"] = playerWeapon;
        eventParameters["EnemyWeapon"] = enemyWeapon;

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.GDPlayerLabel, eventParameters);
    }

    /// <summary>
    /// StatusType is fixed to Achievement, so only the achievement id and its status come from the
    /// caller.
    /// </summary>
    public static void LogGD_PlayerAchievementEvent(string id, string status)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["StatusType"] = "Achievement";
        eventParameters["AchievementStatus"] = status;
        eventParameters["Achievement"] = id;

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.GDPlayerLabel, eventParameters);
    }

    /// <summary>
    /// StatusType is fixed to Badge, and an int argument such as 4 arrives in Index as the boxed
    /// float 4.
    /// </summary>
    public static void LogGD_PlayerBadgeEvent(float index)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();

        eventParameters["StatusType"] = "Badge";
        eventParameters["Index"] = index;

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SendEvent(EventLabel.GDPlayerLabel, eventParameters);
    }

    public static void SetRewardedAdUserProperty(int value)
    {
    }

    public static void SetInterstitialAdUserProperty(int value)
    {
    }

    public static void SetRateUserProperty(string value)
    {
    }

    public static void SetUnlockedSkinProperty(int value)
    {
    }

    public static void SetSocialProperty(string value)
    {
    }

    /// <summary>
    /// Sends the same raw count and table twice. The first call goes to SetCustomDimension with the
    /// Victory label and the second to SetCustomDimension02 without a label, so 7 victories reach
    /// both calls as 7.
    /// </summary>
    public static void SetVictoryDimension(int victory)
    {
        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SetCustomDimension(PropertyLabel.VictoryPropertyLabel,
            victory, VictoryDimension);

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SetCustomDimension02(victory, VictoryDimension);
    }

    /// <summary>
    /// Same two-call pattern as victories, using the Kills label and the kill table.
    /// </summary>
    public static void SetKillDimension(int kills)
    {
        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SetCustomDimension(PropertyLabel.KillPropertyLabel,
            kills, KillDimension);

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SetCustomDimension02(kills, KillDimension);
    }

    /// <summary>
    /// Same two-call pattern, using the Time label and the time table.
    /// </summary>
    public static void SetTimeDimension(int time)
    {
        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SetCustomDimension(PropertyLabel.TimePropertyLabel,
            time, TimeDimension);

        DalraVo.TransportLayer.TransportLayer.AnalyticManager.SetCustomDimension02(time, TimeDimension);
    }
}

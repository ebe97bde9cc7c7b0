/*
 * Builds analytics log lines as pipe-separated "key:value|" pairs for ad events, level events,
 * login state and coin gain or spend. Each public method starts the line with its logtype, adds
 * its own fields and hands the string to AddAliEvent. AddAliEvent appends registration time and
 * highest saved level, then passes the whole line to Saver.CallJavaScripts under the UpdataALY
 * name. Level and coin values come from Singleton<Game>.Instance, so these methods need a Game
 * component to have run Awake first.
 */
using UnityEngine;
using System.Security.Cryptography;

public class AliyunLog
{
    //单例
    private static AliyunLog instance = null;
    public static AliyunLog Instance
    {
        get {
            // The instance is created on first access and the same object is returned afterwards.
            return instance ?? (instance = new AliyunLog());
        }
    }


    //广告行为
    public void AdsLog(EMADType type,EMAdLocaltion localtion, EMADState state)
    {
        string strLog="logtype:adlog|";
        strLog += "adtype:" + type.ToString() + "|";
        strLog += "adlocaltion:" + localtion.ToString() + "|";
        strLog += "adstate:" + state.ToString() + "|";
        strLog += "thislevelid:" + Singleton<Game>.Instance.GetCurrentLevel().ToString() + "|";
        AddAliEvent(strLog);

    }

    //游戏关卡行为日志
    public void LevelLog(EMLevelState state,int usetime=0,int movecount=0)
    {
        string strLog = "logtype:levellog|";
        strLog += "thislevelid:" + Singleton<Game>.Instance.GetCurrentLevel().ToString() + "|";
        strLog += "levelstate:" + state.ToString() + "|";
        // Time and move count are only written for win or retry, e.g. LevelLog(EMLevelState.win,
        // 40, 12) at level 3 gives
        // "logtype:levellog|thislevelid:3|levelstate:win|usetime:40|movecount:12|".
        if(state==EMLevelState.win || state == EMLevelState.retry)
        {
            strLog += "usetime:" + usetime + "|";
            strLog += "movecount:" + movecount + "|";
        }
        AddAliEvent(strLog);
    }

    //玩家状态日志

    public void UserdataLog(EMLoginState state)
    {
        string strLog=string.Empty;
        strLog += "logtype:userdatalog|";
        strLog += "userdatatapy:" + state.ToString() + "|";
        AddAliEvent(strLog);
    }

    public void PropLog(EMPropsType propstype,EMPropsGetLocaltion getlocaltion,int num,int unlockcount=0)
    {
        string strLog = "logtype:propslog|";
        strLog += "propstype:" + propstype.ToString() + "|";
        // The category field is always coin, whatever propstype is.
        strLog += "propscategory:" + EMPropsCategory.coin + "|";
        // A getData entry logs where coins were gained and how many. Any other type logs a spend,
        // with the location fixed to garden plus the unlock count.
        if(propstype==EMPropsType.getData)
        {
            strLog += "getlocaltion:" + getlocaltion + "|";
            strLog += "getnumber:" + num + "|";
        }
        else
        {
            strLog += "usenumber:" + num + "|";
            strLog += "uselocaltion:" + EMUsePropLocaltion.garden + "|";
            strLog += "unlockcount:" + unlockcount + "|";
        }
        strLog += "coincount:" + Singleton<Game>.Instance.GetTotalCoins() + "|";
        strLog += "thislevelid:" + Singleton<Game>.Instance.GetCurrentLevel().ToString() + "|";
        AddAliEvent(strLog);
    }

    void AddAliEvent(string strLog)
    {
        // Every line sent ends with these two fields, added after the caller's own fields.
        strLog += AlilogTimeFlagPre();
        Saver.CallJavaScripts(Consts.UpdataALY, strLog);
    }

    string AlilogTimeFlagPre()
    {
        string strLog = string.Empty;
        strLog += "regtime:" + Singleton<Game>.Instance.GetRegtime() + "|";
        strLog += "maxlevelid:" + Saver.GetLevel() + "|";
        return strLog;
    }
    void PrintLog(string strLog)
    {
        // The trailing '|' leaves an empty last entry, so one blank line is printed.
        string[] array = strLog.Split(new char[] { '|' });
        Debug.Log("传递到阿里云的日志为:");
        foreach (string st in array)
        {
            Debug.Log(st);
        }
    }
}

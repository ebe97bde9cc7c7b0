/*
 * Keeps a second counter that ticks on real time, and a saved daily boundary. When the counter
 * reaches the boundary, the boundary moves to the next day past it and is saved. On resume from
 * pause, the counter is reloaded from Saver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class Timer : Singleton<Timer>
{
    private long m_GameTime;
    public long GameTime { get { return m_GameTime; } set { m_GameTime = value; } }

    long updateTime;

    protected override void Awake()
    {
        base.Awake();

        // The boundary comes back from Saver as a string; a value that does not parse throws here.
        updateTime = long.Parse(Saver.GetUpdateTime());

        StartCoroutine(RegisterTime());

    }

    IEnumerator RegisterTime()
    {
        while (true)
        {
            
            m_GameTime++;

            if (m_GameTime >= updateTime)
            {
               
                // Integer division gives the whole days already passed. With updateTime 1000 and
                // m_GameTime 1000 + 90000, daysPast is 1 and updateTime becomes 1000 + 86400*2 =
                // 173800, the next boundary ahead.
                long daysPast = (m_GameTime - updateTime) / (3600 * 24);

                updateTime += (3600 * 24) * (daysPast + 1);

                Saver.SetUpdateTime(updateTime.ToString());

                // On the first login both the login time and the gift time are recorded, the gift
                // time being the new boundary.
                if (Saver.IsFirstTimeLogin())
                {
                    PlayerPrefs.SetString("IsFirstTimeLogin", m_GameTime.ToString());
                    PlayerPrefs.SetString("GiftCanGetTime", updateTime.ToString());
                }

            }


            // Real-time waits keep the count going when the time scale is zero.
            yield return new WaitForSecondsRealtime(1);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {

        // True means the app is going to the background, false means it is returning.
        if (pauseStatus)
        {
            Debug.Log("-------离开游戏   :");

            AliyunLog.Instance.UserdataLog(EMLoginState.exitgame);
        }
        else
        {
            Debug.Log("----进入游戏   :");
            AliyunLog.Instance.UserdataLog(EMLoginState.opengame);
            //进入游戏加载上次时间
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("没有网络  :");
                m_GameTime = Saver.GetNowTime();
            }
            else
            {
                Debug.Log("有网络  :");
                // Both branches reload the counter from Saver.
                m_GameTime = Saver.GetNowTime();
            }
        }
    }
}

/*
 * Checks whether the current date, read from the Date header of a web response, is on or before a
 * deadline built from year, month and day, and reports the result through callback. StartCheck
 * runs the coroutine, which asks a first host and, only if no date could be read, a second. It
 * reports 0 when the date is within the deadline, -2 when it is past it, and -1 when neither host
 * gave a parsable date.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
public class NetTime : MonoBehaviour
{
    public int year;
    public int month;
    public int day;
    /// <summary>
    /// 0：合格 -1：网络问题 -2：超过日期
    /// </summary>
    public Action<int> callback;

    public void StartCheck()
    {
        Debug.Log("Start NetaTime: " + year + ":" + month + ":" + day);
        StartCoroutine(GetInternetTime(year,month,day));
    }

    /// <summary>
    /// 获取互联网时间并与截止日期比较
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetInternetTime(int year,int month,int day)
    {
        DateTime? cnTime = null;
        DateTime? usTime = null;
        // The deadline is midnight at the start of the given day. Fields that do not form a valid
        // date make this constructor throw, and the coroutine then ends with no callback.
        DateTime deadline = new DateTime(year, month, day);
        UnityWebRequest cnHttpWebRequest = UnityWebRequest.Get("http://www.baidu.com");
        yield return cnHttpWebRequest.SendWebRequest();
        try
        {
            Debug.Log(cnHttpWebRequest.GetResponseHeader("date"));
            // A missing header or an unparsable value is swallowed, leaving the time null so the
            // next source is tried.
            cnTime = DateTime.Parse(cnHttpWebRequest.GetResponseHeader("date"));
            Debug.Log(cnTime.ToString());
        }
        catch
        {
        }
        if (cnTime != null)
        {
            if (cnTime <= deadline)
            {
                callback?.Invoke(0);
                Debug.Log("Time is ok");
            }
            else
            {
                callback?.Invoke(-2);
                Debug.Log("cnTime > deadlineTime");
            }
            yield break;
        }

        UnityWebRequest usHttpWebRequest = UnityWebRequest.Get("http://www.microsoft.com");
        yield return usHttpWebRequest.SendWebRequest();
        try
        {
            Debug.Log(usHttpWebRequest.GetResponseHeader("date"));
            usTime = DateTime.Parse(usHttpWebRequest.GetResponseHeader("date"));
            Debug.Log(usTime.ToString());
        }
        catch
        {
        }
        if (usTime != null)
        {
            if (usTime <= deadline)
            {
                callback?.Invoke(0);
                Debug.Log("Time is ok");
            }
            else
            {
                callback?.Invoke(-2);
                Debug.Log("usTime > deadlineTime");
            }

            yield break;
        }


        callback?.Invoke(-1);
        Debug.Log("can not get net time");

        yield return 0;
    }
}

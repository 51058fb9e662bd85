// Stand-in for the Crittercism crash-reporting service: nothing is sent; each call is written to the log.
using System;
using UnityEngine;

public static class Crittercism
{
    public static void SetUsername(string username)
    {
        Debug.Log("[Crittercism] username " + username);
    }

    public static void LeaveBreadcrumb(string breadcrumb)
    {
        Debug.Log("[Crittercism] breadcrumb " + breadcrumb);
    }

    public static void LogHandledException(Exception e)
    {
        // Only the message is logged; Crittercism reports a handled exception with its type and
        // stack trace.
        Debug.Log("[Crittercism] handled exception " + e.Message);
    }

    public static void BeginUserflow(string name)
    {
        Debug.Log("[Crittercism] begin userflow " + name);
    }

    public static void SetUserflowValue(string name, int value)
    {
        Debug.Log("[Crittercism] userflow " + name + " value " + value);
    }

    public static void CancelUserflow(string name)
    {
        Debug.Log("[Crittercism] cancel userflow " + name);
    }

    public static void FailUserflow(string name)
    {
        Debug.Log("[Crittercism] fail userflow " + name);
    }
}

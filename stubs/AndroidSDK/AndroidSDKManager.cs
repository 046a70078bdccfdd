// Stand-in for the Android pay bridge (AndroidSDKManager): not the SDK. There is no shop behind
// it: every purchase answers unpaid. Games reach it as Singleton<AndroidSDKManager>.Instance, so
// the scene holds one on an active object.
using System;
using UnityEngine;

public class AndroidSDKManager : MonoBehaviour
{
    static bool nextPaid;

    static AndroidSDKManager()
    {
        Engine.Resetting += () => nextPaid = false;
    }

    /// <summary>Test hook only: the next Buy answers paid. No scene, start or setting calls it.</summary>
    public static void AnswerNextPaidForTest() { nextPaid = true; }

    /// <summary>Asks to buy product id: unpaid calls fail when given, else nothing.</summary>
    public void Buy(string id, Action success, Action fail = null, Action cancel = null)
    {
        bool paid = nextPaid;
        nextPaid = false;
        Debug.Log("AndroidSDK: buy " + id + (paid ? ": paid" : ": unpaid"));
        if (paid)
        {
            if (success != null) success();
        }
        else if (fail != null)
        {
            fail();
        }
    }
}

/*
 * Initializes GameAnalytics once when the shared init flag is set, then clears the flag.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class AnalyticsInit : MonoBehaviour
{
    void Awake()
    {
    }

    void Start()
    {
        if (Var.analyticsInit)
        {
            GameAnalytics.Initialize();
            Var.analyticsInit = false;
        }
    }
}

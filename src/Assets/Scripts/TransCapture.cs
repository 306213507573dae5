/*
 * Builds time-stamped PNG screenshot paths and holds a requested capture size; TakeHiResShot only
 * sets a flag.
 */
using UnityEngine;
using System;

public class TransCapture : MonoBehaviour
{
    private bool takeHiResShot = false;

    public int resWidth = 2550;
    public int resHeight = 3300;

    public static string ScreenShotName(int width, int height)
    {
        // For 2550x3300 this gives dataPath + "/screen_2550x3300_" + local time as
        // yyyy-MM-dd_HH-mm-ss + ".png".
        return string.Format("{0}/screen_{1}x{2}_{3}.png",
                             Application.dataPath,
                             width, height,
                             DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    void LateUpdate()
    {

    }
}

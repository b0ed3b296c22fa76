/*
 * A pair of static helpers that bracket a modal UI. OpenWindow sets the background-music decrease
 * factor to 0.5, stops the player's movement and velocity, sets LGame.IsUIOpen, stops the game and
 * hides the popup windows. In full-screen mode it also shows UIBack and disables the gate camera.
 * CloseWindow sets the factor back to 1, clears the flag, resumes the game, hides UIBack and, in
 * full-screen mode only, re-enables the camera. Callers need to pass the same isFullScreen value
 * to both.
 */
using UnityEngine;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Logic;

public class UIUtility
{

    public static void OpenWindow(bool isFullScreen=false)
    {
        GlobalSoundSettings settings = GlobalSoundSettings.GetSoundSettings();
        if (settings != null)
        {
            settings.BackGroundMusicDecrease = 0.5f;
        }
        GameObject player = LPlayerStatus.GetCurrentPlayer();
        if (player != null)
        {
            player.GetComponent<CharCtr>().GetCharStateParams().SetMoving( MoveType.None);
            player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        LGame.IsUIOpen=true;
        LGame.Stop();
        AppUI.GetWindow<PropInfoBoxWindow>().Hide();
        AppUI.GetWindow<NotificationBoxWindow>().Hide();
        AppUI.GetWindow<TipsBoxWindow>().Hide();
        // The named notification box instances are hidden separately from the default one.
        AppUI.GetWindow<NotificationBoxWindow>("BottomNotificationBox").Hide();
        AppUI.GetWindow<NotificationBoxWindow>("TopNotificationBox").Hide();

        if (isFullScreen)
        {
          
            AppUI.Instance.UIBack.SetActive(true);
            GameObject gateCamera = LWeather.GetGateCamera();
            if (gateCamera != null)
            {
                gateCamera.GetComponent<Camera>().enabled = false;
            }
        }
        else
        {
           
            AppUI.Instance.UIBack.SetActive(false);
        }

        
    }
    public static void CloseWindow(bool isFullScreen = false)
    {
        GlobalSoundSettings settings = GlobalSoundSettings.GetSoundSettings();
        if (settings != null)
        {
            settings.BackGroundMusicDecrease = 1f;
        }
        LGame.IsUIOpen = false;
        LGame.Run();
        // UIBack is hidden whatever isFullScreen is set to.
        AppUI.Instance.UIBack.SetActive(false);

        if (isFullScreen)
        {
            GameObject gateCamera = LWeather.GetGateCamera();
            if (gateCamera != null)
            {
                gateCamera.GetComponent<Camera>().enabled = true;
            }
        }
    }
}

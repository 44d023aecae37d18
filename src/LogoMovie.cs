/*
 * Plays the logo movie, then loads IntroMovieScene.
 */
using UnityEngine;

public class LogoMovie : MonoBehaviour
{
    void Start()
    {
        iPhoneUtils.PlayMovie("lol_logos.mp4", Color.black, iPhoneMovieControlMode.Hidden );
        Application.LoadLevel("IntroMovieScene");
    }
}

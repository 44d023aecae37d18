/*
 * After a one-second delay, plays the opening animatic, which input can cancel, and then loads
 * AssetLoadingScene.
 */
using UnityEngine;

public class OpeningMovie : MonoBehaviour
{
    void PlayMovie()
    {
        iPhoneUtils.PlayMovie( "LoL_animatic_V4_640.mp4", Color.black, iPhoneMovieControlMode.CancelOnInput );
        Application.LoadLevel("AssetLoadingScene");
    }
    float _startDelay = 1.0f;

    void Update()
    {
        // The delay counts down by frame time, so at 30 fps it runs out after about 30 frames.
        _startDelay -= Time.deltaTime;
        if( _startDelay <= 0.0f )
        {
            PlayMovie();
        }
    }
}

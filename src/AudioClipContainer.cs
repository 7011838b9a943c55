/*
 * Holds the game's sound clips as public fields, reached through SingleTon as
 * AudioClipContainer.Instance. PauseMenu, for one, plays MenuClick from it. Nothing in this file
 * assigns the clips.
 */
using UnityEngine;

public class AudioClipContainer : SingleTon<AudioClipContainer>
{
    public AudioClip ShootArrow;
    public AudioClip ArrowHitShield;
    public AudioClip ArrowHitBody;
    public AudioClip Die1;
    public AudioClip Die2;
    public AudioClip SwordHitBody;
    public AudioClip PlayerGetHit;
    public AudioClip ElephantsRun;
    public AudioClip CannonBallFired;
    public AudioClip CannonBallExplode;
    public AudioClip RainOfArrows;
    public AudioClip SheildActive;
    public AudioClip SheildDeActive;
    public AudioClip MenuClick;
    public AudioClip QTButtonClick;

}

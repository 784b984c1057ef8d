/*
 * Payload animation for ability refresh: it resets a needle and spins it one full clockwise turn
 * over the effect duration, with a sound.
 */
using DG.Tweening;
using UnityEngine;

public class RefreshTimer : PayloadAnim
{
    [SerializeField] private Transform needle;


    public override void Play()
    {
        base.Play();

        // The needle is reset first because the rotation is added, so each play starts from
        // upright.
        needle.transform.rotation = Quaternion.identity;
        needle.DORotate(new Vector3(0f, 0f, -360), effectDuration, RotateMode.LocalAxisAdd);
        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PAYLOAD_RESET);
    }
}

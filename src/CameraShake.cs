/*
 * Shakes the camera by rotating it randomly about x and y by an amount that fades as the shake
 * duration decays, then resets the rotation. Start keeps the inspector amount and duration, so
 * ShakeCamera can restore them, stop a Shake that is already running and start a new one.
 */
using UnityEngine;
using System.Collections;
using System;

public class CameraShake : MonoBehaviour
{
    [SerializeField]
    private bool smooth;

    [SerializeField]
    private float shakeAmount = 5;

    [SerializeField]
    private float shakeDuration = 0.02f;

    [SerializeField]
    private float smoothAmount = 1;

    private float SHAKE_AMOUNT;
    private float SHAKE_DURATION;
    private float shakePercentage;
    private float startAmount;
    private float startDuration;
    private bool isRunning;

    private void Update()
    {

    }

    private void Start()
    {
        SHAKE_AMOUNT = shakeAmount;
        SHAKE_DURATION = shakeDuration;
    }

    public void ShakeCamera()
    {
        shakeAmount = SHAKE_AMOUNT;
        shakeDuration = SHAKE_DURATION;
        startAmount = shakeAmount;
        startDuration = shakeDuration;
        if (isRunning)
        {
            StopCoroutine("Shake");
            isRunning = false;
        }
        StartCoroutine("Shake");
    }

    private IEnumerator Shake()
    {
        isRunning = true;
        while (shakeDuration > 0.01f)
        {
            Vector3 rotationAmount = UnityEngine.Random.insideUnitSphere * shakeAmount;
            rotationAmount.z = 0;

            // The amount falls in step with the duration: a duration of 0.015 out of 0.02 gives
            // 75% of the starting amount.
            shakePercentage = shakeDuration / startDuration;
            shakeAmount = startAmount * shakePercentage;

            // Each frame keeps duration times (1 - deltaTime), so at 60 fps it shrinks about 1.7%
            // per frame, and the loop ends once it drops to 0.01.
            shakeDuration = Mathf.Lerp(shakeDuration, 0, Time.deltaTime);

            if (smooth)
                transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(rotationAmount), Time.deltaTime * smoothAmount);
            else
                transform.localRotation = Quaternion.Euler(rotationAmount);

            yield return null;
        }

        transform.localRotation = Quaternion.identity;
        isRunning = false;
    }

}

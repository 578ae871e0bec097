/*
 * Turns a needle to show the player car's engine RPM. The angle is interpolated from fromAngle at
 * zero to toAngle at maximum RPM, offset by angleOffset, and eased toward each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gauge : MonoBehaviour
{
    public Gameplay gameplay;
    public RectTransform arrow;

    private Car playerCar;
    public float angleOffset = -45;
    public float fromAngle = 210;
    public float toAngle = -30;

    private Vector3 eulerOffset;
    private Vector3 eulerAngles;

    float t;
    float angle;

    Quaternion rotation;
    public float slerpSpeed = 10f;

    void Start()
    {
        // With the defaults the needle starts at 210 - 45 = 165 degrees. Rotate is relative, so
        // this assumes an unrotated arrow.
        eulerOffset = new Vector3(0, 0, angleOffset);
        eulerAngles = new Vector3(0, 0, fromAngle);
        eulerAngles += eulerOffset;

        // 初始化值
        arrow.Rotate(eulerAngles);
    }

    void Update()
    {
        // The car is fetched lazily from gameplay; the gauge stays idle until one exists.
        if (playerCar == null)
        {
            playerCar = gameplay.playerCar;
            if (playerCar == null)
            {
                return;
            }
        }

        // E.g. 3000 of 6000 RPM gives t 0.5, angle Lerp(210, -30, 0.5) = 90, and z = 45 after the
        // offset.
        t = Mathf.Clamp01(playerCar.engineRPM / playerCar.maxEngineRPM);
        angle = Mathf.Lerp(fromAngle, toAngle, t);

        eulerAngles.z = angle + eulerOffset.z;
        rotation = Quaternion.Euler(eulerAngles);
        // Covers slerpSpeed * deltaTime of the remaining gap each frame; e.g. 10 * 0.016 ≈ 0.16.
        arrow.rotation = Quaternion.Slerp(arrow.rotation, rotation, slerpSpeed * Time.deltaTime);
    }
}

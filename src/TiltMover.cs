/*
 * Steers the player with device tilt: each frame it turns the accelerometer reading into a
 * velocity and a facing for Link's Rigidbody2D. The object disables itself unless the saved LRW
 * mode is 5.
 */
using UnityEngine;

public class TiltMover : MonoBehaviour
{
	public float speedMagnification;
	public GameObject Link;
	Transform prs;
	Transform trn;
	Rigidbody2D r2d;
	public float tiltPivot;
	void Awake()
	{
		EncryptedPlayerPrefs.keys = new string[]
		{"KEY_PLACEHOLDER_0","KEY_PLACEHOLDER_1","KEY_PLACEHOLDER_2","KEY_PLACEHOLDER_3","KEY_PLACEHOLDER_4"};
		trn = transform;
		prs = Link.transform;
		r2d = Link.GetComponent<Rigidbody2D>();
		// Added to the y reading, so the device held at this tilt counts as level.
		tiltPivot = EncryptedPlayerPrefs.GetFloat("TiltPivot", 0.3f);
        if (EncryptedPlayerPrefs.GetInt("LRW", 0) != 5)
            gameObject.SetActive(false);
		speedMagnification = EncryptedPlayerPrefs.GetFloat("LRWSensitive" + 5, 10);
		// Tilt play has no touches to keep the screen awake.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
    void Update() //핸드폰 기울기를 이용
    {
        Vector3 v = Vector3.zero;
        v.x = Input.acceleration.x;
        v.y = Input.acceleration.y + tiltPivot;
        // Caps the vector length at 1, so speed never exceeds 3 * speedMagnification.
        if (v.sqrMagnitude > 1)
            v.Normalize();
        float a = getAngle(0, 0, v.x, v.y);
        // Atan2(dx, dy) measures the angle from the +y axis; negating it and adding 180 sets the
        // facing.
        if (Mathf.Abs(a) + 5 > prs.rotation.eulerAngles.z || Mathf.Abs(a) - 5 < prs.rotation.eulerAngles.z)
            prs.rotation = Quaternion.Euler(0, 0, (-a * Mathf.Rad2Deg) + 180);

        r2d.velocity = v * 3 * speedMagnification;
    }
    private float getAngle(float x1, float y1, float x2, float y2) //캐릭터 이동방향쪽으로 회전함
    {
        float dx = x2 - x1;
        float dy = y2 - y1;
        return Mathf.Atan2(dx, dy);
    }
}

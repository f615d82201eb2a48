/*
 * Fixed virtual joystick. A press within size of the knob's rest point grabs it. While the press
 * is held, the knob follows the finger inside a circle of radius size, and the linked player's
 * Rigidbody2D velocity and rotation follow the offset. Release anywhere stops the player and
 * returns the knob. Awake reads the saved layout and sensitivity, and Start records the rest point
 * after any mirroring.
 */
using UnityEngine;

public class DPadMover : MonoBehaviour {
    bool dpadActive;
    Vector2 defaultPosition; //The default joystick position
    Vector2 comparePosition;
    public float speedMagnification = 2f;
    int moveCounter;
    public GameObject Link;
    Transform trn;
    Transform prs;
    Transform set;
    float size;
    Rigidbody2D r2d;

    void Awake()
    {
        EncryptedPlayerPrefs.keys = new string[] { "KEY_PLACEHOLDER_0", "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4" };

        trn = transform;
        set = trn.parent;
        prs = Link.transform;
        r2d = Link.GetComponent<Rigidbody2D>();
        size = trn.localScale.x;

        // LRW above 1 hides this pad's parent. A value of 1 mirrors the parent across x = 0 using
        // the knob's x. A value of 0 leaves the pad where it was placed.
        int mode = EncryptedPlayerPrefs.GetInt("LRW",0);
        if(mode > 1)
        {
            set.gameObject.SetActive(false);
        }
        if(mode == 1)
        {
            set.position = new Vector2(-trn.position.x, trn.position.y);
        }

        // The key read is LRWSensitive0, with a default of 2.
        speedMagnification = EncryptedPlayerPrefs.GetFloat("LRWSensitive" + 0, 2f);
    }

    void Start() {
        defaultPosition = trn.position;
        if (Link == null)
        {
           Link = GameObject.FindWithTag("Player");
        }
    }
    void Update() {
        if (!GameManager.bPause)
        {
            if (Input.GetMouseButtonDown(0) && Vector2.Distance(defaultPosition, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < size)
            {
                dpadActive = true;
            }
            if (Input.GetMouseButton(0) && dpadActive)
            {
                DPad();
            }
            if (Input.GetMouseButtonUp(0))
            {
                r2d.velocity = Vector3.zero;
                trn.position = defaultPosition;
                dpadActive = false;
            }
        }
    }

    private void DPad()
    {
        if (Vector2.Distance(defaultPosition, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < size)
        {
            trn.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
            float tempA = trn.position.x - defaultPosition.x;
            float tempB = trn.position.y - defaultPosition.y;

            // Velocity is the offset times speedMagnification. The knob 0.5 units right at
            // sensitivity 2 gives 1 unit per second.
            r2d.velocity = new Vector3(tempA * speedMagnification, tempB * speedMagnification, 0);

            float angleL = getAngle(defaultPosition.x, defaultPosition.y, trn.position.x, trn.position.y);
            // Finger up gives 180 and finger right gives 90.
            prs.rotation = Quaternion.Euler(0, 0, -angleL * Mathf.Rad2Deg + 180);
        }
        else
        {
            Vector2 CurPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            float tempR = getAngle(defaultPosition.x, defaultPosition.y, CurPos.x, CurPos.y);
            // Outside the circle the knob sits on its rim in the finger's direction. Speed is held
            // at its maximum, speedMagnification times size.
            trn.position = defaultPosition + new Vector2(Mathf.Sin(tempR), Mathf.Cos(tempR)) * size;
            r2d.velocity = new Vector3(Mathf.Sin(tempR) * speedMagnification * size, Mathf.Cos(tempR) * speedMagnification * size, 0);
            prs.rotation = Quaternion.Euler(0, 0, -tempR * Mathf.Rad2Deg + 180);
        }
    }
    float getAngle(float x1, float y1, float x2, float y2)
    {
        float _x = x2 - x1;
        float _y = y2 - y1;

        // Atan2 takes x first, so the angle is measured clockwise from straight up. The Sin and
        // Cos pairs in DPad turn it back into a direction.
        return Mathf.Atan2(_x, _y);
    }
}

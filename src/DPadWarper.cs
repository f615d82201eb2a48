/*
 * Floating variant of the joystick. Every press moves the pad's centre to the touch point and
 * shows its sprites, so the drag is measured from where the finger landed. Held input then moves
 * and turns the linked player the same way DPadMover does. Release stops the player, resets the
 * knob and hides the sprites. The pad's parent stays active only when the saved LRW layout is 2.
 */
using UnityEngine;

public class DPadWarper : MonoBehaviour {
    bool dpadActive;
    Vector2 defaultPosition; //The default joystick position
    Vector2 comparePosition;
    public float speedMagnification = 2f;
    int moveCounter;
    public GameObject Link;
    public SpriteRenderer[] sr;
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

        int mode = EncryptedPlayerPrefs.GetInt("LRW", 0);
        if(mode != 2)
        {
            set.gameObject.SetActive(false);
        }

        // Sensitivity is read from LRWSensitive2, with a default of 2, and is kept apart from the
        // fixed pad's setting.
        speedMagnification = EncryptedPlayerPrefs.GetFloat("LRWSensitive" + 2, 2f);
    }

    void Start() {
        if (Link == null)
        {
            Link = GameObject.FindWithTag("Player");
        }
    }
    void Update() {
        if (!GameManager.bPause)
        {
            if (Input.GetMouseButtonDown(0))
            {
                defaultPosition =  Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y,10));
                set.position =defaultPosition;
                ShowSR(true);
                // The new centre is the press point itself, so this check passes when both
                // screen-to-world conversions agree on x and y.
                if (Vector2.Distance(defaultPosition, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < size)
                {
                    dpadActive = true;
                }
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
                // Hiding the sprites on release means the pad is visible only while a finger is
                // down.
                ShowSR(false);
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

            r2d.velocity = new Vector3(tempA * speedMagnification, tempB * speedMagnification, 0);

            float angleL = getAngle(defaultPosition.x, defaultPosition.y, trn.position.x, trn.position.y);
            prs.rotation = Quaternion.Euler(0, 0, -angleL * Mathf.Rad2Deg + 180);
        }
        else
        {
            Vector2 CurPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            float tempR = getAngle(defaultPosition.x, defaultPosition.y, CurPos.x, CurPos.y);
            // As in DPadMover, outside radius size the knob is clamped to the rim and speed is
            // capped at speedMagnification times size.
            trn.position = defaultPosition + new Vector2(Mathf.Sin(tempR), Mathf.Cos(tempR)) * size;
            r2d.velocity = new Vector3(Mathf.Sin(tempR) * speedMagnification * size, Mathf.Cos(tempR) * speedMagnification * size, 0);
            prs.rotation = Quaternion.Euler(0, 0, -tempR * Mathf.Rad2Deg + 180);
        }
    }
    float getAngle(float x1, float y1, float x2, float y2)
    {
        float _x = x2 - x1;
        float _y = y2 - y1;

        return Mathf.Atan2(_x, _y);
    }
    /// <summary>
    /// Turns every renderer in sr on or off. An empty array does nothing.
    /// </summary>
    void ShowSR(bool b)
    {
        for(int i = 0; i < sr.Length; i++)
        {
            sr[i].enabled = b;
        }
    }
}

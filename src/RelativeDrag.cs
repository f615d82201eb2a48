/*
 * Moves the linked player by relative drag. Each held frame sets the player's Rigidbody2D velocity
 * from how far the pointer moved in world space and turns the player toward the drag direction.
 * The component runs only in control mode 4 and deactivates itself otherwise. It stops the body on
 * release, and input is ignored while GameManager.bPause is set.
 */
using UnityEngine;

public class RelativeDrag : MonoBehaviour
{
    public float speedMagnification = 2F;
    private Transform trn;
    private Transform set, prs;
    private Rigidbody2D r2d;
    private bool dpadActive;
    private int moveCounter;
    private float size;
    private int index;

    public GameObject Link;
    Vector2 comparePosition;

    Vector2 mwpoA;
    Vector2 mwpoB;
    Vector2 wpoA;
    Vector2 wpoB;

    void Awake()
    {
        EncryptedPlayerPrefs.keys = new string[5];
        EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
        EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
        EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
        EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
        EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";

        trn = transform;
        size = trn.localScale.x;

        // Falls back to the object tagged Player when no link is assigned.
        if (Link == null)
        {
            Link = GameObject.FindWithTag("Player");
        }
        prs = Link.transform;
        r2d = Link.GetComponent<Rigidbody2D>();
        if (EncryptedPlayerPrefs.GetInt("LRW", 0) != 4)
        {
            this.gameObject.SetActive(false);
        }
            // Mode 4 reads its own sensitivity key, with a default of 2.
            speedMagnification = EncryptedPlayerPrefs.GetFloat("LRWSensitive" + 4, 2);
    }

    void Start()
    {
        if (Link == null)
        {
            Link = GameObject.FindWithTag("Player");
        }
    }

    void Update()
    {
        if (!GameManager.bPause)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Both pairs of samples start at the press point, so the first held frame has zero
                // movement.
                index = 0;
                mwpoA = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mwpoB = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                wpoA = Input.mousePosition;
                wpoB = Input.mousePosition;
            }
            if (Input.GetMouseButton(0))
            {
                Relative();
            }
            if (Input.GetMouseButtonUp(0))
            {
                r2d.velocity = Vector3.zero;
            }
        }
    }
    void Relative()
    {
        mwpoA = mwpoB;
        mwpoB = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (index % 2 == 0)
        {
            wpoA = wpoB;
        }
        wpoB = Input.mousePosition;
        float angle = getAngle(wpoA.x, wpoA.y, wpoB.x, wpoB.y);
        print(wpoA + ", " + wpoB);
        // Velocity is the pointer's movement this frame times 30 times the sensitivity, so a
        // 0.1-unit move at sensitivity 2 gives 6 units per second.
        r2d.velocity = (mwpoB - mwpoA) * 30 * speedMagnification;
        if (index % 2 == 0)
        {
            // Atan2(x, y) measures from screen up toward the right, so an upward drag faces 180
            // degrees and a rightward drag faces 90.
            prs.rotation = Quaternion.Euler(0, 0, -angle * Mathf.Rad2Deg + 180);
        }
    }
    float getAngle(float x1, float y1, float x2, float y2)
    {
        float x = x2 - x1;
        float y = y2 - y1;
        return Mathf.Atan2(x, y);
    }
}

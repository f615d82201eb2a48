/*
 * Drag control: while the pointer is held, the player's Rigidbody2D is pushed toward target,
 * slowing in three distance bands, and it stops on release. point follows the pointer in world
 * space. The object disables itself unless the saved LRW mode is 3.
 */
using UnityEngine;

public class TouchDrag : MonoBehaviour
{ //스와이프

    Transform trn;
    Transform set;
    Transform prs;
    Rigidbody2D r2d;
    bool dpadActive;
    int moveCounter;
    public float speedMagnification;
    float size;
    public GameObject Link;
    public Transform point;
    public Transform target;
    Vector2 comparePosition;
    Vector2 mwpoA;
    Vector2 mwpoB;
    Vector2 wpoA;
    Vector2 wpoB;
    void Awake()
    {
        EncryptedPlayerPrefs.keys = new string[]
        {"KEY_PLACEHOLDER_0","KEY_PLACEHOLDER_1","KEY_PLACEHOLDER_2","KEY_PLACEHOLDER_3","KEY_PLACEHOLDER_4"};
		trn = transform;
        // The x scale of this object scales every drag velocity.
        size = trn.localScale.x;
        if (Link == null)
            Link = GameObject.FindWithTag("Player");
		prs = Link.transform;
        r2d = Link.GetComponent<Rigidbody2D>();
        // Link must already be found here, since its transform and body are read before this mode
        // check.
        if (EncryptedPlayerPrefs.GetInt("LRW", 0) != 3)
            gameObject.SetActive(false);
		speedMagnification = EncryptedPlayerPrefs.GetFloat("LRWSensitive" + 3, 10);
    }

    // Use this for initialization
    void Start()
    {
        if (Link == null)
            Link = GameObject.FindWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        // Input is ignored entirely while the game is paused.
        if (!GameManager.bPause)
        {
            if (Input.GetMouseButtonDown(0))
            {
                mwpoA = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mwpoB = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                wpoA = Input.mousePosition;
                wpoB = Input.mousePosition;
            }
            if (Input.GetMouseButton(0))
            {
                Following();
            }
            if (Input.GetMouseButtonUp(0))
            {
                // Releasing the pointer stops the player at once.
                r2d.velocity = Vector3.zero;
            }
        }
    }
    void Following()
    {
        // The z of 10 sets the world depth at which the pointer is converted to a world position.
        point.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y , 10));
        mwpoB = prs.position;
        // The angle runs from target to the player, so the negated sine and cosine below point
        // from the player toward target.
        float a = getAngle(target.position.x,target.position.y,mwpoB.x,mwpoB.y);
        // Beyond 0.1 units the player moves at full speed; between 0.02 and 0.1 at a tenth; closer
        // than that at a hundredth, without turning.
        if (Vector2.Distance(target.position,mwpoB) > 0.1f)
        {
            r2d.velocity = new Vector3(-Mathf.Sin(a) * speedMagnification * size,-Mathf.Cos(a) * speedMagnification * size);
            prs.rotation = Quaternion.Euler(0,0,-a * Mathf.Rad2Deg);
        }
        else if(Vector2.Distance(target.position,mwpoB) > 0.02f){
            r2d.velocity = new Vector3(-Mathf.Sin(a) * speedMagnification * size * 0.1f,-Mathf.Cos(a) * speedMagnification * size * 0.1f);
            prs.rotation = Quaternion.Euler(0,0,-a * Mathf.Rad2Deg);
        }
        else{
            r2d.velocity = new Vector3(-Mathf.Sin(a) * speedMagnification * size * 0.01f,-Mathf.Cos(a) * speedMagnification * size * 0.01f);
        }

    }
      private float getAngle(float x1, float y1, float x2, float y2) //캐릭터 이동방향쪽으로 회전함
    {
        float dx = x2 - x1;
        float dy = y2 - y1;
        return Mathf.Atan2(dx, dy);
    }
}

/*
 * Moves one projectile each unpaused frame: it spins, steps by the per-frame vector to, bounces
 * off screen edges and tests contact with the player. Move or a Move coroutine sets to and turns
 * on mov. SetReflect, SetCrash and SetSize set what Reflect and Crash read. Removal goes through
 * the turret's DeleteObject.
 */
using UnityEngine;
using System.Collections;

public class Bullet : MonoBehaviour
{
    Turret turret;
	Transform trn;
	Transform prs;
    Score score;

	public bool rot, rotR, preserve;
	bool mov;
    bool notCrash;
    bool onOut;
    public int reflectCount;
	Vector3 to;

    float x, y;
    /// <summary>
    /// Radius multiplier for Crash. It stays 1 until SetSize copies the current x scale.
    /// </summary>
    float size = 1;

	void Awake(){
        turret = GameObject.Find("터렛").GetComponent<Turret>();
		trn = transform;
    }
	void Start() {
		prs=GameObject.FindWithTag("Player").transform;
    }

	void Update(){
		if(!GameManager.bPause){
			// rotR overrides rot, so with both set the bullet turns +7 degrees per frame.
			if(rot && !rotR){
				trn.Rotate(new Vector3(0,0,-7));
            }
			if(rotR){
				trn.Rotate(new Vector3(0,0,7));
            }
			if(mov){
				trn.Translate(to * Time.timeScale, Space.World);
            }
            if (reflectCount > 0) {
                Reflect();
            }
            if (!notCrash)
            {
                Crash();
            }
            // After leaving view once, a preserve bullet survives OnBecameInvisible and is removed
            // here when it is more than 30 units from the turret.
            if (onOut)
            {
                if(Vector2.Distance(turret.transform.position, trn.position)>30)
                    turret.DeleteObject(gameObject);
            }
        }
	}
	void OnEnable(){
        trn.parent = null;
        trn.localScale = Vector3.one;
    }
    void SetSize()
    {
        size = trn.localScale.x;
    }
	void SetCrash(bool crash){
        notCrash = !crash;
    }
	void OnBecameInvisible(){
        onOut = true;
		if(!preserve)
			turret.DeleteObject(gameObject);
	}

	void Reflect() {//튕김 메서드
        // The angle is truncated to whole degrees and read once, so both branches use this value.
        int angle = (int)trn.rotation.eulerAngles.z;
        if (trn.position.x > 14.2f || trn.position.x < -14.2f)//좌우로 튕김
        {
            // Integer Random.Range gives 0 to 99. A roll of 70 to 99 ends bouncing for good by
            // zeroing reflectCount.
            if(Random.Range(0,100)>=70)//70퍼센트만 튕김
            {
                reflectCount = 0;
                return;
            }
            // Mirrors across the vertical: angle 30 becomes 150, and the x part of to flips.
            trn.rotation = Quaternion.Euler(0,0,180-angle);
            to = new Vector2(-to.x, to.y);
            reflectCount--;
        }
        if (trn.position.y > 8f || trn.position.y < -8f)//상하로 튕김
        {
            if(Random.Range(0,100)>=70)//70퍼센트만 튕김
            {
                reflectCount = 0;
                return;
            }
            // Mirrors across the horizontal: angle 30 becomes 330, and the y part of to flips.
            trn.rotation = Quaternion.Euler(0, 0, 360 - angle);
            to = new Vector2(to.x, -to.y);
            reflectCount--;
        }
    }

    void Move( Vector3 tov)
    {
        mov = true;
        // Example: tov (6, 0, 0) gives a step of about 0.0996 units per frame.
        to = tov * 0.0166f;
    }
    IEnumerator MoveUp25(Vector3 tov)
    {
        mov = true;
        to = tov * 0.0166f;
        for (int i = 0;i< 99;i++)
        {
            if (gameObject.activeSelf == false)
            {
                break;
            }
            // The step grows 1% per frame, about 2.68 times the start after 99 frames.
            to *= 1.01f;
            yield return new WaitForEndOfFrame();
            if (gameObject.activeSelf == false)
            {
                break;
            }
        }
    }
    IEnumerator MoveDown25(Vector3 tov)
    {
        mov = true;
        to = tov * 0.0166f;
        for (int i = 0; i < 25; i++)
        {
            // After 25 frames the step is about 0.47 of its start, and the bullet keeps that
            // speed.
            to *= 0.97f;
            yield return new WaitForEndOfFrame();
        }
    }
    IEnumerator MoveDown99(Vector3 tov)
    {
        mov = true;
        to = tov * 0.0166f;
        for (int i = 0; i < 99; i++)
        {
            to *= 0.97f;
            yield return new WaitForEndOfFrame();
        }
        // After 99 frames the step is about 0.05 of its start, and then movement stops.
        mov = false;
    }
    IEnumerator MoveTo(Vector3 tov)
    {
        while (Vector3.Distance(tov,trn.position)>0.02f)
        {
            // Each step covers 0.5% of the remaining distance, so 10 units away moves 0.05. The
            // loop ends within 0.02.
            trn.position = Vector3.MoveTowards(trn.position, tov, Vector3.Distance(tov, trn.position) * 0.005f);
            yield return new WaitForSeconds(0.01f);
        }
    }
    void StopMoveTo()
    {
        // Stopping by name only affects a MoveTo started through the string overload of
        // StartCoroutine.
        StopCoroutine("MoveTo");
    }
    public void SetReflect(int count)
    {
        reflectCount = count;
    }
    void Crash() {
        // Only in this branch does the player get an Attacked message, at radius 0.25 times size.
        // Otherwise a bullet within 3 times size is just removed.
        if (GameManager.invincible == 142857)
        {
            if (Vector2.Distance(trn.position, prs.position) < 0.25f*size)
            {
                prs.SendMessage("Attacked", SendMessageOptions.DontRequireReceiver);
                if (!preserve)
                {
                    turret.DeleteObject(gameObject);
                }

            }
        }
        else
        {
            if (Vector2.Distance(trn.position, prs.position) < 3f * size)
            {
                if (!preserve)
                {
                    turret.DeleteObject(gameObject);
                }
            }
        }
    }
}

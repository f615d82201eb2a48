/*
 * Drives a bullet-pattern turret. Each PatternN coroutine creates its pools on its first call
 * (guarded by start), fires one tick of bullets, waits patternRate, then restarts itself by name.
 * It stops restarting once roundCounter, advanced every 0.2 s by Timer, reaches roundClear, and
 * then hands over to Next. Next pays the stage reward, disposes pool, pool2 and pool3, picks a
 * pattern not used recently and starts it. Helper coroutines give spawned items delayed bursts,
 * homing, orbits or spins. In the main scene an invisible Player object roams at random; otherwise
 * progress, bests and totals go to EncryptedPlayerPrefs through OpenReport.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using UnityEngine.UI;
using GooglePlayGames;

public class Turret : MonoBehaviour {
	/// <summary>
	/// When true, Start skips Next and runs Pattern{pattern} directly at the inspector's level,
	/// with no pattern selection and no stage payout.
	/// </summary>
	public bool debug;
	/// <summary>
	/// Item count for most pool.Create calls. Patterns 4, 5, 16 and 21 and all secondary pools use
	/// fixed sizes instead.
	/// </summary>
	public int 메모리풀;
	/// <summary>
	/// Number of the running pattern. The coroutine started is "Pattern" + pattern, and Agent stops
	/// its loop once this is no longer 19.
	/// </summary>
	public int pattern;
	/// <summary>
	/// Outside debug, Next raises this in steps of 10 up to 100. Almost every spawn rate, count and
	/// speed below is scaled by it.
	/// </summary>
	public int level;

	public bool MainScene;
	/// <summary>
	/// Patterns are drawn from 1..patternMax, and isCheckedPattern is allocated with this many
	/// entries.
	/// </summary>
	public int patternMax;

	public Text percent;
	public Text stimer;
	public Text timer;
	public Text coin;
	public Text stage;
	public Text bonus;

	/// <summary>
	/// Shared by every pattern for its main bullets. It is created in the pattern's first tick and
	/// disposed in Next and on quit.
	/// </summary>
	MemoryPool pool = new MemoryPool();
	/// <summary>
	/// Scratch slot for the item just taken from a pool. Every spawning coroutine overwrites it,
	/// and the code reads it right after NewItem, before yielding.
	/// </summary>
	GameObject memTan;
	/// <summary>
	/// Ring of the last eight picks made by Next. A zero slot never matches a candidate, because
	/// patterns are numbered from 1.
	/// </summary>
	int[] overpatternlist = new int[8];
	/// <summary>
	/// Next slot to write in overpatternlist. It is wrapped with % 8 just before the write, so it
	/// can briefly equal 8.
	/// </summary>
	int overlistindex;
	/// <summary>
	/// Entry i enables pattern i + 1. It is loaded from prefs in Awake and left null in the main
	/// scene, where every pattern is eligible.
	/// </summary>
	bool[] isCheckedPattern;

	Transform trn;
	GameObject player, mainplayer;
	/// <summary>
	/// roundCounter counts seconds in the current stage; the pattern ends when it reaches
	/// roundClear. For example, level 50 gives roundClear = 20 + 17.5 = 37.5 s after Next.
	/// </summary>
	float roundClear, roundCounter;
	/// <summary>
	/// icoin and ibonus are kept multiplied by 17645 and divided by it only for display. ibonus2
	/// counts perfect stages.
	/// </summary>
	int icoin, ibonus, ibonus2;
	float ftimer;
	/// <summary>
	/// Counts SetHitCounter calls in the current stage. Next reads it to decide the perfect bonus,
	/// then zeroes it.
	/// </summary>
	int hitCounter;

	public AudioSource bgm;
	public AudioSource clear;
	public CanvasScaler canvasScaler;
	public GameObject uiManager;

	/// <summary>
	/// False until the current pattern's first tick has created its pools. Next clears it so the
	/// following pattern sets itself up again.
	/// </summary>
	bool start;
	/// <summary>
	/// index is the per-pattern tick counter that spawn rules take modulo. Pattern15's Stalker also
	/// advances it. patternRate is the wait between ticks.
	/// </summary>
	float index, patternRate;
	/// <summary>
	/// Total stages reached times 10. Unlike level it keeps growing past 100.
	/// </summary>
	int istage;


	public SpriteRenderer perfect;
	public Text sLevel;

	//Pattern 1 - Saw
	public GameObject p1쏘우;
	Animator anmt;
	//Pattern 2 - 삼각자
	public GameObject p2삼각자;

	//Pattern 3 - 물고기탄
	bool p3bool;
	public GameObject p3물고기탄;

	//Pattern 4 - 뽜이아볼
	public GameObject p4뽜이아볼;

	//Pattern 5 - 소행성
	int p5counter;
	MemoryPool pool2 = new MemoryPool();
	public GameObject p5소행성;

	//Pattern 6 - 푳창
	GameObject mt, up1, up2, down1, down2, axis;
	Transform axtrn;
	float speed;
	public GameObject p6푳창;

	//Pattern 7 - 당근
	public GameObject p7당근;

	//Pattern 8 - 폭봘
	public GameObject p8폭봘;
	/// <summary>
	/// Number of shells per Pattern8 volley, fixed when the pattern starts. For example, level 40
	/// gives (int)(1 + 1) = 2 shells, 180° apart.
	/// </summary>
	int maxi;

	//Pattern 9 - 슈리켄
	public GameObject p9슈리켄;

	//Pattern 10 - 천본남
	public GameObject p10천본남;

	//Pattern 11 - 눈
	MemoryPool pool3 = new MemoryPool();
	public GameObject p11눈;
	public GameObject p11눈에서빔;

	//Pattern 12 - 탄
	public GameObject p12탄;
	public GameObject p12미들터렛, p12미니터렛;

	//Pattern 13 - 허니로즈
	public GameObject p13허니로즈, p13로즈타워;
	/// <summary>
	/// Angle in degrees fed to the Pattern13 rose formula. It accumulates across every Pattern13
	/// run and is not reset in Next.
	/// </summary>
	float rott;
	GameObject rosetower;

	//Pattern 14 - 미니터렛
	public GameObject p14미니터렛;

	//Pattern 15 - 추적자
	public GameObject p15추적자, p15미니터렛;

	//Pattern 16 - 지구본
	public GameObject p16지구본;

	//Pattern 17 - 미니터렛
	public GameObject p17미니터렛, p17탄환;

	//Pattern 18 - 시계추
	public GameObject p18시계추, p18탄환;

	//Pattern 19 - 요원
	public GameObject p19요원, p19총알, p19저격탄;

	//Pattern 20 - 가래떡
	public GameObject p20가래떡, p20미니터렛;

	//Pattern 21 - 과녘
	public GameObject p21과녁, p21탄환;

	void Awake () {
		Application.targetFrameRate = 60;
		// Scales the UI against a 683-pixel-wide reference. For example, a 1366-pixel screen gives
		// a factor of 2.
		canvasScaler.scaleFactor = Screen.width / 683f;
		// The keys are assigned before the first EncryptedPlayerPrefs read below.
		EncryptedPlayerPrefs.keys = new string[] {"KEY_PLACEHOLDER_0", "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4"};
		player = GameObject.FindWithTag ("Player");
		// In the main scene the aim target is an empty object tagged Player, which ResetCounter
		// moves around. Patterns that aim at player then fire at a roaming point instead of a real
		// player.
		if(MainScene) {
			mainplayer = new GameObject();
			mainplayer.tag = "Player";
			player = mainplayer;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		} else {
			isCheckedPattern = new bool[patternMax];
			for (int i = 0; i < patternMax; i++) {
				// Pattern i + 1 is eligible only if its pref is stored as 1; it defaults to 0, so
				// it is disabled.
				isCheckedPattern [i] = EncryptedPlayerPrefs.GetInt ("isCheckedPattern"+i, 0) == 1;
			}
		}
		SetVolume();
		icoin = 0;
		// Both loops run for the life of the component, independent of the pattern chain.
		StartCoroutine("Timer");
		StartCoroutine("AdvDecliner");
	}

	IEnumerator Timer() {
		while(true) {
			// roundCounter and ftimer only advance in 0.2 s steps, so the stage end and the shown
			// time have that resolution.
			yield return new WaitForSeconds(0.2f);
			ftimer += 0.2f;
			roundCounter += 0.2f;
			if(!MainScene) {
				stimer.text = (int)ftimer + "";
			}
			// roundCounter is reset here after it passes 25. Next sets roundClear to 55 for level
			// 100, so in the main scene the first pattern picked keeps restarting, and its bullets
			// are cleared every 25 s or so.
			if(MainScene && roundCounter > 25) {
				pool.ClearItem();
				roundCounter = 0;
			}
		}
	}

	IEnumerator AdvDecliner() {
		while(true) {
			yield return new WaitForSeconds(2);
			// Lowers AdvCounter by one every 2 s. Next subtracts a further 10 for each stage
			// cleared outside the main scene.
			EncryptedPlayerPrefs.SetInt("AdvCounter", EncryptedPlayerPrefs.GetInt("AdvCounter", 0) - 1);
			if(MainScene) {
				uiManager.SendMessage("AdCheck");
			}
		}
	}

	void SetVolume() {
		// Music is on unless srBGM was saved as something other than 1. The volume defaults to
		// 0.5.
		bgm.enabled = EncryptedPlayerPrefs.GetInt ("srBGM", 1) == 1;
		bgm.volume = EncryptedPlayerPrefs.GetFloat("bgmControl", 0.5f);
	}

	void Start () {
		trn = transform;
		// Next and patterns 2 and 18 play clips on this Animator, so the component needs one on
		// the same object.
		anmt = GetComponent<Animator>();
		roundCounter = 0;
		// This first roundClear only matters in debug, because Next overwrites it when the normal
		// chain starts.
		roundClear = 18 + (level * 0.2f);
		
		if(MainScene) {
			StartCoroutine("ResetCounter");
		} else {
			StartCoroutine("CheckCount");
		}
		if(!debug) {
			// Level is forced to 0, so the first Next waits 2 s, pays nothing and then raises
			// level to 10.
			level = 0;
			StartCoroutine("Next");
		} else {
			StartCoroutine("Pattern" + pattern);
		}
	}

	IEnumerator ResetCounter() {
		while(true) {
			if(MainScene) {
				if(Random.Range(0,2) == 0) {
					// Every 5 s the fake player jumps to the right side (x from Random.Range(10,
					// 30)) or the left side (x from Random.Range(-10, -30)), with y from -20 to
					// 29.
					mainplayer.transform.position = new Vector2(Random.Range(10,30), Random.Range(-20, 30));
				} else {
					mainplayer.transform.position = new Vector2(Random.Range(-10,-30), Random.Range(-20, 30));
				}
			}
			yield return new WaitForSeconds(5);
		}
	}

	
	IEnumerator CheckCount() {
		while(true) {
			// Progress through the stage as a whole percent, capped at 100. For example,
			// roundCounter 18.75 against roundClear 37.5 shows 50%.
			int per = (int)((roundCounter / roundClear) * 100);
			if(per > 100) {
				per = 100;
			}
			percent.text = per + "%";
			yield return new WaitForSeconds(0.1f);
		}
	}

	void OnApplicationQuit() {
		pool.Dispose();
		pool2.Dispose();
		pool3.Dispose();
	}

	IEnumerator Next() {
		// Next is entered only when a stage ends or play starts, so the turret animation returns
		// to its fixed pose between patterns.
		anmt.Play("Fix");
		if(level == 0) {
			yield return new WaitForSeconds(2);
		}
		if(!MainScene) {
			// Pays for the level just cleared, before level is raised below. For example, clearing
			// level 20 adds 2 * 17645 * 3 = 105870, which shows as 6.
			icoin += (level / 10) * 17645 * 3;
			if(level > 0) {
				clear.Play ();
				// A stage counts as perfect only if SetHitCounter was never called during it. The
				// counter is reset below for every stage.
				if (hitCounter == 0) {
					ibonus += (level / 10) * 17645 * 5;
					ibonus2++;
					StartCoroutine ("PerfectAni");
				}
			}
			hitCounter = 0;
		}
		// istage rises every stage, while level stops at 100, which is what keeps the PlusMax
		// check below from repeating.
		istage += 10;
		trn.position = Vector3.zero;
		if(level < 100) {
			level += 10;
		}
		if(MainScene) {
			level = 100;
		}
		// Items of the finished pattern are released before start is cleared. The next PatternN
		// can then create fresh pools on its first tick.
		pool.Dispose();
		pool2.Dispose();
		pool3.Dispose();
		start = false;
		System.GC.Collect();

		if(!MainScene) {
			StartCoroutine("ShowLevel");
			// PlusMax is sent only when the new level is 20, 40, 60, 80 or 100, once each: after level
			// stops at 100, istage runs ahead of it.
			for(int i = 20; i < 101; i+=20) {
				if(level == i && istage == level) {
					player.SendMessage("PlusMax", SendMessageOptions.DontRequireReceiver);
					break;
				}
			}
			
			// Each completed stage takes 10 off AdvCounter, on top of the 2-second decline in
			// AdvDecliner.
			EncryptedPlayerPrefs.SetInt("AdvCounter", EncryptedPlayerPrefs.GetInt("AdvCounter", 0) - 10);
			yield return new WaitForSeconds(0.5f);
		}
		
		// Picks the next pattern. Each pass sets overpattern to 8 and subtracts one for every slot
		// of the last-eight list that differs from the candidate, so it ends at the number of
		// times the candidate appeared recently. The loop only exits on 0. With n eligible
		// patterns, only the last n - 1 picks count, so eight or fewer can still be drawn.
		int overpattern = 3, candidate = 0, recent = -1;
		for(int i = 0; i < patternMax; i++) {
			// recent starts at -1, so it ends as the number of eligible patterns minus one.
			// Pattern 19 (index 18) is not counted below level 40.
			if((MainScene || isCheckedPattern[i]) && (i != 18 || level >= 40)) recent++;
		}
		while(overpattern != 0) {
			overpattern = 8;
				// The int overload of Random.Range excludes its upper bound, so candidate runs
				// from 1 to patternMax.
				candidate = Random.Range(1, patternMax + 1);
				// overpattern was just set to 8, so continue makes the while loop draw again.
				if(!MainScene && !isCheckedPattern[candidate - 1]) {
					continue;
				}
				if(candidate == 19 && level < 40) {
					// Raises the start to 9, so at most eight decrements leave it at 1 or more and
					// pattern 19 is never accepted below level 40.
					overpattern += 1;
				}
				for(int j = 0; j < 8; j++) {
					// (overlistindex + 7 - j) % 8 is how many picks ago slot j was written, where
					// 0 is the last pick. Slots older than recent are treated as if they held
					// another pattern.
					if(overpatternlist[j] != candidate || (overlistindex + 7 - j) % 8 >= recent) {
						overpattern--;
					}
				}
		}

		overlistindex %= 8;
		overpatternlist[overlistindex] = candidate;
		overlistindex ++;
		pattern = candidate;
		
		roundCounter = 0;
		// roundClear grows with level. For example, level 10 gives 23.5 s and level 100 gives 55
		// s.
		roundClear = 20 + (level * 0.35f);
		StartCoroutine("Pattern" + pattern);
	}

	IEnumerator PerfectAni() {
		// Waits a frame so the popup is placed at the player's position after Next's other work
		// for the stage.
		yield return new WaitForEndOfFrame();
		Color c = perfect.color;
		c.a = 1;
		perfect.color = c;
		perfect.transform.position = player.transform.position;
		// Fades from alpha 1 by 0.01 per fixed step, rising 0.02 units each step, so it lasts
		// about 100 physics steps.
		while(perfect.color.a > 0) {
			perfect.transform.Translate(0, 0.02f, 0);
			c.a -= 0.01f;
			perfect.color = c;
			yield return new WaitForFixedUpdate ();
		}
	}

	IEnumerator ShowLevel() {
		Color c = sLevel.color;
		// Integer division gives, for example, level 30 and istage 70 as "Level 3" and "Stage 7".
		sLevel.text = "Level " + level/10 + "\nStage " + istage/10;
		// Fades in by 0.01 per fixed step until alpha reaches 1, then back out to 0.
		while(sLevel.color.a < 1) {
			c.a += 0.01f;
			sLevel.color = c;
			yield return new WaitForFixedUpdate ();
		}
		while(sLevel.color.a > 0) {
			c.a -= 0.01f;
			sLevel.color = c;
			yield return new WaitForFixedUpdate ();
		}
	}
	
	public void SetHitCounter() {
		hitCounter ++;
	}

	void OpenReport() {
		percent.enabled = false;
		if(level > 10) {
			// Pays for the part of the unfinished stage already survived, from level 20 up. For
			// example, at level 30 halfway through, 0.5 * 3 * 17645 * 3 = 79402, which adds 4 to
			// the shown coin.
			icoin += (int)((roundCounter / roundClear) * (level/10.0f) * 17645 * 3);
		}
		coin.enabled = true;
		stage.enabled = true;
		bonus.enabled = true;
		timer.enabled = true;

		string sseconds;
		// Zero-pads the seconds. For example, ftimer 65.4 gives 65.4 % 60 = 5.4, so "05" and the
		// final text "1 : 05".
		if(ftimer % 60 < 10) {
			sseconds = "0" + (int)(ftimer % 60);
		} else {
			sseconds = (int)(ftimer % 60) + "";
		}
		coin.text = (icoin / 17645) + "";
		bonus.text = (ibonus / 17645) + "";

		if(EncryptedPlayerPrefs.GetInt("BestTimer", 0) < ftimer) {
			EncryptedPlayerPrefs.SetInt("BestTimer", (int)ftimer);
		}
		if(EncryptedPlayerPrefs.GetInt("BestCoin", 0) < (icoin + ibonus)) {
			EncryptedPlayerPrefs.SetInt("BestCoin", icoin + ibonus);
		}
		if(EncryptedPlayerPrefs.GetInt("BestStage", 0) < istage / 10) {
			EncryptedPlayerPrefs.SetInt("BestStage", istage / 10);
		}

		// The sum is taken in long and capped at int.MaxValue, so adding a run's coins cannot wrap
		// a saved total negative.
		EncryptedPlayerPrefs.SetInt("Coin", (int)System.Math.Min((long)EncryptedPlayerPrefs.GetInt("Coin") + (icoin + ibonus), int.MaxValue));
		EncryptedPlayerPrefs.SetInt("TotalCoin", (int)System.Math.Min((long)EncryptedPlayerPrefs.GetInt("TotalCoin") + (icoin + ibonus), int.MaxValue));
		timer.text = (int)(ftimer / 60) + " : " + sseconds;
		EncryptedPlayerPrefs.SetInt("TotalTimer", EncryptedPlayerPrefs.GetInt("TotalTimer", 0) + (int)ftimer);
		stage.text = (level / 10) + " | " + (istage / 10);
		EncryptedPlayerPrefs.SetInt("TotalPerfect", EncryptedPlayerPrefs.GetInt("TotalPerfect", 0) + ibonus2);
		if(Social.localUser.authenticated) {
			GPGSMng.GetInstance().ReportAchievements();
		}
	}

	void Update() {
		if(!GameManager.bPause) {
			// Contact damage is skipped while the game is paused.
			Crash();
		}
	}

	void Crash() {
		// The player is hit by the turret body only while GameManager.invincible equals 142857 and
		// the player is within 1 unit of the turret.
		if(GameManager.invincible == 142857 && Vector2.Distance(trn.position, player.transform.position) < 1) {
			player.SendMessage("Attacked", SendMessageOptions.DontRequireReceiver);
		}
	}

	IEnumerator Pattern1() {
		if(!start) {
			start = true;
			pool.Create(p1쏘우, 메모리풀);
			index = 0;
			patternRate = 0.1f;
			yield return new WaitForSeconds(0.1f);
		}
		// Spin per tick slows with level. For example, level 50 gives 15.5 - 5 = 10.5°.
		trn.Rotate(0, 0, 15.5f - (level * 0.1f));
		// index grows by 4 per tick, so at level 50 the threshold 200 - 80 = 120 is reached every
		// 30 ticks. Each time, an aimed shot goes out plus a ring of 30 bullets at 12° steps (a
		// full 360°).
		if(index >= 200 - (level * 1.6f)) {
			index = 0;
			memTan = pool.NewItem ();
			memTan.transform.position = trn.position;
			memTan.SendMessage("Move", (player.transform.position - trn.position) * level * 0.005f, SendMessageOptions.DontRequireReceiver);
			// The burst rotates the turret by 360° in total, so the tick's heading is unchanged
			// when the four-way shot below fires.
			for(int i = 0; i < 30; i++) {
				trn.Rotate(0, 0, 12);
				memTan = pool.NewItem ();
				memTan.transform.position = trn.position;
				memTan.SendMessage("Move", trn.right * 2, SendMessageOptions.DontRequireReceiver);
			}
			yield return new WaitForEndOfFrame ();
		}

		// Four bullets at 90° steps each tick. Their speed grows from 4 by 0.01 per level.
		for(int i = 0; i < 4; i+=1) {
			trn.Rotate(0, 0, 90);
			memTan = pool.NewItem ();
			memTan.transform.position = trn.position;
			memTan.SendMessage("Move", trn.right * (4 + level * 0.01f), SendMessageOptions.DontRequireReceiver);
		}

		yield return new WaitForSeconds(patternRate);
		index += 4;
		
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern2() {
		if(!start) {
			anmt.Play("Pattern_WindmillKingdom");
			start = true;
			pool.Create(p2삼각자, 메모리풀);
			index = 0;
			// Ticks speed up with level. For example, level 50 gives 0.25 - 0.05 = 0.2 s between
			// eight-way volleys.
			patternRate = 0.25f - (level * 0.001f);
			yield return new WaitForSeconds(0.1f);
		}
		trn.Rotate(0, 0, -5);
		// index grows by at least 1 per tick, so an aimed shot scaled by the distance to the
		// player goes out roughly every 26 ticks.
		if(index > 25) {
			index = 0;
			memTan = pool.NewItem ();
			memTan.transform.position = trn.position;
			memTan.SendMessage("Move", (player.transform.position - trn.position) * (1 + level * 0.005f), SendMessageOptions.DontRequireReceiver);
		}
		
		for(int i = 0; i < 8; i++) {
			trn.Rotate(0, 0, 45);
			memTan = pool.NewItem ();
			memTan.transform.position = trn.position;
			memTan.SendMessage("Move", trn.right * (3 - level * 0.01f), SendMessageOptions.DontRequireReceiver);
		}

		yield return new WaitForSeconds(patternRate);
		index += 1 + 1 / level;
		
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			// Returns the animator from the windmill clip before Next picks the next pattern.
			anmt.Play("Fix");
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern3() {
		if(!start) {
			start = true;
			pool.Create(p3물고기탄, 메모리풀);
			index = 0;
			patternRate = 0.7f - (level * 0.005f);
			yield return new WaitForSeconds(0.1f);
		}

		// Turns 30 to 44° per tick, because the int Random.Range excludes 45.
		trn.Rotate(0, 0, -Random.Range(30, 45));

		// The double bound gives, for example, 2 * (6 + 1) = 14 bullets at level 50, alternating
		// direction by 180° and spaced 0.03 s apart.
		for(int i = 0; i < 2*(6 + level * 0.02); i++) {
			trn.Rotate(0, 0, 180);
			memTan = pool.NewItem ();
			memTan.transform.position = trn.position;
			memTan.transform.rotation = trn.rotation;
			// The value passed to SetReflect grows with level. For example, level 50 gives (int)(2
			// + 15) = 17.
			memTan.GetComponent<Bullet>().SetReflect((int)(2+level*0.3f));

			memTan.SendMessage("Move", (trn.right * 6), SendMessageOptions.DontRequireReceiver);
			
			yield return new WaitForSeconds(0.03f);
		}
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern4() {
		if(!start) {
			start = true;
			pool.Create(p4뽜이아볼, 200);
			index = 0;
			patternRate = 0.1f;
		}
		trn.Rotate(0, 0, 3);
		// A ring fires when index % 10 equals (int)(level * 0.05). For example, level 40 fires
		// when index % 10 == 2, which is one tick in ten.
		if(index % 10 - (int)(level * 0.05f) == 0) {
			for(int i = 0; i < 10; i++) {
				trn.Rotate(0, 0, 36);
				memTan = pool.NewItem ();
				memTan.transform.position = trn.position;
				memTan.SendMessage("Move", (trn.right * (4 + level * 0.007f)), SendMessageOptions.DontRequireReceiver);
				// Each of the ten bullets stops after 1 s and is relaunched toward the player.
				StartCoroutine(Targeting(memTan));
			}
		}
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern5() {
		if(!start) {
			start = true;
			pool.Create(p5소행성, 350);
			pool2.Create(p12미니터렛, 1);
			index = 0;
			patternRate = 0.1f;
		}

		// The single p12미니터렛 from pool2 becomes a slowly spinning parent for every asteroid in
		// this pattern. Rot turns it while it is active.
		if(index == 0) {
			mt = pool2.NewItem();
			mt.transform.localScale = Vector3.one * 2;
			StartCoroutine("Rot", mt);
		}
		// For example, level 50 fires every (int)(20 - 5) = 15 ticks, with 45 + 10 = 55 asteroids
		// in that burst, spawned one per fixed step.
		if(index % (int)(20 - (level * 0.1f)) == 0) {
			for(int i = 0; i < 45 + level * 0.2f; i++) {
				trn.Rotate(0, 0, Random.Range(10.0f, 150.0f));
				memTan = pool.NewItem ();
				memTan.transform.position = trn.position;
				memTan.transform.parent = mt.transform;
				// Asteroids start harmless and green. GetDown arms them, turns them red and sends
				// them back toward the turret after 2.5 s.
				memTan.SendMessage("SetCrash", false, SendMessageOptions.DontRequireReceiver);
				memTan.GetComponent<SpriteRenderer>().color = Color.green;
				memTan.SendMessage("MoveDown99", (trn.up * Random.Range(17.0f, 30.0f)), SendMessageOptions.DontRequireReceiver);
				StartCoroutine(GetDown(memTan));
				yield return new WaitForFixedUpdate();
			}
		}
		index ++;
		
		yield return new WaitForSeconds(patternRate);
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			// Asteroids move the turret's parent chain, so the turret is re-centred before Next
			// (which also zeroes it).
			trn.position = Vector3.zero;
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern6() {
		if(!start) {
			start = true;
			pool.Create(p6푳창, 메모리풀);
			index = 0;
			patternRate = 0.015f;
			speed = 10f;
			// Helper points: up1 and down1 ride the turret's rotation, while up2 and down2 ride
			// axis, which turns the opposite way. Each is speed units from the centre.
			up1 = new GameObject();
			up2 = new GameObject();
			down1 = new GameObject();
			down2 = new GameObject();
			axis = new GameObject();
			up1.transform.position = trn.up * speed;
			up2.transform.position = trn.up * speed;
			down1.transform.position = trn.up * -speed;
			down2.transform.position = trn.up * -speed;
			axis.transform.position = trn.position;
			up1.transform.parent = this.trn;
			down1.transform.parent = this.trn;
			up2.transform.parent = axis.transform;
			down2.transform.parent = axis.transform;
			axtrn = axis.transform;
		}

		trn.Rotate(0, 0, 0.4f);
		axtrn.Rotate(0, 0, -0.6f);
		
		// Four lances, one per frame, aimed at the helper points. They are parented to the turret
		// or to axis, so they sweep with those rotations after launch.
		if(index % (int)(30 - (level * 0.2f)) == 0) {
			memTan = pool.NewItem();
			memTan.transform.position = trn.position;
			memTan.transform.parent = trn;
			memTan.SendMessage("Move", up1.transform.position - trn.position, SendMessageOptions.DontRequireReceiver);
			yield return new WaitForEndOfFrame();
			memTan = pool.NewItem();
			memTan.transform.position = trn.position;
			memTan.transform.parent = trn;
			memTan.SendMessage("Move", down1.transform.position - trn.position, SendMessageOptions.DontRequireReceiver);
			yield return new WaitForEndOfFrame();
			memTan = pool.NewItem();
			memTan.transform.position = trn.position;
			memTan.transform.parent = axtrn;
			memTan.SendMessage("Move", up2.transform.position - trn.position, SendMessageOptions.DontRequireReceiver);
			yield return new WaitForEndOfFrame();
			memTan = pool.NewItem();
			memTan.transform.position = trn.position;
			memTan.transform.parent = axtrn;
			memTan.SendMessage("Move", down2.transform.position - trn.position, SendMessageOptions.DontRequireReceiver);
			yield return new WaitForEndOfFrame();
		}

		// Every 150 - level ticks (50 at level 100), a ring of 36 bullets at 10° steps goes out
		// with a random 1–6° offset. The offset is undone after the ring.
		if(index % (150 - level) == 0) {
			int rot = Random.Range(1, 7);
			trn.Rotate(0, 0, rot);
			for(int i = 0; i < 36; i++) {
				trn.Rotate(0, 0, 10);
				memTan = pool.NewItem();
				memTan.transform.position = trn.position;
				memTan.SendMessage("Move", trn.up * 5);
			}
			trn.Rotate(0, 0, -rot);
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			// The helper objects are created with new rather than pooled, so Next's pool disposal
			// would not remove them.
			Destroy(up1);
			Destroy(up2);
			Destroy(down1);
			Destroy(down2);
			Destroy(axis);
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern7() {
		if(!start) {
			start = true;
			pool.Create(p7당근, 메모리풀);
			pool2.Create(p5소행성, 80);
			index = 0;
			patternRate = 0.01f;
		}

		trn.Rotate(0, 0, 10);
		// For example, level 70 gives (int)(250 - 147) = 103 ticks between triples. Each carrot
		// runs Tornado and then sprays 30 bullets at 12° steps.
		if(index % (int)(250 - (level * 2.1f)) == 0) {
			for(int i = 0; i < 3; i++) {
				trn.Rotate(0, 0, 120);
				memTan = pool.NewItem();
				memTan.transform.position = trn.position;
				memTan.transform.rotation = trn.rotation;
				memTan.SendMessage("MoveDown25", (trn.right * 3));
				StartCoroutine(Tornado(memTan));
			}
		}
		
		// From level 70, each triple is joined by three asteroids from pool2, offset 60°. After
		// 2.5 s they dive at the player's transform rather than at the turret.
		if(level > 69 && index % (int)(250 - (level * 2.1f)) == 0) {
			trn.Rotate(0, 0, 60);
			for(int i = 0; i < 3; i++) {
				trn.Rotate(0, 0, 120);
				memTan = pool2.NewItem();
				memTan.transform.position = trn.position;
				memTan.transform.rotation = trn.rotation;
				memTan.SendMessage("MoveDown25", (trn.right * 3));
				StartCoroutine(GetDown(memTan, player.transform));
			}
			trn.Rotate(0, 0, -60);
		}

		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern8() {
		if(!start) {
			start = true;
			pool.Create(p8폭봘, 메모리풀);
			index = 0;
			patternRate = 0.1f;
			maxi = (int)(1 + level * 0.025f);
		}

		trn.Rotate(0, 0, 1.65f);
		// For example, level 50 fires every (int)(10 - 1) = 9 ticks. Each shell bursts via
		// SecondExp after 1 s.
		if(index % (int)(10 - (level * 0.02f)) == 0) {
			for(int i = 0; i < maxi; i++) {
				trn.Rotate(0, 0, 360f/maxi);
				memTan = pool.NewItem ();
				memTan.transform.position = trn.position;
				memTan.SendMessage("Move", trn.right * 4);
				StartCoroutine(SecondExp(memTan));

			}
		}
		
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern9() {
		if(!start) {
			start = true;
			pool.Create(p9슈리켄, 메모리풀);
			index = 0;
			patternRate = 0.01f;
		}

		trn.Rotate(0, 0, 0.25f);

		if(index % (int)(150 - (level * 0.9f)) == 0) {
			for(int i = 0; i < 3; i++) {
				memTan = pool.NewItem();
				memTan.transform.position = trn.position;
				memTan.transform.rotation = trn.rotation;
				memTan.transform.localScale = Vector3.one * 2;
				memTan.SendMessage("Move", trn.right * (2+i+1));
				// Fuses grow with the shuriken's order. For example, level 50 gives 0.5, 1.0 and
				// 1.5 s for speeds 3, 4 and 5, so the three burst at staggered distances.
				StartCoroutine(SecondExp(memTan, (i+1)*(0.7f-level*0.004f)));
				yield return new WaitForEndOfFrame();
			}
		}
		
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern10() {
		if(!start) {
			start = true;
			pool.Create(p10천본남, 메모리풀);
			index = 0;
			patternRate = 0.01f;
			// Starting from a fixed 45° heading makes the four spawners come out on the diagonals.
			trn.rotation = Quaternion.identity;
			trn.Rotate(0, 0, 45);
		}
		
		trn.Rotate(0, 0, 0.45f);

		if(index % (int)(350 - (level * 0.9f)) == 0) {
			for(int i = 0; i < 4; i++) {
				trn.Rotate(0, 0, 90);
				memTan = pool.NewItem();
				memTan.transform.position = trn.position;
				memTan.transform.localScale = Vector3.one * 1.2f;
				memTan.SendMessage("MoveDown25", (trn.up * 3));
				// The parity of the tick number decides Spiral's turning: even steps +15° and odd
				// steps -125° between volleys.
				StartCoroutine(Spiral(memTan, (int)index));
			}
		}
		index ++;
		yield return new WaitForSeconds(patternRate);
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern11() {
		if(!start) {
			start = true;
			pool.Create(p11눈에서빔, 메모리풀);
			pool3.Create(p11눈, 8);
			index = 0;
			patternRate = 0.1f;
			trn.rotation = Quaternion.identity;
			yield return new WaitForSeconds(0.1f);
		}

		trn.Rotate(0, 0, 0.3f);
		if(index == 0) {
			// 2 + (int)(level * 0.021) eyes per direction. For example, level 100 gives 4 + 4 = 8,
			// exactly pool3's size of 8.
			for(int i = 0; i < 2 + (int)(level * 0.021f); i++) {
				trn.Rotate(0, 0, 90);
				memTan = pool3.NewItem();
				memTan.transform.position = trn.position;
				memTan.transform.rotation = trn.rotation;
				memTan.transform.localScale = Vector2.one * 1.5f;
				memTan.SendMessage("MoveDown99", (trn.up * 3), SendMessageOptions.DontRequireReceiver);
				StartCoroutine(Eyes(memTan, 0));
			}
			for(int i = 0; i < 2 + (int)(level * 0.021f); i++) {
				trn.Rotate(0, 0, 90);
				memTan = pool3.NewItem();
				memTan.transform.position = trn.position;
				memTan.transform.rotation = trn.rotation;
				memTan.transform.localScale = Vector2.one * 1.5f;
				memTan.SendMessage("MoveDown99", (trn.up * 3), SendMessageOptions.DontRequireReceiver);
				StartCoroutine(Eyes(memTan, 1));
			}
			// Eyes are spawned only on tick 0. The pause lets them move out before ordinary ticks
			// begin.
			yield return new WaitForSeconds(2);
		}
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern12() {
		if(!start) {
			start = true;
			pool.Create(p12탄, 메모리풀);
			pool2.Create(p12미들터렛, 2);
			// Two middle turrets each place two mini turrets, so the four-item pool3 is used in
			// full.
			pool3.Create(p15미니터렛, 4);
			index = 0;
			patternRate = 0.01f;
			trn.rotation = Quaternion.identity;
			yield return new WaitForSeconds(0.1f);
		}
		
		if(index == 0) {
			trn.Rotate(0, 0, 90);
			for(int i = 0; i < 2; i++) {
				trn.Rotate(0, 0, 180);
				memTan = pool2.NewItem();
				memTan.transform.position = trn.position;
				if(i == 1) {
					memTan.transform.rotation = trn.rotation;
					memTan.transform.Rotate(0, 0, 90);
				}
				memTan.transform.parent = trn;
				memTan.SendMessage("MoveDown99", (trn.up * 10), SendMessageOptions.DontRequireReceiver);
				StartCoroutine(MiddleTurret(memTan, i == 0));
			}
			// index is advanced inside the block, so the middle turrets are placed only on the
			// first tick.
			index ++;
			yield return new WaitForSeconds(3);
		}
		trn.Rotate(0, 0, -0.2f);
		yield return new WaitForSeconds(patternRate);
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern13() {
		if(!start) {
			start = true;
			pool.Create(p13허니로즈, 메모리풀);
			pool2.Create(p13로즈타워, 1);
			index = 0;
			patternRate = 0.01f;
			trn.rotation = Quaternion.identity;
		}
		
		trn.Rotate(0, 0, 37);

		if(index == 0) {
			rosetower = pool2.NewItem();
			rosetower.transform.position = trn.position;
		}
		rosetower.transform.Rotate(0, 0, -0.065f);
		
		if(index % (int)(140 - (level * 0.9f)) == 0) {
			for(int i = 0; i < 36; i++) {
				trn.Rotate(0, 0, 10);
				rott += 10;
				float x = rott * Mathf.Deg2Rad;
				// y = 2.85 * sin(2x). It is zero at multiples of 90°, so slots with |y| <= 0.4 are
				// skipped, giving four petals. For example, rott 45° gives y 2.85 and speed 5.7.
				// Negative y launches backward.
				float y = Mathf.Sin(x) * Mathf.Cos(x) * 5.7f;
				if(y > .4f || y < -.4f) {
					memTan = pool.NewItem();
					memTan.transform.position = trn.position;
					memTan.transform.rotation = trn.rotation;
					// Petals ride the slowly counter-rotating tower, so the whole rose drifts
					// after launch.
					memTan.transform.parent = rosetower.transform;
					memTan.SendMessage("Move", (trn.up * (y * 2)));
				}
			}
			
		}
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern14() {
		if(!start) {
			start = true;
			pool.Create(p10천본남, 메모리풀);
			pool2.Create(p14미니터렛, 2);
			index = 0;
			patternRate = 0.1f;
			trn.rotation = Quaternion.identity;
		}

		if(index == 0) {
			for(int i = 0; i < 2; i++) {
				trn.Rotate(0, 0, 180);
				memTan = pool2.NewItem();
				memTan.transform.position = trn.position;
				memTan.transform.rotation = trn.rotation;
				memTan.SendMessage("MoveDown99", (trn.up * 10));
				memTan.transform.localScale = Vector2.one * 2;
				StartCoroutine(Windmill(memTan, i));
			}
		}

		// Index resets to 1 and is incremented below, so after the first aimed shot (at tick 51)
		// one follows every 49 ticks. Its velocity is the raw offset to the player, so it is
		// faster when the player is far.
		if(index == 51) {
			index = 1;
			memTan = pool.NewItem();
			memTan.transform.position = trn.position;
			memTan.SendMessage("MoveDown99", player.transform.position - trn.position);
		}

		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern15() {
		if(!start) {
			start = true;
			pool.Create(p15추적자, 메모리풀);
			pool2.Create(p15미니터렛, 1);
			index = 0;
			patternRate = 0.05f;
			trn.rotation = Quaternion.identity;
		}
		
		trn.Rotate(0, 0, 2.4f);

		if(index == 0) {
			memTan = pool2.NewItem();
			memTan.transform.position = trn.position;
			// Stalker also increments index when it fires, so its shots and the turret's own spawn
			// rule share one counter.
			StartCoroutine("Stalker", memTan);
		}

		// For example, level 100 fires every (int)(6 - 3) = 3 ticks.
		if(index % (int)(6 - (level * 0.03f)) == 0) {
			memTan = pool.NewItem();
			memTan.transform.position = trn.position;
			memTan.transform.localScale = Vector3.one * 0.8f;
			memTan.SendMessage("Move", trn.up * 2, SendMessageOptions.DontRequireReceiver);
			
		}
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern16() {
		if(!start) {
			start = true;
			pool.Create(p16지구본, 300);
			index = 0;
			patternRate = 0.1f;
			trn.rotation = Quaternion.identity;
		}

		if(index % (int)(25 - (level * 0.02f)) == 0) {
			// i starts at 1. For example, level 50 gives i from 1 to 25, so 25 globes with a
			// random 79–137° turn and a speed of 2–16 each.
			for(int i = 1; i < 16 + (level * 0.2f); i++) {
				trn.Rotate(0, 0, Random.Range (79, 138));
				memTan = pool.NewItem ();
				memTan.transform.position = trn.position;
				memTan.SendMessage("MoveDown99", trn.up * Random.Range(2, 17), SendMessageOptions.DontRequireReceiver);
				// Passing i makes later globes wait longer before firing, so they attack roughly
				// in spawn order.
				StartCoroutine(Targeting(memTan, i));
				yield return new WaitForSeconds(0.03f);
			}
		}
		index ++;
		yield return new WaitForSeconds(patternRate);
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern17() {
		if(!start) {
			start = true;
			pool.Create(p17탄환, 메모리풀);
			pool2.Create(p17미니터렛, 25);
			index = 0;
			patternRate = 0.01f;
			trn.rotation = Quaternion.identity;
		}

		trn.Rotate(0, 0, Random.Range(5, 25));
		// For example, level 50 launches a battleship every (int)(170 - 45) = 125 ticks.
		if(index % (int)(170 - (level * 0.9f)) == 0) {
			memTan = pool2.NewItem();
			memTan.transform.position = trn.position;
			memTan.transform.rotation = trn.rotation;
			memTan.SendMessage("Move", trn.up * 2, SendMessageOptions.DontRequireReceiver);
			StartCoroutine("BattleShip", memTan);

		}
		
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern18() {
		if(!start) {
			start = true;
			anmt.Play ("Pattern_Clock");
			// The six pendulums each turn the turret too, so the clip is slowed to half speed.
			anmt.speed = 0.5f;
			pool.Create(p18탄환, 메모리풀);
			pool2.Create(p18시계추, 10);
			index = 0;
			patternRate = 0.1f;
			trn.rotation = Quaternion.identity;
		}

		if(index == 0) {
			for(int i = 0; i < 6; i++) {
				trn.Rotate(0, 0, 60);
				memTan = pool2.NewItem();
				memTan.transform.position = trn.position;
				// Each pendulum gets a different starting spin of 240 * i degrees.
				memTan.transform.Rotate(0, 0, 240*i);
				memTan.transform.parent = trn;
				memTan.SendMessage("MoveDown99", (trn.up * 3), SendMessageOptions.DontRequireReceiver);
				StartCoroutine("Sinker", memTan);
			}
			index ++;
		}
		yield return new WaitForSeconds(patternRate);
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern19() {
		if(!start) {
			start = true;
			pool.Create(p19총알, 메모리풀);
			pool2.Create(p19저격탄, 25);
			pool3.Create(p19요원, 2);
			index = 0;
			patternRate = 0.1f;
			trn.rotation = Quaternion.identity;
		}
		if(index == 0) {
			memTan = pool3.NewItem();
			// Two agents enter from opposite sides at x ±17.86 and move toward the centre.
			memTan.transform.position = new Vector3(-17.86f, 0, 0);
			memTan.SendMessage("MoveDown99", Vector3.right * 10, SendMessageOptions.DontRequireReceiver);
			StartCoroutine("Agent", memTan);

			memTan = pool3.NewItem();
			memTan.transform.position = new Vector3(17.86f, 0, 0);
			memTan.SendMessage("MoveDown99", Vector3.right * -10, SendMessageOptions.DontRequireReceiver);
			StartCoroutine("Agent", memTan);
			yield return new WaitForSeconds(2);
			index ++;
		}

		yield return new WaitForSeconds(patternRate);
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern20() {
		if(!start) {
			start = true;
			pool.Create(p20가래떡, 메모리풀);
			pool2.Create(p20미니터렛, 1);
			index = 0;
			patternRate = 0.02f;
			trn.rotation = Quaternion.identity;
		}

		if(index == 0) {
			// Only one UFO is spawned. index is bumped here and again below, so the block runs
			// once.
			memTan = pool2.NewItem(); 
			memTan.transform.position = trn.position;
			memTan.transform.rotation = trn.rotation;
			memTan.SendMessage("Move", trn.up * 20, SendMessageOptions.DontRequireReceiver);
			StartCoroutine("UFO", memTan);
			memTan.GetComponent<Animator>().Play ("UFO0");
			index ++;
		}
		trn.Rotate(0, 0, 14.5f);
		
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Pattern21() {
		if(!start) {
			start = true;
			pool.Create(p21과녁, 20);
			pool2.Create(p21탄환, 메모리풀);
			index = 0;
			patternRate = 0.01f;
			trn.rotation = Quaternion.identity;
		}
		Vector2 px = player.transform.position;
		// The spawn box around the player shrinks with level. For example, level 100 gives
		// half-width 2.
		float dist = 7 - level * 0.05f;
		// A spawn tick also advances index by one extra step.
		if(index % (int)(80 - (level * 0.25f)) == 0) {
			memTan = pool.NewItem();
			memTan.transform.localScale = Vector3.one;
			memTan.transform.position = new Vector2(Random.Range(px.x - dist, px.x + dist), Random.Range(px.y - dist, px.y + dist));
			StartCoroutine(Exp16(memTan, pool2));
			index ++;
		}
		trn.Rotate(0, 0, 12);
		
		yield return new WaitForSeconds(patternRate);
		index ++;
		if(roundCounter < roundClear) {
			StartCoroutine("Pattern" + pattern);
		} else {
			StartCoroutine("Next");
		}
	}

	IEnumerator Item() {
		yield return new WaitForSeconds (2);
		while(true) {
			yield return new WaitForSeconds (30);
		}
	}

	IEnumerator Targeting(GameObject g) {
		// After 1 s the item stops and is relaunched at a random speed of 8 to 8 + level * 0.05.
		// The direction is taken from the turret's position, not the item's.
		yield return new WaitForSeconds(1);
		g.SendMessage ("Move", Vector3.zero);
		float angle = getAngle(trn.position.x, trn.position.y, player.transform.position.x, player.transform.position.y);
		g.SendMessage("Move", new Vector3(Mathf.Sin(angle), Mathf.Cos(angle))*(Random.Range(8.0f, 8.0f+(level*.05f))));
	}

	IEnumerator Targeting(GameObject g, int timer) {
		yield return new WaitForSeconds (2);
		g.SendMessage ("Move", Vector3.zero);
		// Each globe's wait is cut by a random 0–4 steps of 0.3 s. It then flashes yellow for 0.3
		// s and fires at the player from its own position.
		timer -= Random.Range (0, 5);
		yield return new WaitForSeconds (0.3f * timer);
		g.GetComponent<SpriteRenderer>().color = Color.yellow;
		yield return new WaitForSeconds (0.3f);
		g.GetComponent<SpriteRenderer>().color = Color.white;
		float angle = getAngle(g.transform.position.x, g.transform.position.y, player.transform.position.x, player.transform.position.y);
		g.SendMessage("Move", new Vector3(Mathf.Sin(angle), Mathf.Cos(angle))*(Random.Range(8.0f, 8.0f+(level*.05f))));
	}

	IEnumerator SecondExp(GameObject g) {
		yield return new WaitForSeconds(1);
		// For example, level 50 gives (int)(15 + 5) = 20 bullets at 18° steps. The shell is then
		// returned to pool.
		int x = (int)(15 + level * 0.1f);
		for(int i = 0; i < x; i++) {
			g.transform.Rotate(0, 0, 360f/x);
			memTan = pool.NewItem();
			memTan.transform.position = g.transform.position;
			memTan.SendMessage("Move", g.transform.up * 4);
		}
		pool.RemoveItem(g);
	}

	IEnumerator SecondExp(GameObject g, float timer) {
		// For example, level 50 gives (int)(8 + 12.5) = 20 bullets, 18° apart, fired along the
		// shell's right axis after timer seconds.
		int maxi = (int)(8 + level * 0.25f);
		float ma2 = 360.0f/maxi;
		yield return new WaitForSeconds(timer);
		for(int i = 0; i < maxi; i++) {
			g.transform.Rotate(0, 0, ma2);
			memTan = pool.NewItem();
			memTan.transform.position = g.transform.position;
			memTan.transform.rotation = g.transform.rotation;
			memTan.SendMessage("Move", g.transform.right * 5);
		}
		pool.RemoveItem(g);
	}

	IEnumerator Tornado(GameObject g, MemoryPool tempPool, int count, float wait, float interval, float angle, float accel) {
		yield return new WaitForSeconds(wait);
		for(int i = 0; i < count; i++) {
			g.transform.Rotate(0, 0, angle);
			GameObject s = tempPool.NewItem();
			s.transform.position = g.transform.position;
			s.transform.rotation = g.transform.rotation;
			s.SendMessage("Move", g.transform.right * (2+level*accel));
			yield return new WaitForSeconds(interval);
		}
		pool.RemoveItem(g);
	}

	/// <summary>
	/// After 1 s the carrot fires 30 bullets, turning 12° between them and spacing them 0.05 s
	/// apart. The speed is 2 + level * 0.03.
	/// </summary>
	IEnumerator Tornado(GameObject g) {
		yield return new WaitForSeconds(1);
		for(int i = 0; i < 30; i++) {
			g.transform.Rotate(0, 0, 12);
			GameObject s = pool.NewItem();
			s.transform.position = g.transform.position;
			s.transform.rotation = g.transform.rotation;
			s.SendMessage("Move", g.transform.right * (2+level*0.03f));
			yield return new WaitForSeconds(0.05f);
		}
	}

	IEnumerator Return(GameObject g) {
		g.GetComponent<Rigidbody2D>().AddForce(trn.position - g.transform.position);
		yield return new WaitForSeconds(0.1f);
		StartCoroutine("Return", g);
	}

	IEnumerator Spiral(GameObject g, int left) {
		Transform ts = g.transform;
		ts.localScale = Vector3.one*1.5f;
		yield return new WaitForSeconds(1);
		// For example, level 50 gives 15 volleys of three bullets 110° apart. Each volley turns
		// the shell by +15° or -125° depending on parity, and then the shell is returned.
		for(int j = 0; j < 5 + level * 0.2f; j++) {
			for(int i = 0; i < 3; i++) {
				ts.Rotate(0, 0, 110);
				memTan = pool.NewItem();
				memTan.transform.position = ts.position;
				memTan.SendMessage("Move", ts.up * 4);
			}
			yield return new WaitForSeconds(0.02f);
			if(left % 2 == 0) {
				ts.Rotate(0, 0, 15);
			} else {
				ts.Rotate(0, 0, -125);
			}
		}
		pool.RemoveItem(g);
	}

	IEnumerator Hexagon(GameObject g, int intex) {
		yield return new WaitForSeconds(1.5f);
		Transform ts = g.transform;
		for(int i = 0; i < 3; i++) {
			ts.Rotate(0, 0, 120);
			memTan = pool.NewItem();
			memTan.transform.position = ts.position;
			memTan.SendMessage("Move", ts.up * 2);
			if(intex > 0) {
				StartCoroutine(Hexagon(memTan, --intex));
			}
		}
	}

	IEnumerator GetDown(GameObject g) {
		Transform trs = g.transform;
		yield return new WaitForSeconds(2.5f);
		g.SendMessage("SetCrash", true, SendMessageOptions.DontRequireReceiver);
		g.GetComponent<SpriteRenderer>().color = Color.red;
		// The velocity is 30% of the offset to the turret, taken once at 2.5 s, so farther
		// asteroids return faster.
		g.SendMessage("MoveUp25", (trn.position - trs.position) * 0.3f, SendMessageOptions.DontRequireReceiver);
	}

	IEnumerator GetDown(GameObject g, Transform target) {
		Transform trs = g.transform;
		yield return new WaitForSeconds(2.5f);
		g.SendMessage("SetCrash", true, SendMessageOptions.DontRequireReceiver);
		g.GetComponent<SpriteRenderer>().color = Color.red;
		// Same as the overload above, except the asteroid heads for target's position at the
		// moment it arms.
		g.SendMessage("MoveUp25", (target.position - trs.position) * 0.3f, SendMessageOptions.DontRequireReceiver);
	}

	IEnumerator Rot(GameObject g) {
		Transform trs = g.transform;
		// Ends once the item is deactivated or the game is paused. It does not resume after a
		// pause.
		while(g.activeSelf && !GameManager.bPause) {
			trs.Rotate(0, 0, -0.1f);
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator Stalker(GameObject g) {
		Transform trs = g.transform;
		while(!GameManager.bPause) {
			trs.Rotate(0, 0, 2.2f);
			// Reads the shared index. For example, level 100 fires every (int)(4 - 2) = 2 counts.
			if(index % (int)(4 - (level * 0.02f)) == 0) {
				memTan = pool.NewItem();
				memTan.transform.position = trs.position;
				memTan.transform.localScale = Vector3.one * 0.4f;
				memTan.SendMessage("Move", trs.up * 2, SendMessageOptions.DontRequireReceiver);
				index ++;
			}
			// Each frame closes a fixed fraction of the gap to the player, 0.002 + level *
			// 0.00004. At level 100 that is 0.6%.
			trs.Translate((player.transform.position - trs.position) * (.002f + level * 0.00004f), Space.World);
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator Eyes(GameObject g, int left) {
		Transform trs = g.transform;
		int indd = 0;
		trs.Rotate(0, 0, -90);
		yield return new WaitForSeconds(2);
		while(true) {
			// left picks the side: one group moves along -up and turns +5° per step, the other the
			// mirror. Every second step a bullet is sent back toward the turret.
			if(left == 1) {
				g.SendMessage ("Move", -trs.up * 3, SendMessageOptions.DontRequireReceiver);
				trs.Rotate (0, 0, 5);
			} else {
				g.SendMessage ("Move", trs.up * 3, SendMessageOptions.DontRequireReceiver);
				trs.Rotate (0, 0, -5);
			}
			if(indd % 2 == 0) {
				memTan = pool.NewItem();
				memTan.transform.position = trs.position;
				memTan.transform.rotation = trs.rotation;
				memTan.transform.Rotate(0, 0, -90);
				memTan.SendMessage("Move", (trn.position - memTan.transform.position) * (1 + level * 0.02f) * 0.6f);
			}
			yield return new WaitForSeconds(0.1f - level * 0.0005f);
			indd++;
		}
	}

	IEnumerator Windmill(GameObject g, int left) {
		Transform trs = g.transform;
		// The orbit centre is fixed at the turret's position when the mini turret was spawned.
		Vector2 ttp = trn.position;
		float angle = 0;
		float pangle = Mathf.Deg2Rad*2;
		int p14index = 0;
		yield return new WaitForSeconds(2);
		while(true) {
			p14index ++;
			angle += pangle;
			// Both mini turrets share the angle sequence at radius 5, one negated, so they stay on
			// opposite sides.
			trs.position = ttp + new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * (left == 0?5:-5);
			yield return new WaitForSeconds(0.03f);
			// For example, level 100 gives modulus 20. Left 0 fires at counts 20, 40, ..., and
			// left 1 fires at counts 10, 30, ..., so the two alternate.
			if(p14index % (30 - (int)(level * 0.1f)) == (left == 0?0:10)) {
				// i runs 1, 1.3, ... up to just under 8, about 24 passes. Each pass fires three
				// bullets at speed i, and the rotations net 180° per pass.
				for(float i = 1; i < 8; i += .3f) {
					trs.Rotate(0, 0, 180);
					memTan = pool.NewItem();
					memTan.transform.position = trs.position;
					memTan.SendMessage("Move", trs.up * i, SendMessageOptions.DontRequireReceiver);
					trs.Rotate(0, 0, 5);
					memTan = pool.NewItem();
					memTan.transform.position = trs.position;
					memTan.SendMessage("Move", trs.right * i, SendMessageOptions.DontRequireReceiver);
					trs.Rotate(0, 0, -10);
					memTan = pool.NewItem();
					memTan.transform.position = trs.position;
					memTan.SendMessage("Move", -trs.right * i, SendMessageOptions.DontRequireReceiver);
					trs.Rotate(0, 0, 5);
				}
			}
		}
	}

	IEnumerator Cross(GameObject g, float angle) {
		Transform trs = g.transform;
		Vector2 ttp = trn.position;
		int crossindex = 0;
		angle *= Mathf.Deg2Rad;
		float angle2 = Mathf.Deg2Rad;
		yield return new WaitForSeconds(2);
		while(true) {
			angle += angle2;
			trs.position = ttp + new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * 3;
			if(crossindex % 17 == 0) {
				for(int i = 0; i < 2; i++) {
					trs.Rotate(0, 0, 60);
					for(float j = 1; j < 3; j += 0.6f) {
						memTan = pool.NewItem();
						memTan.transform.position = trs.position;
						memTan.SendMessage("Move", trs.up * j, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			crossindex ++;
			yield return new WaitForSeconds(0.025f);
		}
	}

	IEnumerator MiddleTurret(GameObject g, bool right) {
		yield return new WaitForSeconds (2);
		Transform trs = g.transform;
		trs.Rotate (0, 0, 90);
		for(int i = 0; i < 2; i++) {
			trs.Rotate (0, 0, 180);
			memTan = pool3.NewItem();
			memTan.transform.position = trs.position;
			memTan.SendMessage("MoveDown99", (trs.right * 5), SendMessageOptions.DontRequireReceiver);
			memTan.transform.parent = trs;
			// Passing the middle transform lets each mini turret spin its parent, so both children
			// together set the middle's turn rate.
			StartCoroutine(MiniTurret(memTan, trs, right));
		}
	}

	IEnumerator MiniTurret(GameObject g, Transform middle, bool right) {
		yield return new WaitForSeconds (2);
		Transform trs = g.transform;
		int indd = 0;
		while(true) {
			// For example, level 50 fires every 13 - 5 = 8 steps of 0.015 s.
			if(indd == 13 - (int)(level * 0.1f)) {
				memTan = pool.NewItem();
				memTan.transform.position = trs.position;
				if(!right) {
					memTan.SendMessage("Move", trs.right * 3, SendMessageOptions.DontRequireReceiver);
				} else {
					memTan.SendMessage("Move", -trs.right * 3, SendMessageOptions.DontRequireReceiver);
				}
				indd = 0;
			}
			if(right) {
				middle.Rotate (0, 0, 1.3f);
			} else {
				middle.Rotate (0, 0, -.8f);
			}
			yield return new WaitForSeconds(0.015f);
			indd ++;
		}
	}

	IEnumerator BattleShip(GameObject g) {
		Transform trs = g.transform;
		yield return new WaitForEndOfFrame();
		int x = (int)(10 + level * .2f);
		// 180 / x is integer division. For example, level 50 gives x = 20 and angle 9.
		float angle = 180/x;
		for(int i = 0; i < x; i++) {
			// Rotate by +2i·angle, fire, swing to -2i·angle, fire, then return. This gives
			// mirrored pairs that widen each step, for example ±90° when i = 5 and angle = 9.
			trs.Rotate(0, 0, i*2*angle);
			memTan = pool.NewItem();
			memTan.transform.position = trs.position;
			memTan.SendMessage("Move", -trs.up * 4, SendMessageOptions.DontRequireReceiver);
			trs.Rotate(0, 0, i*-4*angle);
			memTan = pool.NewItem();
			memTan.transform.position = trs.position;
			memTan.SendMessage("Move", -trs.up * 4, SendMessageOptions.DontRequireReceiver);
			trs.Rotate(0, 0, i*2*angle);
			yield return new WaitForSeconds(0.14f);
		}
	}

	IEnumerator Sinker(GameObject g) {
		Transform trs = g.transform;
		yield return new WaitForSeconds(1);
		int indd = 0;
		while(true) {
			// All six Sinker loops turn the shared turret transform, so it turns 13.2° per 0.02 s
			// step while they run.
			trn.Rotate(0, 0, -2.2f);
			trs.Rotate(0, 0, 3.9f);
			// For example, level 50 fires every (int)(14 - 4) = 10 steps.
			if(indd % (int)(14-(level*.08f)) == 0) {
				memTan = pool.NewItem();
				memTan.transform.position = trs.position;
				memTan.SendMessage("Move", trs.up * 4, SendMessageOptions.DontRequireReceiver);
			}
			indd ++;
			yield return new WaitForSeconds(.02f);
		}
	}

	IEnumerator Exp16(GameObject g, MemoryPool tpool) {
		for (int i = 0; i < 80; i++) {
			// Shrinks over about 2 s to 0.99^80, about 45% of the original size, before bursting.
			g.transform.localScale *= 0.99f;
			yield return new WaitForSeconds(0.025f);
		}
		// Speed offsets for the seven bullets of one group give speeds 6, 7, 8, 9, 8, 7, 6 across
		// a 3°-step fan.
		int[] ss = new int[]{0,1,2,3,2,1,0};
		for (int i = 0; i < 16; i++) {
			g.transform.Rotate (0, 0, 30);
			for (int j = 0; j < 7; j++) {
				GameObject s = tpool.NewItem ();
				s.transform.position = g.transform.position;
				s.transform.rotation = g.transform.rotation;
				s.SendMessage("Move", g.transform.right * (6+ss[j]));
				g.transform.Rotate (0, 0, 3);
			}
			// Undoes the 21° turned inside the group, so consecutive groups are 30° apart.
			g.transform.Rotate (0, 0, -21);
		}
		pool.RemoveItem (g);
	}

	IEnumerator Agent(GameObject g) {
		Transform trs = g.transform, target = g.transform;
		yield return new WaitForSeconds(2);
		int indd = 0;
		bool pa19 = true;
		while (pa19) {
			// Every 30 steps the agent picks a new y between -6.4 and 6.4 on its own column. Every
			// 49 steps it starts an AgentAttack.
			if (indd % 30 == 0) {
				g.SendMessage ("StopMoveTo", SendMessageOptions.DontRequireReceiver);
				g.SendMessage ("MoveTo", new Vector3 (g.transform.position.x, Random.Range (-6.4f, 6.4f), 0), SendMessageOptions.DontRequireReceiver);
			}
			if (indd % 49 == 0) {
				StartCoroutine (AgentAttack(trs, target));
			}
			yield return new WaitForSeconds (.02f);
			indd++;
			// The loop ends once Next has picked another pattern, so agents stop acting between
			// rounds.
			if(pattern != 19) {
				pa19 = false;
				break;
			}
		}
	}

	IEnumerator AgentAttack(Transform trs, Transform target) {
		GameObject g = pool2.NewItem ();
		Transform trr = g.transform;
		trr.position = trs.position;
		trr.rotation = trs.rotation;
		// Next does not pick pattern 19 below level 40, so lv is at least 4 when this runs from
		// Pattern19.
		int lv = (int)(level * .1f);
		yield return new WaitForEndOfFrame ();
		// For example, level 40 gives 9 volleys 0.16 s apart, each with 4 bullets fanned by
		// cumulative -8° steps.
		for (int i = 0; i < 5 + lv; i++) {
			trr.Rotate (0, 0, lv * 4);
			for (int j = 0; j < lv; j++) {
				trr.Rotate (0, 0, j * -8);
				memTan = pool.NewItem ();
				memTan.transform.position = trr.position;
				memTan.transform.rotation = trr.rotation;
				memTan.transform.Rotate (0, 0, 90);
				memTan.SendMessage("Move", trr.up * 5, SendMessageOptions.DontRequireReceiver);
			}
			trr.Rotate (0, 0, lv * 3);
			yield return new WaitForSeconds (.16f);
		}
		// Removes the sniper shell through DeleteObject, which tries all three pools.
		DeleteObject (g);
	}

	IEnumerator Windmill2(GameObject g) {
		Transform trs = g.transform;
		yield return new WaitForEndOfFrame ();
		for (float i = -9; i < 9; i += 1.9f) {
			trs.Rotate (0, 0, 180);
			GameObject s = pool.NewItem ();
			s.transform.position = trs.position;
			s.transform.parent = trs;
			s.SendMessage("MoveDown99", trs.right * i);
		}
		bool r = Random.Range (0, 2) == 0;
		while(true) {
			if (r) {
				trs.Rotate (0, 0, 6);
			} else {
				trs.Rotate (0, 0, -5);
			}
			yield return new WaitForSeconds (.03f);
		}
	}

	IEnumerator UFO(GameObject g) {
		Transform trs = g.transform;
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds (0.5f);
		// Switches the UFO clip after a frame and 0.5 s, then fires two bullets per step, turning
		// 79° before each. The step shortens from 0.14 s by 0.001 s per level.
		g.GetComponent<Animator> ().Play ("UFO1");
		while(true) {
			for(int i = 0; i < 2; i++) {
				trs.Rotate (0, 0, 79);
				memTan = pool.NewItem ();
				memTan.transform.position = trs.position;
				memTan.SendMessage ("Move", trs.right * 6, SendMessageOptions.DontRequireReceiver);
			}
			yield return new WaitForSeconds (0.14f - level * 0.001f);
		}
	}

	/// <summary>
	/// Swapping the Atan2 arguments measures the angle from +y toward +x, so (Sin(a), Cos(a)) is
	/// the unit direction to the target. For example, a target to the right gives Atan2(1, 0) =
	/// π/2, so (1, 0).
	/// </summary>
	float getAngle(float x1, float y1, float x2, float y2) {
		float dx = x2 - x1;
		float dy = y2 - y1;
		
		//플레이어 방향으로 타겟봤을때 돌아갈 각도
		return Mathf.Atan2(dx, dy);
	}

	/// <summary>
	/// Tries each pool, since the caller need not know which pool the item came from.
	/// </summary>
	public void DeleteObject(GameObject obj) {
		pool.RemoveItem(obj);
		pool2.RemoveItem(obj);
		pool3.RemoveItem(obj);
	}
}

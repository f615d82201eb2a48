/*
 * Counts hits on a label: each AddScore adds 2500, which is shown multiplied by 0.0004, so the
 * label goes up by 1 per call.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {
    int score;
    Text text;

    void Awake()
    {
        text = GetComponent<Text>();
        score = 0;
    }
    public void AddScore()
    {
        score += 2500;
        text.text = "피격횟수 : " + score * 0.0004;
    }
}

/*
 * Maps the player's score onto a progress slider that covers one milestone at a time, and marks
 * the saved high score on it. Start sets the first range and its labels. Update eases the slider
 * toward the score and moves to the next range when the slider nears its end. Each range change
 * re-places the high-score marker. Ranges are kept in score units (label distance times
 * milstoneScale), while the labels show unscaled metres.
 */
using UnityEngine;
using UnityEngine.UI;

public class Distance : MonoBehaviour
{
	[Header("UI Assignments")]
	public Slider scoreSlider;
	public Text minText;
	public Text maxText;
	public RectTransform highScoreMarker;

	float  score, min, max, minUnScaled, maxUnScaled;
	public float smoothTime = 3f;

	[Tooltip("Distance to get to 'Meture Distance'")]
	public float milstoneScale = 10;
	[Tooltip("Metre Distance")]
	public float milstoneDistance = 200;

	// Use this for initialization
	void Start()
	{
		scoreSlider.value = 0;
		min = 0;
		max = milstoneDistance;
		maxUnScaled += milstoneDistance;

		maxText.text = max + "m";
		minText.text = min + "m";

		max *= milstoneScale;
		UpdateHighScore();
	}

	// Update is called once per frame
	void Update()
	{
		score = PlayerController.instance.score;

		// With the defaults of 200 and 10 the first range is 0 to 2000, so a score of 1000 gives
		// 0.5.
		float relativeScore = (score - min) / (max - min);

		scoreSlider.value = Mathf.Lerp(scoreSlider.value, relativeScore, Time.deltaTime * smoothTime);

		if (scoreSlider.value > 0.99f)
		{
			UpdateMilstones();
			scoreSlider.value = 0;
		}
	}

	void UpdateMilstones()
	{
		min += milstoneDistance * milstoneScale;
		max += milstoneDistance * milstoneScale;

		maxUnScaled += milstoneDistance;
		minUnScaled += milstoneDistance;

		maxText.text = maxUnScaled + "m";
		minText.text = minUnScaled + "m";
		UpdateHighScore();
	}

	void UpdateHighScore()
	{
		float highScore = PlayerPrefs.GetInt("HighScore");

		highScoreMarker.GetComponentInChildren<Text>().text = highScore.ToString();
		// The marker shows only for a positive high score inside the current range; for example,
		// 500 in 0 to 2000 anchors it at 0.25.
		if (highScore - 0.1f > min && highScore > 0 && highScore - 0.1f < max)
		{
			//HighScore found
			float relativeHighScore = (highScore - min) / (max - min);
			highScoreMarker.anchorMin = new Vector2(relativeHighScore, highScoreMarker.anchorMin.y);
			highScoreMarker.anchorMax = new Vector2(relativeHighScore, highScoreMarker.anchorMax.y);
			highScoreMarker.gameObject.SetActive(true);
		}
		else
		{
			highScoreMarker.gameObject.SetActive(false);
		}
	}
}

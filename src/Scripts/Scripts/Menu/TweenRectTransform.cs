/*
 * Runs a move of the anchored position and a scale side by side, each with its own clock. Move or
 * Scale starts one from the current value, and Update advances each active one by frame time until
 * it ends.
 */
using UnityEngine;

//Moves and scales a UI element over time (the game mode buttons of the main menu).
public class TweenRectTransform : MonoBehaviour
{
	private RectTransform rectTransform;

	private Vector2 moveFrom;
	private Vector2 moveTo;
	private float moveTime;
	private float moveElapsed;
	private bool isMoving;

	private Vector3 scaleFrom;
	private Vector3 scaleTo;
	private float scaleTime;
	private float scaleElapsed;
	private bool isScaling;

	public void Move(Vector2 anchoredPosition, float time)
	{
		// The RectTransform is fetched here, not in Awake, so Update can run a tween only after
		// Move or Scale has set it.
		rectTransform = GetComponent<RectTransform>();
		moveFrom = rectTransform.anchoredPosition;
		moveTo = anchoredPosition;
		moveTime = time;
		moveElapsed = 0f;
		isMoving = true;
	}

	public void Scale(Vector3 scale, float time)
	{
		rectTransform = GetComponent<RectTransform>();
		scaleFrom = rectTransform.localScale;
		scaleTo = scale;
		scaleTime = time;
		scaleElapsed = 0f;
		isScaling = true;
	}

	void Update()
	{
		if (isMoving)
		{
			moveElapsed += Time.deltaTime;
			float t = moveTime > 0f ? Mathf.Min(moveElapsed / moveTime, 1f) : 1f;
			rectTransform.anchoredPosition = Vector2.Lerp(moveFrom, moveTo, t);
			isMoving = t < 1f;
		}

		if (isScaling)
		{
			scaleElapsed += Time.deltaTime;
			float t = scaleTime > 0f ? Mathf.Min(scaleElapsed / scaleTime, 1f) : 1f;
			rectTransform.localScale = Vector3.Lerp(scaleFrom, scaleTo, t);
			isScaling = t < 1f;
		}
	}
}

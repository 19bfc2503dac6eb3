using UnityEngine;
using UnityEngine.UI;
using System;

public class FadeEffect : MonoBehaviour {

    private const string FADE_IN_ANIMATION_STATE_NAME = "FadeIn";
    private const string FADE_OUT_ANIMTION_STATE_NAME = "FadeOut";
    
    public Image uiImage;

    private float startTime;
    private bool isTweening;
    public Action complete;
    
    //Example of Start and end colors suited for fading in ( goes from transparent to white)
    private Color startColor = new Color(1, 1, 1, 0);
    private Color endColor = new Color(1, 1, 1, 1); //Ending color of the udnerlying graphic
    private float duration = .5f; //how lond it takes to complete
    
    /// <summary>
    ///     Called when fade in complete.
    /// </summary>
    private Action onFadeInCompleted = () => { };   
    /// <summary>
    ///     Called when fadeOut is completed.
    /// </summary>
    private Action onFadeOutCompleted = () => { }; 

    void Awake()
    {
    }

    void Update()
    {
        //This is where our Color Lerp happens. Some prefer to do this kind of thing in 
        //corutines, and that is an ok approach as well, however a time comparison is more flexible
        if (isTweening)
        {
            // Clamping t to duration makes the equality below hold exactly once time runs out;
            // e.g. duration 0.8 and 0.5 s elapsed give alpha 0.625.
            var diff = Time.time - startTime;
            var t = Mathf.Min(diff, duration);
            uiImage.color = Color.Lerp(startColor, endColor, t / duration);
            if (t == duration)
            {
                // Setting endColor outright also covers a zero duration, where t / duration is 0 /
                // 0.
                uiImage.color = endColor;
                isTweening = false;
                // once we are done tweening, simply notify our callback
                if (complete != null)
                    complete();
                else
                    Destroy(gameObject);
            }
        }
    }

    void FadeInComplete()
    {
        // Passing onFadeOutCompleted back keeps the caller's fade-out callback. The fade-out
        // always lasts 1 second whatever the fade-in took, and it starts before the fade-in
        // callback runs.
        FadeOut(onFadeOutCompleted, 1);
        // play fade out
        if (onFadeInCompleted != null)
            onFadeInCompleted();
    }
    void FadeOutComplete()
    {
        gameObject.SetActive(false);
        if (onFadeOutCompleted != null)
            onFadeOutCompleted();
    }

    public void FadeIn(Action fadeInCallback = null, Action fadeOutCallback = null, float duration = 0.8f)
    {
        gameObject.SetActive(true);
        onFadeInCompleted = fadeInCallback;
        onFadeOutCompleted = fadeOutCallback;
        // StartTween replaces complete, so starting a fade drops the pending callback of the
        // current one.
        StartTween(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), duration, FadeInComplete);
    }

    public void FadeOut(Action fadeOutCallback = null, float duration = 1)
    {
        gameObject.SetActive(true);
        onFadeOutCompleted = fadeOutCallback;
        StartTween(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), duration, FadeOutComplete);
    }

    void StartTween(Color startingColor, Color endingColor, float duration, Action callback = null)
    {
        startColor = startingColor;
        endColor = endingColor;
        uiImage.color = startColor;  //Set the starting color - also quite important.
        this.duration = duration;
        complete = callback;
        isTweening = true;
        startTime = Time.time;
    }
}

using UnityEngine;
using System;

public class AnimationController : MonoBehaviour {

    public string stateName;
    private Animator animator;
    public Action onAnimationComplete = () => { };
    private bool isStoped;
    public bool IsAnimtionStoped
    {
        get
        {
            return isStoped;
        }
    }
    void Start()
    {
        animator = GetComponent<Animator>();
        isStoped = false;
    }
    
    void StopAnimation()
    {
        animator.enabled = false;
        isStoped = true;
        if (onAnimationComplete != null)
            onAnimationComplete();
    }
    /// <summary>
    ///     Play staet with name assigned in  inspector.
    /// </summary>
   public void PlayAnimation()
   {
        animator.speed = 1;
        if (!animator.enabled && !isStoped)
            animator.enabled = true;
        else
        {
            animator.enabled = true;
            animator.Play(stateName, -1, 0);
        }
   }
    /// <summary>
    ///     Play animation with name input by user (play immidiate).
    /// </summary>
    /// <param name="stateName"></param>
   public void SwitchState(string stateName)
   {
        animator.Play(stateName);
   }
    /// <summary>
    ///     Just toggle between two animation.
    /// </summary>
    /// <param name="firstAnimation"></param>
    /// <param name="secondAnimation"></param>
    public void ToggleAnimation(string firstAnimation, string secondAnimation)
    {
        if(animator.GetCurrentAnimatorStateInfo(0).IsName(firstAnimation))
        {
            animator.Play(secondAnimation);
        }
        else
        {
            animator.Play(firstAnimation);
        }
    }
}

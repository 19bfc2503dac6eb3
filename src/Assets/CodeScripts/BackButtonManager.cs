/*
 * Tracks pop-up windows opened through ShowWindow and closes them on Escape. A window is shown by
 * playing its scale tween, or its position tween if it has no scale tween, and hidden by reversing
 * that tween. With isStack off, only one window is kept, and opening another hides the previous
 * one first. With isStack on, windows pile up and each Escape closes the most recently opened one.
 * When no window is open, Escape invokes backButtonEvent instead.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using com.norvalix.teenpatti3d;

public class BackButtonManager : MonoBehaviour
{
	public static BackButtonManager instance;
	[SerializeField] private bool isStack;
	[SerializeField] private GameObject currentActiveGameObject;

	[SerializeField] private UnityEvent backButtonEvent;

	private Stack<GameObject> windowStack = new Stack<GameObject>();

	void Awake()
	{
		if( instance == null )
			instance = this;

		windowStack = new Stack<GameObject>();
	}

	void OnDestroy()
	{
		instance = null;
	}

	void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			if( currentActiveGameObject == null && windowStack.Count == 0 )
			{
				backButtonEvent.Invoke();
			}
			else
			{
				HideWindow();
			}
		}
	}

	public bool IsWindowInStake( GameObject windowObj )
	{
		return windowStack.Contains( windowObj );
	}

	public void ShowWindow( string objName )
	{
		GameObject windowObj = GameObject.Find( objName );
		if( windowObj == null ) return;

		ShowWindow( windowObj );
	}

	/// <summary>
	/// Showing the sent game object on screen as Pop up...
	/// </summary>
	public void ShowWindow( GameObject windowObj )
	{
		if( !isStack )
		{
			if( currentActiveGameObject != null )
				HideWindow();

			currentActiveGameObject = windowObj;
		}
		else
		{
			// A window already in the stack is not pushed twice, but its show tween still plays
			// again.
			if( !windowStack.Contains( windowObj ) )
				windowStack.Push( windowObj );
		}

		_TweenScale tweenScaleComponent = windowObj.GetComponent<_TweenScale>();
		if( tweenScaleComponent != null )
			tweenScaleComponent.StartTween();
		else
		{
			_TweenPosition component = windowObj.GetComponent<_TweenPosition>();
			component.StartTween();
		}
	}

	public void HideWindow()
	{
		// Returning here keeps Pop from throwing on an empty stack and keeps the tween lookup from
		// running with no window.
		if( currentActiveGameObject == null && windowStack.Count == 0 ) return;

		GameObject gObj = null;

		if( !isStack )
		{
			gObj = currentActiveGameObject;
			currentActiveGameObject = null;
		}
		else
		{
			gObj = windowStack.Pop();
		}

		_TweenScale tweenScaleComponent = gObj.GetComponent<_TweenScale>();
		if( tweenScaleComponent != null )
			tweenScaleComponent.ReverseTween();
		else
		{
			_TweenPosition component = gObj.GetComponent<_TweenPosition>();
			component.ReverseTween();
		}
	}
}

/*
 * Spins this object about z from 0 to a slot chosen by index using DOTween, then animates that
 * slot's cell and hands it the callback.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Roulette : MonoBehaviour
{

	public bool IsPlayging { get; private set; }

	[SerializeField]
	RouletteCell[] rouletteCells;
	Ease easing = Ease.OutQuart;

	Vector3 angle;

	public void Play(int index, Action onComplete = null)
	{
		IsPlayging = true;
		// Index 2 gives 90 + 1080 = 1170 degrees, which is three full turns plus the slot offset.
		float toAngle = index * 45f + 360f * 3;
		DOTween.To ( () => 0f, 
					  tweenValue => {
						angle.z = tweenValue; 
						transform.eulerAngles = angle; 
		},toAngle, 3f ). SetEase (easing).OnComplete (() => {
			IsPlayging = false;
			var cell = rouletteCells[index];
			cell.Animate(onComplete);
		});					
	}

	public void ResetAngle()
	{
		angle = Vector3.zero;
		transform.eulerAngles = Vector3.zero;
	}
}

/*
 * Places a single BlinkImage at one of two scene anchors and then shows, blinks or hides it. Show
 * and Blink both run Layout first, so the icon is moved before it appears.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FingerIcon : MonoBehaviour
{
	public enum Position
	{
		None,
		HintIcon,
		CoinIcon,
	}

	[SerializeField] private Transform  coinStatePosition;
	[SerializeField] private Transform  hintStatePosition;
	[SerializeField] private BlinkImage icon;

	public void Show (Position position)
	{
		Layout (position);
		icon.Show ();
	}

	public void Blink (int time,Position position)
	{
		Layout (position);
		icon.Blink (time);
	}

	public void Hide()
	{
		icon.Hide();
	}

	private void Layout (Position position)
	{
		switch (position)
		{
		case Position.HintIcon:
			icon.transform.position = hintStatePosition.position;
			break;
		case Position.CoinIcon:
			icon.transform.position = coinStatePosition.position;
			break;
		// None, or any value not listed, throws, so callers must pass HintIcon or CoinIcon.
		default:
			throw new ArgumentOutOfRangeException ("position", position, null);
		}
	}
}

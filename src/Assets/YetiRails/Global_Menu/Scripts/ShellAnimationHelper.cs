using System.Collections.Generic;
using UnityEngine;

namespace Shell
{
	public class ShellAnimationHelper : MonoBehaviour
	{
		const float ModalDuration = 0.25f;
		const float PopOutDuration = 0.2f;
		const float PulseDuration = 0.3f;
		const float PulseScale = 1.1f;
		const float Offscreen = 1000f;

		static readonly AnimationCurve pulseCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));

		public TweenPosition AnimateModalInTop(UIWidget widget, float delay = 0f)
		{
			return ModalIn(widget, new Vector3(0f, Offscreen, 0f), delay);
		}

		public TweenPosition AnimateModalInLeft(UIWidget widget, float delay = 0f)
		{
			return ModalIn(widget, new Vector3(-Offscreen, 0f, 0f), delay);
		}

		public TweenPosition AnimateModalInRight(UIWidget widget, float delay = 0f)
		{
			return ModalIn(widget, new Vector3(Offscreen, 0f, 0f), delay);
		}

		public TweenPosition AnimateModalOutTop(UIWidget widget, float delay = 0f)
		{
			return ModalOut(widget, new Vector3(0f, Offscreen, 0f), delay);
		}

		public TweenPosition AnimateModalOutBottom(UIWidget widget, float delay = 0f)
		{
			return ModalOut(widget, new Vector3(0f, -Offscreen, 0f), delay);
		}

		public TweenPosition AnimateModalOutLeft(UIWidget widget, float delay = 0f)
		{
			return ModalOut(widget, new Vector3(-Offscreen, 0f, 0f), delay);
		}

		public TweenPosition AnimateModalOutRight(UIWidget widget, float delay = 0f)
		{
			return ModalOut(widget, new Vector3(Offscreen, 0f, 0f), delay);
		}

		public TweenScale AnimationPopOut(UIWidget widget, float delay = 0f)
		{
			return Scale(widget, PopOutDuration, Vector3.zero, delay);
		}

		public TweenScale AnimatePulse(UIWidget widget, float delay = 0f)
		{
			// A pulse that starts while another scale tween runs keeps that tween's resting scale.
			TweenScale running = widget.GetComponent<TweenScale>();
			Vector3 rest = (running != null && running.enabled) ? running.from : widget.transform.localScale;

			TweenScale tween = Scale(widget, PulseDuration, rest * PulseScale, delay);
			tween.from = rest;
			tween.animationCurve = pulseCurve;
			return tween;
		}

		public void AnimateFadeIn(UIWidget widget, float delay = 0f)
		{
			widget.alpha = 1f;
		}

		public void AnimateFadeOut(UIWidget widget, float delay = 0f)
		{
			widget.alpha = 0f;
		}

		// From an offscreen offset back to where the widget is now.
		TweenPosition ModalIn(UIWidget widget, Vector3 offset, float delay)
		{
			Vector3 rest = widget.transform.localPosition;
			TweenPosition tween = Move(widget, rest, delay);
			tween.from = rest + offset;
			widget.transform.localPosition = tween.from;
			return tween;
		}

		// From where the widget is now to an offscreen offset.
		TweenPosition ModalOut(UIWidget widget, Vector3 offset, float delay)
		{
			return Move(widget, widget.transform.localPosition + offset, delay);
		}

		TweenPosition Move(UIWidget widget, Vector3 to, float delay)
		{
			TweenPosition tween = TweenPosition.Begin(widget.gameObject, ModalDuration, to);
			tween.delay = delay;
			tween.animationCurve = null;
			ClearFinished(tween);
			return tween;
		}

		TweenScale Scale(UIWidget widget, float duration, Vector3 to, float delay)
		{
			TweenScale tween = TweenScale.Begin(widget.gameObject, duration, to);
			tween.delay = delay;
			// Plain, whatever curve an earlier pulse left on the tween.
			tween.animationCurve = null;
			ClearFinished(tween);
			return tween;
		}

		// Each call is a new animation: callers add their own onFinished after it.
		static void ClearFinished(UITweener tween)
		{
			if (tween.onFinished == null)
			{
				tween.onFinished = new List<EventDelegate>();
			}
			else
			{
				tween.onFinished.Clear();
			}
		}
	}
}

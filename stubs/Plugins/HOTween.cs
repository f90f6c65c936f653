// Stand-in for the HOTween plugin: tweens public fields and properties over scaled time, driven by the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInQuad,
        EaseOutQuad,
        EaseOutBack,
        EaseInOutElastic,
        EaseOutElastic,
        EaseOutExpo,
    }

    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType easeType = EaseType.EaseOutQuad;
        internal float delay;
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallback onStepComplete;

        public TweenParms Prop(string propertyName, object endValue)
        {
            props.Add(new KeyValuePair<string, object>(propertyName, endValue));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            this.easeType = easeType;
            return this;
        }

        public TweenParms Delay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete = function;
            return this;
        }

        public TweenParms OnStepComplete(TweenDelegate.TweenCallback function)
        {
            onStepComplete = function;
            return this;
        }
    }

    public class Tweener
    {
        private sealed class Member
        {
            public PropertyInfo Property;
            public FieldInfo Field;
            public Type Type;
            public object Start;
            public object End;
        }

        private readonly object target;
        private readonly float duration;
        private readonly TweenParms parms;
        private readonly List<Member> members = new List<Member>();
        private float elapsed;
        private bool started;

        internal bool IsDead { get; private set; }

        internal object Target
        {
            get { return target; }
        }

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            foreach (KeyValuePair<string, object> prop in parms.props)
            {
                members.Add(Bind(target.GetType(), prop.Key, prop.Value));
            }
        }

        private static Member Bind(Type type, string name, object endValue)
        {
            var member = new Member();
            member.Property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (member.Property != null && member.Property.CanRead && member.Property.CanWrite)
            {
                member.Type = member.Property.PropertyType;
            }
            else
            {
                member.Property = null;
                member.Field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
                if (member.Field == null)
                {
                    throw new ArgumentException("HOTween: " + type.Name + " has no public field or property named " + name);
                }
                member.Type = member.Field.FieldType;
            }

            if (member.Type == typeof(float))
            {
                member.End = Convert.ToSingle(endValue);
            }
            else if ((member.Type == typeof(Vector3) && endValue is Vector3) || (member.Type == typeof(Quaternion) && endValue is Quaternion))
            {
                member.End = endValue;
            }
            else
            {
                throw new ArgumentException("HOTween: cannot tween " + type.Name + "." + name + " of type " + member.Type.Name + " to " + endValue);
            }
            return member;
        }

        internal void Kill()
        {
            IsDead = true;
        }

        internal void Advance(float deltaTime)
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
            {
                IsDead = true;
                return;
            }

            elapsed += deltaTime;
            if (elapsed < parms.delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                foreach (Member member in members)
                {
                    member.Start = Get(member);
                }
            }

            float t = duration <= 0f ? 1f : Math.Min(1f, (elapsed - parms.delay) / duration);
            float eased = t >= 1f ? 1f : Ease(parms.easeType, t);
            foreach (Member member in members)
            {
                Set(member, Interpolate(member, eased));
            }

            if (t >= 1f)
            {
                IsDead = true;
                if (parms.onStepComplete != null)
                {
                    parms.onStepComplete();
                }
                if (parms.onComplete != null)
                {
                    parms.onComplete();
                }
            }
        }

        private object Get(Member member)
        {
            return member.Property != null ? member.Property.GetValue(target) : member.Field.GetValue(target);
        }

        private void Set(Member member, object value)
        {
            if (member.Property != null)
            {
                member.Property.SetValue(target, value);
            }
            else
            {
                member.Field.SetValue(target, value);
            }
        }

        private static object Interpolate(Member member, float t)
        {
            if (member.Type == typeof(float))
            {
                return Mathf.LerpUnclamped((float)member.Start, (float)member.End, t);
            }
            if (member.Type == typeof(Vector3))
            {
                return Vector3.LerpUnclamped((Vector3)member.Start, (Vector3)member.End, t);
            }
            return Quaternion.SlerpUnclamped((Quaternion)member.Start, (Quaternion)member.End, t);
        }

        private static float Ease(EaseType easeType, float t)
        {
            const float twoPi = (float)(Math.PI * 2);
            switch (easeType)
            {
                case EaseType.EaseInQuad:
                    return t * t;
                case EaseType.EaseOutQuad:
                    return -t * (t - 2f);
                case EaseType.EaseOutBack:
                    {
                        const float s = 1.70158f;
                        float u = t - 1f;
                        return u * u * ((s + 1f) * u + s) + 1f;
                    }
                case EaseType.EaseOutElastic:
                    {
                        const float p = 0.3f;
                        const float s = p / 4f;
                        return (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * twoPi / p) + 1f;
                    }
                case EaseType.EaseInOutElastic:
                    {
                        const float p = 0.45f;
                        const float s = p / 4f;
                        float u = t * 2f - 1f;
                        if (u < 0f)
                        {
                            return -0.5f * (float)Math.Pow(2, 10 * u) * (float)Math.Sin((u - s) * twoPi / p);
                        }
                        return 0.5f * (float)Math.Pow(2, -10 * u) * (float)Math.Sin((u - s) * twoPi / p) + 1f;
                    }
                case EaseType.EaseOutExpo:
                    return 1f - (float)Math.Pow(2, -10 * t);
                default:
                    return t;
            }
        }
    }

    public static class HOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();
        private static HOTweenRunner runner;

        static HOTween()
        {
            Engine.Resetting += () =>
            {
                tweens.Clear();
                runner = null;
            };
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var tweener = new Tweener(target, duration, parms);
            tweens.Add(tweener);
            if (runner == null)
            {
                var go = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<HOTweenRunner>();
            }
            return tweener;
        }

        public static Tweener To(object target, float duration, string propertyName, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(propertyName, endValue));
        }

        public static int Kill(object target)
        {
            int count = 0;
            foreach (Tweener tweener in tweens.ToArray())
            {
                if (ReferenceEquals(tweener.Target, target))
                {
                    tweener.Kill();
                    tweens.Remove(tweener);
                    count++;
                }
            }
            return count;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tweener tweener in tweens.ToArray())
            {
                if (!tweener.IsDead)
                {
                    tweener.Advance(deltaTime);
                }
                if (tweener.IsDead)
                {
                    tweens.Remove(tweener);
                }
            }
        }
    }

    internal class HOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            HOTween.Update(Time.deltaTime);
        }
    }
}

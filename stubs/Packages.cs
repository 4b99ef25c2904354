// Stand-ins for the Unity packages that no registry serves here: TextMesh Pro (TMPro), DOTween
// (DG.Tweening), Lean Touch and Lean Localization. Only the members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text = string.Empty;
        public void SetText(string value) { text = value; }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace DG.Tweening
{
    public enum Ease { Linear }
    public enum RotateMode { LocalAxisAdd }

    // Changes its target's transform frame by frame; the start value is taken each time it begins.
    public class Tween
    {
        internal Transform mTarget;
        internal float mDuration, mTime;
        internal Func<Action<float>> mBegin;
        Action<float> mApply;

        // True when it has ended.
        internal virtual bool Advance(float dt)
        {
            mApply = mApply ?? mBegin();
            mTime += dt;
            mApply(Math.Min(1, mTime / mDuration));
            if (mTime < mDuration) return false;
            mApply = null;
            mTime = 0;
            return true;
        }
    }

    public class Tweener : Tween
    {
    }

    public class Sequence : Tween
    {
        readonly List<Tween> mItems = new List<Tween>();
        int mIndex, mLoops = 1;

        public Sequence Append(Tween t)
        {
            DOTween.sPlaying.Remove(t);
            mTarget = mTarget ?? t.mTarget;
            mItems.Add(t);
            return this;
        }

        // -1 loops forever.
        public Sequence SetLoops(int loops)
        {
            mLoops = loops;
            return this;
        }

        internal override bool Advance(float dt)
        {
            if (!mItems[mIndex].Advance(dt) || ++mIndex < mItems.Count) return false;
            mIndex = 0;
            return --mLoops == 0;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> sPlaying = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            sPlaying.Add(s);
            return s;
        }

        internal static Tweener To(Transform target, float duration, Func<Action<float>> begin)
        {
            Tweener t = new Tweener { mTarget = target, mDuration = duration, mBegin = begin };
            sPlaying.Add(t);
            return t;
        }

        public static void Clear(bool destroy = false) { sPlaying.Clear(); }

        internal static void Step(float dt)
        {
            foreach (Tween t in sPlaying.ToArray())
            {
                if (!t.mTarget || t.Advance(dt)) sPlaying.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float from, float to, float p) => from + (to - from) * p;

        public static Tweener DOScale(this Transform t, float to, float duration) => DOTween.To(t, duration, () =>
        {
            Vector3 from = t.localScale;
            return p => t.localScale = new Vector3(Lerp(from.x, to, p), Lerp(from.y, to, p), Lerp(from.z, to, p));
        });

        public static Tweener DOScaleX(this Transform t, float to, float duration) => DOTween.To(t, duration, () =>
        {
            float from = t.localScale.x;
            return p => t.localScale = new Vector3(Lerp(from, to, p), t.localScale.y, t.localScale.z);
        });

        // LocalAxisAdd: turns by the angles, about the object's own axes.
        public static Tweener DOLocalRotate(this Transform t, Vector3 angles, float duration, RotateMode mode) => DOTween.To(t, duration, () =>
        {
            Quaternion from = t.localRotation;
            return p => t.localRotation = from * Quaternion.Euler(angles * p);
        });

        /// <summary>
        /// The complete flag is ignored here: tweens are dropped where they stand, whereas DOTween
        /// with complete set first jumps them to their end values.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.sPlaying.RemoveAll(t => t.mTarget == target.transform);

        /// <summary>
        /// The ease is ignored, so every tween here moves linearly whether SetEase is called or
        /// not. In DOTween a tween without SetEase uses the default OutQuad.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        public static T SetTarget<T>(this T t, Transform target) where T : Tween { t.mTarget = target; return t; }
    }
}

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 ScreenDelta;
    }

    public static class LeanTouch
    {
        // No UI here takes the finger.
        public static bool GuiInUse => false;
        public static event Action<List<LeanFinger>> OnGesture;
        public static event Action<LeanFinger> OnFingerTap;

        // The host's screen: a finger that moves sideways by dx pixels, or a tap (which moves it by none).
        public static void Drag(float dx)
        {
            OnGesture?.Invoke(new List<LeanFinger> { new LeanFinger { ScreenDelta = new Vector2(dx, 0) } });
        }

        public static void Tap()
        {
            Drag(0);
            OnFingerTap?.Invoke(new LeanFinger());
        }
    }
}

namespace Lean.Localization
{
    public class LeanTranslation
    {
        public string Text;
    }

    public static class LeanLocalization
    {
        static Dictionary<string, LeanTranslation> sPhrases;

        // The game's phrases: Phrases.txt beside the build, "Name = Text" a line.
        public static LeanTranslation GetTranslation(string name)
        {
            if (sPhrases == null)
            {
                sPhrases = new Dictionary<string, LeanTranslation>();
                foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Phrases.txt")))
                {
                    int at = line.IndexOf(" = ");
                    if (at > 0) sPhrases[line.Substring(0, at)] = new LeanTranslation { Text = line.Substring(at + 3) };
                }
            }
            return sPhrases.TryGetValue(name, out LeanTranslation t) ? t : null;
        }

        public static string GetTranslationText(string name) => GetTranslation(name)?.Text;
    }
}

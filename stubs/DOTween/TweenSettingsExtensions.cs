// Stand-in for DOTween's chained tween settings (DG.Tweening): written for this project, not the
// real library. Each returns the tween itself, so Tweener and Sequence chains keep their type.

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Plays from the given end value to the value the target holds now, which is set at once.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            t.SetFrom();
            return t;
        }

        /// <summary>On a sequence the ease applies to its whole timeline.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>-1 loops forever. With Yoyo each one-way pass counts as one loop.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tweener
        {
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tweener
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>The end value is added to the value the target holds when the tween starts.</summary>
        public static T SetRelative<T>(this T t) where T : Tweener
        {
            t.relative = true;
            return t;
        }

        /// <summary>Fires on the first update after the delay, not at creation.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

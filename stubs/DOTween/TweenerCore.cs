// Stand-in for DOTween's DG.Tweening.Core, DG.Tweening.Plugins.Options and
// DG.Tweening.Plugins.Core.PathCore namespaces: written for this project, not the real library.
// Some scripts import the last two with nothing used, so they only hold a marker type.
using System;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// A tweener of one value type: lerp blends start to end by the eased fraction, add makes a
    /// relative end value (null where SetRelative has no meaning).
    /// </summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        T start, end;
        bool isFrom;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.lerp = lerp;
            this.add = add;
            this.duration = duration;
            end = endValue;
        }

        internal override void SetFrom()
        {
            if (isFrom || started || TargetGone())
                return;
            isFrom = true;
            start = end;
            end = getter();
            setter(start);
        }

        internal override void Startup()
        {
            if (isFrom)
                return;
            if (TargetGone())
            {
                killed = true;
                return;
            }
            start = getter();
            if (relative && add != null)
                end = add(start, end);
        }

        internal override void Render(float fraction, bool withCallbacks)
        {
            if (TargetGone())
            {
                killed = true;
                return;
            }
            try
            {
                setter(lerp(start, end, Evaluate(ease, fraction, overshoot)));
            }
            catch (Exception e)
            {
                killed = true;
                UnityEngine.Debug.LogError("DOTween: tween killed after an error: " + e);
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class NamespaceMarker
    {
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    internal static class NamespaceMarker
    {
    }
}

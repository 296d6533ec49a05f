/*
 * Base for UI windows that tween a CanvasGroup root in and out, by default with a half-second
 * fade. ShowView and HideView each kill the other's running tween first. They keep the root
 * non-interactable while animating and call the virtual start and complete hooks that subclasses
 * override.
 */
using DG.Tweening;
using UnityEngine;

public abstract class BaseWindow: MonoBehaviour
{
    [EasyEditor.Inspector(order = 1)]
    public bool showOnStartup;
    public CanvasGroup rootView;

    private Tween showTween, closeTween;

    protected virtual void Start ()
    {
        rootView.gameObject.SetActive(showOnStartup);
    }

    [EasyEditor.Inspector(order = 1)]
    [EasyEditor.Visibility("showOnStartup", false)]
    public virtual void ShowView() 
    {
        // Stops a running hide so that its completion cannot deactivate the root after this show
        // has begun.
        if (closeTween != null)
        {
            closeTween.Kill();
        }

        rootView.interactable = false;
        rootView.gameObject.SetActive(true);

        showTween = ShowAnimation().OnStart(OnShowStart).OnComplete(() => 
        {
            rootView.interactable = true;
            OnShowComplete();
        });
    }

    [EasyEditor.Inspector(order = 1)]
    public virtual void InstantHideView()
    {
        rootView.gameObject.SetActive(false);
        OnHideComplete();
    }

    public virtual void HideView() 
    {
        if (showTween != null)
        {
            showTween.Kill();
        }

        rootView.interactable = false;

        closeTween = HideAnimation().OnStart(OnHideStart).OnComplete(() => 
        {
            // Alpha and interactability are reset here so the next ShowView starts from a visible,
            // clickable root.
            rootView.alpha = 1f;
            rootView.interactable = true;
            rootView.gameObject.SetActive(false);
            OnHideComplete();
        });
    }

    protected virtual Tween ShowAnimation()
    {
        // From() plays the fade from 0 up to the current alpha, so alpha is set to 1 first to fix
        // the end value.
        rootView.alpha = 1f;
        return rootView.DOFade(0f, 0.5f).From();
    }

    protected virtual Tween HideAnimation() 
    {
        rootView.alpha = 1f;
        return rootView.DOFade(0f, 0.5f);
    }

    protected virtual void OnShowComplete() 
    {
       
    }
   
    protected virtual void OnShowStart()
    {

    }

    protected virtual void OnHideStart()
    {

    }

    protected virtual void OnHideComplete()
    {
        
    }
}

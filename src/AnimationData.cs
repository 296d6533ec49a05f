/*
 * Serializable asset describing one character's sprite animation: sounds, portrait, pivot
 * settings, an optional default clip name and a list of named states. Each state has its own
 * frames, frame rate, looping flag and delays before and after playback.
 */
using System.Collections.Generic;
using UnityEngine;
using EasyEditor;

public class AnimationData : ScriptableObject 
{
	public string animName;

	[Inspector(group = "support")]
	public AudioClip 	attackSfx ;
	public AudioClip 	dieSfx ;

	public Sprite	portraitIcon;

	[Inspector(group = "pivoting")]
	public Sprite	pivotSprite ;
	public Vector2 pivotPosition = new Vector2(0.5f,0.5f);

	//attack hit point
	public int attackHitFrame = 1;

	[Inspector(group = "animation")]
	//default animation
	public bool hasDefaultAnimation;
	[Visibility("hasDefaultAnimation", true)]
	public string defaultAnimName;


	//animation container
	public List<AnimState> animationList;

}

[System.Serializable]
public class AnimState
{
	public string animName;

	public bool loop;
	public float fps;

	public float onStartDelay;
	public float onEndDelay;

	public List<Sprite> frameList;
}

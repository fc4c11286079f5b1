/*
 * Plays the named Spine animation once on track 0 when the object starts, and does nothing if the
 * name is empty.
 */
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class PlayAnimationOnAwake : MonoBehaviour 
{
	public string animationName = string.Empty;
	
	// Use this for initialization
	void Start () 
	{
		if(!string.IsNullOrEmpty(this.animationName))
		{
			SkeletonAnimation anim = GetComponent(typeof(SkeletonAnimation)) as SkeletonAnimation;
			anim.state.SetAnimation(0, animationName, false);
		}
	}
}

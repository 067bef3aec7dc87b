/*
 * Drives a zombie's Animator by setting its integer "Anim" parameter from an AnimState value. The
 * Animator is fetched in Start, so playAnimation has no effect before then. A separate private
 * path replays a stored state name through the legacy animation component.
 */
using UnityEngine;

public class ZombieAnimationHandler : MonoBehaviour
{
 
	private Animator animator;
	private enum AvailableAnimations{
		idle=0,
		shamble,
		walk,
		fallToFace,
		beginToCrawl,
		crawl,
		standUp,
		fallBack,
		hit1,
		hit2,			
		attack1,
		attack2,
		run,
		refpose,		
		zombieRun
	};
	/// <summary>
	/// Name of the clip that recoverHit replays; it starts as "idle".
	/// </summary>
	private string prevState = "idle";

	// Use this for initialization
	void Start ()
	{	
		animator = GetComponent<Animator>();
	}

	
	private void recoverHit()
	{			
		animation.Play(prevState);
		Debug.Log("After Hit Animation is" + animation.clip.name);
	}
	public enum AnimState{
		Running=0,
		fire,
		fire_pose,
		death_standing,
		fire0,
		Hit
	}
	public void playAnimation(ZombieAnimationHandler.AnimState anim){
		
		// Returns early for calls made before Start, or when the object has no Animator.
		if(animator == null) return;
		
		// Anim values are not the enum ordinals: fire_pose is ordinal 2 but sends 1, fire and fire0
		// both send 4.
		switch(anim){
			case ZombieAnimationHandler.AnimState.Running:
				animator.SetInteger("Anim", 0);
				break;
			case ZombieAnimationHandler.AnimState.fire_pose:
				animator.SetInteger("Anim", 1);
				break;
			case ZombieAnimationHandler.AnimState.death_standing:
				animator.SetInteger("Anim", 2);
				break;
			case ZombieAnimationHandler.AnimState.Hit:
				animator.SetInteger("Anim", 3);
				break;
			case ZombieAnimationHandler.AnimState.fire:
			case ZombieAnimationHandler.AnimState.fire0:
				animator.SetInteger("Anim", 4);
				break;


		}
	}
}

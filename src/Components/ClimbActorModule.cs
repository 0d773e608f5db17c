/*
 * Lets the actor cling to Climbable-tagged walls. Contact marks the actor as on a wall, enables
 * wall jumping, raises its jump speed and parents it to the wall; leaving undoes these and pushes
 * it down. FixedUpdate keeps the ClimbIdle animation in step with the wall state.
 */
using UnityEngine;
using Assets.Scripts.Components;
using System;

namespace Components
{
	[RequireComponent(typeof(Actor))]
	public class ClimbActorModule : DefaultActorComponent
	{
		private Actor _actor;
		private Animator _animator;

		[SerializeField]
		private LayerMask _wallMask;

		[SerializeField]
		[Range(0, 1000)]
		private float _wallVelocity = 30;

		[SerializeField]
		private float _speedStop = 100;

		private bool _canIdleAnimation = true;

		private void Awake()
		{
			_actor = GetComponent<Actor>();
			_animator = GetComponent<Animator>();
		}

		private void FixedUpdate()
		{

			if (_actor.IsWall && _canIdleAnimation)
			{
				_animator.SetBool("ClimbIdle", true);
				_animator.SetBool("Jump", false);
			}
			else 
			{
				_animator.SetBool("ClimbIdle", false);
			}
		}

		/// <summary>
		/// These two methods switch the climb idle pose on and off while the actor stays on a wall.
		/// </summary>
		public void  AllowIdleAnimation()
		{
			_canIdleAnimation = true;
		}

		public void  DisableIdleAnimation()
		{
			_canIdleAnimation = false;
		}

		private void OnCollisionEnter2D(Collision2D other)
		{
			if (other.gameObject.CompareTag("Climbable"))
			{
				_actor.IsWall = true;
				_animator.SetBool("ClimbIdle", true);
				_actor.AllowWallJumping = true;
				// With the default 30 this adds 3000. The exit handler subtracts the same amount,
				// so each contact needs one matching exit to restore the base jump speed.
				_actor.JumpSpeed += _wallVelocity*100;
				_actor.transform.parent = other.transform;
			}
		}

		private void OnCollisionExit2D(Collision2D other)
		{

			if (other.gameObject.CompareTag("Climbable"))
			{
				_actor.IsWall = false;
				_actor.AllowWallJumping = false;
				_actor.JumpSpeed -= _wallVelocity*100;
				_animator.SetBool("ClimbIdle", false);
				_actor.GetComponent<Rigidbody2D>().AddForce(Vector2.down * _speedStop, ForceMode2D.Impulse);
				transform.parent = null;
			}
		}

		private void OnCollisionStay2D(Collision2D other)
		{
		  
		}
	}
}
